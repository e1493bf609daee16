/*
 * Three choices for how comments are entered: Both, OnlyMutil or OnlyEach.
 */
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    public enum Mode
    {
        Both,
        OnlyMutil,
        OnlyEach
    }
}
