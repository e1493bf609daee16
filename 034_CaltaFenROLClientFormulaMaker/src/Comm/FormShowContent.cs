namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    /// <summary>
    /// 对象展示的内容
    /// </summary>
    public enum FormShowContent
    {
        /// <summary>
        /// 仅展示编码
        /// </summary>
        fsc_Code = 0,
        /// <summary>
        /// 仅展示标题
        /// </summary>
        fsc_Title = 1,
        /// <summary>
        /// 同时展示编码和标题
        /// </summary>
        fsc_CodeAndTitle = 2
    }
}
