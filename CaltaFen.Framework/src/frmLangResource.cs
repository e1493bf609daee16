namespace CaltaFen.Framework
{
    /// <summary>
    /// The framework's language resources: the local-language titles that enum items name by
    /// resource key through [LocalLanguageTitle(typeof(frmLangResource), key)]; the key is the
    /// name of the property holding the title.
    /// </summary>
    public class frmLangResource
    {
        internal frmLangResource()
        {
        }

        /// <summary>显示方式</summary>
        public static string Query_QueryDefinition_ShowType
        {
            get { return "显示方式"; }
        }

        /// <summary>统计和</summary>
        public static string Query_QueryDefinition_Sum
        {
            get { return "统计和"; }
        }

        /// <summary>计数</summary>
        public static string Query_QueryDefinition_Count
        {
            get { return "计数"; }
        }

        /// <summary>平均值</summary>
        public static string Query_QueryDefinition_Avg
        {
            get { return "平均值"; }
        }

        /// <summary>最小值</summary>
        public static string Query_QueryDefinition_Min
        {
            get { return "最小值"; }
        }

        /// <summary>最大值</summary>
        public static string Query_QueryDefinition_Max
        {
            get { return "最大值"; }
        }
    }
}
