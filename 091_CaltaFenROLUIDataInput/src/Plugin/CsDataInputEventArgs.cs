/*
 * Event arguments carrying a success flag, an error message and untyped extra information.
 */
using System;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public class CsDataInputEventArgs : EventArgs
    {
        public bool Result { get; set; }

        public string ErrMsg { get; set; }

        public object OtherInfo { get; set; }
    }
}
