/*
 * Participant strategy with id 8 that takes a user key, or a braced process variable that yields
 * one. It finds that user's department and returns the department's administrators.
 */
using System;
using System.Collections;

using com.miletra.util;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;

namespace com.miletra.dna.workflow.orgauth.strategy {
	
	public class DeptAdminOfUser : BaseStrategy {
		public override string Name {
			get { return "指定用户所属单位的管理员"; }
		}

		public override int Id {
			get { return 8; }
		}

		public override IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr) {

			if (!StringUtils.isEmpty(expr)) {
				// Only an expression wrapped in braces as a whole is treated as a variable; if it
				// evaluates to an empty value, the method returns an empty list rather than
				// failing.
				if (expr.StartsWith("{") && expr.EndsWith("}")) {
					expr = getVariableValue(process, expr);
					// 如果无法获得值，则跳过处理
					if (StringUtils.isEmpty(expr)) return new ArrayList();
				} 

				OrgAuthService service = engine.OrgAuthManager.createService();
				Department dept = service.getDeptByUser(expr);
				// A user with no department throws OrgAuthException instead of returning an empty
				// list.
				if (dept == null)
					throw new OrgAuthException("无法找到指定用户[" + expr + "]所属的单位！");
				String deptId = dept.Guid;
				return service.getDeptAdmins(deptId);
			} 

			return new ArrayList();
		}

		public override string toString(Workflow workflow, string expr) {
			// Passes the raw expression to getUser and getDeptByUser without evaluating braces,
			// and returns null if either lookup finds nothing.
			if (StringUtils.isEmpty(expr)) return null;

			WorkflowEngine wfe = WorkflowEngine.getEngine(workflow.EngineID);
			if (wfe == null) return null;

			OrgAuthService os = wfe.OrgAuthManager.createService();
			User au = os.getUser(expr);
			Department dept = os.getDeptByUser(expr);
			if ((au == null) || (null == dept)) return null;
			
			String su = au.Name;
			String sd = dept.Name;
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("指定用户【").Append(su).Append("】所属单位【").Append(sd).Append("】的用户列表");
			return sb.ToString();
		}		
	}
}
