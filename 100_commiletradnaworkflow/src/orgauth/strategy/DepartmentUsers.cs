/*
 * Participant strategy with id 3 that treats the expression as a department key and returns the
 * department's users. It mirrors DepartmentAdmin except for the service call and the label.
 */
using System;
using System.Collections;

using com.miletra.util;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;

namespace com.miletra.dna.workflow.orgauth.strategy {

	public class DepartmentUsers : ParticipantStrategy {
		public virtual string Name {
			get { return "指定单位的用户"; }
		}

		public virtual int Id {
			get { return 3; }
		}

		public virtual IList execute(object env, WorkflowEngine engine,
				ProcessInstance process, string expr) {
			// An empty or null expression gives an empty list rather than null.
			if (!StringUtils.isEmpty(expr)) {
				OrgAuthService service = engine.OrgAuthManager.createService();
				return service.getUsersByDept(expr);
			} 

			return new ArrayList();
		}

		public virtual string toString(Workflow workflow, string expr) {
			// Null for an empty expression, an unregistered engine or an unknown department;
			// otherwise a label naming the department.
			if (StringUtils.isEmpty(expr)) return null;
			
			WorkflowEngine wfe = WorkflowEngine.getEngine(workflow.EngineID);
			if (wfe == null) return null;
			
			OrgAuthService os = wfe.OrgAuthManager.createService();
			Department dept = os.getDepartment(expr);
			if (null == dept) return null;

			String sd = dept.Name;
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("指定单位【").Append(sd).Append("】的用户列表");
			return sb.ToString();
		}
	}
}
