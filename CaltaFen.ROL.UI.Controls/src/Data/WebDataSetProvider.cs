namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// Base of the providers of web data sets.
    /// </summary>
    public class WebDataSetProvider : IWebDataSetProvider
    {
        public object Tag { get; set; }

        public string EvalScript { get; set; }

        public int Index { get; set; }

        public int PageIndex { get; set; }

        public string ParentId { get; set; }
    }
}
