/*
 * Participant strategy with id 11 that takes a post key and returns the holders of that post in
 * the department of the process instance's sponsor.
 */
using System;
using System.Collections;

using com.miletra.util;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.orgauth;

namespace com.miletra.dna.workflow.orgauth.strategy {
	
	public class PostOfInitiatorDep : ParticipantStrategy {

		public virtual string Name {
			get { return "流程发起人所属单位的指定岗位的人员"; }
		}

		public virtual int Id {
			get { return 11; }
		}

		public virtual IList execute(object env, WorkflowEngine engine,
				ProcessInstance process, string expr) {

			// A null process or an empty expression gives an empty list. Once both are present, a
			// missing sponsor or a sponsor without a department throws OrgAuthException.
			if ((process != null) && (expr != null) && (!expr.Equals(""))) {
				string init = process.Sponsor;
				if (StringUtils.isEmpty(init))
					throw new OrgAuthException("无法获取流程发起人信息！");

				OrgAuthService service = engine.OrgAuthManager.createService();
				Department dept = service.getDeptByUser(init);
				if(dept == null)
					throw new OrgAuthException("无法获取流程发起人的所属单位，请检查组织机构配置！");

				return service.getUsersByPost(dept.Guid, expr);
			} 

			return new ArrayList();
		}

		public virtual string toString(Workflow workflow, string expr) {
			// Builds the label from the post alone, with no process involved; returns null when
			// the expression is empty, the engine is unregistered or the post is not found.
			if (StringUtils.isEmpty(expr)) return null;

			WorkflowEngine wfe = WorkflowEngine.getEngine(workflow.EngineID);
			if (wfe == null) return null;

			OrgAuthService os = wfe.OrgAuthManager.createService();
			Post post = os.getPost(expr);
			if (null == post) return null;
			
			String sp = post.Name;
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("流程发起人所属单位的指定岗位【").Append(sp).Append("】的用户列表");
			return sb.ToString();
		}
	}
}
