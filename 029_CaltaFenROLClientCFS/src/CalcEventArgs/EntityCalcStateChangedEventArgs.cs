/*
 * Event data holding a single entity code, which the constructor assigns and which can be changed
 * afterward.
 */
using System.Windows.Forms;
using System;

namespace CaltaFen.ROL.Client.CFS.CalcEventArgs {
    public class EntityCalcStateChangedEventArgs : EventArgs {
        public string CurrentEntityCode { get; set; }

        public EntityCalcStateChangedEventArgs(string entityCode) {
            CurrentEntityCode = entityCode;
        }
    }
}
