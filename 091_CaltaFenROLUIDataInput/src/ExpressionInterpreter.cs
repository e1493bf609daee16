/*
 * Fills print labels with data values in two ways. BuidXmlLabelsForBillPrint reads an XML list of
 * named labels and extracts every {expression} from each label's text. It resolves each expression
 * as a fixed label or through ISimpleAccess, then emits new escaped XML with the values
 * substituted. FormulaGridData rewrites a PrintLabels collection in place. Fixed labels are
 * resolved directly, while other labels are syntax-checked and added as columns to one IDataQuery,
 * whose first result row fills them; labels that fail the check are collected into a message that
 * is logged. Both paths require a context and entity keys on PrintBaseParam.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Security;
using com.miletra.expression.common;
using CaltaFen.Nep;
using com.miletra.expression.data;
using com.miletra.expression.parsing;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.DataInput.Plugin.DatabaseLabelsServices;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Profile;
using CaltaFen.Framework;

namespace CaltaFen.ROL.UI.DataInput
{
  
    public static  class ExpressionInterpreter
    {
        /// <summary>
        /// 从xml转换，并赋值给标签(系统打印记录模板使用)
        /// </summary>
        /// <param name="xmlLabels"></param>
        /// <param name="baseParam"></param>
        /// <param name="formDefine"></param>
        /// <returns></returns>
        public static string BuidXmlLabelsForBillPrint(string xmlLabels, PrintBaseParam baseParam, FormDefine formDefine)
        {
            CheckArguments(baseParam);

            Dictionary<string, List<string>> expDic = GetExpFromXml(xmlLabels);
            // Null means the XML had no label elements, and the caller receives null instead of
            // XML.
            if (expDic == null) { return null; }
            // Values are keyed by label name, which ReplaceValForXml uses to match each label
            // element.
            Dictionary<string, List<object>> valDic = QueryByExpression(baseParam.Context, baseParam.Entitys, baseParam.TaskId, expDic, formDefine);
            return ReplaceValForXml(valDic, xmlLabels);
        }
        /// <summary>
        /// 根据表达式查询数据并赋到标签上(自定义打印公式打印使用)
        /// </summary>
        /// <param name="printLabels">标签</param>
        /// <param name="formDefine"></param>
        /// <param name="baseParam"></param>
        /// <param name="measureConvertProfileDefine"></param>
        public static void FormulaGridData(PrintLabels printLabels, FormDefine formDefine, PrintBaseParam baseParam, MeasureConvertProfileDefine measureConvertProfileDefine = null)
        {
            // A null label collection returns before the arguments are validated.
            if (null == printLabels) { return; }

            CheckArguments(baseParam);

            if (null == formDefine)
                throw new NullReferenceException("所选表单不存在！");

            int nCount = printLabels.Count;

            // With no labels nothing is queried and nothing is logged.
            if (nCount > 0)
            {
                IContext context = baseParam.Context;
                string errorMessage = DoQueryByLabels(printLabels, formDefine, baseParam, measureConvertProfileDefine);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // Only labels that failed the syntax check appear in errorMessage, e.g.
                    // "{A}{B}".
                    LogInfo log = LogUtils.NewLogInfo(LogKind.SystemPrintManager, "打印标签公式解析", string.Format("用户({0})打印标签公式解析出现异常，异常公式标签：{1}", context.GetRolContext().UserName, errorMessage), context.GetRolContext().UserID, baseParam.ModuleName);
                    context.LogOutsideTransaction<LogInfo>(log);
                }
            }
        }
        /// <summary>
        /// 根据表达式查询数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entitys"></param>
        /// <param name="taskId"></param>
        /// <param name="expDic"></param>
        /// <param name="formDefine"></param>
        /// <returns></returns>
        static Dictionary<string, List<object>> QueryByExpression(IContext context, NameValueSet entitys, int taskId, Dictionary<string, List<string>> expDic, FormDefine formDefine)
        {
            // Labels without any expression are left out of the result, so ReplaceVal keeps their
            // text unchanged.
            Dictionary<string, List<object>> dic = new Dictionary<string, List<object>>();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            foreach (KeyValuePair<string, List<string>> item in expDic)
            {
                string labelName = item.Key;
                List<string> expList = item.Value;
                if (expList.Count == 0) { continue; }

                List<object> valList = GetValList(expList, taskId, entitys, simpleAccess, context, formDefine);
                dic.Add(labelName, valList);
            }
            return dic;
        }
        /// <summary>
        /// 查询数据值
        /// </summary>
        /// <param name="expList"></param>
        /// <param name="taskId"></param>
        /// <param name="entitys"></param>
        /// <param name="simpleAccess"></param>
        /// <returns></returns>
        static List<object> GetValList(IEnumerable<string> expList, int taskId, NameValueSet entitys, ISimpleAccess simpleAccess, IContext context, FormDefine formDefine)
        {
            // Callers pass only non-empty lists, so the list is always created on the first pass.
            List<object> valList = null;
            foreach (string exp in expList)
            {
                if (valList == null)
                {
                    valList = new List<object>();
                }

                simpleAccess.RowLocator = entitys;
                // No conversion profile is passed, so #RPTMONEYUNIT falls back to the user's
                // default profile here.
                string val = QueryCustomExpression(exp, formDefine, taskId, entitys, context, null);
                
                // An unchanged result means the text is not a fixed label, so it is evaluated as a
                // data expression.
                if (val.Equals(exp))
                {
                    try
                    {
                        AbstractData data = simpleAccess.Evaluate(taskId, exp);
                        // Values of dataType 1 are formatted with "N", which uses the current
                        // culture with two decimals, e.g. 1234.5 becomes "1,234.50" under en-US.
                        val = (data.dataType == 1) ? data.AsFloat.ToString("N") : data.AsString;//小数类型需要转换
                    }
                    catch (Exception)
                    {
                        // On failure the value becomes the expression in braces, so the later
                        // replacement leaves the label text as written; the failure is logged
                        // under a fixed module name.
                        val = "{" + exp + "}";
                        LogInfo log = LogUtils.NewLogInfo(LogKind.SystemPrintManager, "打印标签公式解析", string.Format("用户({0})打印标签公式解析出现异常，异常公式标签：{1}", context.GetRolContext().UserName, val), context.GetRolContext().UserID, "自定义打印");
                        context.LogOutsideTransaction<LogInfo>(log);
                    }
                }
                valList.Add(new ExpObject() { Expression = exp, Value = val });
            }

            return valList;
        }
        /// <summary>
        /// 对自定义公式进行处理
        /// </summary>
        /// <param name="label"></param>
        /// <param name="formDefine"></param>
        /// <param name="taskId"></param>
        /// <param name="entitys"></param>
        /// <param name="context"></param>
        /// <param name="measureConvertProfileDefine"></param>
        /// <returns></returns>
        static string QueryCustomExpression(string label, FormDefine formDefine, int taskId, NameValueSet entitys, IContext context,MeasureConvertProfileDefine measureConvertProfileDefine)
        {
            // Labels are matched exactly and case-sensitively. Any other text is returned
            // unchanged, which callers use as the sign that it is not a fixed label.
            if (label == "#RPTMAINTITLE")
            {
                return (null == formDefine) ? "" : formDefine.Title;
            }
            else if (label == "#RPTSUBTITLE")
            {
                return (null == formDefine) ? "" : formDefine.SubTitle;
            }     
            else if (label == "#REPORTNUM")
            {
                return (null == formDefine) ? "" : formDefine.SerialNumber;
            }
            else if (label=="#RPTMONEYUNIT")
            {
                // The user's default profile is queried before the null check on formDefine.
                MeasureConvertProfileDefine defaultConvertProfileDefine = MeasureConvertProfileManager.QueryProfile(context.GetRolContext().UserID);
                if (null == formDefine)
                    return "";
                bool bIsAllowable = formDefine.MeasureUnit != null && AmountUnitManager.IsAllowableMeasureUnit(formDefine.MeasureUnit);
                // A disallowed unit is returned as it is and a missing one as "", with no conversion
                // title applied.
                if (!bIsAllowable)
                    return formDefine.MeasureUnit ?? "";
                // Unit title priority: an explicit profile, then the user's default profile, then
                // the form's own unit. For example, with no profiles the result is
                // formDefine.MeasureUnit itself.
                if (measureConvertProfileDefine == null)
                {
                    if (null == defaultConvertProfileDefine)
                        return formDefine.MeasureUnit;
                    return defaultConvertProfileDefine.UnitTitle;
                }
                else
                    return measureConvertProfileDefine.UnitTitle;
            }
            else if(label== "[sys_unittitle]")
                return GetEntityInfoByKey(entitys, taskId,context).Title;

            return label;
        }

        #region private
        /// <summary>
        /// 遍历列表，赋值
        /// </summary>
        /// <param name="printLabels"></param>
        /// <param name="formDefine"></param>
        /// <param name="baseParam"></param>
        /// <param name="measureConvertProfileDefine"></param>
        /// <returns></returns>
        static string DoQueryByLabels(PrintLabels printLabels, FormDefine formDefine, PrintBaseParam baseParam, MeasureConvertProfileDefine measureConvertProfileDefine)
        {
            // The order matters: DoQueryCustomLabels must add every expression column before
            // DoQueryOtherLabels executes the query.
            string errorMessage = "";
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(baseParam.Context);
            dataQuery.DataAreaCode = baseParam.DataArea;
            dataQuery.DefaultTaskId = baseParam.TaskId;
            dataQuery.MasterKeys = baseParam.Entitys;

            //得到固定公式编码同自定义表达式栏列的映射
            Dictionary<int, int> columns = DoQueryCustomLabels(printLabels, formDefine, baseParam, measureConvertProfileDefine, dataQuery, ref errorMessage);

            //添加获取数据列
            DoQueryOtherLabels(dataQuery, columns, printLabels, baseParam.Context);

            return errorMessage;
        }
        /// <summary>
        /// 处理固定公式
        /// </summary>
        static Dictionary<int,int> DoQueryCustomLabels(PrintLabels printLabels,FormDefine formDefine,PrintBaseParam baseParam,MeasureConvertProfileDefine measureConvertProfileDefine, IDataQuery dataQuery,ref  string errorMessage)
        {
            int nCount = printLabels.Count;
            int taskid = baseParam.TaskId;
            IContext context = baseParam.Context;
            Dictionary<int, int> columns = new Dictionary<int, int>();
            // formDefine was already checked for null by FormulaGridData, so formDefine.ID is
            // available here.
            IFormulaSyntaxChecker checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(context,taskid,formDefine.ID);
            for (int i = 0; i < nCount; i++)
            {
                string label = printLabels.GetLabel(i);
                // Every label is first overwritten with its fixed-label result, or with its own
                // text. Labels that fail the syntax check or get no data therefore keep their
                // expression text.
                printLabels[i] = QueryCustomExpression(label, formDefine, taskid,baseParam.Entitys,context, measureConvertProfileDefine);    
                // Empty labels, labels starting with '#', and [sys_unittitle] are never sent to
                // the query. A '#' label other than the fixed four stays as literal text.
                if (!string.IsNullOrEmpty(label) && label[0] != '#' && label != "[sys_unittitle]")
                {
                    string message;
                    if (!checker.CheckEvaluateSyntax(label, out message))
                        errorMessage += "{" + label + "}";
                    else
                    {
                        var column = dataQuery.AddExpressionColumn(label);
                        // For labels 0 "#RPTMAINTITLE", 1 "X" and 2 "Y", the map becomes {column
                        // of X: 1, column of Y: 2}.
                        columns[column] = i;//label在表达式列里的索引与该label在printLabels里索引的映射
                    }
                }                       
            }
            return columns;
        }
        /// <summary>
        /// 处理非固定公式
        /// </summary>
        static void DoQueryOtherLabels(IDataQuery dataQuery,Dictionary<int,int>columns, PrintLabels printLabels,IContext context)
        {
            // The using block disposes the result table once the values are copied out.
            using (IReadonlyTable dataTable = dataQuery.ExecuteReader(context))
            {
                // If the query returns no rows, the expression labels keep the text set in
                // DoQueryCustomLabels.
                if (dataTable.Count > 0)
                {
                    // Only the first row is read; any further rows are ignored.
                    IDataRow row = dataTable[0];//肯定只有一行
                    foreach (var columnId in columns.Keys)
                    {
                        int printLabelsIndex = columns[columnId];
                        printLabels[printLabelsIndex] = row.GetAsString(columnId);
                    }
                }
            }
        }

        /// <summary>
        /// 获取默认视图中实体键值为指定实体键值的指定行
        /// </summary>
        /// <param name="entitys">实体键值键值对</param>
        /// <param name="taskId">任务id</param>
        /// <param name="context">Context实例</param>
        /// <returns>指定行</returns>
        private static IDataRow GetEntityInfoByKey(NameValueSet entitys, int taskId, IContext context)
        {
            // The false/true argument selects the entity key field name and the period key field
            // name respectively.
            string entityKey = DataInputCommon.GetEntityFieldKey(context, taskId, false);
            string periodKey = DataInputCommon.GetEntityFieldKey(context, taskId, true);
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
           
            // The only master key is the period value taken from entitys, stored under the fixed
            // key "时期".
            entityQuery.MasterKeys = new NameValueSet();
            entityQuery.LoadMode = EntityLoadMode.Current;
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = GetDefaultEntityViewDefine(taskId, context);
            entityQuery.DataAreaCode = string.Empty;
            entityQuery.DefaultTaskId = taskId;
            entityQuery.MasterKeys["时期"] = entitys[periodKey];
            IDataRow result;
            using (IEntityTable table = entityQuery.ExecuteReader(context))
            {
                // The row is looked up by the entity key value, and the table is disposed before
                // the row is returned.
                result = table.FindByEntityKey(entitys[entityKey]);
            }
            return result;
        }
        /// <summary>
        /// 获取默认实体视图定义
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="context">Context实例</param>
        /// <returns>默认实体视图定义</returns>
        private static EntityViewDefine GetDefaultEntityViewDefine(int taskId, IContext context)
        {          
            // Returns the first master entity view of the task whose table is not a period entity,
            // or null when every master entity is a period entity. A NullReferenceException, for
            // example from a missing task definition, is rethrown as an ArgumentException naming
            // taskId.
            try
            {
                TaskDefine taskDefine = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).QueryTaskDefine(taskId);
                IEntityViewRuntimeController entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
                for (int i = 0; i < taskDefine.MasterEntitiyCount; i++)
                {
                    EntityViewDefine entityViewDefine = entityViewRuntimeController.QueryEntityView(taskDefine.MasterEntitiesID[i]);
                    if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                    {
                        return entityViewDefine;
                    }
                }
            }
            catch (NullReferenceException)
            {
                throw new ArgumentException(
                    string.Format("指定的" + StaticNames.StaticName.Upload + "任务ID:{0}不存在。", taskId), "taskId");
            }
            return null;
        }
        /// <summary>
        /// 把表达式从Xml中取出来
        /// </summary>
        /// <param name="xmlLabels"></param>
        /// <returns></returns>
        static Dictionary<string, List<string>> GetExpFromXml(string xmlLabels)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Without a resolver, XmlDocument does not fetch external DTDs or entities while
            // loading.
            xmlDoc.XmlResolver = null;
            if (xmlLabels == null) { throw new System.ArgumentNullException("xmlLabels", "GetExpFromXml方法未找到标签参数！"); }
            xmlDoc.LoadXml(xmlLabels);
            // Only label elements directly under a root labels element are read.
            XmlNodeList labels = xmlDoc.SelectNodes("/labels/label");
            return BuildDicFromLabels(labels);
        }
        /// <summary>
        /// 构造表达式字典
        /// </summary>
        /// <param name="labels"></param>
        /// <returns></returns>
        private static Dictionary<string, List<string>> BuildDicFromLabels(XmlNodeList labels)
        {
            // With no labels the result is null, which BuidXmlLabelsForBillPrint passes on as
            // null.
            if (labels.Count == 0) { return null; }
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            foreach (XmlNode node in labels)
            {
                List<string> list = LoadFormulas(node.InnerText);
                // Each label needs a name attribute, and names must be unique, because
                // Dictionary.Add throws ArgumentException on a duplicate key.
                if (node.Attributes != null) dic.Add(node.Attributes["name"].Value, list);
            }
            return dic;
        }
        /// <summary>
        /// 提取所有表达式
        /// </summary>
        /// <param name="xmlValue"></param>
        /// <returns></returns>
        static List<string> LoadFormulas(string xmlValue)
        {
            List<string> formulas = new List<string>();
            // Collects the text between each "{" and the next "}". For example, "a{x}b{y}" gives
            // ["x","y"], "{a{b}}" gives ["a{b"], "{}" gives an empty entry, and an unclosed "{"
            // ends the scan.
            for (int offSet = 0; offSet >= 0; )
            {
                int from = xmlValue.IndexOf("{", offSet, StringComparison.CurrentCultureIgnoreCase);
                int to = from >= 0 ? xmlValue.IndexOf("}", from + 1, StringComparison.CurrentCultureIgnoreCase) : -1;
                if (from >= 0 && from < to)
                {
                    from++;
                    formulas.Add(xmlValue.Substring(from, to - from));
                }
                offSet = to != -1 ? to + 1 : -1;
            }
            return formulas;
        }
        /// <summary>
        /// 赋值到标签上
        /// </summary>
        /// <param name="valDic"></param>
        /// <param name="xmlLabels"></param>
        /// <returns></returns>
        static string ReplaceValForXml(Dictionary<string, List<object>> valDic, string xmlLabels)
        {
            // The original XML is parsed again, so the values are substituted into fresh nodes.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            if (xmlLabels == null) { throw new System.ArgumentNullException("xmlLabels", "ReplaceValForXml方法未找到标签参数！"); }
            xmlDoc.LoadXml(xmlLabels);
            XmlNodeList labels = xmlDoc.SelectNodes("/labels/label");
            return ReplaceVal(valDic, labels);
        }
        /// <summary>
        /// 赋值数据到标签上
        /// </summary>
        /// <param name="valDic"></param>
        /// <param name="labels"></param>
        /// <returns></returns>
        private static string ReplaceVal(Dictionary<string, List<object>> valDic, XmlNodeList labels)
        {
            #region 修改，将输出改为xml，不用在服务端进行转义
            // The output is built as a new string, and every name and value is escaped by
            // XmlStrAppend.
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><labels>", 16);            
            foreach (XmlNode node in labels)
            {
                var sbnode = XmlStrAppend(node, valDic);
                if (sbnode != null) 
                    sb.Append(sbnode);
            }
            sb.Append("</labels>");
            return sb.ToString();
            #endregion
        }

        private static StringBuilder XmlStrAppend(XmlNode xmlNode, Dictionary<string, List<object>> valDic)
        {
            StringBuilder sb = new StringBuilder("<label name=\"", 16);
            if (xmlNode.Attributes != null)
            {
                string lableName = xmlNode.Attributes["name"].Value;
                sb.Append(SecurityElement.Escape(lableName));
                // A label with empty text becomes a self-closing element without a value lookup.
                if (xmlNode.InnerText.Equals(""))
                {
                    sb.Append("\"/>");
                    return sb;
                }
                List<object> expList;
                if (valDic != null && valDic.TryGetValue(lableName, out expList))//当值字典不为空，并且该label名称在值字典里有返回结果时
                {
                    foreach (ExpObject exp in expList)
                    {
                        // Replaces every occurrence of "{expression}" in the label text.
                        // Expressions that failed keep their braced form, so their text is
                        // unchanged.
                        xmlNode.InnerText = xmlNode.InnerText.Replace("{" + exp.Expression + "}", exp.Value);
                    }
                }
                sb.Append("\">");
                // The label names and values are escaped before they are appended to the XML
                // output.
                sb.Append(SecurityElement.Escape(xmlNode.InnerText));
                sb.Append("</label>");
                return sb;
            }
            // Nodes without an attribute collection are left out of the output.
            return null;
        }
        /// <summary>
        /// 参数校验
        /// </summary>
        /// <param name="baseParam"></param>
        private static void CheckArguments(PrintBaseParam baseParam)
        {
            //Context/实体键
            if (baseParam.Context == null || baseParam.Entitys == null)
            {
                // Only Context and Entitys are required; TaskId, DataArea and ModuleName are not
                // checked.
                throw new ArgumentNullException("baseParam");
            }

        }
        #endregion
    }
}
