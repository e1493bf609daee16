/*
 * Row shape for the subject-apply table. SubjectName holds the display text, and each month
 * property holds a ready-made checkbox HTML fragment built by the data set. The row key goes in
 * the inherited Gid.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class SubjectApplyTableItem : WebTableItem
    {
        public string SubjectName { get; set; }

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
