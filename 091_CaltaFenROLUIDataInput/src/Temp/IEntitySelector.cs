/*
 * Entity selection part. It exposes the current entity keys, filters one entity table by a
 * condition string, can be disabled and enabled, and raises OnEntitySelect.
 */
using CaltaFen.Nep;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public interface IEntitySelector : IPFSUIModel
    {
        NameValueSet EntityKeys { get; }

        void SetEntityFilter(int entityTableId, string fiterCondition);

        void DisableEntitySelect();

        void EnableEntitySelect();

        PriorityEvent<EntitySelectNotify> OnEntitySelect { get; }
    }
}
