/*
 * Row shape for the month grid: the subsystem title plus twelve month cells, each holding
 * ready-made checkbox markup built by SubSysApplyTableDataSet.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using CaltaFen.ROL.UI.Controls;

    public class SubSysApplyTableItem : WebTableItem
    {
        public string SubSystemName { get; set; }

        /// <summary>
        /// Jan through Dec hold HTML strings, not values; each checkbox's value attribute carries
        /// its month number, 1 to 12.
        /// </summary>
        public string Jan { get; set; }

        public string Feb { get; set; }

        public string Mar { get; set; }

        public string Apr { get; set; }

        public string May { get; set; }

        public string Jun { get; set; }

        public string Jul { get; set; }

        public string Aug { get; set; }

        public string Sep { get; set; }

        public string Oct { get; set; }

        public string Nov { get; set; }

        public string Dec { get; set; }
    }
}
