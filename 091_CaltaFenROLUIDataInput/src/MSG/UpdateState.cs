/*
 * An empty serializable message; receivers act on its type alone.
 */
using System;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class UpdateState 
    {
        public UpdateState()
        {
        }
    }
}
