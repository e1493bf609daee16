/*
 * Participant strategy number 12 reads the expression as the name of a process parameter whose
 * value is a ';'-separated list of user keys. execute reads that parameter, resolves each key and
 * returns the users found. toString only describes the parameter by its title.
 */
using System;
using System.Collections;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.util;


namespace com.miletra.dna.workflow.orgauth.strategy
{
	public class UsersFromParam : ParticipantStrategy
	{
        public virtual int Id
        {
			get {
				return 12;
			}
        }

        public virtual String Name
        {
			get {
				return "通过参数指定参与者";
			}
        }
        
        public virtual IList execute(Object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
        	IList retlist = new ArrayList();
        	if (StringUtils.isEmpty(expr))
        		return retlist;
			String users;
			try {
				// The value is cast to string. A WorkflowEngineException from the read is rethrown
				// wrapped in OrgAuthException.
				users = (String)process.getParam(expr);
			} catch (WorkflowEngineException e) {
				throw new OrgAuthException(e);
			}
			
			if (StringUtils.isEmpty(users))
				return retlist;
			
			String[] useArray = users.Split(new String[] {";"}, StringSplitOptions.RemoveEmptyEntries);
			
			OrgAuthService service = engine.OrgAuthManager.createService();
			for (int i = 0, max = useArray.Length; i < max; i ++) {
				String s = useArray[i];
				// Each key is tried with getUser first and findUser second, and keys that match
				// neither are dropped. For "a;b" where only "a" is known, one user is returned.
				User u = service.getUser(s);
				if (u == null)
					u = service.findUser(s);
				if (u != null)
					retlist.Add(u);
			}
			return retlist;
        }

        public virtual String toString(Workflow workflow, String expr)
        {
        	if (StringUtils.isEmpty(expr))
        		return null;
        	
			Parameter param = workflow.Parameters.find(expr);
			return null == param ? null : "参数【" + param.Title + "】存储的用户列表";
        }
	}
}
