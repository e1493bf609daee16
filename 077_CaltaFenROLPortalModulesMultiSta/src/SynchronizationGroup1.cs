/*
 * Declares an empty class in the dialog's namespace; it has no members, state or behavior.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    public class SynchronizationGroup1
    {
       
    }
}
