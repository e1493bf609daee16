/*
 * Pairs a sort expression with an identifying flag string in one message object, filled either
 * through the setters or through the two-argument constructor.
 */
namespace CaltaFen.ROL.UI.Common.SortFieldSetting
{
    public class MsgSortItemSetted
    {
        public string SortExpr { get; set; }

        public string IdentifyFlag { get; set; }

        public MsgSortItemSetted() { }

        public MsgSortItemSetted(string sortExpr, string identityFlag) 
        {
            this.SortExpr = sortExpr;
            this.IdentifyFlag = identityFlag;
        }
    }
}
