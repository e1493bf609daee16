/*
 * Provider state for the fields-select model: a single table id.
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class FieldsSelectProvider : IFieldsSelectProvider
    {
        public int TableId
        {
            get;
            set;
        }
    }
}
