/*
 * Pairs an operation name with the selected caliber items; the constant is a fixed key string.
 */
namespace CaltaFen.ROL.UI.QueryPanel.MSG
{
    using CaltaFen.ROL.Query.Caliber;

    public class CaliberSelectMsg
    {
        public const string CaliberSelectDefaultItems = "caliberselecteditemskey";

        public string OperateName { get; set; }

        public CaliberItem[] SelectItems { get; set; }
    }
}
