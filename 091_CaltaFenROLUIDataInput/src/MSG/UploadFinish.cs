/*
 * An empty message class without the Serializable attribute; receivers can tell it apart only by
 * its type.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;

using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report.Check;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    public class UploadFinish
    {
        public UploadFinish()
        { }

    }
}
