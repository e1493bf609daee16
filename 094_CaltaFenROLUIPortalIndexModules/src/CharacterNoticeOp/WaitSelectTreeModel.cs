/*
 * Tree model over an ITreeProvider that adds no behavior: its constructor only forwards name and
 * scope to the base.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.ROL.UI.UMC.Core;
using CaltaFen.ROL.PortalIndexModules.Common;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.DifferencesMarking;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    [ModelAttribute]
    public class WaitSelectTreeModel : Model<ITreeProvider>
    {
        public WaitSelectTreeModel(string name, ScopeCode scope)
            : base(name, scope) { }

        /// <summary>
        /// Nothing runs on load; no nodes are filled here.
        /// </summary>
        public override void OnLoad(HttpContext context)
        { 
        }
    }
}
