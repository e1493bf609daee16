/*
 * Holds the fixed names, separators, type prefixes and control paths used by the field-choosing
 * code, plus helpers that split a typed gid into its prefix and its id and that build the HTML
 * option element for a chosen field. The gid helpers slice by PublicFormulaParam.AsTypeLength, not
 * by this class's own AsTypeLength.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FormulaBuild.Model;
using CaltaFen.JavaLib;


namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public
{
    public class PublicFieldParam
    {
        public const string TaskId = "FieldTaskId";
        public const string TaskIds = "FieldTaskIds";

        public const string ShowTableTitle = "ShowTableTitle";
        public const string ShowTableCode = "ShowTableCode";
        public const string ShowTableBoth = "ShowTableBoth";

        public const string DesByNumber = "DesByNumber";
        public const string DesByCode = "DesByCode";
        public const string DesByCHN = "DesByCHN";
        /// <summary>
        /// These separators work at three levels: StringSplit sits inside one field string,
        /// fieldSplit sits between fields, and fieldContextSplit sits between a field and its
        /// context.
        /// </summary>
        public const string StringSplit = ";";//指标字符串内部分隔符
        public const string fieldSplit = "\\";//指标间分隔符
        public const string fieldContextSplit = "/";//指标与上下文分隔符
        /// <summary>
        /// These type prefixes are two characters, matching AsTypeLength; AsOperator and AsFunction
        /// are longer than that.
        /// </summary>
        public const string AsFieldGroup = "FG";
        public const string AsTableDefine = "TD";
        public const string AsFieldDefine = "FD";
        public const int AsTypeLength = 2;
        public const string AsOperator = "OPER";
        public const string AsFunction = "FUN";

        public const string DefaultTaskId = "Field_DefaultTaskId";
        public const string DefaultFormId = "Field_DefaultFormId";

        public const string SessionFieldInput = "FieldResultParam";
        public const string FieldChooseName = "FieldChooseTab";
        public const string FieldChooseText = "[指标选择]";
        public const string ViewTreeUrl = "~/FieldTree.ascx";
        public const string ViewTableUrl = "~/FieldTable.ascx";
        public const string HasChosenZb = "Has_Chosen_ZB";
        public const string ModelNameShowStyle = "wtcTable";
        public const string ModelNameTree = "wtrcTable";
        public const string ModelNameZbResult = "wfcResult";
        /// <summary>
        /// 指标允许单选指定情况，指标已经被选中，本次操作为取消已选指标
        /// </summary>
        public const int TreeCancelSelect = 1;
        /// <summary>
        /// 指标允许单选指定情况，指标没有被选中，本次操作为选中操作
        /// </summary>
        public const int TreeAddSelect = 2;
        /// <summary>
        /// 反解析公式时，不存在指标类型
        /// </summary>
        public const string ErrorFieldType = "指标读取错误，没有指定类型";

        public const string FormGroupTabShow = "SHOW";
        public const string FormGroupTabHidden = "HIDDEN";

        public const string ModelShowStyleWebForm = "FieldShowDesForm";
        public const string FieldChooseJsUrl = "~/Modules/Common/FieldChoose/js/";
        public const string FieldChooseCssUrl = "~/App_Themes/Default/Field/";


        public static string GetFieldTreeID(string gid)
        {
            // Returns what follows the type prefix. A gid shorter than
            // PublicFormulaParam.AsTypeLength makes Substring throw ArgumentOutOfRangeException.
            return gid.Substring(PublicFormulaParam.AsTypeLength, gid.Length - PublicFormulaParam.AsTypeLength);
        }

        public static string GetFieldType(string gid)
        {
            // Returns the leading prefix of PublicFormulaParam.AsTypeLength characters. Shorter
            // input throws the same way as in GetFieldTreeID.
            return gid.Substring(0, PublicFormulaParam.AsTypeLength);
        }
        /// <summary>
        /// 为结果指标反转换提供方法
        /// </summary>
        /// <returns></returns>
        public static string GetOptionString(string tag, string value, string text, string calculation)
        {
            StringBuilder new_option = new StringBuilder();
            // Only tag is HTML-encoded, and value gets the AsFieldDefine prefix. isCal is "1" for
            // a non-empty calculation and isAutoCalCell is always "0". For example, tag "a", value
            // "12", text "X" and a null calculation give <option value='FD12' tag='a'
            // isCal='0'isAutoCalCell='0'>X</option>.
            new_option.Append("<option value='").Append(AsFieldDefine).Append(value).Append("' tag='")
                .Append(HttpUtility.HtmlEncode(tag)).Append("' isCal='")
                .Append((string.IsNullOrEmpty(calculation) ? "0" : "1")).Append("'isAutoCalCell='0").Append("'>")
                .Append(text).Append("</option>");
            return new_option.ToString();
        }

    }

}
