/*
 * Participant strategy 1002, whose candidates are the users whose keys are listed in the
 * participant expression. ParsePotentialUsers and execute both parse the expression and look up
 * each key through the actor manager with argument 1. execute skips keys that resolve to no user,
 * while ParsePotentialUsers adds an entry for every key. toString lists the titles of the users
 * found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.UserService;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.orgauth;
using ParticipantStrategy = com.miletra.dna.workflow.orgauth.ParticipantStrategy;
using com.miletra.authority.organization;
using com.miletra.authority;
using CaltaFen.ROL.BLL;
using com.miletra.dna.workflow;
using System.Collections;
using CaltaFen.ROL.Workflow.Participant;

// registered for the engines of the server (097 ParticipantStrategies)
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1002, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.PsGivenUser))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    public class PsGivenUser : IParticipantStrategy, ParticipantStrategy
    {
        private const string name = "指定的用户";
        /// <summary>
        /// Parameter types computed from the single argument 2.
        /// </summary>
        private readonly int _parameterTypes = ParticipantStrategyParameterType.GetParameterTypes(2);

        #region ---PsGivenUser构造函数
        public PsGivenUser()
        {
        }
        #endregion

        #region ---IParticipantStrategy实现
        public string Name
        {
            get { return name; }
        }

        public int Id
        {
            get { return 1002; }
        }

        public IList<User> ParsePotentialUsers(object env, string expr)
        {
            List<int> userKeys = ParticipantStrategyParameterCollection.Parse(expr).UserKeys;
            List<User> list = new List<User>(userKeys.Count);
            foreach (int userKey in userKeys)
            {
                // The as-cast yields null when the lookup finds nothing or the actor is not an
                // IUser, and that null goes to UserImpl unchanged; the list gets one entry per
                // key, duplicates included.
                list.Add(new UserImpl(Integration.Default.ActorManager.queryUser(1, userKey) as CaltaFen.ROL.UserService.IUser));
            }
            return list;
        }
        #endregion

        #region ---ParticipantStrategy实现
        #region ---参与者策略在执行过程中可能产生的异常
        /// <summary>
        /// 参与者策略在执行过程中可能产生的异常
        /// </summary>
        /// <param name="env">运行环境</param>
        /// <param name="engine">工作流引擎</param>
        /// <param name="process">对流程实例的引用</param>
        /// <param name="expr">参与者公式</param>
        /// <exception cref="WorkflowException">当策略执行时不可预料的异常导致参与者策略的执行都无法得到用</exception>
        public IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr)
        {
            List<int> userKeys = ParticipantStrategyParameterCollection.Parse(expr).UserKeys;
            List<User> list = new List<User>(userKeys.Count);
            foreach (int userKey in userKeys)
            {
                // Missing users are skipped, so the result can be shorter than the key list; a
                // found actor that is not an IUser throws InvalidCastException on the direct cast.
                com.miletra.authority.actors.User user = Integration.Default.ActorManager.queryUser(1, userKey);
                if (user != null)
                {
                    list.Add(new UserImpl((CaltaFen.ROL.UserService.IUser)user));
                }
            }
            return list;
        }
        #endregion

        public string toString(com.miletra.dna.workflow.define.Workflow workflow, string expr)
        {
            List<int> userKeys = ParticipantStrategyParameterCollection.Parse(expr).UserKeys;
            // Example: keys for users titled A and B give "指定的用户：A，B", where the removed last
            // character is the trailing "，"; with no keys, only the prefix is returned.
            string result = "指定的用户：";
            if (userKeys.Count > 0)
            {
                foreach (int userKey in userKeys)
                {
                    com.miletra.authority.actors.User user = Integration.Default.ActorManager.queryUser(1, userKey);
                    if (user != null)
                    {
                        result += user.Title + "，";
                    }
                }
                result = result.Substring(0, result.Length - 1);
            }
            return result;
        }
        #endregion

        #region IParticipantStrategy 成员

        public int ParameterTypes
        {
            get { return this._parameterTypes; }
        }

        #endregion
    }
}
