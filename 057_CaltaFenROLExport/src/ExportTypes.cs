namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 导出文件的类型
    /// </summary>
    public class ExportTypes
    {
        /// <summary>
        /// Excel文件的标示
        /// </summary>
        public const string Excel = "Excel";

        /// <summary>
        /// Excel2003文件的标示
        /// </summary>
        public const string Excel2003 = "Excel2003";

        /// <summary>
        /// PDF文件的标示
        /// </summary>
        public const string Pdf = "Pdf";
    }
}
