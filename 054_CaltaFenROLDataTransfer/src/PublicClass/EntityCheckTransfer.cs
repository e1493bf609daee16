/*
 * Moves per-unit check records (unit code, name and reason value) between a tab-separated text
 * file and the server-side EntityCheckUp store for one task and period. Upload reads the file,
 * translates each nb code to an ro code through the caller's delegate, and saves the records.
 * Download queries the stored records and writes them to the same file with codes translated back.
 * Both directions first run CanTransfer, which requires the reason enumeration in an INI section
 * to match the server's exactly. Every outcome is reported through the RecordLog event and the
 * module name set by SetModuleName, not through return values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using CaltaFen.JavaLib.text;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    public class EntityCheckTransfer
    {
        #region 属性字段定义
        private readonly int _taskId;
        private readonly string _period;
        private readonly string _jsysFilePath;
        private readonly string _taskIniFilePath;
        private readonly string _jsyyIniSection;
        private readonly TaskDefine _taskDefine;
        #endregion

        #region 构造函数，属性方法定义
        public EntityCheckTransfer(
            int taskId,
            string period,
            string jsysFilePath,
            string taskIniFilePath,
            string jsyyIniSection)
        {
            this._taskId = taskId;
            this._period = period;
            this._jsyyIniSection = jsyyIniSection;
            this._taskIniFilePath = taskIniFilePath;
            this._jsysFilePath = jsysFilePath;
            // The task is resolved once, at construction. An unknown task id throws here, and the
            // task title is reused later in the condition-missing log.
            this._taskDefine =
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(
                    this._taskId);

            if (this._taskDefine == null)
            {
                throw new ROLDataException(string.Format("任务{0}不存在！", _taskId));
            }
        }

        private string _moduleName;
        /// <summary>
        /// The stored name goes into every log entry and stays null until this is called.
        /// </summary>
        public void SetModuleName(string moduleName)
        {
            _moduleName = moduleName;
        }
        #endregion

        #region 对外接口定义

        /// <summary>
        /// These delegates translate unit codes between the two code systems. When a delegate
        /// returns null or empty, the parser keeps the untranslated code.
        /// </summary>
        public delegate string GetNbDwzdm(string roDwzdm);
        public delegate string GetRoDwzdm(string nbDwzdm);

        /// <summary>
        /// 没有进行校验及获取的信息
        /// </summary>
        /// <param name="context"></param>
        public void EntityCheckUp(IContext context, GetRoDwzdm getRoDwzdm)
        {
            if (context == null)
            {
                throw new ArgumentNullException(@"context");
            }

            if (getRoDwzdm == null)
            {
                throw new ArgumentNullException(@"getRoDwzdm");
            }

            // The user id is read before the try so that the condition-missing handler can use it.
            int userId = Context.GetRolContext(context).UserID;
            try
            {
                // When CanTransfer returns false it has already logged the reason, so this method
                // just returns. Its ArgumentException for a missing INI file is not caught here
                // and reaches the caller.
                if (!CanTransfer(context))
                {
                    return;
                }

                // A missing file gives an empty list, which leads to the no-upload log. A
                // malformed line throws ArgumentException out of this method.
                List<EntityCheckUpDecrease> infos = ParserEntityCheckDecreaseFile.ReadFromFile(_jsysFilePath, getRoDwzdm, _taskId, _period);
                if (infos.Count == 0)
                {
                    LogNoEntityCheckUpload(userId);
                    return;
                }

                // A false result from Save is logged as a failure rather than thrown.
                if (!EntityCheckUpManagerFactory.NewInstance().Save(infos.ToArray()))
                {
                    LogSaveEntityCheckInfoFailure(userId);
                }
                else
                {
                    LogEntityCheckUploadSuccess(userId);
                }
            }
            catch (EntityCheckUpConditionException)
            {
                LogTaskHasNoEntityCheckCondition(this._taskDefine.Title, userId);
                return;
            }
        }


        /// <summary>
        /// 从服务器端下载处理置结果，写入文本文件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="getNbDwzdm">获取内部单位编码的函数</param>
        public void EntityCheckDown(IContext context, GetNbDwzdm getNbDwzdm)
        {
            if (context == null)
            {
                throw new ArgumentNullException(@"context");
            }

            if (getNbDwzdm == null)
            {
                throw new ArgumentNullException(@"getNbDwzdm");
            }

            int userId = Context.GetRolContext(context).UserID;
            try
            {
                if (!CanTransfer(context))
                {
                    return;
                }

                // A null result is treated like an empty one. Only the dictionary's values are
                // written; its keys are not used.
                IDictionary<string, EntityCheckUpDecrease> entityCheckUpDecreses =
                    EntityCheckUpManagerFactory.NewInstance().QueryAllRecordByTask(_taskId, _period);
                if (entityCheckUpDecreses == null || entityCheckUpDecreses.Count == 0)
                {
                    LogNoEntityCheck(userId);
                    return;
                }

                // SaveToFile overwrites any existing file at this path.
                ParserEntityCheckDecreaseFile.SaveToFile(_jsysFilePath, entityCheckUpDecreses.Values.ToArray(), getNbDwzdm);

                LogCreateEntityCheckFileSuccess(userId);
            }
            catch (EntityCheckUpConditionException)
            {
                LogTaskHasNoEntityCheckCondition(this._taskDefine.Title, userId);
                return;
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when the reason enumeration read from the INI file and the one from
        /// the server agree entry for entry. Every false result is logged before returning.
        /// </summary>
        private Boolean CanTransfer(IContext context)
        {
            if (String.IsNullOrEmpty(this._taskIniFilePath))
            {
                throw new ArgumentException(@"传入的taskIniFile路径为空！");
            }

            if (!File.Exists(this._taskIniFilePath))
            {
                throw new ArgumentException(@"taskIniFile文件不存在！");
            }

            int userId = Context.GetRolContext(context).UserID;

            Dictionary<string, string> jsyyEnumInNb = GetJsyyEnumInNb(_taskIniFilePath, _jsyyIniSection);

            IDictionary<int, string> jsyyEnumInRo = GetJsyyEnumInRo(_taskId, _period, context);


            //如果数量不一致，则说明文件被篡改了
            if (jsyyEnumInNb.Count == 0)
            {
                LogCanntReadJsyyEnumInfo(userId);
                return false;
            }

            if (jsyyEnumInNb.Count != jsyyEnumInRo.Count)
            {
                LogJsyyEnumConflictInRoNb(userId);
                return false;
            }

            // INI keys are unique, so equal counts plus every server key found with an identical
            // value means the two sets match exactly. Server keys are integers matched by their
            // decimal text, so an INI key "01" does not match server key 1.
            foreach (var item in jsyyEnumInRo)
            {
                string value = string.Empty;
                if (!jsyyEnumInNb.TryGetValue(item.Key.ToString(), out value) || value != item.Value)
                {
                    LogJsyyEnumConflictInRoNb(userId);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 处置原因信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private IDictionary<int, string> GetJsyyEnumInRo(int taskId, string period, IContext context)
        {
            return EntityCheckUpManagerFactory.NewInstance().GetJsyyEntitys(taskId, period, context);
        }

        /// <summary>
        /// 获取NB系统中的处置原因信息
        /// </summary>
        /// <param name="taskIniFilePath"></param>
        /// <param name="jsyyIniSection"></param>
        private Dictionary<string, string> GetJsyyEnumInNb(string taskIniFilePath, string jsyyIniSection)
        {
            // NUL characters are removed from each value before comparison.
            Dictionary<string, string> retInfo = new Dictionary<string, string>();
            IniFiles iniFile = new IniFiles(taskIniFilePath);
            NameValueCollection keyValues = new NameValueCollection();
            iniFile.ReadSectionValues(jsyyIniSection, keyValues);
            foreach (string key in keyValues.AllKeys)
            {
                retInfo.Add(key, keyValues[key].Replace("\0", string.Empty));
            }

            iniFile.UpdateFile();
            return retInfo;
        }

        #region 日志输出
        /// <summary>
        /// Each log helper builds one entry with a resource message and the module name, marks it
        /// for both the database and the UI, and hands it to Log.
        /// </summary>
        private void LogTaskHasNoEntityCheckCondition(string taskTitle, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.LK_PrimTableR, ResEntityCheck.EntityCheckTransfer, string.Format(ResEntityCheck.NoEntityCheckConditionInTask, taskTitle), this._moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            this.Log(this, logInfo);
        }

        private void LogEntityCheckUploadSuccess(int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.LK_PrimTableR, ResEntityCheck.EntityCheckTransfer, ResEntityCheck.EntityCheckUploadSuccess, this._moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            this.Log(this, logInfo);
        }
        /// <summary>
        /// 上下互转日志：LK_PrimTableR
        /// </summary>
        /// <param name="userId"></param>
        private void LogSaveEntityCheckInfoFailure(int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.LK_PrimTableR, ResEntityCheck.EntityCheckTransfer, ResEntityCheck.SaveEntityCheckFailure, this._moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            this.Log(this, logInfo);
        }

        private void LogNoEntityCheckUpload(int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.LK_PrimTableR, ResEntityCheck.EntityCheckTransfer, ResEntityCheck.NoEntityCheckInfoCanUpload, this._moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            this.Log(this, logInfo);
        }

        private void LogCreateEntityCheckFileSuccess(int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.LK_PrimTableR, ResEntityCheck.EntityCheckTransfer, ResEntityCheck.CreateEntityCheckFileSuccess, this._moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            this.Log(this, logInfo);
        }

        private void LogNoEntityCheck(int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.LK_PrimTableR, ResEntityCheck.EntityCheckTransfer, ResEntityCheck.NoEntityCheckInRo, this._moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            this.Log(this, logInfo);
        }

        /// <summary>
        /// 怀疑遭篡改日志：LK_Fatal | LK_PrimTableR
        /// </summary>
        /// <param name="userId"></param>
        private void LogJsyyEnumConflictInRoNb(int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.LK_Fatal | LogKind.LK_PrimTableR, ResEntityCheck.EntityCheckTransfer, ResEntityCheck.JsyyEnumConflictInRoNb, this._moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            this.Log(this, logInfo);
        }

        private void LogCanntReadJsyyEnumInfo(int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.LK_Fatal | LogKind.LK_PrimTableR, ResEntityCheck.EntityCheckTransfer, ResEntityCheck.CanntReadJsyyEnumInfo, this._moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            this.Log(this, logInfo);
        }
        #endregion

        /// <summary>
        /// With no subscriber, Log drops every entry silently.
        /// </summary>
        public event RecordLogInfo RecordLog;
        private void Log(object sender, LogInfoForShow logInfo)
        {
            if (RecordLog != null)
            {
                RecordLog(sender, logInfo);
            }
        }

        #region 内部类，用于将信息从字符串解析为EntityCheckUpDecrease数组
        /// <summary>
        /// 解析单位-说明文件
        /// </summary>
        private class ParserEntityCheckDecreaseFile
        {
            /// <summary>
            /// \t
            /// </summary>
            private static readonly char[] SplitChar = new[] { '\t' };

            /// <summary>
            /// Field separator used when writing; SplitChar holds the same tab for reading.
            /// </summary>
            private const string Split = "\t";
            /// <summary>
            /// Writes one line per record: translated unit code, name and reason, tab-separated,
            /// with no header. A null or empty record array returns before the file is opened, so
            /// any existing file is left untouched.
            /// </summary>
            public static void SaveToFile(string fileName, EntityCheckUpDecrease[] records, GetNbDwzdm getNbDwzdm)
            {
                if (records == null || records.Length == 0)
                {
                    return;
                }

                using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.Default))
                {
                    string[] strs = new string[3];
                    foreach (EntityCheckUpDecrease record in records)
                    {
                        // Falls back to the stored code when the delegate has no nb code for it.
                        var nbDwzdm = getNbDwzdm(record.DWZDM);
                        if (string.IsNullOrEmpty(nbDwzdm))
                        {
                            nbDwzdm = record.DWZDM;
                        }

                        strs[0] = GetEncodeStr(nbDwzdm);
                        strs[1] = GetEncodeStr(record.DWMC);
                        // The reason field is written as is, without the escaping applied to the
                        // other two fields.
                        strs[2] = record.JSYS;
                        sw.WriteLine(string.Join(Split, strs));
                    }
                }
            }

            /// <summary>
            /// Replaces the two-character text backslash-t (a verbatim string, not a tab) with two
            /// backslashes followed by t, and GetDecodeStr reverses this. Tab characters themselves
            /// pass through unchanged.
            /// </summary>
            private static string GetEncodeStr(string oldStr)
            {
                if (!string.IsNullOrEmpty(oldStr))
                {
                    return oldStr.Replace(@"\t", @"\\t");
                }

                return oldStr;
            }

            private static string GetDecodeStr(string oldStr)
            {
                if (!string.IsNullOrEmpty(oldStr))
                {
                    return oldStr.Replace(@"\\t", @"\t");
                }

                return oldStr;
            }

            /// <summary>
            /// Reads lines until end of file or the first empty line, so anything after a blank
            /// line is ignored. Each line must split on tabs into two or three fields; otherwise an
            /// ArgumentException quoting the line is thrown.
            /// </summary>
            public static List<EntityCheckUpDecrease> ReadFromFile(string fileName, GetRoDwzdm getRoDwzdm, int taskId, string period)
            {
                List<EntityCheckUpDecrease> retInfo = new List<EntityCheckUpDecrease>();
                if (!File.Exists(fileName))
                {
                    return retInfo;
                }

                using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
                {
                    string line = sr.ReadLine();
                    while (!string.IsNullOrEmpty(line))
                    {
                        string[] strs = line.Split(SplitChar, StringSplitOptions.None);
                        if (strs.Length < 2 || strs.Length > 3)
                        {
                            throw new ArgumentException(string.Format(@"户数核对平台文件生成有误，其中行：{0}的值个数为{1}！", line, strs.Length));
                        }

                        for (int i = 0; i < strs.Length; i++)
                        {
                            // Single quotes are stripped from both ends of each field; for
                            // example, 'A01' becomes A01.
                            strs[i] = strs[i].Trim(new char[] { '\'' });
                        }

                        EntityCheckUpDecrease temp = new EntityCheckUpDecrease();

                        string nbEntityCode = GetDecodeStr(strs[0]);
                        temp.DWZDM = getRoDwzdm(nbEntityCode);
                        if (string.IsNullOrEmpty(temp.DWZDM))
                        {
                            temp.DWZDM = nbEntityCode;
                        }

                        temp.DWMC = GetDecodeStr(strs[1]);
                        // A two-field line or an empty third field yields an empty reason.
                        if (strs.Length == 2 || string.IsNullOrEmpty(strs[2]))
                        {
                            temp.JSYS = string.Empty;
                        }
                        else
                        {
                            temp.JSYS = strs[2];
                        }

                        // Task and period come from the caller, not from the file.
                        temp.TaskId = taskId;
                        temp.Period = period;

                        retInfo.Add(temp);
                        line = sr.ReadLine();
                    }
                }
                return retInfo;
            }
        }
        #endregion
    }
}
