/*
 * An empty serializable message; only its type carries meaning for receivers.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class FormDataChangeMsg  
    {
        public FormDataChangeMsg()
        {
        }

    }
}
