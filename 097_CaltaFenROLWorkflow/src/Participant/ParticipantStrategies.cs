using System.Collections;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;

namespace CaltaFen.ROL.Workflow.Participant
{
    /// <summary>
    /// The strategy manager of the server's engines: a participant strategy registered with
    /// ParticipantStrategyManager ([assembly: ParticipantStrategyRegistor(id, type)]) under an id
    /// answers for that id; the engine's own strategies answer for the rest.
    /// </summary>
    public class ParticipantStrategies : StrategyManager
    {
        public ParticipantStrategies(WorkflowEngine engine)
            : base(engine)
        {
        }

        public override ParticipantStrategy getStrategy(int strategy)
        {
            return Registered(strategy) ?? base.getStrategy(strategy);
        }

        public override IList getParticipants(object env, WorkflowEngine engine, ProcessInstance process, int id, string expr)
        {
            ParticipantStrategy registered = Registered(id);
            return registered != null ? registered.execute(env, engine, process, expr) : base.getParticipants(env, engine, process, id, expr);
        }

        private static ParticipantStrategy Registered(int id)
        {
            foreach (IParticipantStrategy strategy in ParticipantStrategyManager.GetAllParticipantStrategy())
            {
                if (strategy.Id == id)
                    return strategy;
            }
            return null;
        }
    }
}
