/*
 * Supplies the form mapping grid's column titles by overriding the base grid source hook with the
 * form-specific title array.
 */
namespace CaltaFen.ROL.UI.Common.Mapping
{
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

    public class FormMappingGridSource : EntityMappingGridSource
    {
        protected override string[] GetTableTitle()
        {
            return BaseMappingConst.FormMappingConst.GridTitle;
        }
    }
}
