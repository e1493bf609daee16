namespace CaltaFen.ROL.Survey.Mapping
{
    /// <summary>
    /// Table, column and sequence names that the SQL in this namespace is built from. Renaming any
    /// of them changes the SQL text.
    /// </summary>
    internal class MappingUriConst
    {

        /// <summary>
        /// The name of the table that holds the mappings.
        /// </summary>
        public const string Table_Name_MappingURI = "SYS_URIMAPPING";

        /// <summary>
        /// MappingId
        /// </summary>
        public const string MP_ID = "MP_ID";

        /// <summary>
        /// MappingUri
        /// </summary>
        public const string MP_URI = "MP_URIGUID";

        /// <summary>
        /// MappingTag
        /// </summary>
        public const string MP_TAG = "MP_TAG";

        /// <summary>
        /// MappingType
        /// </summary>
        public const string MP_TYPE = "MP_TYPE";

        /// <summary>
        /// UpdateTime
        /// </summary>
        public const string UPDATETIME = "UPDATETIME";

        /// <summary>
        /// MappingStart
        /// </summary>
        public const string MP_START = "MP_START";


        /// <summary>
        /// sys nextval
        /// </summary>
        public const string Seq_Sys_NextVal = "nextval";

        /// <summary>
        /// Seq_Sys_Dual
        /// </summary>
        public const string Seq_Sys_Dual = "dual";

        /// <summary>
        /// 表序列
        /// </summary>
        public const string Seq_Name = "SEQ_MAPPING";

    }
}
