/*
 * Message naming a page and its index; unlike the AuditWriteBack PageMsg, it carries no page size.
 */
namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    public class PageMsg
    {
        public PageMsg(string pageName, int pageIndex)
        {
            PageName = pageName;
            PageIndex = pageIndex;
        }

        public string PageName { get; set; }

        public int PageIndex { get; set; }
    }
}
