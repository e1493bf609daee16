using System;
using CaltaFen.Nep;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.env;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The environment the server's engines run in (their EnvFactory): the current user is the
    /// user of the request's session, expressions are the engine's workflow formulas over the
    /// process's parameters.
    /// </summary>
    public class ServerWorkflowEnv : WorkflowEnv, EnvFactory
    {
        public WorkflowEnv createWorkflowEnv()
        {
            return new ServerWorkflowEnv();
        }

        /// <summary>One attempt (value chosen here; nothing in the engine retries).</summary>
        public int TryOutOnError
        {
            get { return 1; }
        }

        /// <summary>The login name of the session's user, as participants are named.</summary>
        public string getCurrentUser()
        {
#pragma warning disable 618
            return Context.GetRolContext(AppUtils.CurrentContext).UserName;
#pragma warning restore 618
        }

        public object evaluate(string exp, WorkItem prevItem, ProcessInstance process)
        {
            return new WorkflowExprEnv(process, prevItem).Evaluate(exp).AsObject;
        }

        /// <summary>The session logs in as the user when the user's password is right.</summary>
        public bool remoteLogin(string userName, string password)
        {
            try
            {
                if (com.miletra.authority.Integration.Default.ActorManager.checkLogin(userName, password, null) == null)
                    return false;
            }
            catch (com.miletra.authority.AuthorityException)
            {
                return false;
            }
#pragma warning disable 618
            AppUtils.CurrentContext.Session.Login(userName);
#pragma warning restore 618
            return true;
        }
    }
}
