/*
 * Reads entity view links for one role in a task or for a whole task, and forces a link, each call
 * taking a context.
 */
using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions.Data
{
    public interface IActorEntityViewLinkManager
    {
        ActorEntityViewLink GetRoleLinkedEntityView(IContext context, int taskId, int roleKey);

        IList<ActorEntityViewLink> GetTaskLinkedEntityView(IContext context, int taskId);        

        void ForceLink(IContext context, ActorEntityViewLink actorEntityViewLink);
    }
}
