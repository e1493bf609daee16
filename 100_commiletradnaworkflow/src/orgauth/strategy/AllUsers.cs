/*
 * Participant strategy with id 1 that ignores the expression and returns every user the
 * organisation service reports.
 */
using System.Collections;

using com.miletra.dna.workflow;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;

namespace com.miletra.dna.workflow.orgauth.strategy {
	public class AllUsers : ParticipantStrategy {
		public virtual string Name {
			get { return "所有用户"; }
		}

		public virtual int Id {
			get { return 1; }
		}

		public virtual IList execute(object env, WorkflowEngine engine,
				ProcessInstance process, string expr) {

			// A fresh service is created through the engine's manager, which throws if no factory
			// was registered.
			OrgAuthService os = engine.OrgAuthManager.createService();

			return os.AllUsers;
		}

		public virtual string toString(Workflow workflow, string expr) {
			return "所有用户列表";
		}
	}
}
