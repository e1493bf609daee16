/*
 * Supplies shared text pieces for formatting check error output: symbols, spacing, HTML span
 * wrappers and captions. It also fills three lookup tables, keyed by FormulaCheckKind, once in its
 * static constructor. GetBlank builds a run of spaces of any length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.StaticNames.FormulaCheck;
using CaltaFen.Library;

namespace CaltaFen.ROL.FmlCheck
{
    public class ErrorCommonString
    {
        /// <summary>
        /// StarString, the Ex brackets and Colon are full-width characters. ZhongKuoHaoLeft and
        /// ZhongKuoHaoRight are plain ASCII brackets.
        /// </summary>
        public const string StarString = "★";
        public const string ZhongKuoHaoLeftEx = "【";
        public const string ZhongKuoHaoRightEx = "】";
        public const string ZhongKuoHaoLeft = "[";
        public const string ZhongKuoHaoRight = "]";
        public const string Colon = "：";
        public const string HengXian = " — ";
        /// <summary>
        /// Blank is two spaces and BlankThree is three.
        /// </summary>
        public const string Blank = "  ";
        public const string BlankThree = "   ";
        public const string Note = "//";
        public const int FormInline = 0;


        /// <summary>
        /// Public, writable static fields. ErrorTypeString maps each kind to its sign from
        /// FormulaInfo.GetErrorSign, and ErrorTypeCHN maps it to its text from GetErrorContent.
        /// </summary>
        public static Dictionary<Definitions.FormulaCheckKind, string> ErrorTypeString;
        public static Dictionary<Definitions.FormulaCheckKind, string> ErrorTypeCHN;
        /// <summary>
        /// Maps each kind to the same name that StByError, StByWarning and StByPrompt hold. Kinds
        /// other than Error, Hint and Warning have no entry, so indexing with one throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<Definitions.FormulaCheckKind, string> stByWhichError;

        //校验公式错误类型
        public static string StByError = CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Error;
        public static string StByWarning = CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Warning;
        public static string StByPrompt = CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Hint;
        //审核统计
        public const string StByForm = "<span>按报表统计</span>";
        public const string StByFormula = "<span>按审核公式类型统计</span>";
        public const string StByFormulaTxt = "按审核公式类型统计";
        public const string StByFormTxt = "按报表统计";
        public const string StCheckErrorInfo = "审核错误信息统计";

        /// <summary>
        /// Unlike the captions above, aStart and aEnd are writable static fields rather than
        /// constants.
        /// </summary>
        public static string aStart = "<span>";
        public static string aEnd = "</span>";

        static ErrorCommonString()
        {

            // A capacity of 3 matches the three kinds the switch below handles.
            ErrorTypeString = new Dictionary<Definitions.FormulaCheckKind, string>(3);
            ErrorTypeCHN = new Dictionary<Definitions.FormulaCheckKind, string>(3);
            stByWhichError = new Dictionary<Definitions.FormulaCheckKind, string>(3);
            // Walks every defined enum value, and the switch fills the tables only for the three
            // known kinds.
            foreach (Definitions.FormulaCheckKind child in Enum.GetValues(typeof(Definitions.FormulaCheckKind)))
            {
                switch (child)
                {
                    case Definitions.FormulaCheckKind.Error:
                        ErrorTypeCHN[child] = FormulaInfo.GetErrorContent(Definitions.FormulaCheckKind.Error);
                        ErrorTypeString[child] = FormulaInfo.GetErrorSign(Definitions.FormulaCheckKind.Error);
                        stByWhichError[child] = CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Error;
                        break;
                    case Definitions.FormulaCheckKind.Hint:
                        ErrorTypeCHN[child] = FormulaInfo.GetErrorContent(Definitions.FormulaCheckKind.Hint);
                        ErrorTypeString[child] = FormulaInfo.GetErrorSign(Definitions.FormulaCheckKind.Hint);
                        stByWhichError[child] = CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Hint;
                        break;
                    case Definitions.FormulaCheckKind.Warning:
                        ErrorTypeCHN[child] = FormulaInfo.GetErrorContent(Definitions.FormulaCheckKind.Warning);
                        ErrorTypeString[child] = FormulaInfo.GetErrorSign(Definitions.FormulaCheckKind.Warning);
                        stByWhichError[child] = CaltaFen.ROL.StaticNames.FormulaCheck.FormulaCheckKindName.Warning;
                        break;
                    // Any other kind is skipped and stays absent from all three tables.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns blankCount spaces, so 3 gives "   ". Zero or a negative count gives an empty
        /// string. Math.Max keeps a negative count from reaching the StringBuilder capacity, which
        /// would throw.
        /// </summary>
        public static string GetBlank(int blankCount)
        {
            StringBuilder errorBlankBuilder = new StringBuilder(Math.Max(blankCount, 0));
            for (int i = 0; i < blankCount; i++)
            {
                errorBlankBuilder.Append(" ");
            }
            return errorBlankBuilder.ToString();
        }
    }
}
