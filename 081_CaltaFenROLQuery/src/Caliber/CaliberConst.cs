/*
 * Holds the error headings, field labels and maximum lengths that the caliber group, caliber and
 * caliber item checks pass to DefinitionCheck. Titles allow up to 255 characters and formulas up
 * to 500.
 */
using System;

namespace CaltaFen.ROL.Query.Caliber
{
    /// <summary>
    /// 常量
    /// </summary>
    public class CaliberConst
    {
        public const String ER_CaliberGroupCheck = "口径分组检查错误";
        public const String CaliberGroupTitle = "口径分组标题";
        public const int CaliberGroupTitleLen = 255;
        public const String ER_CaliberCheck = "口径检查错误";
        public const String CaliberTitle = "口径标题";
        public const int CaliberTitleLen = 255;
        public const String ER_CaliberItemCheck = "口径项检查错误";
        public const String CaliberItemTitle = "口径项标题";
        public const int CaliberItemTitleLen = 255;
        public const String CaliberItemFormula = "口径项公式";
        public const int CaliberItemFormulaLen = 500;
    }
}
