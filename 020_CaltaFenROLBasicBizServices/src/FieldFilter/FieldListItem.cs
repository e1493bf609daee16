/*
 * One row of the field list table, holding the field's 1-based position, code and title as display
 * strings.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    public sealed class FieldListItem : WebTableItem
    {
        public string ItemOrder
        {
            get;
            set;
        }

        public string FieldCode
        {
            get;
            set;
        }

        public string FieldTitle
        {
            get;
            set;
        }
    }
}
