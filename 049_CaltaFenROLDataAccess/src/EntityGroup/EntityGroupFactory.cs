/*
 * Obtains one IEntityGroupQuery from LateBindingManager on first use, caches it in a static field
 * and returns that object on every later call.
 */
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.EntityGroup
{
    public class EntityGroupFactory
    {
        private static IEntityGroupQuery _entityGroupQuery;
        public static IEntityGroupQuery GetEntityGroupQueryInstance()
        {
            if (_entityGroupQuery == null)
            {
                _entityGroupQuery = LateBindingManager.NewBindingInstance<IEntityGroupQuery>();
            }
            return _entityGroupQuery;
        }
    }
}
