/*
 * Participant strategy with id 2 that turns a comma-separated list of user keys into User objects.
 * A key wrapped in braces is first evaluated as a process variable.
 */
using System;
using System.Collections;

using com.miletra.util;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;

namespace com.miletra.dna.workflow.orgauth.strategy {
	
	public class AppointedlUsers : BaseStrategy {
		public override string Name {
			get { return "指定用户"; }
		}

		public override int Id {
			get { return 2; }
		}

		public override IList execute(object env, WorkflowEngine engine,
				ProcessInstance process, string expr) {

			IList result = new ArrayList();
			if (!StringUtils.isEmpty(expr)) {
				// E.g. "u1, {v} ,,u3" gives three trimmed keys. Empty pieces are dropped, a
				// variable that evaluates empty is skipped, and unknown users are left out, so the
				// result can be shorter than the input.
				string[] users = expr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0, len = users.Length; i < len; i++) {
					string user = users[i].Trim();
					if (user.Length > 0) {
						if (user.StartsWith("{") && user.EndsWith("}")) {
							user = getVariableValue(process, user);
							// 如果无法获得值，则跳过处理
							if (StringUtils.isEmpty(user)) continue;
						}

						OrgAuthService service = engine.OrgAuthManager.createService();
						User aUser = service.getUser(user);
						if (aUser != null)
							result.Add(aUser);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Passes the whole expr to getUser as one key, unlike execute, which splits it; returns
		/// null when expr is empty, the engine is unknown or no user matches.
		/// </summary>
		public override string toString(Workflow workflow, string expr) {
			if (StringUtils.isEmpty(expr)) return null;

			WorkflowEngine wfe = WorkflowEngine.getEngine(workflow.EngineID);
			if (wfe == null) return null;

			OrgAuthService os = wfe.OrgAuthManager.createService();
			User au = os.getUser(expr);
			if (null == au) return null;

			String su = au.Name;

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("指定用户【").Append(su).Append("】");
			return sb.ToString();
		}
						
	}
}
