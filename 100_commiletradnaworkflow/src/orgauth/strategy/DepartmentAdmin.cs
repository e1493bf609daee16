/*
 * Participant strategy with id 6 that treats the expression as a department key and returns that
 * department's administrators from the organisation service.
 */
using System;
using System.Collections;

using com.miletra.util;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;

namespace com.miletra.dna.workflow.orgauth.strategy {
	
	public class DepartmentAdmin : ParticipantStrategy {
		public virtual string Name {
			get { return "指定单位的管理员"; }
		}

		public virtual int Id {
			get { return 6; }
		}

		public virtual IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr) {
			// An empty or null expression gives an empty list, not null.
			if (!StringUtils.isEmpty(expr)) {
				OrgAuthService service = engine.OrgAuthManager.createService();
				return service.getDeptAdmins(expr);
			} 

			return new ArrayList();
		}

		public virtual string toString(Workflow workflow, string expr) {
			// Returns null if the expression is empty, the workflow's engine is not registered or
			// the department is not found; otherwise it builds a label from the department name.
			if (StringUtils.isEmpty(expr)) return null;
			
			WorkflowEngine wfe = WorkflowEngine.getEngine(workflow.EngineID);
			if (wfe == null) return null;
			
			OrgAuthService os = wfe.OrgAuthManager.createService();
			Department dept = os.getDepartment(expr);
			if (null == dept) return null;

			String sd = dept.Name;
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("指定单位【").Append(sd).Append("】的管理员列表");
			return sb.ToString();
		}

	}
}
