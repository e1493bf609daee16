/*
 * Keeps one user's period-code mapping for one task in the HTTP session, as a dictionary from the
 * task's period codes to platform period codes. The grid model stores a new instance in the
 * session when it receives the init message. Later calls read that instance back and change it in
 * place: edits, deletes, clearing and export to an INI file or stream. Every method that reads
 * from the session throws if nothing has been stored yet. It also queries each period code's
 * title, which the grid source uses to build its rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Common.Mapping.PeriodMapping
{
    /// <summary>
    /// 放置到Session中的时期编码映射
    /// </summary>
    public class PeriodGridArguments
    {
        #region " 构造函数部分 "

        /// <summary>
        /// 构造PeriodGridArguments
        /// </summary>
        /// <param name="taskId">代表RO的任务</param>
        /// <param name="ro2NbPeriodMapping">代表任务的时期编码映射</param>
        internal PeriodGridArguments(int taskId, Dictionary<string, string> ro2NbPeriodMapping)
        {
            // The dictionary reference is kept as given, not copied. Later edits through this
            // instance change the caller's dictionary too.
            this.TaskId = taskId;
            this.Ro2NbPeriodMapping = ro2NbPeriodMapping;
        }

        /// <summary>
        /// 代表RO的任务
        /// </summary>
        internal readonly int TaskId;

        /// <summary>
        /// RO任务的时期编码与NB的时期编码映射关系
        /// 如果外界Period[ro] = nb, 则
        /// Ro2NbPeriodMapping[ro] = nb.
        /// 另外：ro到Title的映射需要查询，另外，这里只存储Ro到nb的映射，nb到ro的映射并没有存储。
        /// </summary>
        private Dictionary<string, string> Ro2NbPeriodMapping;

        #endregion



        #region " 值处理 "

        /// <summary>
        /// 修改时期编码映射
        /// </summary>
        /// <param name="newMapping"></param>
        /// <param name="periodGridArguments"></param>
        internal static void ModifyMapping(Dictionary<string, string> newMapping, PeriodGridArguments periodGridArguments)
        {
            // Merges the new entries into the existing mapping rather than replacing it. Keys that
            // are not in newMapping keep their old values.
            foreach (var keyValue in newMapping)
            {
                // An empty or null value is skipped, so clearing a cell never removes an existing
                // mapping. Only DelPeriodMappingValue removes entries.
                if (!string.IsNullOrEmpty(keyValue.Value))
                {
                    // The indexer adds a missing key or overwrites an existing one. For example,
                    // an existing "01"→"A" plus a new "01"→"B" leaves "01"→"B".
                    periodGridArguments.Ro2NbPeriodMapping[keyValue.Key] = keyValue.Value;
                }
            }
        }

        /// <summary>
        /// 获取映射的时期编码
        /// </summary>
        /// <param name="periodKey">时期编码</param>
        /// <returns></returns>
        internal string GetPeriodValue(string periodKey)
        {
            string periodValue;
            // An unmapped code yields an empty string, never null. The grid therefore shows a
            // blank third column for it.
            if (!Ro2NbPeriodMapping.TryGetValue(periodKey, out periodValue))
            {
                return string.Empty;
            }//没有值返回空
            return periodValue;
        }
        /// <summary>
        /// 删除时期编码
        /// </summary>
        /// <param name="periodKey"></param>
        internal void DelPeriodMappingValue(string periodKey)
        {
            // Removing a code that isn't mapped is a no-op.
            if (Ro2NbPeriodMapping.ContainsKey(periodKey))
            {
                Ro2NbPeriodMapping.Remove(periodKey);
            }
        }


        #endregion

        #region " 基础设施支持 "

        /// <summary>
        /// 相关常量
        /// </summary>
        internal const string SessionPeriodMapping = "SessionPeriodMapping";

        /// <summary>
        /// 时期映射表格模型的名称
        /// </summary>
        public static readonly string PeriodGridModelName = "PeriodGridModelName";

        /// <summary>
        /// 从Session取对应对象
        /// </summary>
        /// <returns></returns>
        internal static PeriodGridArguments NewPeriodGridArgumentBySession()
        {
            // The session is only filled by SetPeriodGridArgument2Session. Until that runs, this
            // throws, and so does every caller, including GetTaskId, SaveMappingToFile and
            // DelAllData.
            if (HttpContext.Current.Session[SessionPeriodMapping] != null)
            {
                return (PeriodGridArguments)HttpContext.Current.Session[SessionPeriodMapping];
            }
            throw new NullReferenceException("Session中没有相关参数信息。");
        }

        /// <summary>
        /// 设置Session值
        /// </summary>
        /// <param name="taskId">NR的id</param>
        /// <param name="ro2NbPeriod"></param>
        internal static void SetPeriodGridArgument2Session(int taskId, Dictionary<string, string> ro2NbPeriod)
        {
            // Replaces any earlier instance for this session, so mappings from a previous task are
            // dropped.
            HttpContext.Current.Session[SessionPeriodMapping] = new PeriodGridArguments(taskId, ro2NbPeriod);
        }

        /// <summary>
        /// 清空映射数据
        /// </summary>
        public static void ReleaseSession()
        {
            HttpContext.Current.Session.Remove(SessionPeriodMapping);
        }


        /// <summary>
        /// 通过Id获得时期编码与Title的映射
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="context">代表请求中的上下文HTTP信息。</param>
        /// <returns></returns>
        internal static Dictionary<string, string> GetPeriodCode2Title(int taskId, IContext context)
        {
            // Reads the task's period view; each row's entity key becomes the code and its caption
            // becomes the title.
            var entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.DefaultTaskId = taskId;
            entityQuery.EntityView = QueryCommon.GetPeriodViewDefine(taskId, context);
            var periodCode2Title = new Dictionary<string, string>();
            using (var data = entityQuery.ExecuteReader(context))
            {
                var count = data.Count;
                for (var index = 0; index < count; index++)
                {
                    var row = data[index];
                    // Add throws if two rows have the same entity key. Insertion order becomes the
                    // enumeration order that PeriodMappingGridSource uses to number grid rows.
                    periodCode2Title.Add(row.EntityKey.ToString(), row.RowCaption);
                }
            }
            return periodCode2Title;
        }

        #endregion

        #region " 保存映射到文件 "

        /// <summary>
        /// 本地文件Section
        /// </summary>
        public static readonly string Section = "Sec";

        /// <summary>
        /// 本文文件Type
        /// </summary>
        public static readonly string Type = "PeriodGrid";

        /// <summary>
        /// 保存映射到文件
        /// </summary>
        public static string SaveMappingToFile()
        {
            // Writes every stored pair into the single INI section "Sec" of a new temp file. It
            // returns the file path.
            var filePath = BaseMappingConst.GetTempFilePathByGuid();
            var periodGridArguments = NewPeriodGridArgumentBySession();
            var dic = new Dictionary<string, KeyValueDic>();
            var kvDic = new KeyValueDic();
            foreach (var keyValue in periodGridArguments.Ro2NbPeriodMapping)
            {
                kvDic.SetMappingValue(keyValue.Key, keyValue.Value, true);
            }
            dic.Add(Section,kvDic);
            {
                var iniWrite = new IniWrite(filePath);
                iniWrite.WriteAllValues(dic);
                return filePath;
            }
        }
        /// <summary>
        /// 保存到流里面
        /// </summary>
        /// <param name="periodStream"></param>
        public static void SaveMappingFileToStream(ref MemoryStream periodStream)
        {
            var periodGridArguments = NewPeriodGridArgumentBySession();
            var dic = new Dictionary<string, KeyValueDic>();
            var kvDic = new KeyValueDic();
            foreach (var keyValue in periodGridArguments.Ro2NbPeriodMapping)
            {
                kvDic.SetMappingValue(keyValue.Key, keyValue.Value, true);
            }
            dic.Add(Section, kvDic);
            // Same content as SaveMappingToFile, but written into the caller's stream instead of a
            // file.
            IniWrite.WriteAllValuesToStream(dic, ref periodStream);
        }

        #endregion

        #region " 清空数据 "
        /// <summary>
        /// 清空数据
        /// </summary>
        /// <param name="domain"></param>
        public static void DelAllData(ModelDomain domain)
        {
            var periodGridArguments = NewPeriodGridArgumentBySession();
            // Clears by storing a fresh instance with an empty dictionary and the same TaskId.
            // Later grid sources built from the session see no mappings.
            SetPeriodGridArgument2Session(periodGridArguments.TaskId,new Dictionary<string, string>());   
        }
        #endregion

        #region " 获取任务Id "
        /// <summary>
        /// 获取任务Id
        /// </summary>
        /// <returns></returns>
        public static int GetTaskId()
        {
            var periodGridArguments = NewPeriodGridArgumentBySession();
            return periodGridArguments.TaskId;
        }
        #endregion

        public static bool SaveFormData(ModelDomain domain)
        {
            // Delegates to the grid model found in the domain. That model needs client-side form
            // data to be stored already.
            return PeriodMappingGridModel.SaveFormData(domain);
        }

    }

}
