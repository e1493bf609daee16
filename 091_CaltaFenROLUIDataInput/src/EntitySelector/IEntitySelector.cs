/*
 * Declares a model that pushes and pops entity keys, exposes the current keys as a name-value set,
 * and runs a selection.
 */
using CaltaFen.Nep.Util;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.EntitySelector
{
     [Model]
     public interface IEntitySelector
    {
        void PushEntity(string entityKeys);
        string PopEntity();
        com.miletra.expression.common.NameValueSet EntityKeys { get; }
        void Select();
    
    }
}
