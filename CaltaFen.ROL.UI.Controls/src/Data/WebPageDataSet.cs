using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// A web data set shown page by page: PageIndex (zero-based, kept in the provider) is the page
    /// the client asks for; GetScriptObjects yields a PageCount with the number of pages before
    /// the items of the page.
    /// </summary>
    public class WebPageDataSet : WebDataSet
    {
        public WebPageDataSet()
        {
        }

        public WebPageDataSet(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public int PageIndex
        {
            get { return Provider.PageIndex; }
            set { Provider.PageIndex = value; }
        }

        /// <summary>
        /// The number of pages of the data, sent to the client ahead of the page's items.
        /// </summary>
        [Serializable]
        public class PageCount : DataItem
        {
            public PageCount(int count)
            {
                Count = count;
            }

            public int Count { get; private set; }
        }
    }
}
