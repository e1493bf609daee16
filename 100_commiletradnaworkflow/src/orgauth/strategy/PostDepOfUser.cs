/*
 * Participant strategy with id 10 whose expression has the form user;post, where the user part may
 * be a braced process variable. It finds the user's department and returns the holders of the
 * named post in that department.
 */
using System;
using System.Collections;

using com.miletra.util;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;

namespace com.miletra.dna.workflow.orgauth.strategy {
	
	public class PostDepOfUser : BaseStrategy {
		public override string Name {
			get { return "指定用户所属单位的指定岗位的人员"; }
		}

		public override int Id {
			get { return 10; }
		}

		public override IList execute(object env, WorkflowEngine engine,
				ProcessInstance process, string expr) {

			// Without a semicolon the expression is not parsed and an empty list is returned. E.g.
			// "{applicant};p1" splits into "{applicant}" and "p1"; the first part is evaluated to
			// a user key, and exprs[1] is the post key.
			if (!StringUtils.isEmpty(expr) && (expr.IndexOf(";") > -1)) {
				string[] exprs = expr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				
				if (exprs[0].StartsWith("{") && exprs[0].EndsWith("}")) {
					exprs[0] = getVariableValue(process, exprs[0]);
					// 如果无法获得值，则跳过处理
					if (StringUtils.isEmpty(exprs[0])) return new ArrayList();
				} 

				OrgAuthService service = engine.OrgAuthManager.createService();
				Department dept = service.getDeptByUser(exprs[0]);
				// A user without a department throws OrgAuthException rather than returning an
				// empty list.
				if (dept == null)
					throw new OrgAuthException("无法找到指定用户[" + exprs[0] + "]所属的单位！");

				String deptId = dept.Guid;
				return service.getUsersByPost(deptId, exprs[1]);
			} 

			return new ArrayList();
		}

		public override string toString(Workflow workflow, string expr) {
			// Splits the expression the same way as execute but does not evaluate braces; returns
			// null when the user, department or post is not found.
			if (StringUtils.isEmpty(expr) || (expr.IndexOf(";") == -1))
				return null;

			WorkflowEngine wfe = WorkflowEngine.getEngine(workflow.EngineID);
			if (wfe == null) return null;

			OrgAuthService os = wfe.OrgAuthManager.createService();
			string[] exprs = expr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			User au = os.getUser(exprs[0]);
			Department dept = os.getDeptByUser(exprs[0]);
			Post post = os.getPost(exprs[1]);
			if ((au == null) || (dept == null) || (null == post))
				return null;
			
			String su = au.Name;
			String sd = dept.Name;
			String sp = post.Name;
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("指定用户【").Append(su).Append("】所属单位【").Append(sd).Append("】指定岗位【").Append(sp).Append("】的用户列表");
			return sb.ToString();
		}
	}
}
