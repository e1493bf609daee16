namespace CaltaFen.ROL.Client.Query
{
    /// <summary>
    /// 表格操作选项（AxJQGridView.ActOptions 的位）
    /// </summary>
    public static class ActOption
    {
        /// <summary>
        /// 允许选择多个单元格
        /// </summary>
        public const int ENABLE_SELECT_MULTI_CELL = 0x0004;

        /// <summary>
        /// 允许复制（导出所选全部内容）
        /// </summary>
        public const int ENABLE_EXPORT_ALL = 0x2000;

        /// <summary>
        /// 编辑框允许复制
        /// </summary>
        public const int ENABLE_EDIT_COPY = 0x4000;
    }
}
