/*
 * Participant strategy number 7 works from "depts;roles", where each side is a comma-separated
 * list. It gathers the users of the listed departments who hold any listed role. execute walks
 * departments, then their users, then roles, and calls isRole for each combination. toString
 * passes each side whole to a single lookup, so it describes one department and one role.
 */
using System;
using System.Collections;
using System.Text;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.util;


namespace com.miletra.dna.workflow.orgauth.strategy
{
	public class RoleOfDept : ParticipantStrategy
	{
        public virtual String Name
        {
			get {
				return "指定单位的指定角色的用户";
			}
        }

        public virtual int Id
        {
			get {
				return 7;
			}
        }

        public virtual IList execute(Object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
        	IList retList = new ArrayList();
        	if (!StringUtils.isEmpty(expr) && expr.IndexOf(";") > -1) {
				OrgAuthService service = engine.OrgAuthManager.createService();
				String[] pairDeptRole = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
				// Both lists are split on ',' and each item is trimmed below; blank items are
				// skipped by the Length checks.
				String[] deptArray = pairDeptRole[0].Split(new String[] {","}, StringSplitOptions.RemoveEmptyEntries);
				String[] roleArray = pairDeptRole[1].Split(new String[] {","}, StringSplitOptions.RemoveEmptyEntries);
				
				for (int i = 0, max = deptArray.Length; i < max; i ++) {
					String deptGuid = deptArray[i].Trim();
					if (deptGuid.Length > 0) {
						IList userlist = service.getUsersByDept(deptGuid);
						for (int j = 0, cnt = userlist.Count; j < cnt; j ++){
							User user = (User)userlist[j];
							// A user is added once per matching role and once per listed
							// department. With roles "r1,r2" and a user who holds both, that user
							// appears twice, since nothing removes duplicates.
							for (int k = 0, rCnt = roleArray.Length; k < rCnt; k ++) {
								String roleGuid = roleArray[k].Trim();
								if (roleGuid.Length > 0 && service.isRole(user.Guid, roleGuid))
									retList.Add(user);
							}
						}
					}
				}
			} 
        	
            return retList;
        }

        public virtual String toString(Workflow workflow, String expr)
        {
        	if (StringUtils.isEmpty(expr) || expr.IndexOf(";") == -1) {
        		return null;
        	}
    		
    		WorkflowEngine engine = WorkflowEngine.getEngine(workflow.EngineID);
    		if (engine == null) 
    			return null;
    		
    		OrgAuthService service = engine.OrgAuthManager.createService();
    		
    		String[] pairDeptRole = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
    		Department dept = service.getDepartment(pairDeptRole[0]);
    		Role role = service.getRole(pairDeptRole[1]);
    		if(dept == null || null == role)
    			return null;
    		
    		String deptName = dept.Name;
    		String roleName = role.Name;
    		
    		StringBuilder toStr = new StringBuilder();
    		toStr.Append("指定单位【").Append(deptName).Append("】指定角色【").Append(roleName).Append("】的用户列表");
    		return toStr.ToString();
        }
	}
}
