/*
 * A serializable message carrying an operation type; the viewer sends it for the two formula check
 * operations.
 */
using System;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class GetMoreCheckInfoMsg
    {
        public GetMoreCheckInfoMsg(string operationType)
        {
            OperationType = operationType;
        }

        public string OperationType
        {
            get;
            set;
        }        
    }
}
