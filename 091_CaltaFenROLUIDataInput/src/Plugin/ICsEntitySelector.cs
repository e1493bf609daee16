/*
 * Plugin entity selector that adds prioritized before-select and after-select events with
 * EntitySelectNotify handlers.
 */
using CaltaFen.ROL.UI.Plugin;
using com.miletra.expression.common;


namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public interface ICsEntitySelector : IEntitySelector, IPluginModel {
        PriorityEvent<EntitySelectNotify> OnBeforeEntitySelect { get; }
        PriorityEvent<EntitySelectNotify> OnAfterEntitySelect { get; }
    }
}
