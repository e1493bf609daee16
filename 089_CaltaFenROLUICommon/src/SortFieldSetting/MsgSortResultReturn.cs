/*
 * Holds a returned sort expression and its identifying flag string; it has the same shape as the
 * sort-item message but is a separate type.
 */
namespace CaltaFen.ROL.UI.Common.SortFieldSetting
{
    public class MsgSortResultReturn
    {
        public string SortExpr { get; set; }

        public string IdentifyFlag { get; set; }

        public MsgSortResultReturn()
        { }

        public MsgSortResultReturn(string sortExpr, string identifyFlag) {
            this.SortExpr = sortExpr;
            this.IdentifyFlag = identifyFlag;
        }
    }
}
