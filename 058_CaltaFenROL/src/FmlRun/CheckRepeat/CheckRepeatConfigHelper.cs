/*
 * Stores, loads and builds the per-task repeat-data check configuration. The stored form is JSON,
 * and the two private converters are passed as callbacks to the business-config controller when it
 * reads or writes a record. UpdateConfig falls back to InsertConfig when no usable record exists,
 * so callers can call it whether or not a record is already there. GetCheckRepeatFields builds the
 * form-to-fields map from an INI file instead. It checks each entry against the task's forms,
 * tables and fields, and collects readable messages rather than stopping at the first problem.
 * HasError reports whether the last GetCheckRepeatFields call recorded any message.
 */
using CaltaFen.JavaLib.text;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.SessionState;

namespace CaltaFen.ROL.FmlRun.CheckRepeat
{
    public class CheckRepeatConfigHelper
    {
        /// <summary>
        /// Same section name as the literal read from the INI file in GetCheckRepeatFields.
        /// </summary>
        public const string Const_Sec = "Sec";
        /// <summary>
        /// 配置文件行之间的连接符
        /// </summary>
        private const string SplitOperator = "\t";
        /// <summary>
        /// 断行标识
        /// </summary>
        private const string BreakLink = "\n";

        /// <summary>
        /// Reset at the start of each GetCheckRepeatFields call and set whenever a message is added
        /// to errorMsgs, so it reflects only the latest call.
        /// </summary>
        public Boolean HasError { get; private set; }

        /// <summary>
        /// 把配置文件中的Config由字符串转成对象
        /// </summary>
        /// <param name="serialstring"></param>
        /// <returns></returns>
        private CheckRepeatConfig ConvertConfigByString(String serialstring)
        {
            // An empty or missing stored value and a value that fails to deserialize both give
            // null instead of an exception, which the query methods below treat as no
            // configuration.
            if (String.IsNullOrEmpty(serialstring))
            {
                return null;
            }
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                var b = serializer.Deserialize<CheckRepeatConfig>(serialstring);
                return b;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 把配置文件中的对象转成字符串
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private String ConvertConfigToString(CheckRepeatConfig config)
        {
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            var json = serializer.Serialize(config);
            return json;
        }

        /// <summary>
        /// 是否有同一检查任务下的配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool HasConfig(int taskId)
        {
            // A record that exists but whose Config is null counts as absent, the same test used
            // by UpdateConfig and QueryConfig.
            var config = BusinessConfigManagerFactory.NewInstance().GetController().QueryConfigByKeyInTask(CheckRepeatConfig.ConfigKey, taskId, ConvertConfigByString);
            return config != null && config.Config != null;
        }

        /// <summary>
        /// 更新已保存的配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="checkFields"></param>
        public void UpdateConfig(int taskId, Dictionary<string, List<string>> checkFields)
        {
            var config = BusinessConfigManagerFactory.NewInstance().GetController().QueryConfigByKeyInTask(CheckRepeatConfig.ConfigKey, taskId, ConvertConfigByString);
            if (config == null || config.Config == null)
            {
                // With no usable record, a new one is inserted, so a record whose content failed
                // to parse is not updated in place.
                this.InsertConfig(taskId, checkFields);
            }
            else
            {
                // Copies the outer dictionary so later changes to the caller's map do not alter
                // the stored object; the field lists themselves are still shared.
                config.Config.CheckFields = new Dictionary<string, List<string>>(checkFields);
                BusinessConfigManagerFactory.NewInstance().GetController().Update(config, ConvertConfigToString);
            }
        }

        /// <summary>
        /// 保存重复数据检查指标配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="checkFields"></param>
        public void InsertConfig(int taskId, Dictionary<string, List<string>> checkFields)
        {
            var item = new CheckRepeatConfig();
            // Copied for the same reason as in UpdateConfig; the record is tied to the task
            // through TaskID and found again by ConfigKey.
            item.CheckFields = new Dictionary<string, List<string>>(checkFields);
            BusinessConfig<CheckRepeatConfig> config = new BusinessConfig<CheckRepeatConfig>();
            config.ConfigKey = CheckRepeatConfig.ConfigKey;
            config.Desc = "重复数据检查指标配置";
            config.Config = item;
            config.TaskID = taskId;

            BusinessConfigManagerFactory.NewInstance().GetController().InsertConfig(config, ConvertConfigToString);
        }

        /// <summary>
        /// 根据指定的检查任务查询重复数据检查指标配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public CheckRepeatConfig QueryConfig(int taskId)
        {
            var config = BusinessConfigManagerFactory.NewInstance().GetController().QueryConfigByKeyInTask(CheckRepeatConfig.ConfigKey, taskId, ConvertConfigByString);
            if (config == null || config.Config == null)
            {
                return null;
            }
            return config.Config;
        }

        /// <summary>
        /// 根据配置文件和任务，获取需要检查的指标名称
        /// </summary>
        /// <param name="fieldFileName">配置文件路径</param>
        /// <param name="taskDefine">任务信息</param>
        /// <param name="context"></param>
        /// <returns>需要检查重复数据的指标</returns>
        public Dictionary<string, List<string>> GetCheckRepeatFields(string fieldFileName, TaskDefine taskDefine, IContext context, List<string> errorMsgs)
        {
            // Returns the fields that passed every check even when some entries fail. Callers must
            // read HasError or errorMsgs to know whether anything was dropped.
            this.HasError = false;
            try
            {
                Dictionary<string, List<string>> dictFields = new Dictionary<string, List<string>>();
                IRunTimeViewCtlWithAuthority viewCtrlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                IRunTimeViewController viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                IDataDefinitionsRuntimeController dataDefinitionCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

                IniFiles iniFiles = new IniFiles(fieldFileName);
                NameValueCollection collection = new NameValueCollection();
                // Each line of the section is a form code and a comma-separated list of field
                // codes; only this section is read.
                iniFiles.ReadSectionValues("Sec", collection);
                String[] keys = collection.AllKeys;
                foreach (String key in keys)
                {
                    String value = collection[key];
                    // The INI key is looked up as a form code within the task through the
                    // authority-aware controller, so a form the user cannot access is reported the
                    // same way as a missing one.
                    FormDefine formDefine = viewCtrlWithAuthority.QueryFormByCodeInTask(taskDefine.ID, key);
                    if (formDefine == null)
                    {
                        this.HasError = true;
                        // Every message starts with the tab separator so they can be joined into
                        // one text.
                        errorMsgs.Add(string.Format("{0}【{1}】项对应的表单不存在或者当前用户对其无权限；", SplitOperator, key));
                        continue;
                    }
                    try
                    {
                        List<String> fields = new List<string>();
                        // Throws for forms that are not suitable, such as fixed forms or
                        // multi-region forms. The catch below turns that into a message for this
                        // key alone, and the remaining keys are still processed.
                        TableDefine tblDefine = GetTableDefineByForm(formDefine.ID, viewCtrl);

                        if (!String.IsNullOrEmpty(value))
                        {
                            // Empty entries are dropped, so "f1,f2,,f1" gives f1, f2, f1. If both
                            // fields pass the checks, the duplicate f1 is skipped at the Contains
                            // test and the form maps to [f1, f2].
                            string[] fieldo = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            // Business-key fields of the table are excluded below, since those are
                            // not checked for repeats.
                            List<int> fieldPks = tblDefine.BizKeyFieldsID.ToList<int>();
                            foreach (String fieldStr in fieldo)
                            {
                                FieldDefine field = dataDefinitionCtrl.QueryFieldByCodeInTable(fieldStr.Trim(), tblDefine.ID);
                                if (field == null)
                                {
                                    this.HasError = true;
                                    errorMsgs.Add(string.Format("{0}【{1}】项对应的表单中不存在指标【{2}】", SplitOperator, key, fieldStr));
                                    continue;
                                }

                                // Binary and picture fields are rejected because their values are
                                // not compared.
                                if (field.Type == FieldType.BinaryData || field.Type == FieldType.PictureFile)
                                {
                                    this.HasError = true;
                                    errorMsgs.Add(string.Format("{0}【{1}】项对应的表单中指标【{2}】为{3}类型，不支持检查", SplitOperator, key, fieldStr, field.Type == FieldType.BinaryData ? "二进制" : "图片"));
                                    continue;
                                }

                                if (fieldPks.Contains(field.ID))
                                {
                                    this.HasError = true;
                                    errorMsgs.Add(string.Format("{0}【{1}】项对应的表单中指标【{2}】为数据表的主键，不需要检查", SplitOperator, key, fieldStr));
                                    continue;
                                }

                                if (!fields.Contains(fieldStr))
                                {
                                    fields.Add(fieldStr);
                                }
                            }
                            // A form whose fields all failed is left out entirely. If two keys
                            // resolve to the same form code, only the first one's list is kept.
                            if (fields.Count > 0 && !dictFields.ContainsKey(formDefine.Code))
                            {
                                dictFields.Add(formDefine.Code, fields);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.HasError = true;
                        errorMsgs.Add(string.Format("{0}【{1}】项对应的表单检查出现异常，异常信息是{2}", SplitOperator, key, ex.Message));
                    }
                }
                return dictFields;
            }
            catch (Exception ex)
            {
                // Failures outside the per-key loop, such as building the controllers or reading
                // the INI file, give null instead of a partial map.
                this.HasError = true;
                errorMsgs.Add(string.Format("{1}检查出现异常，异常信息是{0}", ex.Message, SplitOperator));
                return null;
            }
        }

        /// <summary>
        /// 获取表单对应的表
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private static TableDefine GetTableDefineByForm(int formId, IRunTimeViewController viewCtrl)
        {
            // Only non-Common regions count as data regions. The form must have exactly one, and
            // it must map to exactly one table. Otherwise the method throws, and the caller
            // reports that as a per-key message.
            var formRegions = viewCtrl.GetAllRegionsInForm(formId);
            DataRegionDefine vDataRegion = null;
            int iCount = 0;
            foreach (var region in formRegions)
            {
                if (region.RegionKind != DataRegionKind.Common)
                {
                    vDataRegion = region;
                    iCount++;
                }
            }
            // No non-Common region means the form has only fixed regions, which have no repeated
            // rows to compare.
            if (iCount == 0 || vDataRegion == null)
            {
                throw new Exception("表单【" + formId + "】为固定表，不需要进行重复数据检查");
            }
            else if (iCount > 1)
            {
                throw new NotSupportedException("多区域的暂时不支持重复数据检查");
            }
            var tableDefines = viewCtrl.GetAllTableDefineInRegion(vDataRegion.ID);
            if (tableDefines.Count > 1)
            {
                throw new NotSupportedException("单一区域对应多个存储表的暂时不支持重复数据检查");
            }
            // The table of the single data region is the one whose business keys and fields are
            // checked.
            var tDefine = tableDefines[0];
            return tDefine;
        }
    }
}
