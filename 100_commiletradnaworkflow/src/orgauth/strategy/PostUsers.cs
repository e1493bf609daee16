/*
 * Participant strategy number 4 returns the users who hold a given post within a given department,
 * from an expression "dept;post". execute passes both parts straight to the org-auth service.
 * toString resolves both parts to names for a Chinese description and returns null if the
 * expression, engine, department or post is missing.
 */
using System;
using System.Collections;
using System.Text;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.util;


namespace com.miletra.dna.workflow.orgauth.strategy
{
	public class PostUsers : ParticipantStrategy
	{
        public virtual String Name
        {
			get {
				return "指定岗位的用户";
			}
        }

        public virtual Int32 Id
        {
			get {
				return 4;
			}
        }

        public virtual IList execute(Object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
        	// An empty expression, or one without ';', produces an empty list. With "d1;p1" the
        	// service is asked for the users of post p1 in department d1.
        	if (!StringUtils.isEmpty(expr) && expr.IndexOf(";") > -1) {
				OrgAuthService service = engine.OrgAuthManager.createService(); 
				String[] pairDeptPost = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
				return service.getUsersByPost(pairDeptPost[0], pairDeptPost[1]);
			} else {
				return new ArrayList(); 
			}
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
			String[] pairDeptPost = expr.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
			
			Department dept = service.getDepartment(pairDeptPost[0]);
			Post post = service.getPost(pairDeptPost[1]);
			if (null == dept || null == post)
				return null;
			
			String deptName = dept.Name;
			String postName = post.Name;
			
			StringBuilder toStr = new StringBuilder();
			toStr.Append("指定单位【").Append(deptName).Append("】指定岗位【").Append(postName).Append("】的用户列表");
			return toStr.ToString();
        }
	}
}
