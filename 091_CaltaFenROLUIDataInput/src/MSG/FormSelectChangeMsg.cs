/*
 * A serializable message carrying the id of a selected form, set by its constructor.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class FormSelectChangeMsg  
    {
        public FormSelectChangeMsg(int formId)
        {
            FormId = formId;
        }
        public int FormId
        {
            get;
            set;
        }

    }
}
