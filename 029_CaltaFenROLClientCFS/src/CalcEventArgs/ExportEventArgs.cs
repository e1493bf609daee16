/*
 * Event data holding only a settable control reference, with no constructor arguments.
 */
using System;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.CFS.CalcEventArgs {
    public class ExportEventArgs : EventArgs {
        public Control CurrentTabPageControl {
            get;
            set;
        }
    }
}
