/*
 * Stores a per-task period table filter configuration as JSON under the business config key
 * PeriodTableFilterConfig, and builds that configuration from INI files. The query, insert and
 * update calls go through the business config controller, with JavaScriptSerializer converting
 * between the entity and its string form. GetPeriodTableFilter reads the SQCopy section of a form
 * INI and checks the shape of each entry's ident. It then maps the entry's two period names
 * through the Sec section of a period INI to codes found in the task's period entity, rejects
 * repeated pairs and checks that each listed form exists in the task. Problems are added as
 * tab-prefixed messages to the caller's list and flagged through HasError.
 */
using CaltaFen.JavaLib.extensions;
using CaltaFen.JavaLib.text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.DataAccess;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.BasicBizServices.CivilConfig
{
    /// <summary>
    /// HasError is reset and set only inside GetPeriodTableFilter and its checks, so it reflects
    /// the most recent build; the config store methods never touch it.
    /// </summary>
    public class PeriodTableFilterHelper
    {
        /// <summary>
        /// 是否存在错误
        /// </summary>
        public bool HasError { get; private set; }
        /// <summary>
        /// 错误信息前缀
        /// </summary>
        private const string SplitOperator = "\t";

        /// <summary>
        /// 配置的字符串转实体
        /// </summary>
        /// <param name="serialstring"></param>
        /// <returns></returns>
        private PeriodTableFilterConfig ConvertConfigByString(string serialstring)
        {
            // Null or empty stored text yields null, the same result as a parse failure.
            if (string.IsNullOrEmpty(serialstring)) return null;
            try
            {
                var srializer = new JavaScriptSerializer();
                var config = srializer.Deserialize<PeriodTableFilterConfig>(serialstring);
                return config;
            }
            catch (Exception)
            {

                // Any deserialization error is swallowed and reported as null, so it can't be told
                // apart from empty input.
                return null;
            }
            
        }
        /// <summary>
        /// 实体转字符串
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private string ConvertConfigToString(PeriodTableFilterConfig config)
        {
            var srializer = new JavaScriptSerializer();
            var str = srializer.Serialize(config);
            return str;
        }
        /// <summary>
        /// 判断任务下是否已有时期表过滤配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool HasPeriodTableConfig(int taskId)
        {
            // Every read and InsertConfig use the same literal key and task ID, so changing the
            // key in one place would stop the others from finding the stored record.
            var result = BusinessConfigManagerFactory.NewInstance().GetController()
              .QueryConfigByKeyInTask<PeriodTableFilterConfig>("PeriodTableFilterConfig", taskId,
              ConvertConfigByString);
            return result != null && result.Config != null;
        }
        /// <summary>
        /// 任务下是否启用时期表过滤配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool IsTaskFieldFilterEnable(int taskId)
        {
            var result = BusinessConfigManagerFactory.NewInstance().GetController()
               .QueryConfigByKeyInTask<PeriodTableFilterConfig>("PeriodTableFilterConfig", taskId,
               ConvertConfigByString);
            // A missing config counts as disabled; true only when a config exists and its enable
            // flag is set.
            return result != null && result.Config != null && result.Config.EnablePeriodTableFilter;
        }
        /// <summary>
        /// 更新下任务的时期过滤配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="configs"></param>
        /// <param name="enablePeriodTableFilter"></param>
        public void UpdateConfig(int taskId, Dictionary<string, List<string>> configs, bool enablePeriodTableFilter)
        {
            var result = BusinessConfigManagerFactory.NewInstance().GetController()
               .QueryConfigByKeyInTask<PeriodTableFilterConfig>("PeriodTableFilterConfig", taskId,
               ConvertConfigByString);
            // With no stored record or no parsed config there is nothing to update, so the call
            // falls back to inserting a new record.
            if (result == null || result.Config == null)
            {
                this.InsertConfig(taskId, configs, enablePeriodTableFilter);
                return;
            }
            result.Config.EnablePeriodTableFilter = enablePeriodTableFilter;
            // The dictionary is copied, so later changes to the caller's dictionary don't alter
            // the saved config, but the inner lists are still shared with the caller.
            result.Config.PeriodTableFilters = new Dictionary<string,List<string>>(configs);
            // Writes back the queried record with only its config replaced, so its key,
            // description and task binding stay as stored.
            BusinessConfigManagerFactory.NewInstance().GetController().Update<PeriodTableFilterConfig>(result,
                ConvertConfigToString);
        }
        /// <summary>
        /// 插入任务的时期表过滤配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="configs"></param>
        /// <param name="enablePeriodTableFilter"></param>
        public void InsertConfig(int taskId, Dictionary<string, List<string>> configs, bool enablePeriodTableFilter)
        {
            var target = new PeriodTableFilterConfig();
            target.EnablePeriodTableFilter = enablePeriodTableFilter;
            target.PeriodTableFilters = new Dictionary<string, List<string>>(configs);
            // ConfigKey and TaskID must match what the query methods pass, or the inserted record
            // won't be found later.
            var result = new BusinessConfig<PeriodTableFilterConfig>{
                                   ConfigKey= "PeriodTableFilterConfig",
                                   Desc="表单配置文件",
                                   Config= target,
                                   TaskID=taskId
                                   };
            BusinessConfigManagerFactory.NewInstance().GetController().InsertConfig<PeriodTableFilterConfig>(result,ConvertConfigToString);
        }
        /// <summary>
        /// 查询任务时期表过滤配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public PeriodTableFilterConfig QueryConfig(int taskId)
        {
             var result = BusinessConfigManagerFactory.NewInstance().GetController()
               .QueryConfigByKeyInTask<PeriodTableFilterConfig>("PeriodTableFilterConfig", taskId,
               ConvertConfigByString);
            if (result == null || result.Config == null) return null;
             return result.Config;
        }
        /// <summary>
        /// 获取时期表过滤的Config
        /// </summary>
        /// <param name="formFileName">表单路径</param>
        /// <param name="periodIniName">时期映射路径</param>
        /// <param name="taskDefine">任务</param>
        /// <param name="context"></param>
        /// <param name="errorMsgs">错误信息列表</param>
        /// <returns></returns>
        public Dictionary<string, List<string>> GetPeriodTableFilter(string formFileName, string periodIniName, TaskDefine taskDefine,IContext context, List<string> errorMsgs)
        {
            // Reset on each call so the flag reflects only this run's problems.
            this.HasError = false;
            try
            {
                var formConfigs = new Dictionary<string, List<string>>();
                var runTimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                // Holds the period codes found in the task's period entity; if the task has no
                // period master entity it is empty, and then every ident fails the period check.
                var periodListOfTask = GetPeriodListByTask(taskDefine, context);
                // 时期表体ID和时期代码对应字典
                var periodMappingDic = GetPeriodMapping(periodIniName);
                // Each SQCopy key is an ident such as A_B_filter, and its value is a
                // comma-separated list of form codes such as F1,F2.
                var ini = new IniFiles(formFileName);
                var values = new NameValueCollection();
                ini.ReadSectionValues(PeriodTableFilterIniConst.Const_SectionSQCopy, values);
                var allKeys = values.AllKeys;
                var taskId = taskDefine.ID;
                var tempsPeriodList = new Dictionary<string, string>();

                // The order of the checks matters: the shape check ensures three underscore parts
                // before the period check and the duplicate check index into them.
                foreach (var ident in allKeys)
                {
                    var identIsValid = this.CheckIdentValid(ident, errorMsgs);
                    if (!identIsValid)
                    {
                        this.HasError = true;
                        continue;
                    }
                    var periodCode = String.Empty;
                    // On success periodCode is targetCode_sourceCode_suffix; for example, A and B
                    // mapped to Q1 and Q2 give Q1_Q2_filter.
                    var periodIsValid = this.CheckPeriodValid(ident, periodListOfTask, periodMappingDic, errorMsgs, ref periodCode);
                    if (!periodIsValid || String.IsNullOrEmpty(periodCode))
                    {
                        this.HasError = true;
                        continue;
                    }
                    
                    //判断是否存在重复的时期项 
                    var keys = ident.Split(new string[] { PeriodTableFilterIniConst.Const_IdentSplit }, StringSplitOptions.RemoveEmptyEntries);
                    // The duplicate key leaves out the filter/set suffix, so A_B_filter followed
                    // by A_B_set both map to A_B; the first ident is kept and the second gets the
                    // "must not appear together" message.
                    var temsKey = string.Format("{0}{2}{1}", keys[0], keys[1], PeriodTableFilterIniConst.Const_IdentSplit);
                    if (tempsPeriodList.ContainsKey(temsKey))
                    {
                        this.HasError = true;
                        if (ident.Equals(tempsPeriodList[temsKey]))
                        {
                            errorMsgs.Add(String.Format("{1}{0}项不能重复", ident, PeriodTableFilterHelper.SplitOperator));
                        }
                        else
                        {
                            errorMsgs.Add(String.Format("{2}{0}项和{1}项不应该同时出现", ident, tempsPeriodList[temsKey], PeriodTableFilterHelper.SplitOperator));
                        }
                        continue;
                    }
                    // Records which ident claimed this pair so that a later clash can name it in
                    // its message.
                    tempsPeriodList.Add( string.Format("{0}{2}{1}", keys[0], keys[1], PeriodTableFilterIniConst.Const_IdentSplit), ident);

                    // Form errors set HasError but don't drop the ident; its valid forms are still
                    // recorded.
                    this.CheckFormValid(formConfigs, taskId, runTimeViewCtrl, errorMsgs, values, ident, periodCode);

                }
                // Returned even when HasError is set; it holds the entries that passed the ident,
                // period and duplicate checks.
                return formConfigs;
            }
            catch (Exception e)
            {
                // Any exception, including the duplicate-value exception from GetPeriodMapping,
                // ends the run and returns null instead of a partial dictionary, so callers must
                // handle null separately from an empty result.
                this.HasError = true;
                errorMsgs.Add(String.Format("{1}检查出现异常，异常信息是{0}", e.Message, PeriodTableFilterHelper.SplitOperator));
                return null;
            }
        }
        /// <summary>
        /// 获取时期映射文件对应时期表体ID和时期代码字典
        /// </summary>
        /// <param name="periodIniName"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetPeriodMapping(string periodIniName)
        {
            // Inverts the Sec section so that each value, the name used in idents, maps to its
            // key, the period code; for an entry Q1=A the dictionary gets A -> Q1.
            var phasicDic = new Dictionary<string, string>();
            var ini = new IniFiles(periodIniName);
            var secValue = new NameValueCollection();
            ini.ReadSectionValues(PeriodTableFilterIniConst.Const_SectionSec, secValue);
            var allkeys= secValue.AllKeys;
            foreach(var keys in allkeys)
            {
                var value=secValue[keys];
                // Entries with an empty key or empty value are skipped without any message.
                if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(keys)) continue;
                // Two keys with the same value would make the mapping ambiguous, so parsing stops
                // with an exception, which GetPeriodTableFilter turns into an error message.
                if (phasicDic.ContainsKey(value))
                {
                    throw new Exception("时期映射文件中存在相同的项，无法解析。");
                }
                phasicDic.Add(value, keys);
            }
            return phasicDic;
        }
        /// <summary>
        /// 1、检查表单是否存在,及是否收录于指定的任务中
        ///</summary>
        /// <param name="formConfigs"></param>
        /// <param name="taskId"></param>
        /// <param name="viewCtrl"></param>
        /// <param name="msgs"></param>
        /// <param name="identValues"></param>
        /// <param name="ident"></param>
        /// <param name="periodCode"></param>
        private void CheckFormValid(Dictionary<string, List<string>> formConfigs, int taskId, IRunTimeViewCtlWithAuthority viewCtrl, List<string> msgs,
            NameValueCollection identValues, string ident, string periodCode)
        {
            // Lowercasing makes Q1_Q2_FILTER and q1_q2_filter land in the same list in the result.
            periodCode = periodCode.ToLower();
            if (!formConfigs.ContainsKey(periodCode))
            {
                formConfigs.Add(periodCode, new List<string>());
            }
            var forms = formConfigs[periodCode];
            var formValues = identValues[ident];
            // RemoveEmptyEntries drops blank codes, such as the trailing one in F1,F2, so they are
            // never looked up.
            var forms2Arr = formValues.Split(new string[] { PeriodTableFilterIniConst.Const_FormSplit },
                StringSplitOptions.RemoveEmptyEntries);
            var errorFormCodes = new List<string>();
            foreach (var form in forms2Arr)
            {
                // Each form code must be found in the task; missing codes are collected instead of
                // stopping the loop, so one message lists them all.
                var defineForm = viewCtrl.QueryFormByCodeInTask(taskId, form);
                if (defineForm == null)
                {
                    errorFormCodes.Add(form);
                    continue;
                }
                forms.Add(form);
            }
            if (errorFormCodes.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var form in errorFormCodes)
                {
                    sb.Append(form);
                    sb.Append("、");
                }
                // Removes the final separator, so F1、F2、 becomes F1、F2.
                sb.Length = sb.Length - "、".Length;
                this.HasError = true;
                msgs.Add(String.Format("{2}{0}项中的表单{1}不存在；", ident, sb, PeriodTableFilterHelper.SplitOperator));
            }
        }
        /// <summary>
        /// 2、检查SQCopy的ident是否合法
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="msgs"></param>
        /// <returns></returns>
        private bool CheckIdentValid(string ident, List<string> msgs)
        {

            var results = ident.Split(new string[] { PeriodTableFilterIniConst.Const_IdentSplit },
                StringSplitOptions.RemoveEmptyEntries);
            // Requires exactly three non-empty underscore parts. Because && binds tighter than ||,
            // the suffix fails only when it matches neither filter nor set, case ignored. Empty
            // parts are removed, so A__filter yields two parts and fails.
            if (results.Length != 3 || String.IsNullOrEmpty(results[2]) ||
                !results[2].Equals(PeriodTableFilterIniConst.Const_Filter, StringComparison.OrdinalIgnoreCase) &&
                !results[2].Equals(PeriodTableFilterIniConst.Const_Set, StringComparison.OrdinalIgnoreCase))
            {
                msgs.Add(String.Format("{1}{0}项配置错误，必须包含{2}或者{3}", 
                    ident, PeriodTableFilterHelper.SplitOperator, PeriodTableFilterIniConst.Const_Filter, PeriodTableFilterIniConst.Const_Set));
                return false;
            }
            return true;
        }
        /// <summary>
        /// 3、检查时期是否存在于报表任务中,及类型是否是时期类型的表
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="periodList"></param>
        /// <param name="periodMappingDic"></param>
        /// <param name="msgs"></param>
        /// <param name="periodCode"></param>
        /// <returns></returns>
        private bool CheckPeriodValid(string ident, HashSet<string> periodList, Dictionary<string, string> periodMappingDic, 
            List<string> msgs,ref string periodCode)
        {
            var results = ident.Split(new string[] { PeriodTableFilterIniConst.Const_IdentSplit }, 
                StringSplitOptions.RemoveEmptyEntries);
            var targetPhasic = results[0];
            var sourcePhasic = results[1];
            if (String.IsNullOrEmpty(targetPhasic) || String.IsNullOrEmpty(sourcePhasic))
            {
                msgs.Add(String.Format("{1}{0}项中的时期不能为空", ident, PeriodTableFilterHelper.SplitOperator));
                return false;
            }
            // The comparison ignores case, so A_a_set is rejected as well.
            if (targetPhasic.Equals(sourcePhasic, StringComparison.OrdinalIgnoreCase))
            {
                msgs.Add(String.Format("{1}{0}项中的目标时期和源时期不能相同", ident, PeriodTableFilterHelper.SplitOperator));
                return false;
            }
            // Both names must appear as values in the Sec section of the period INI.
            if (!periodMappingDic.ContainsKey(targetPhasic) || !periodMappingDic.ContainsKey(sourcePhasic))
            {
                msgs.Add(String.Format("{1}{0}项中的时期未在时期映射文件中找到", ident, PeriodTableFilterHelper.SplitOperator));
                return false;
            }
            var targetPeriodCode = periodMappingDic[targetPhasic];
            var sourcePeriodCode = periodMappingDic[sourcePhasic];
            // Both mapped codes must be among the task's period entity rows loaded by
            // GetPeriodListByTask.
            if (!periodList.Contains(sourcePeriodCode) || !periodList.Contains(targetPeriodCode))
            {
                msgs.Add(String.Format("{1}{0}项中的时期映射的时期不包含在RO任务中", ident, PeriodTableFilterHelper.SplitOperator));
                
                return false;
            }
            // The suffix keeps its original spelling here; CheckFormValid lowercases the whole
            // code later.
            periodCode = string.Format("{0}{3}{1}{3}{2}", targetPeriodCode, sourcePeriodCode, results[2],
                PeriodTableFilterIniConst.Const_IdentSplit);
            return true;

        }
        /// <summary>
        /// 获取任务的时期逻辑表行数据
        /// </summary>
        /// <param name="taskDefine"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private HashSet<string> GetPeriodListByTask(TaskDefine taskDefine, IContext context)
        {
            var periodCodeList = new HashSet<string>();
            EntityViewDefine mainEntityView = null;
            var simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            var entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

            // Takes the first master entity, in MasterEntitiesID order, whose view has a positive
            // table ID and is a period entity; any later ones are ignored.
            foreach (var id in taskDefine.MasterEntitiesID)
            {
                var entityView = entityViewRuntimeController.QueryEntityView(id);
                if (entityView.TableID > 0 && simpleAccess.IsPeriodEntity(entityView.TableID))
                {
                    mainEntityView = entityView;
                    break;
                }
            }
            // A task with no period entity yields an empty set rather than an error.
            if (mainEntityView == null) return periodCodeList;
            var entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.DefaultTaskId = taskDefine.ID;
            entityQuery.EntityView = mainEntityView;

            entityQuery.DataAreaCode = string.Empty;
            entityQuery.LoadMode = EntityLoadMode.Data;

            // The query result is disposed when the using block ends, after its rows'
            // EntityKeyData values have been copied into the set, which keeps each code once.
            using (var defaultQueryResult = entityQuery.ExecuteQuery(context))
            {
                var datarows = defaultQueryResult.GetAllRows();
                foreach (var dataRow in datarows)
                {
                    if (periodCodeList.Contains(dataRow.EntityKeyData)) continue;
                    periodCodeList.Add(dataRow.EntityKeyData);                        
                }
                return periodCodeList;
            }            
        }
    }
}
