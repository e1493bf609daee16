/*
 * Base ParticipantStrategy whose members return 0 or null until overridden; subclasses use its
 * getVariableValue to read braced process-variable references.
 */
using System;
using System.Collections;

using com.miletra.util;
using com.miletra.dna.workflow;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.env;
using com.miletra.dna.workflow.orgauth;

namespace com.miletra.dna.workflow.orgauth.strategy {
	
	public class BaseStrategy : ParticipantStrategy {

		public virtual int Id {
			get { return 0; }
		}

		public virtual string Name {
			get { return null; }
		}
		
		public virtual IList execute(object env, WorkflowEngine engine,
				ProcessInstance process, string expr) {
			return null;
		}
		
		/// <summary>
		/// Evaluates expr against the process without its first and last characters, then keeps
		/// only the text before the first comma. E.g. "{x}" evaluating to "a,b" returns "a". Input
		/// of two characters or fewer is evaluated as is.
		/// </summary>
		public virtual string getVariableValue(ProcessInstance process, string expr) {
			WorkflowExprEnv border = new WorkflowExprEnv(process, null);

			string result = null;
			if (expr == null)
				return result;

			if (expr.Length > 2)
				expr = expr.Substring(1, expr.Length - 2);

			result = border.Evaluate(expr).AsString;

			if (result.IndexOf(",") >= 0) {
				result = result.Substring(0, result.IndexOf(","));
			}
			return result;
		}
		
		public virtual string toString(Workflow workflow, string expr) {
			return null;
		}
	}
}
