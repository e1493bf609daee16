/*
 * Row shape for the subsystem list table; every column is a preformatted string, most of them HTML
 * checkboxes or buttons built by SubSysInfoTableDataSet.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using CaltaFen.ROL.UI.Controls;

    public class SubSysInfoTableItem : WebTableItem
    {
        public string CheckBox { get; set; }

        /// <summary>
        /// The one-based position in the whole list, not within the page.
        /// </summary>
        public string Order { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public string BusinessMode { get; set; }

        public string Edit { get; set; }

        public string Delete { get; set; }

        public string MoveUp { get; set; }

        public string MoveDown { get; set; }
    }
}
