/*
 * Participant strategy number 14 resolves the users who hold a given post in the parent department
 * of a given user. The expression is "user;post", and the user part is either a literal user key
 * or a braced variable reference that getVariableValue resolves from the process. execute returns
 * the matching users. toString builds a Chinese description and returns null whenever any piece
 * cannot be resolved.
 */
using System;
using System.Collections;
using System.Text;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.util;


namespace com.miletra.dna.workflow.orgauth.strategy
{
	public class PostSuperDeptOfUser : BaseStrategy
	{
        public override int Id
        {
            get { return 14; }
        }

        public override String Name
        {
            get { return "指定用户上级单位的指定岗位的人员"; }
        }

        public override IList execute(Object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
        	if (!StringUtils.isEmpty(expr) && expr.IndexOf(";") > -1) {
    			String user;
    			// Empty pieces are removed, so the post is the second non-empty piece; "u1;p1"
    			// splits into ["u1","p1"].
    			String[] pairUsePost = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
    			if (pairUsePost[0].StartsWith("{") && pairUsePost[0].EndsWith("}")) 
    			{
    				user = getVariableValue(process, pairUsePost[0]);
    				if (StringUtils.isEmpty(user)) {
        				return new ArrayList(); 
        			}
    			} else {
    				user = pairUsePost[0];
    			}
    			
    			OrgAuthService service = engine.OrgAuthManager.createService(); 
    			Department dept = service.getDeptByUser(user);
    			// A user with no department raises OrgAuthException instead of returning an empty
    			// list.
    			if (dept == null) 
    				throw new OrgAuthException("无法找到指定用户[" + user + "]所属的单位！");
    			
    			String superDeptGuid = dept.ParentGuid;
    			return service.getUsersByPost(superDeptGuid, pairUsePost[1]);
    		} else {
    			return new ArrayList();
    		}
        }

        public override String toString(Workflow workflow, String expr)
        {
        	if (StringUtils.isEmpty(expr) || expr.IndexOf(";") == -1) {
        		return null;
        	}
        	
    		WorkflowEngine engine = WorkflowEngine.getEngine(workflow.EngineID);
    		if (engine == null) 
    			return null;
    		
    		OrgAuthService service = engine.OrgAuthManager.createService();
    		String scope;
    		String[] pairUsePost = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
    		
    		if (pairUsePost[0].StartsWith("{") && pairUsePost[0].EndsWith("}")) 
    		{
    			// The position of '[' picks the wording. At index 1, as in "{[x]}", no activity is
    			// named and the process starter is meant. At a later index the text between '{'
    			// and '[' is the activity name: "{审批[x]}" has '[' at 3, and Substring(1, 2) gives
    			// "审批". With no '[' the result is null.
    			int beginBrace = pairUsePost[0].IndexOf("[");
    			if (beginBrace == 1) {
    				scope = "流程发起人上级单位";
    			} else if (beginBrace > 1) {
    				String activityName = pairUsePost[0].Substring(1, beginBrace - 1);
    				scope = "指定节点【" + activityName + "】执行人的上级单位";
    			} else {
    				return null;
    			}
    		} else {
    			User user = service.getUser(pairUsePost[0]);
    			Department dept = service.getDeptByUser(pairUsePost[0]);
    			if (user == null || null == dept)
    				return null;
    			
    			String userName = user.Name;
    			String deptName = dept.Name;
    			scope =  "指定用户【" +userName + "】的上级单位【" + deptName + "】";
    		}
    		
    		Post post = service.getPost(pairUsePost[1]);
    		if(null == post)
    			return null;
    		
    		StringBuilder toStr = new StringBuilder();
    		toStr.Append(scope).Append("指定岗位【").Append(post.Name).Append("】的用户列表");
    		return toStr.ToString();
        }
    }
}
