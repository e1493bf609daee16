/*
 * Participant strategy number 9 works from "user;role": it finds the user's own department and
 * returns every member of that department who holds the role. The user part may be a braced
 * variable reference resolved from the process. Members are filtered one by one with isRole rather
 * than through a role-filtered service call. toString describes the pair in Chinese, or returns
 * null when any lookup fails.
 */
using System;
using System.Collections;
using System.Text;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.util;


namespace com.miletra.dna.workflow.orgauth.strategy
{
	public class RoleDepOfUser : BaseStrategy
	{
        public override String Name
        {
			get {
				return "指定用户所属单位的指定角色的人员";
			}
        }

        public override int Id
        {
			get {
				return 9;
			}
        }
        
        /// <summary>
        /// Describes the expected parameter shape: the user first, then the role, separated by ';'.
        /// </summary>
        public virtual String ParameterFormat
        {
			get {
				return "指定的用户;指定的角色";
			}
        }

        public override IList execute(Object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
        	IList retList = new ArrayList();
        	if (!StringUtils.isEmpty(expr) && expr.IndexOf(";") > -1) {
    			String user;
    			String[] pairUserRole = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
    
    			// A braced value is a variable reference. If it resolves to empty, the still-empty
    			// result list is returned.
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
    			if (dept == null) 
    				throw new OrgAuthException("无法找到指定用户[" + user + "]所属的单位！");
    			
    			String deptGuid = dept.Guid;
    			IList userlist = service.getUsersByDept(deptGuid);
    			
    			// Makes one isRole call per member. With three members of whom one holds the role,
    			// the result has one entry.
    			for (int i = 0, size = userlist.Count; i < size; i ++) {
    				User u = (User)userlist[i];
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
    		String[] pairUseRole = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
    		
			// Unlike execute, this uses the first part directly as a user key, without resolving
			// braced variables.
			User user = service.getUser(pairUseRole[0]);
			Department dept = service.getDeptByUser(pairUseRole[0]);
			Role role = service.getRole(pairUseRole[1]);
    		if(user == null || dept == null || null == role)
    			return null;
    		
    		String userName = user.Name;
    		String deptName = dept.Name;
    		String roleName = role.Name;
    		
    		StringBuilder toStr = new StringBuilder();
    		toStr.Append("指定用户【").Append(userName).Append("】所属部门【").Append(deptName).Append("】指定角色【").Append(roleName).Append("】的用户列表");
    		return toStr.ToString();
        }
	}
}
