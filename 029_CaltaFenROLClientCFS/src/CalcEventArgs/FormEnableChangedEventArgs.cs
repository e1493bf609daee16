/*
 * Event data with two settable flags, both false until assigned.
 */
using System;

namespace CaltaFen.ROL.Client.CFS.CalcEventArgs {
    public class FormEnableChangedEventArgs : EventArgs {
        public bool Lock { get; set; }
        public bool IsBreak { get; set; }
    }
}
