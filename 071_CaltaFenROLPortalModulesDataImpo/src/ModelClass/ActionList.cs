namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    /// <summary>
    /// 表单选择页面客户端发来的命令名
    /// </summary>
    public static class ActionList
    {
        /// <summary>
        /// 全部应用
        /// </summary>
        public const string BtnApplyAll = "BtnApplyAll";
    }
}
