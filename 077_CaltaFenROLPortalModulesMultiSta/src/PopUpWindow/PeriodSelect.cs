/*
 * Declares an empty class with only a parameterless constructor.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    public class PeriodSelect
    {
        public PeriodSelect()
        {
        }
}
}
