using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// The Excel format of one exported cell: the number format string and the type of the field
    /// behind it.
    /// </summary>
    public class FormatType
    {
        public string FormatStr { get; set; }

        public FieldType FieldType { get; set; }
    }
}
