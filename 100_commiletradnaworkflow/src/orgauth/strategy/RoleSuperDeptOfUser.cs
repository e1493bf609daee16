/*
 * Participant strategy number 13 works from "user;role": it finds the parent of the user's
 * department and returns that parent department's members who hold the role. The user part is a
 * literal key or a braced variable reference resolved from the process, and an empty resolved
 * value gives an empty list. toString produces a Chinese description whose wording depends on the
 * shape of the user part. It returns null when the expression, engine, user, department or role
 * cannot be found.
 */
using System;
using System.Collections;
using System.Text;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.util;


namespace com.miletra.dna.workflow.orgauth.strategy
{
	public class RoleSuperDeptOfUser : BaseStrategy
	{
        public override int Id
        {
			get {
				return 13;
			}
        }

        public override String Name
        {
			get {
				return "指定用户上级单位的指定角色的人员";
			}
        }

        public override IList execute(Object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
        	IList retList = new ArrayList();
        	if (!StringUtils.isEmpty(expr) && expr.IndexOf(";") > -1) {
    			String user;
    			String[] pairUserRole = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
    
    			if (pairUserRole[0].StartsWith("{") && pairUserRole[0].EndsWith("}")) 
    			{
    				user = getVariableValue(process, pairUserRole[0]);
    				if (StringUtils.isEmpty(user)) {
        				return retList; 
        			}
    			} else {
    				user = pairUserRole[0];
    			}
    			
    			OrgAuthService service = engine.OrgAuthManager.createService();
    			Department dept = service.getDeptByUser(user);
    			// A user with no department raises OrgAuthException instead of returning an empty
    			// list.
    			if (dept == null) 
    				throw new OrgAuthException("无法找到指定用户[" + user + "]所属的单位！");
    			
    			String superDeptGuid = dept.ParentGuid;
    			IList userlist = service.getUsersByDept(superDeptGuid);
    			
    			for (int i = 0, size = userlist.Count; i < size; i ++) {
    				User u = (User)userlist[i];
    				// Members are filtered one at a time with isRole against the raw role part.
    				if (service.isRole(u.Guid, pairUserRole[1]))
    					retList.Add(u);
    			}
    		} 

        	return retList;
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
    		String scope = null;
    		String[] pairUseRole = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
    		
    		if (pairUseRole[0].StartsWith("{") && pairUseRole[0].EndsWith("}")) 
    		{
    			// With '[' at index 1 no activity is named, and the text describes the process
    			// starter's parent department. At a later index the characters between '{' and '['
    			// are the activity name: "{A[x]}" gives "A". With no '[' null is returned.
    			int beginBrace = pairUseRole[0].IndexOf("[");
    			if (beginBrace == 1) {
    				scope = "流程发起人上级单位";
    			} else if (beginBrace > 1) {
    				String activityName = pairUseRole[0].Substring(1, beginBrace - 1);
    				scope = "指定节点【" + activityName + "】执行人的上级单位";
    			} else {
    				return null;
    			}
    		} else {
    			User user = service.getUser(pairUseRole[0]);
    			Department dept = service.getDeptByUser(pairUseRole[0]);
    			if (user == null || null == dept)
    				return null;
    			
    			String userName = user.Name;
    			String deptName = dept.Name;
    			scope =  "指定用户【" +userName + "】的上级单位【" + deptName + "】";
    		}
    		
    		Role role = service.getRole(pairUseRole[1]);
    		if(null == role)
    			return null;
    		
    		StringBuilder toStr = new StringBuilder();
    		toStr.Append(scope).Append("指定角色【").Append(role.Name).Append("】的用户列表");
    		return toStr.ToString();
        }
	}
}
