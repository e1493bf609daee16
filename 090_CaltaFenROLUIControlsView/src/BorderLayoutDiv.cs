using System.Web.UI;

namespace CaltaFen.ROL.UI.Controls.View
{
    /// <summary>
    /// A plain region of a border layout: a div placed in the region BorderType names that lays
    /// out its own child panels the way a form does, but starts no client model of its own (the
    /// page may still give it an "opt" attribute).
    /// </summary>
    [ToolboxData("<{0}:BorderLayoutDiv runat=server></{0}:BorderLayoutDiv>")]
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class BorderLayoutDiv : WebFormControl
    {
        /// <summary>
        /// The region of the parent's layout a panel fills.
        /// </summary>
        public enum BorderTypeEnum
        {
            Top,
            Bottom,
            Left,
            Right,
            Center
        }

        public BorderLayoutDiv()
        {
            ClientModelDefine = null;
        }
    }
}
