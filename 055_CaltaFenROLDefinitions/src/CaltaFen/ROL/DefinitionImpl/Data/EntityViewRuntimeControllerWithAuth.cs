/*
 * Adds an operator permission check on top of runtime entity-view lookups. Each method first loads
 * views through a new EntityViewRuntimeController. It then asks the authority judger registered as
 * "EntityView" whether operatorKey can act on each view's ResKey, and drops any view that is
 * refused.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Data;
using System.Collections.Generic;

namespace CaltaFen.ROL.DefinitionImpl.Data
{
    internal class EntityViewRuntimeControllerWithAuth : IEntityViewRuntimeCtlWithAuth
    {
		public EntityViewDefine QueryEntityView(int entityViewId, int operatorKey)
        {
            EntityViewRuntimeController ctl = new EntityViewRuntimeController();
            EntityViewDefine view = ctl.QueryEntityView(entityViewId);
            // A missing view returns null before any judger is fetched or asked.
            if (view == null) {
                return null;
            }

            com.miletra.authority.AuthorityJudger ajudger = com.miletra.authority.Integration.Default.GetJudger("EntityView");
            // A refused view also returns null, so callers cannot tell "no such view" apart from
            // "not allowed".
            bool result = ajudger.canAct(operatorKey, view.ResKey, 0);
            if (!result) {
                return null;
            }
            
            return view;
        }

        public List<EntityViewDefine> GetEntityViewByTable(int tableId, int operatorKey)
        {
            List<EntityViewDefine> ls = new List<EntityViewDefine>();
            
            EntityViewRuntimeController ctl = new EntityViewRuntimeController();
            List<EntityViewDefine> temp = ctl.GetEntityViewByTable(tableId);


            com.miletra.authority.AuthorityJudger ajudger = com.miletra.authority.Integration.Default.GetJudger("EntityView");
            // Only permitted views are copied, in the order the controller returned them; if none
            // pass, the result is an empty list.
            foreach (EntityViewDefine e in temp)
            {
                if (ajudger.canAct(operatorKey, e.ResKey, 0))
                    ls.Add(e);
            }

            return ls;
        }
    }
}
