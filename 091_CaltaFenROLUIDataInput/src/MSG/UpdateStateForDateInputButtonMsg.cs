/*
 * An empty serializable message with no fields; only its type is meaningful to receivers.
 */
using System;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class UpdateStateForDateInputButtonMsg
    {
        public UpdateStateForDateInputButtonMsg()
        {
        }
    }
}
