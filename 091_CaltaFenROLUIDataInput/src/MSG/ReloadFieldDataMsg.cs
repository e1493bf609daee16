/*
 * An empty serializable message whose meaning lies only in its type.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class ReloadFieldDataMsg
    {
        public ReloadFieldDataMsg()
        {
        }
    }
}
