/*
 * Declares an empty class InitLocalServer in the PopUpWindow namespace; it has no members.
 */
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    public class InitLocalServer
    {
    }
}
