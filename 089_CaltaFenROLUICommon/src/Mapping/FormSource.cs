/*
 * Form variant of the entity source. The paging values go straight to the base class, and both the
 * type string and the mapping constants resolve to the form entry of BaseMappingConst.
 */
namespace CaltaFen.ROL.UI.Common.Mapping
{
    using System;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

    public class FormSource : EntitySource
    {
        public FormSource(int pageCount, int currentPage)
            : base(pageCount, currentPage)
        {
        }

        protected override string Type
        {
            get { return BaseMappingConst.FormMappingConst.Type; }
        }

        protected override BaseMappingConst BaseMappingConst
        {
            get
            {
                return BaseMappingConst.FormMappingConst;
            }
        }
    }
}
