/*
 * Message with a single settable string naming the task-select type.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Model;
using Portal;
using CaltaFen.ROL.UI.Common.Wizard.Msg;


namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    public class MsgInitTask
    {
        public string TaskSelectType { get; set; }
    }
}
