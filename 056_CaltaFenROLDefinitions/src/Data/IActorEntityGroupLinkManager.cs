/*
 * Looks up a user's linked entity group per task and forces links, each call taking a context.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions.Data
{
    public interface IActorEntityGroupLinkManager
    {
         ActorEntityGroupLink GetUserLinkedEntityGroup(IContext context, int taskId, int userKey);
         void ForceLink(IContext context, ActorEntityGroupLink actorEntityGroupLink);
    }
}
