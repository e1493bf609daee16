namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    /// <summary>
    /// 数据导出向导
    /// </summary>
    public static class ExportWizard
    {
        /// <summary>
        /// 向导的创建方式（域的 UserState["CreateType"]）：普通创建，还是带选择数据参数的创建
        /// </summary>
        public enum ExportWizardCreateType
        {
            /// <summary>
            /// 由导出页面打开向导：普通创建，与其他向导的 CreateType 0 相同
            /// </summary>
            FromQueryPage = 0
        }
    }
}
