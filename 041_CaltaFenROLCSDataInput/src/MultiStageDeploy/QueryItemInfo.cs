/*
 * Holds a value paired with a display title; ToString returns only the title, so controls that
 * render items by ToString show the title.
 */
namespace CaltaFen.ROL.CS.DataInput.MultiStageDeploy
{
    public class QueryItemInfo
    {
        public QueryItemInfo() { }
        public QueryItemInfo(string value, string title) {
            Value = value;
            Title = title;
        }
        public string Value { get; set; }
        public string Title { get; set; }

        public override string ToString()
        {
            return this.Title;
        }
    }
}
