/*
 * Message from the wizard to a control, giving a step number and that step's initial parameters.
 */
namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgCtrlInitRequest
    {
        public int StepNum { get; set; }
        
        public object InitParam { get; set; }
    }
}
