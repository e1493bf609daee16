/*
 * A serializable message with one flag telling receivers whether something changed, set by its
 * constructor.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class UnitChangeMsg  
    {
        public bool HasChanged { get; set; }

        public UnitChangeMsg(bool hasChanged)
        {
            HasChanged = hasChanged;
        }
    }
}
