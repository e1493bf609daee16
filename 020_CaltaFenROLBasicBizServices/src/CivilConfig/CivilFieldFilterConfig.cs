/*
 * Reads and stores a per-task configuration that limits which fields and which filter formulas of
 * dynamic forms take part in data pick-up. The configuration travels between the business-config
 * store and memory as JSON text, through two converter callbacks that the query, insert and update
 * calls hand to the store's controller. GetFilterFields builds the same item dictionary from an
 * INI file: it checks every listed form, field code and formula against the task's definitions and
 * rewrites each formula so that every field reference names its storage table. Problems are
 * collected per form and then written into the caller's message list, with HasError set whenever
 * one is reported. A caller can then store the checked dictionary through UpdateConfig or
 * InsertConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.JavaLib.text;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.FormulaBuild;

using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using System.Web.Script.Serialization;


namespace CaltaFen.ROL.BasicBizServices.CivilConfig
{
    /// <summary>
    /// 民政定制，动态表过滤指标标定配置
    /// </summary>
    public class CivilFieldFilterConfig
    {
        /// <summary>
        /// Key under which the configuration is stored for a task; every query, insert and update
        /// below looks up or writes the record under this key together with the task id.
        /// </summary>
        public const string ConfigKey = @"CivilFieldFilterConfig";

        /// <summary>
        /// 是否开启指标过滤
        /// </summary>
        public bool EnableFieldFilter;

        /// <summary>
        ///  key：需要进行指标过滤的动态维度表单code
        ///  value：指标配置及指标过滤配置
        /// </summary>
        public Dictionary<string, CivilFieldFilterItem> CivilFieldFilterItems;

        /// <summary>
        /// JavaScriptSerializer creates objects through this parameterless constructor, so a stored
        /// JSON text that lacks a member leaves filtering disabled and the item dictionary empty
        /// rather than null.
        /// </summary>
        public CivilFieldFilterConfig()
        {
            EnableFieldFilter = false;
            CivilFieldFilterItems = new Dictionary<string, CivilFieldFilterItem>();
        }
    }

    /// <summary>
    /// 民政定制，动态表过滤指标标定配置的文件配置方式帮助类
    /// </summary>
    public class CivilFieldFilterHelper
    {
        /// <summary>
        /// 配置文件中，指定指标过滤的动态维度节点名称
        /// </summary>
        private const string SectionTables = "TAbles";
        /// <summary>
        /// 配置文件中，动态维度节点名称标识
        /// </summary>
        private const string IdentTableCount = "count";
        /// <summary>
        /// 配置文件中，动态维度节点下指标标识
        /// </summary>
        private const string IdentFieldCount = "ZB_count";
        /// <summary>
        /// 配置文件中，动态维度节点下筛选公式标识
        /// </summary>
        private const string IdentFmlCount = "Fml_count";
        /// <summary>
        /// 检查批注分隔
        /// </summary>
        private const string SplitOperator = "\t";
        /// <summary>
        /// 检查批注换行分隔
        /// </summary>
        private const string BreakLink = "\n";
        /// <summary>
        /// 是否存在错误，检查IniFile的时候会用到
        /// </summary>
        public bool HasError { get; private set; }

        /// <summary>
        /// Passed to the store as the deserializer callback. It returns null for null or empty text
        /// and for text that cannot be parsed, so callers see a wrapper whose Config is null and
        /// treat the task as having no configuration.
        /// </summary>
        private CivilFieldFilterConfig ConvertConfigByString(string serialstring)
        {
            if (string.IsNullOrEmpty(serialstring))
            {
                return null;
            }

            try
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                CivilFieldFilterConfig ret = js.Deserialize<CivilFieldFilterConfig>(serialstring);
                return ret;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Passed to the store as the serializer callback for Update and InsertConfig; the whole
        /// object, flag and item dictionary, becomes one JSON string.
        /// </summary>
        private string ConvertConfigToString(CivilFieldFilterConfig config)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            string ret = js.Serialize(config);
            return ret;
        }

        /// <summary>
        /// 任务是否存在指标过滤配置文件
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool HasPeriodTableConfig(int taskId)
        {
            // True only when a record exists under the civil key for this task and its text
            // deserialized; the enable flag is not consulted here.
            BusinessConfig<CivilFieldFilterConfig> config = BusinessConfigManagerFactory.NewInstance()
                .GetController()
                .QueryConfigByKeyInTask<CivilFieldFilterConfig>(CivilFieldFilterConfig.ConfigKey, taskId, ConvertConfigByString);
            return config != null && config.Config != null;
        }

        /// <summary>
        /// 任务是否开启指标过滤
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool IsTaskFieldFilterEnable(int taskId)
        {
            BusinessConfig<CivilFieldFilterConfig> config = BusinessConfigManagerFactory.NewInstance()
                .GetController()
                .QueryConfigByKeyInTask<CivilFieldFilterConfig>(CivilFieldFilterConfig.ConfigKey, taskId, ConvertConfigByString);
            // A missing record or text that cannot be parsed counts as disabled, the same as an
            // explicit false.
            return config != null && config.Config != null && config.Config.EnableFieldFilter;
        }

        /// <summary>
        /// 更新配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="civilFieldFilterItems"></param>
        /// <param name="enableFieldFilter"></param>
        public void UpdateConfig(int taskId, Dictionary<string, CivilFieldFilterItem> civilFieldFilterItems, bool enableFieldFilter)
        {
            BusinessConfig<CivilFieldFilterConfig> config = BusinessConfigManagerFactory.NewInstance()
                .GetController()
                .QueryConfigByKeyInTask<CivilFieldFilterConfig>(CivilFieldFilterConfig.ConfigKey, taskId, ConvertConfigByString);
            // With no stored record, or one whose text cannot be parsed, the call becomes an
            // insert, so callers may use UpdateConfig for both the first save and later saves.
            if (config == null || config.Config == null)
            {
                //新增
                this.InsertConfig(taskId, civilFieldFilterItems, enableFieldFilter);
                return;
            }
            config.Config.EnableFieldFilter = enableFieldFilter;
            // The items are copied into a new dictionary, so later adds or removes on the caller's
            // dictionary do not change the stored object; the item objects themselves are shared.
            // A null argument makes the copy constructor throw.
            config.Config.CivilFieldFilterItems = new Dictionary<string, CivilFieldFilterItem>(civilFieldFilterItems);

            BusinessConfigManagerFactory.NewInstance().GetController().Update<CivilFieldFilterConfig>(config, ConvertConfigToString);
        }

        /// <summary>
        /// 插入配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="civilFieldFilterItems"></param>
        /// <param name="enableFieldFilter"></param>
        public void InsertConfig(int taskId, Dictionary<string, CivilFieldFilterItem> civilFieldFilterItems,bool enableFieldFilter)
        {
            // Builds a fresh wrapper carrying the config key, a fixed description and the task id,
            // then hands it to the store with the JSON serializer.
            CivilFieldFilterConfig config = new CivilFieldFilterConfig();
            config.EnableFieldFilter = enableFieldFilter;
            config.CivilFieldFilterItems = new Dictionary<string, CivilFieldFilterItem>(civilFieldFilterItems);
            BusinessConfig<CivilFieldFilterConfig> refconfig = new BusinessConfig<CivilFieldFilterConfig>();
            refconfig.ConfigKey = CivilFieldFilterConfig.ConfigKey;
            refconfig.Desc = @"指标配置文件";
            refconfig.Config = config;
            refconfig.TaskID = taskId;
            BusinessConfigManagerFactory.NewInstance().GetController().InsertConfig<CivilFieldFilterConfig>(refconfig, ConvertConfigToString);
        }

        /// <summary>
        /// 查询配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public CivilFieldFilterConfig QueryConfig(int taskId)
        {
            BusinessConfig<CivilFieldFilterConfig> config = BusinessConfigManagerFactory.NewInstance()
                .GetController()
                .QueryConfigByKeyInTask<CivilFieldFilterConfig>(CivilFieldFilterConfig.ConfigKey, taskId, ConvertConfigByString);
            // Null means no configuration for the task (absent or unparsable); CivilPickUpHelper
            // relies on this null check before it reads the flag or the items.
            if (config == null || config.Config == null)
            {
                return null;
            }
            return config.Config;
        }

        /// <summary>
        /// 检查指标配置文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="taskDefine"></param>
        /// <param name="context"></param>
        /// <param name="errorMsgs"></param>
        /// <returns></returns>
        public Dictionary<string, CivilFieldFilterItem> GetFilterFields(string fileName, TaskDefine taskDefine, IContext context, List<string> errorMsgs)
        {
            // The flag is reset on every call and set again only by BuildErrorMsgs or by the catch
            // block, so it describes the most recent check alone.
            HasError = false;
            try
            {
                IniFiles ini = new IniFiles(fileName);
                // Expected INI layout: the table section holds count and item_0..item_{count-1},
                // each naming a form code; a section named after each form code holds ZB_count
                // with ZB_Item_j field codes and Fml_count with Fml_Item_j formulas. A missing or
                // zero count returns an empty dictionary and adds no messages.
                int count = ini.ReadInteger(SectionTables, IdentTableCount, 0);
                Dictionary<string, CivilFieldFilterItem> civilFieldFilterItemsRet = new Dictionary<string, CivilFieldFilterItem>();

                if (count > 0)
                {
                    IRunTimeViewCtlWithAuthority runtimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                    IDataDefinitionsRuntimeController runCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                    int taskId = taskDefine.ID;

                    List<string> formCodes = new List<string>();
                    List<string> notExsitsForms = new List<string>();
                    Dictionary<string, List<string>> notExsitsFields = new Dictionary<string, List<string>>();
                    Dictionary<string, List<string>> sameCodeFields = new Dictionary<string, List<string>>();
                    Dictionary<string, List<string>> fmlErrorList = new Dictionary<string, List<string>>();

                    for (int i = 0; i < count; i++)
                    {
                        string formIndex = string.Format("item_{0}", i);
                        // A missing entry reads as an empty code; the form lookup then fails and
                        // the empty code is listed among the forms that do not exist.
                        string formCode = ini.ReadString(SectionTables, formIndex, string.Empty);
                        FormDefine formDefine = runtimeView.QueryFormByCodeInTask(taskId, formCode);
                        if (formDefine != null)
                        {
                            formCodes.Add(formCode);
                            // The three per-form error lists are keyed by form code so that
                            // BuildErrorMsgs can report each form separately; the guards only
                            // avoid adding a key twice before the duplicate-form check further
                            // down throws.
                            if (!notExsitsFields.ContainsKey(formCode))
                            {
                                notExsitsFields.Add(formCode, new List<string>());
                            }
                            if (!sameCodeFields.ContainsKey(formCode))
                            {
                                sameCodeFields.Add(formCode, new List<string>());
                            }
                            if (!fmlErrorList.ContainsKey(formCode))
                            {
                                fmlErrorList.Add(formCode, new List<string>());
                            }
                            List<string> fieldNotFounds = notExsitsFields[formCode];
                            List<string> fieldSameList = sameCodeFields[formCode];
                            List<string> fmlErrorMsgs = fmlErrorList[formCode];
                            Dictionary<string, FieldDefine> formFieldDic = new Dictionary<string, FieldDefine>();
                            // formFieldDic receives the first definition of each field code in the
                            // form, while the returned counts show how often each code occurs;
                            // both are needed in the field check below.
                            Dictionary<string, int> formFieldCheck = GetFieldDefineByForm(formDefine, runCtrl, formFieldDic);
                            CivilFieldFilterItem nodeItem = new CivilFieldFilterItem();
                            //读取所有指标
                            int fieldCount = ini.ReadInteger(formCode, IdentFieldCount, 0);
                            for (int j = 0; j < fieldCount; j++)
                            {
                                string zb_Index = string.Format("ZB_Item_{0}", j);
                                string zb_Code = ini.ReadString(formCode, zb_Index, string.Empty);
                                if (!string.IsNullOrEmpty(zb_Code))
                                {
                                    // A field code is accepted only if the form holds it exactly
                                    // once. For example, if two fields of the form share code X,
                                    // its count is 2 and X is reported as a repeated code instead
                                    // of being added.
                                    if (formFieldCheck.ContainsKey(zb_Code) && formFieldDic.ContainsKey(zb_Code))
                                    {
                                        if (formFieldCheck[zb_Code] > 1)
                                        {
                                            //存在2个指标，不唯一的情况
                                            fieldSameList.Add(zb_Code);
                                        }
                                        else
                                        {
                                            nodeItem.FieldDefines.Add(zb_Code);
                                        }
                                    }
                                    else
                                    {
                                        // Codes the form does not contain are only reported; they
                                        // do not stop reading the rest of the fields.
                                        fieldNotFounds.Add(zb_Code);
                                    }
                                }
                            }
                            //解析筛选公式
                            int fmlCount = ini.ReadInteger(formCode, IdentFmlCount, 0);
                            if (fmlCount > 0)
                            {
                                // The checker is created per form, so formulas are validated in
                                // the context of that form's fields.
                                IFormulaSyntaxChecker checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(context, taskId, formDefine.ID);
                                for (int j = 0; j < fmlCount; j++)
                                {
                                    string fml_index = string.Format("Fml_Item_{0}", j);
                                    string fmlItem = ini.ReadString(formCode, fml_index, string.Empty);
                                    if (!string.IsNullOrEmpty(fmlItem))
                                    {
                                        string errorRet;
                                        // The formula is checked twice: first as written, then
                                        // after GetFmlItem has prefixed field references with
                                        // their storage table codes, so a rewrite that breaks the
                                        // syntax is reported with its own message.
                                        bool isSuccess = checker.CheckConditionSyntax(fmlItem, out errorRet);
                                        if (isSuccess)
                                        {
                                            string tableCode;
                                            string fmlItemRet = GetFmlItem(formCode, fml_index, fmlItem, formFieldDic, runCtrl, checker.GetParserExpression(fmlItem), out tableCode);
                                            isSuccess = checker.CheckConditionSyntax(fmlItemRet, out errorRet);
                                            if (isSuccess)
                                            {
                                                List<string> exList;
                                                // Accepted formulas are grouped by the storage table
                                                // their fields belong to; GetSetFields later joins
                                                // each group with and.
                                                if (nodeItem.FmlItems.TryGetValue(tableCode, out exList))
                                                {
                                                    exList.Add(fmlItemRet);
                                                }
                                                else
                                                {
                                                    exList = new List<string>();
                                                    exList.Add(fmlItemRet);
                                                    nodeItem.FmlItems.Add(tableCode, exList);
                                                }
                                            }
                                            else
                                            {
                                                fmlErrorMsgs.Add(
                                                    string.Format("[{0}]节点下的{1}项对应的公式{2}替换为RO公式出错，原因是{3}",
                                                                    formCode,
                                                                    fml_index,
                                                                    fmlItem,
                                                                    errorRet));
                                            }
                                        }
                                        else
                                        {
                                            fmlErrorMsgs.Add(
                                                string.Format("[{0}]节点下的{1}项对应的公式{2}错误，原因是{3}",
                                                                formCode,
                                                                fml_index,
                                                                fmlItem,
                                                                errorRet));
                                        }
                                    }
                                }
                            }
                            // A form code listed twice under the table section throws here; the
                            // catch below turns this into a single exception message and a null
                            // result, discarding everything read so far.
                            if (!civilFieldFilterItemsRet.ContainsKey(formCode))
                            {
                                civilFieldFilterItemsRet.Add(formCode, nodeItem);
                            }
                            else
                            {
                                //index错误
                                throw new Exception(@"不应该出现2个相同的节点，重复的节点是" + string.Format("[{0}]", formCode));
                            }
                        }
                        else
                        {
                            // Forms that do not exist in the task are skipped entirely, including
                            // any fields or formulas configured under their section.
                            notExsitsForms.Add(formCode);
                        }
                    }
                    //建立检查信息
                    this.BuildErrorMsgs(formCodes, notExsitsForms, notExsitsFields, sameCodeFields, fmlErrorList, errorMsgs);
                }
                return civilFieldFilterItemsRet;
            }
            catch (Exception ex)
            {
                // Any exception, including the duplicate-form and multi-table errors thrown in
                // this class, ends the check with HasError set, one message holding the exception
                // text and a null result.
                this.HasError = true;
                errorMsgs.Add(string.Format("{0}检查出现异常，异常信息是{1}", SplitOperator, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Rewrites a formula that has already passed the syntax check so that each reference to a
        /// field of this form reads TableCode[FieldCode], and returns through tableCode the single
        /// storage table those fields share. Tokens that do not name a field of the form are left
        /// as written.
        /// </summary>
        private string GetFmlItem(string formCode,
            string identFml,
            string fmlItem,
            Dictionary<string, FieldDefine> fieldDic,
            IDataDefinitionsRuntimeController dataCtrl,
            Expression expression,
            out string tableCode)
        {
            tableCode = string.Empty;
            // With no parsed main node the text is returned unchanged and tableCode stays empty.
            if (expression.MainNode == null)
            {
                return fmlItem;
            }

            StringBuilder fmlBuiler = new StringBuilder();
            fmlBuiler.Append(fmlItem);
            // The unmodified text is kept only for the error message thrown when the fields span
            // several tables.
            string originalFml = fmlBuiler.ToString();

            List<Token> replaceTokens = new List<Token>();
            GetChildTokens(expression.MainNode, replaceTokens);

            // GetChildTokens adds only the tokens of child nodes, so a formula whose root is
            // itself a single data node needs its root token added here.
            if (expression.MainNode is DynamicDataNode)
            {//公式本身就只有一个指标或者维度
                replaceTokens.Add(expression.MainNode.Token);
            }
            // Replacing the token that starts last first keeps the start and stop positions of
            // earlier tokens valid, because every splice changes only text after those tokens.
            replaceTokens.Sort((t1, t2) => { return t2.startPos - t1.startPos; });//从后往前
            HashSet<string> tableCodes = new HashSet<string>();
            foreach (Token token in replaceTokens)
            {
                if (fieldDic.ContainsKey(token.data))
                {
                    FieldDefine fieldDefine = fieldDic[token.data];
                    TableDefine tableDefine = dataCtrl.QueryTableDefine(fieldDefine.OwnerTableID);
                    if (tableDefine != null)
                    {
                        if (!tableCodes.Contains(tableDefine.Code))
                        {
                            tableCodes.Add(tableDefine.Code);
                        }
                        // Splices in the prefixed reference. For "A>1" where A has startPos 0 and
                        // stopPos 1 and lives in table T, the text becomes "" + "T[A]" + ">1",
                        // giving "T[A]>1".
                        fmlBuiler.Length = 0;
                        fmlBuiler.Append(fmlItem.Substring(0, token.startPos));
                        fmlBuiler.AppendFormat("{0}[{1}]", tableDefine.Code, token.data);
                        fmlBuiler.Append(fmlItem.Substring(token.stopPos));
                        fmlItem = fmlBuiler.ToString();
                    }
                }
            }

            // The exception is not caught in GetFilterFields' loop, so one such formula ends the
            // whole file check through its catch block and yields a null result.
            if (tableCodes.Count > 1)
            {
                //一条公式中，指标来自多个表
                throw new Exception(string.Format("[{0}]节点下的{1}项对应的公式{2}错误，原因是一条过滤公式包含2个存储表。", formCode, identFml, originalFml));
            }
            // When no token matched a field of this form, tableCode stays empty.
            if (tableCodes.Count > 0)
            {
                // Exactly one table code is left at this point, so taking the first element of the
                // set is unambiguous.
                tableCode = tableCodes.ToList()[0];
            }
            return fmlItem;
        }

        /// <summary>
        /// 获取所有指标内容，包括表达式的中的指标
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="replaceTokens"></param>
        private static void GetChildTokens(Node parentNode, List<Token> replaceTokens)
        {
            // Walks the expression tree depth first and collects the token of every dynamic data
            // node below the given node. The order of collection does not matter because
            // GetFmlItem sorts the tokens afterwards.
            int childCount = ((NodeContainer)parentNode).ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                Node node = ((NodeContainer)parentNode).GetChild(i);
                if (node != null)
                {
                    GetChildTokens(node, replaceTokens);
                    if (node is DynamicDataNode)
                    {
                        replaceTokens.Add(node.Token);
                    }
                }
            }
        }

        /// <summary>
        /// Counts how often each field code occurs in the form and fills fieldDic with the first
        /// definition of each code. GetFilterFields uses a count above 1 to report a code as
        /// repeated.
        /// </summary>
        private Dictionary<string, int> GetFieldDefineByForm(FormDefine formDefine, IDataDefinitionsRuntimeController dataCtrl, Dictionary<string, FieldDefine> fieldDic)
        {
            Dictionary<string, int> filedSameDic = new Dictionary<string, int>();
            var fieldDefines = dataCtrl.GetAllFieldsInForm(formDefine.ID);
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                string code = fieldDefine.Code;
                if (!filedSameDic.ContainsKey(code))
                {
                    filedSameDic.Add(code, 1);
                    fieldDic.Add(code, fieldDefine);
                }
                else
                {
                    filedSameDic[code] = filedSameDic[code] + 1;
                }
            }
            return filedSameDic;
        }

        /// <summary>
        /// Appends a report block to errorMsgs: first the table section, listing the forms that do
        /// not exist, then one block per found form in the order the file listed them, reporting
        /// missing fields, repeated codes and bad formulas. Each line starts with a tab and each
        /// block ends with a line break; HasError is set whenever any of these lists is non-empty.
        /// </summary>
        private void BuildErrorMsgs(List<string> formCodes, List<string> notExsitsForms, Dictionary<string, List<string>> notExsitsFields, Dictionary<string, List<string>> sameCodeFields, Dictionary<string, List<string>> fmlErrorList, List<string> errorMsgs)
        {
            errorMsgs.Add(string.Format("{0}开始检查[{1}]节点", SplitOperator, SectionTables));
            string formNotFounds = this.GetErrorMsg(notExsitsForms);
            if (!string.IsNullOrEmpty(formNotFounds))
            {
                this.HasError = true;
                errorMsgs.Add(string.Format("{2}[{0}]节点下的表单{1}不存在，对应表单下的指标被自动忽略", SectionTables, formNotFounds, SplitOperator));
            }
            else
            {
                errorMsgs.Add(string.Format("{0}[{1}]节点无错误", SplitOperator, SectionTables));
            }
            errorMsgs.Add(string.Format("{0}[{1}]节点检查结束{2}", SplitOperator, SectionTables, BreakLink));
            foreach (string formcode in formCodes)
            {
                errorMsgs.Add(string.Format("{0}开始检查[{1}]节点", SplitOperator, formcode));
                // Every code in formCodes had all three lists created in GetFilterFields, so these
                // lookups cannot miss.
                List<string> fieldNotFounds = notExsitsFields[formcode];
                List<string> fieldSamelist = sameCodeFields[formcode];
                List<string> fmlErrorMsgs = fmlErrorList[formcode];
                bool isError = false;
                string fieldsNotFounds = this.GetErrorMsg(fieldNotFounds);
                if (!string.IsNullOrEmpty(fieldsNotFounds))
                {
                    this.HasError = true;
                    isError = true;
                    errorMsgs.Add(string.Format("{2}[{0}]节点下的指标{1}不存在", formcode, fieldsNotFounds, SplitOperator));
                }
                string fieldsSame = this.GetErrorMsg(fieldSamelist);
                if (!string.IsNullOrEmpty(fieldsSame))
                {
                    this.HasError = true;
                    isError = true;
                    errorMsgs.Add(string.Format("{2}[{0}]节点下的指标{1}代码重复，请修改", formcode, fieldsSame, SplitOperator));
                }
                string fmlErrors = this.GetErrorMsg(fmlErrorMsgs);
                if (!string.IsNullOrEmpty(fmlErrors))
                {
                    this.HasError = true;
                    isError = true;
                    errorMsgs.Add(string.Format("{2}[{0}]节点下的公式{1}错误，请修改", formcode, fmlErrors, SplitOperator));
                }
                if (!isError)
                {
                    errorMsgs.Add(string.Format("{0}节点[{1}]无错误", SplitOperator, formcode));
                }
                errorMsgs.Add(string.Format("{0}节点[{1}]检查结束{2}", SplitOperator, formcode, BreakLink));
            }
        }

        /// <summary>
        /// Joins the entries with the "、" separator and drops the trailing separator. For example,
        /// the entries a and b give "a、b"; an empty list gives an empty string, which callers read
        /// as no error.
        /// </summary>
        private string GetErrorMsg(List<string> errorList)
        {
            if (errorList.Count > 0)
            {
                StringBuilder errorMsg = new StringBuilder();
                foreach (string error in errorList)
                {
                    errorMsg.Append(error);
                    errorMsg.Append("、");
                }
                errorMsg.Length = errorMsg.Length - "、".Length;
                return errorMsg.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// 用于存储民政指标过滤器的配置
    /// </summary>
    [Serializable]
    public class CivilFieldFilterItem
    {
        /// <summary>
        /// 公共的指标配置
        /// </summary>
        public List<string> FieldDefines { get; set; }

        /// <summary>
        /// 公共的指标表达式，key值为指标所在的存储表代码
        /// </summary>
        public Dictionary<string, List<string>> FmlItems { get; set; }

        /// <summary>
        /// Both collections start empty so that an item read from the INI file or from JSON is
        /// never null. In GetSetFields an empty FieldDefines list means every field of the form is
        /// used.
        /// </summary>
        public CivilFieldFilterItem()
        {
            FieldDefines = new List<string>();
            FmlItems = new Dictionary<string, List<string>>();
        }
    }
}
