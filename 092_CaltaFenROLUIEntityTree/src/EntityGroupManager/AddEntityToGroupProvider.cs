/*
 * Web form provider exposing one settable string, SelectedEntities; the shown code gives it no
 * format or checks.
 */
namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    using CaltaFen.ROL.UI.Controls;
    using System.Runtime.CompilerServices;

    public class AddEntityToGroupProvider : WebFromProvider, IAddEntityToGroupProvider, IWebFormProvider
    {
        public string SelectedEntities
        {
            get;
            set;
        }
    }
}
