/*
 * Queries entity view definitions by view id or by table id, each call also taking an operator
 * key.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions.Data
{
    public interface IEntityViewRuntimeCtlWithAuth
    {
         EntityViewDefine QueryEntityView(int entityViewId, int operatorKey);

         List<EntityViewDefine> GetEntityViewByTable(int tableId, int operatorKey);
    }
}
