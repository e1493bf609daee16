/*
 * Extends ParticipantStrategy with a parameter-type value and a method that turns an environment
 * object and an expression string into a list of users.
 */
using com.miletra.dna.workflow.orgauth;
using System.Collections.Generic;

namespace CaltaFen.ROL.Workflow.Participant
{
    public interface IParticipantStrategy : ParticipantStrategy
    {
        int ParameterTypes { get; }

        IList<User> ParsePotentialUsers(object env, string expr);
    }
}
