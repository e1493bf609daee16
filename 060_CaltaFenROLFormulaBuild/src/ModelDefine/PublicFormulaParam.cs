/*
 * Holds the constants and static helpers shared by the formula-building screens. These cover
 * session and module key names, the common operator and function palette, field-tree id parsing,
 * builders for option tags and the formula list HTML, and formula syntax checking. Checking starts
 * in the multi-formula VerifyFormula, which checks one formula with a fresh checker through the
 * single-formula overloads that dispatch on ExprType. When that check reports
 * ComplexDefinitionNotFoundException, VerifyComplexFormula passes the saved formulas of the form,
 * then the earlier edited formulas, through one shared checker before checking the target again.
 * GetCommonOperFun produces the palette rows that GetCommonOperFunItem turns into tree items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Functions.Complex;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.DataSet;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep;
using CaltaFen.Nep.Logging;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine {
   

    /// <summary>
    /// 公式界面使用到的一些静态参数，如常用函数定义、静态属性的名称定义等等
    /// </summary>
    public class PublicFormulaParam {
        /// <summary>
        /// 定义一个任务ID，没有任何意义
        /// </summary>
        public const string TaskId = "FormulaTaskId";
        /// <summary>
        /// 在表格显示公式代码中的参数
        /// 用于显示代码而不是汉字信息，供会计参考
        /// </summary>
        public const string ShowTableCode = "ShowTableCode";
        /// <summary>
        /// 在表格显示公式代码中的参数
        /// 用于同时显示代码和汉字信息，供会计参考
        /// </summary>
        public const string ShowTableBoth = "ShowTableBoth";
        /// <summary>
        /// 在表格显示公式代码中的参数
        /// 用于显示标题
        /// </summary>
        public static readonly string ShowTableTitle = "ShowTableTitle";
        /// <summary>
        /// 按序号描述
        /// </summary>
        public static readonly string DesByNumber = "DesByNumber";
        /// <summary>
        /// 按代码描述
        /// </summary>
        public static readonly string DesByCode = "DesByCode";
        /// <summary>
        /// 按中文描述
        /// </summary>
        public static readonly string DesByCHN = "DesByCHN";
        /// <summary>
        /// 代表数据仓库数据，用作名称
        /// </summary>
        public const string AsDwInfo = "DwInfo";
        /// <summary>
        /// 代表数据链接单元格数据，用作名称
        /// </summary>
        public const string AsDataLink = "DL";
        /// <summary>
        /// 关闭对话框后，弹出的界面的标题
        /// </summary>
        public const string ErrorMsgTitle = "调整单元格";
        /// <summary>
        /// 公式说明
        /// </summary>
        public const string FmlDesc = "公式说明";

        #region "基类定义参数"
        /// <summary>
        /// 在Session中公式输入参数的Key
        /// </summary>
        public const string SessionFormulaInput = "FormulaInputParam";
        /// <summary>
        /// 在Session中公式自定义管理类的Key
        /// </summary>
        public const string SessionFormulaUserDefineManger = "SessionFormulaUserDefineManger";

        /// <summary>
        /// 表样名称
        /// </summary>
        public const string DefaultFormId = "Formula_DefaultFormId";

        /// <summary>
        /// 指标选择，标题名称
        /// </summary>
        public const string FieldChooseName = "FieldChooseTab";

        /// <summary>
        /// 指标选择,显示的文本
        /// </summary>
        public const string FieldChooseText = "[指标选择]";
        #endregion

        #region "公式界面要使用的各个显示模块"

        /// <summary>
        /// 枚举数据集
        /// </summary>
        public const string ModelEnumDataSet = "EnumDataSet";
        /// <summary>
        /// 操作符和函数库数据集
        /// </summary>
        public const string ModelOperationDataSet = "OperationDataSet";
        /// <summary>
        /// 公式数据集
        /// </summary>
        public const string ModelFormulaDataSet = "FormulaDataSet";
        /// <summary>
        /// 公式列表
        /// </summary>
        public const string ModelFormulaWebList = "FormulaWebList";
        /// <summary>
        /// 公式构建界面
        /// </summary>
        public const string ModelFormulaBuildWebForm = "FormulaBuild";
        /// <summary>
        /// 公式类型设置
        /// </summary>
        public const string ModelFormulaOptionWebForm = "FormulaOptionWebForm";
        /// <summary>
        /// 界面名称
        /// </summary>
        public const string ModelShowStyleWebForm = "ShowStyleWebForm";
        /// <summary>
        /// 指标选择模块
        /// </summary>
        public const string ModelTableGroupWebTab = "TableGroupWebTab";
        /// <summary>
        /// 指标选择模块
        /// </summary>
        public const string ModelTableItemWebTab = "TableItemWebTab";
        /// <summary>
        /// 公式操作内容选择模块
        /// </summary>
        public const string ModelOperationWebTree = "OperationWebTree";
        /// <summary>
        /// 枚举公式值选择模块
        /// </summary>
        public const string ModelEnumWebTable = "EnumWebTable";
        /// <summary>
        /// 数据预览列表
        /// </summary>
        public const string ModelTableDataWebGrid = "TableDataWebGrid";
        /// <summary>
        /// 公式输入
        /// </summary>
        public const string ModelFormulaFieldForm = "FormulaFieldForm";

        #endregion


        #region "公式构建界面使用到的参数"
        /// <summary>
        /// 分号，用于分隔公式元素
        /// </summary>
        public const string StringSplit = ";";
        /// <summary>
        /// 如"OPER"的长度
        /// </summary>
        public const int FormulaBuilderLength = 5;

        //各个公式组
        /// <summary>
        /// 常用公式组的id
        /// </summary>
        public const string FormulaCommonId = "FGID";
        /// <summary>
        /// 常用公式组的标题
        /// </summary>
        public const string FormulaCommonTitle = "常用";
        /// <summary>
        /// 运算符公式组的id
        /// </summary>
        public const string FormulaOperationId = "FOID";
        /// <summary>
        /// 运算符公式组的标题
        /// </summary>
        public const string FormulaOperationTitle = "操作符";
        /// <summary>
        /// 函数公式组的id
        /// </summary>
        public const string FormulaFunctionId = "FFID";
        /// <summary>
        /// 函数公式组的标题
        /// </summary>
        public const string FormulaFunctionTitle = "函数";
        /// <summary>
        /// 参数公式组的id
        /// </summary>
        public const string FormulaSystemVarId = "FSID";
        /// <summary>
        /// 参数公式组的标题
        /// </summary>
        public const string FormulaSystemVarTitle = "系统参数";
        /// <summary>
        /// 单位指标公式组的id
        /// </summary>
        public const string FormulaDwId = "FEID";
        /// <summary>
        /// 单位指标公式组的标题
        /// </summary>
        public const string FormulaDwTitle = "单位标题";

        /// <summary>
        /// 指标树节点类型：指标组
        /// </summary>
        public static readonly string AsFieldGroup = "FG";
        /// <summary>
        /// 指标树节点类型：表定义
        /// </summary>
        public static readonly string AsTableDefine = "TD";
        /// <summary>
        /// 指标树节点类型：指标定义
        /// </summary>
        public static readonly string AsFieldDefine = "FD";
        /// <summary>
        /// 指标树节点类型前缀的长度
        /// </summary>
        public static readonly int AsTypeLength = 2;

        //各个公式代码，注意：如果修改了公式，主页面上的其他部分会根据关键字进行一些相关处理的
        /// <summary>
        /// 判断操作符
        /// </summary>
        public static readonly string AsOperator = "OPER";
        /// <summary>
        /// 函数
        /// </summary>
        public static readonly string AsFunction = "FUN";

        /// <summary>
        /// 枚举表格显示
        /// </summary>
        public const string EnumTableShow = "Show";
        /// <summary>
        /// 枚举表格隐藏
        /// </summary>
        public const string EnumTableHide = "Hide";


        //其他
        /// <summary>
        /// 任务改变命令
        /// </summary>
        public const string TaskChangeCommandName = "onTaskChange";
        /// <summary>
        /// 报表中心修改时间选择，修改时产生的命令
        /// </summary>
        public const string PeriodChangeCommandName = "onPeriodChange";
        /// <summary>
        /// 公式为空
        /// </summary>
        public const string FormulaNullWarn = "请输入公式";
        /// <summary>
        /// 公式构建界面调用到的样式URL
        /// </summary>
        public const string FormulaBuildCssUrl = "~/App_Themes/Default/Formula/";
        /// <summary>
        /// 公式构建界面调用到的js URL
        /// </summary>
        public const string FormulaBuildJsUrl = "~/Modules/Common/FormulaBuild/js/";
        /// <summary>
        /// Grid
        /// </summary>
        public const string GridOneJsUrl = "~/Controls/GridOne/";
        #endregion

        #region 常用函数定义以及公式调用方法

        /// <summary>
        /// 获取公式构建界面上常用的一些函数定义
        /// </summary>
        /// <returns></returns>
        public static List<string[]> GetCommonOperFun() {
            // Each row is {symbol, Chinese label, group tag}. GetCommonOperFunItem depends on this
            // three-part layout, reading index 1 as the title and index 2 as the tag.
            List<string[]> common = new List<string[]>();
            // Every operator row, including the keywords IF, THEN, ELSE, AND, OR and NOT, carries
            // the AsOperator tag.
            common.Add(new string[] { "=", "等于", AsOperator });
            common.Add(new string[] { "+", "加上", AsOperator });
            common.Add(new string[] { "-", "减去", AsOperator });
            common.Add(new string[] { "*", "乘以", AsOperator });
            common.Add(new string[] { "/", "除以", AsOperator });
            common.Add(new string[] { ">", "大于", AsOperator });
            common.Add(new string[] { ">=", "大于等于", AsOperator });
            common.Add(new string[] { "<", "小于", AsOperator });
            common.Add(new string[] { "<=", "小于等于", AsOperator });
            common.Add(new string[] { "<>", "不等于", AsOperator });
            common.Add(new string[] { "&", "连加", AsOperator });
            common.Add(new string[] { "IF", "如果", AsOperator });
            common.Add(new string[] { "THEN", "则", AsOperator });
            common.Add(new string[] { "ELSE", "否则", AsOperator });
            common.Add(new string[] { "AND", "并且", AsOperator });
            common.Add(new string[] { "OR", "或", AsOperator });
            common.Add(new string[] { "NOT", "非", AsOperator });

            // Function rows hold empty argument slots marked by commas. For example, SUBSTR(,,)
            // has two commas for three arguments and INT() has none. Each row is tagged
            // AsFunction.
            common.Add(new string[] { "LEFT(,)", "左截字符串", AsFunction });
            common.Add(new string[] { "RIGHT(,)", "右截字符串", AsFunction });
            common.Add(new string[] { "SUBSTR(,,)", "中截字符串", AsFunction });
            common.Add(new string[] { "INT()", "取整数", AsFunction });
            common.Add(new string[] { "ROUND(,)", "取四舍五入值", AsFunction });

            // A new list is built on every call, so a caller can add or remove rows without
            // affecting other callers.
            return common;
        }

        /// <summary>
        /// 将常公式元素 转换为WebTreeItem
        /// </summary>
        /// <returns></returns>
        public static List<WebTreeItem> GetCommonOperFunItem(List<string[]> common) {
            // Each array in common must have at least three elements: the label join reads indexes
            // 0 and 1, and the tag reads index 2. A shorter array throws.
            List<WebTreeItem> items = new List<WebTreeItem>();
            WebTreeItem item;
            String id, text, type, title;
            foreach (String[] strs in common) {
                // The id keeps every part joined by StringSplit. For example, {"+", "加上", "OPER"}
                // gives "+;加上;OPER", so the symbol, label and tag all stay in the id.
                id = String.Join(StringSplit, strs);
                // The visible text shows only the first two parts separated by spacing, e.g.
                // "+&nbsp&nbsp&nbsp加上"; the tag is kept out of the label.
                text = String.Join("&nbsp&nbsp&nbsp", strs, 0, 2);
                // The tag is taken only from index 2; any elements past the third appear in the id
                // but nowhere else.
                type = strs[2];
                title = strs[1];
                item = new WebTreeItem(id, text);
                // Palette entries are leaves, so the tree shows no expander for them.
                item.HasChild = false;
                item.Title = title;
                item.Tag = type;
                items.Add(item);
            }
            return items;
        }
        #endregion

        #region 处理指标树上各个节点的方法
        /// <summary>
        /// 获得指标的实际ID
        /// </summary>
        /// <param name="gid"></param>
        /// <returns></returns>
        public static string GetFieldTreeID(string gid) {
            // Drops the two-character type prefix. For example, "FD123" gives "123" and "TD7"
            // gives "7". gid must have at least AsTypeLength characters, or Substring throws
            // ArgumentOutOfRangeException. A null gid throws NullReferenceException.
            return gid.Substring(AsTypeLength, gid.Length - AsTypeLength);
        }

        /// <summary>
        /// 返回类似"FG"、"TD"、"FD"
        /// </summary>
        /// <param name="gid"></param>
        /// <returns></returns>
        public static string GetFieldType(string gid) {
            // Keeps only the first AsTypeLength characters. For example, "FG10" gives "FG". Input
            // shorter than two characters throws ArgumentOutOfRangeException.
            return gid.Substring(0, AsTypeLength);
        }
        #endregion

        /// <summary>
        /// 创建成Option字符串
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="value"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string GetOptionString(string tag, string value, string text) {
            StringBuilder builder = new StringBuilder();
            // Value, tag and text are each HTML-encoded before going into the single-quoted
            // attributes and the element body. The parameter order (tag, value, text) differs from
            // the output order (value, tag, text), so swapping arguments silently swaps
            // attributes.
            builder.Append("<option value='").Append(HttpUtility.HtmlEncode(value)).Append("' tag='").Append(HttpUtility.HtmlEncode(tag)).Append("'>").Append(HttpUtility.HtmlEncode(text)).Append("</option>");
            return builder.ToString();
        }

        #region "公式验证方法"

        /// <summary>
        /// 验证简单公式
        /// </summary>
        /// <param name="formulaExpr"></param>
        /// <param name="eType"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        internal static String VerifyFormula(IFormulaSyntaxChecker formulaSyntaxChecker, string formulaExpr, int taskId, int fmlFormId, IContext context, ExprType eType, string dataItems, out Exception exception) {
            // Starts empty. Only the Condition case writes message directly. The other cases
            // report through exception, whose Message later becomes the result.
            String message = string.Empty;
            exception = null;
            // Picks the checker method matching the expression type. Balance and Check also
            // receive dataItems, and Condition receives the form id instead.
            switch (eType) {
                case ExprType.Balance:
                    formulaSyntaxChecker.CheckBalanceSyntax(formulaExpr, dataItems, out exception);
                    break;
                case ExprType.Calculate:
                    formulaSyntaxChecker.CheckCalculateSyntax(formulaExpr, out exception);
                    break;
                case ExprType.Check:
                    formulaSyntaxChecker.CheckCheckSyntax(formulaExpr, dataItems, out exception);
                    break;
                case ExprType.Condition:
                    // Condition checking reports through text, not an exception, so exception
                    // stays null for this type and the text is returned as is.
                    formulaSyntaxChecker.CheckConditionSyntax(fmlFormId, formulaExpr, out message);
                    break;
                case ExprType.Evaluate:
                    formulaSyntaxChecker.CheckEvaluateSyntax(formulaExpr, out exception);
                    break;
                default:
                    // Any other ExprType value throws before checking, with the numeric value of
                    // the type in the message.
                    throw new NotSupportedException(string.Format("不支持{0}公式校验", (byte)eType));
            }

            // For exception-reporting types, the exception's message replaces the empty default.
            // An empty string therefore means the checker reported no problem.
            if (exception != null) {
                message = exception.Message;
            }

            return message;
        }

        /// <summary>
        /// 验证简单公式
        /// </summary>
        /// <param name="formulaExpr"></param>
        /// <param name="eType"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        internal static String VerifyFormula(string formulaExpr, int taskId, int fmlFormId, IContext context, ExprType eType, string dataItems, out Exception exception) {
            IFormulaSyntaxChecker formulaSyntaxChecker;
            // A new checker is created for every call with this context, task and form.
            // VerifyComplexFormula instead uses the overload that accepts a checker, so one
            // instance serves many formulas.
            formulaSyntaxChecker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(context, taskId, fmlFormId);
            return VerifyFormula(formulaSyntaxChecker, formulaExpr, taskId, fmlFormId, context, eType, dataItems, out exception);
        }

        /// <summary>
        /// 把各公式类型转换为List
        /// </summary>
        /// <param name="exprTypeStrs"></param>
        /// <returns></returns>
        internal static IList<ExprType> GetExprType(ICollection<String> exprTypeStrs) {
            // Each string must be integer text. Convert.ToInt32 throws FormatException for
            // non-numeric text and returns 0 for null. The cast does not check that the number
            // matches a declared ExprType member. Output order follows the collection's
            // enumeration order.
            IList<ExprType> formulaTypes = new List<ExprType>();
            foreach (String type in exprTypeStrs) {
                formulaTypes.Add((ExprType)Convert.ToInt32(type));
            }
            return formulaTypes;
        }

        /// <summary>
        /// 验证复杂公式，当公式中有对另外公式的引用时，使用用该方法；
        /// 该方法将递归查找依赖关系。
        /// </summary>
        /// <param name="formulaExprs">不包括被引用公式的公式集合 </param>
        /// <param name="taskId"></param>
        /// <param name="fmlFormId"></param>
        /// <param name="formulaSchemeId"></param>
        /// <param name="context"></param>
        /// <param name="eTypes">与公式对应</param>
        /// <returns>验证失败信息</returns>
        internal static String VerifyComplexFormula(string[] formulaExprs, int taskId, int fmlFormId, int formulaSchemeId, IContext context, IList<ExprType> eTypes, string[] dataItems, int verifyIndex, Exception verifyException) {
            // Runs only as the follow-up to a ComplexDefinitionNotFoundException. A null exception
            // or any other exception type throws InvalidOperationException before any work is
            // done.
            if ((verifyException == null) || !(verifyException is ComplexDefinitionNotFoundException)) {
                throw new InvalidOperationException("异常参数有误。");
            }

            Exception exception;
            //first.初始化验证公式类
            IFormulaDefinitionsController formDefineManager = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            // A scheme id of 0 is replaced by the first scheme with AutoExecute set, in the order
            // GetAllFormulaScheme returns them. If no scheme has AutoExecute, 0 is kept and used
            // for the lookup below.
            if (formulaSchemeId == 0) {
                ICollection<FormulaSchemeDefine> schemes = formDefineManager.GetAllFormulaScheme();
                foreach (FormulaSchemeDefine formulaScheme in schemes) {
                    if (formulaScheme.AutoExecute) {
                        formulaSchemeId = formulaScheme.ID;
                        break;
                    }
                }
            }
            // These are the saved formulas of the chosen scheme for this form.
            ICollection<FormulaDefine> formulaDefines = formDefineManager.GetAllFormulasInForm(formulaSchemeId, fmlFormId);

            //二是验证自定义关系公式 
            IFormulaSyntaxChecker syntaxChecker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(context, taskId, fmlFormId);

            IList<ExprType> eTypeTemp;

            //验证列表里之前的已经保存的公式
            foreach (FormulaDefine formula in formulaDefines) {
                // Each saved formula is checked once for every type GetFormulaType gives, always
                // at least Evaluate. All outcomes go through the shared checker, and their
                // messages are discarded.
                eTypeTemp = GetFormulaType(formula);
                foreach (ExprType type in eTypeTemp) {
                    VerifyFormula(syntaxChecker, formula.Expression, taskId, fmlFormId, context, type, formula.DataItems, out exception);
                }
            }
            //验证正在编辑的公式
            for (int i = 0; i < verifyIndex; i++) {
                // Edited formulas before verifyIndex are checked in order, each with its own type
                // and data item. A null or too-short dataItems array gives null for that formula.
                // Only the checker calls matter here; the messages are dropped.
                VerifyFormula(syntaxChecker, formulaExprs[i], taskId, fmlFormId, context, eTypes[i], (dataItems != null && i < dataItems.Length) ? dataItems[i] : null, out exception);
            }
            // The target is checked last. For example, with verifyIndex 2, saved formulas run
            // first, then edited formulas 0 and 1, then 2. Only this call's message is returned,
            // so problems in earlier formulas are not reported.
            string message = VerifyFormula(syntaxChecker, formulaExprs[verifyIndex], taskId, fmlFormId, context, eTypes[verifyIndex], (dataItems != null && verifyIndex < dataItems.Length) ? dataItems[verifyIndex] : null, out exception);
            return message;
        }

        /// <summary>
        /// 用于公式验证用的方法，当有多个公式时，使用此方法。
        /// </summary>
        /// <param name="formulaExpr"></param>
        /// <param name="eType"></param>
        /// <returns></returns>
        internal static String VerifyFormula(string[] formulaExprs, int taskId, int fmlFormId, int formulaSchemeId, IContext context, List<ExprType> eTypes, string[] dataItems, int verifyIndex) {
            // verifyIndex must be a valid index into both formulaExprs and eTypes, or the indexer
            // throws.
            string formulaExpr = formulaExprs[verifyIndex];
            // dataItems may be null or shorter than formulaExprs; in either case this formula is
            // checked with a null data item.
            string dataItem = (dataItems != null && verifyIndex < dataItems.Length) ? dataItems[verifyIndex] : null;
            //验证当前公式
            Exception exception;
            // The first pass checks this formula alone, using a checker created for this call.
            String message = VerifyFormula(formulaExpr, taskId, fmlFormId, context, eTypes[verifyIndex], dataItem, out exception);

            //如果是递归校验就二次校验
            if (exception != null && exception is ComplexDefinitionNotFoundException) {
                // The checker could not resolve a referenced definition, so checking is redone
                // with the saved and earlier edited formulas. The exception is passed on so that
                // VerifyComplexFormula's guard accepts the call.
                return VerifyComplexFormula(formulaExprs, taskId, fmlFormId, formulaSchemeId, context, eTypes, dataItems, verifyIndex, exception);//复杂验证
            }
            // Otherwise the first-pass message is final, and it is empty when nothing was
            // reported.
            return message;
        }

        /// <summary>
        /// 获取公式类型
        /// </summary>
        /// <param name="formula"></param>
        /// <returns></returns>
        static List<ExprType> GetFormulaType(FormulaDefine formula) {
            // The capacity of 6 only preallocates space; at most four types are added. Balance,
            // Calculate and Check follow the formula's Use flags, Evaluate is always added, and
            // Condition is never added. For example, a formula with only UseCheck yields [Check,
            // Evaluate].
            List<ExprType> exprTypes = new List<ExprType>(6);
            if (formula.UseBalance) {
                exprTypes.Add(ExprType.Balance);
            }
            if (formula.UseCalculate) {
                exprTypes.Add(ExprType.Calculate);
            }
            if (formula.UseCheck) {
                exprTypes.Add(ExprType.Check);
            }
            exprTypes.Add(ExprType.Evaluate);
            return exprTypes;
        }
        #endregion

        /// <summary>
        /// 验证是不是数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Boolean StringIsNumber(string str) {
            // Null or empty input gives false rather than throwing.
            if (String.IsNullOrEmpty(str)) return false;
            foreach (char ch in str) {
                // Only ASCII 0–9 pass. "123" is true, but "-1", "1.5", " 1" and full-width digits
                // are false. There is no length limit, so a passing string can still be too large
                // for int.Parse.
                if ((ch < '0') || (ch > '9')) {
                    return false;
                }
            }
            return true;
        }

        #region  输出
        /// <summary>
        /// 公式列表输出
        /// </summary>
        /// <param name="formulaDefines"></param>
        /// <param name="eType"></param>
        /// <param name="firstTaskId"></param>
        /// <returns></returns>
        public static string GetFormulaHtml(List<FormulaAccess> formulaDefines, ExprType eType, int firstTaskId) {
            // The type is written to the eType attribute as its integer value.
            int type = (int)eType;
            // A null list yields a single placeholder item with name 0, empty errorMsg and
            // sceneData, the requested eType and firstTaskId, and no formula text.
            if (formulaDefines == null) {
                return "<li name='0' errorMsg=''"
                    + " sceneData='' eType = '"
                    + type + "" + "' taskId='"
                    + firstTaskId.ToString() + "'>"
                    + "</li>";
            }
            // An empty list gets the same placeholder as null. The only difference is a doubled
            // space before taskId.
            if (formulaDefines.Count == 0) {
                return "<li name='0' errorMsg=''"
                 + " sceneData='' eType = '"
                 + type + "" + "'  taskId='"
                 + firstTaskId.ToString() + "'>"
                 + "</li>";
            }
            StringBuilder stb = new StringBuilder();

            // Items are numbered in the name attribute from 0 in list order. For a non-empty list,
            // each item's own EType and TaskId are written, and the eType and firstTaskId
            // arguments go unused.
            int fmlOrderIndex = 0;
            foreach (FormulaAccess fma in formulaDefines) {
                // Error message, scene data and formula text are HTML-encoded. Task id and type
                // are numeric and are appended as they are.
                stb.Append("<li name='").Append(fmlOrderIndex++).Append("' errorMsg='")
                .Append(HttpUtility.HtmlEncode(fma.ErrorMsg))
                .Append("' sceneData='").Append(HttpUtility.HtmlEncode(fma.SceneData))
                .Append("' taskId = '").Append(fma.TaskId)
                .Append("' eType='").Append((int)fma.EType).Append("' >")
                .Append(HttpUtility.HtmlEncode(fma.FormulaExpr)).Append("</li>");
            }
            return stb.ToString();
        }
        /// <summary>
        /// 转文本框字符串
        /// </summary>
        /// <param name="sourExp"></param>
        /// <returns></returns>
        public static string TransToHtml(string sourExp) {
            // Null and empty strings come back unchanged, so the result can be null.
            if (string.IsNullOrEmpty(sourExp)) {
                return sourExp;
            }

            // Every double quote becomes two tildes. For example, a"b becomes a~~b. Any ~~ already
            // in the input is kept as is.
            string returnStr = sourExp.Replace("\"", "~~");
            return returnStr;
        }
        #endregion
    }

}
