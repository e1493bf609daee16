/*
 * Participant strategy number 5 treats the whole expression as a role key. execute returns the
 * org-auth service's users for that role, or an empty list for an empty expression. toString
 * describes the role by its name, or returns null when the expression, engine or role is missing.
 */
using System;
using System.Collections;
using System.Text;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.util;


namespace com.miletra.dna.workflow.orgauth.strategy
{
	public class RoleUsers : ParticipantStrategy
	{
        public virtual String Name
        {
			get {
				return "指定角色的用户";
			}
        }

        public virtual Int32 Id
        {
			get {
				return 5;
			}
        }

        public virtual IList execute(Object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
        	if (!StringUtils.isEmpty(expr)) {
				OrgAuthService service = engine.OrgAuthManager.createService();
				return service.getUsersByRole(expr);
			} else {
				return new ArrayList();
			}
        }

        public virtual String toString(Workflow workflow, String expr)
        {
        	if (StringUtils.isEmpty(expr)) 
        		return null;
        	
		    // The engine is found through the workflow's EngineID, since toString receives no
		    // engine argument.
		    WorkflowEngine engine = WorkflowEngine.getEngine(workflow.EngineID);
    		if (engine == null) 
    			return null;
    		
		    OrgAuthService service = engine.OrgAuthManager.createService();
		    Role role = service.getRole(expr);
    		if (null == role)
    			return null;
    		
		    String roleName = role.Name;
		    StringBuilder toStr = new StringBuilder();
		    toStr.Append("指定角色【").Append(roleName).Append("】的用户列表");
		    return toStr.ToString();
        }
	}
}
