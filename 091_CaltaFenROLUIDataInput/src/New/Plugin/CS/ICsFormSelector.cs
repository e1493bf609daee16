/*
 * Plugin form selector with prioritized before and after form-change events that carry the old and
 * new form IDs, and an initializer that takes a set of entity keys.
 */
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.New.Plugin.CS {
    public delegate void ActiveCsFormChange(int oldFormId, int newFormId, System.EventArgs e);

    public interface ICsFormSelector : IFormSelector,IPluginModel {
        PriorityEvent<ActiveCsFormChange> BeforeFormChange { get; }
        PriorityEvent<ActiveCsFormChange> AfterFormChange { get; }

        void InitFormSelector(NameValueSet entityKeyData);
    }
}
