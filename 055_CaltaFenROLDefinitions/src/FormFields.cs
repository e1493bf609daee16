/*
 * Aliases each form-definition column name to its ParamTableFieldConst constant, so code using
 * FormFields and code using ParamTableFieldConst always name the same columns. The names here are
 * shorter than the constants they point to, and the pairing is fixed by this list alone. A change
 * to a ParamTableFieldConst value reaches callers of these aliases only when they are recompiled.
 */
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the form definition table (FormDefine); the values are those of ParamTableFieldConst.
    /// </summary>
    public static class FormFields
    {
        public const string Id = ParamTableFieldConst.FM_ID;
        public const string TaskId = ParamTableFieldConst.FM_TaskId;
        public const string Order = ParamTableFieldConst.FM_ORDER;
        public const string Title = ParamTableFieldConst.FM_TITLE;
        public const string Code = ParamTableFieldConst.FM_CODE;
        public const string SubTitle = ParamTableFieldConst.FM_SUBTITLE;
        public const string Desc = ParamTableFieldConst.FM_DESC;
        public const string SerialNumber = ParamTableFieldConst.FM_SERIALNUMBER;
        public const string Unit = ParamTableFieldConst.FM_UNIT;
        public const string Condition = ParamTableFieldConst.FM_CONDITION;
        /// <summary>
        /// FillingGuide points to FM_FILLGUID; the column text is whatever that constant holds.
        /// </summary>
        public const string FillingGuide = ParamTableFieldConst.FM_FILLGUID;
        public const string TextData = ParamTableFieldConst.FM_TEXTDATA;
        public const string BinaryData = ParamTableFieldConst.FM_BINARYDATA;
        public const string XlsData = ParamTableFieldConst.FM_XLSDATA;
        public const string VersionFlag = ParamTableFieldConst.FM_VERSIONFLAG;
        public const string FormType = ParamTableFieldConst.FM_FORMTYPE;
        public const string UpdateTime = ParamTableFieldConst.FM_UpdateTime;
        public const string ServerCode = ParamTableFieldConst.FM_SERVERCODE;
        public const string FetchCondition = ParamTableFieldConst.FM_FETCHCONDITION;
        /// <summary>
        /// AnalyData points to FM_ANALDATA, whose name differs from this one.
        /// </summary>
        public const string AnalyData = ParamTableFieldConst.FM_ANALDATA;
        public const string FormulaShare = ParamTableFieldConst.FM_FORMULASHARE;
        public const string BigDataChanged = ParamTableFieldConst.FM_BIG_DATA_CHANGED;
    }
}
