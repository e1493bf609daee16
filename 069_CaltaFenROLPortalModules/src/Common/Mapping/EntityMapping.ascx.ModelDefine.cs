using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.UI.Common.Component;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    public partial class EntityMapping
    {
        
    }
}
