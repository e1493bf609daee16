/*
 * Carries a page name and a page index; both come from the constructor and stay settable.
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    public class PageMsg
    {
        public PageMsg(string pageName, int pageIndex)
        {
            this.PageName = pageName;
            this.PageIndex = pageIndex;
        }

        public string PageName
        {
            get;
            set;
        }

        public int PageIndex
        {
            get;
            set;
        }
    }
}
