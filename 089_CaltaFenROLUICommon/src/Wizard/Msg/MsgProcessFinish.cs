/*
 * Process completion message with a finish flag, success and error messages, and the exception if
 * one occurred.
 */
using System;

namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgProcessFinish
    {
        public string ErrorMsg { get; set; }

        public Exception ErrorException { get; set; }

        public bool IsFinish { get; set; }
        
        public string SuccessMsg { get; set; }
    }
}
