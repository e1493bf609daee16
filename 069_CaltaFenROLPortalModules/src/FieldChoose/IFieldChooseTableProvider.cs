/*
 * Write-only grid provider contract, bound to FieldChooseTableProvider, that receives the initial
 * selection and a grid form id.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    [ModelProvider(typeof(FieldChooseTableProvider))]
    public interface IFieldChooseTableProvider : IGridProvider
    {
        string[] InitSelect { set; }
        int GridFormId { set; }
    }
}
