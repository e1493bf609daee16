/*
 * Participant strategy 1001, whose candidates are every user the actor manager returns for the
 * argument 1; the expression and the process are ignored. ParsePotentialUsers and execute run the
 * same lookup and wrap each actor in UserImpl. execute also turns any failure into a
 * WorkflowException. The display text is always the fixed strategy name.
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
using System.Diagnostics;
using com.miletra.authority;
using CaltaFen.ROL.BLL;
using com.miletra.dna.workflow;
using System.Collections;
using CaltaFen.ROL.Workflow.Participant;
// registered for the engines of the server (097 ParticipantStrategies)
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1001, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.PsAllUsers))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    /// <summary>
    /// 工作流参与者策略--所有用户
    /// </summary>
    public class PsAllUsers : IParticipantStrategy, ParticipantStrategy
    {
        private const string name = "所有用户";
        /// <summary>
        /// Computed once per instance by passing null to GetParameterTypes, and returned unchanged
        /// by ParameterTypes.
        /// </summary>
        private readonly int _parameterTypes = ParticipantStrategyParameterType.GetParameterTypes(null);

        public PsAllUsers()
        {
        }

        #region -------ParticipantStrategy Members
        /// <summary>
        /// 策略名称
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Returns the same number that the assembly registration attribute at the top of the file
        /// passes.
        /// </summary>
        public int Id
        {
            get { return 1001; }
        }

        /// <summary>
        /// 计算流程某个具体参与过程的所有潜在候选参与者
        /// </summary>
        public IList<User> ParsePotentialUsers(object env, string expr)
        {
            // The list is typed as actor User so that getAllUsers can fill it; each entry is later
            // cast to IUser, and an entry that is not one throws InvalidCastException.
            IList users = new List<com.miletra.authority.actors.User>();
            Integration.Default.ActorManager.getAllUsers(1, users);
            List<User> list = new List<User>(users.Count);
            foreach (com.miletra.authority.actors.User user in users)
            {
                CaltaFen.ROL.UserService.IUser u = (CaltaFen.ROL.UserService.IUser)user;
                list.Add(new UserImpl(u));
            }

            return list;
        }

        #endregion

        #region ParticipantStrategy 成员


        /// <summary>
        /// 参与者策略在执行过程中可能产生的异常
        /// </summary>
        /// <param name="env">运行环境</param>
        /// <param name="engine">工作流引擎</param>
        /// <param name="process">对流程实例的引用</param>
        /// <param name="expr">参与者公式</param>
        /// <exception cref="WorkflowException">当策略执行时不可预料的异常导致参与者策略的执行都无法得到用</exception>
        /// <returns>所有访问者数据 </returns>
        public IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr)
        {
            // Any exception, including a failed IUser cast, is rethrown as WorkflowException, with
            // the original passed to its constructor.
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                IList users = new List<com.miletra.authority.actors.User>();
                Integration.Default.ActorManager.getAllUsers(1, users);
                // Capacity is preset to the actor count because each actor yields exactly one
                // UserImpl.
                List<User> list = new List<User>(users.Count);
                foreach (com.miletra.authority.actors.User user in users)
                {
                    CaltaFen.ROL.UserService.IUser u = (CaltaFen.ROL.UserService.IUser)user;
                    list.Add(new UserImpl(u));
                }
                sw.Stop();
                return list;
            }
            catch (Exception ex)
            {
                throw new WorkflowException(ex);
            }
        }

        #endregion

        #region ParticipantStrategy 成员

        /// <summary>
        /// Ignores both arguments.
        /// </summary>
        public string toString(com.miletra.dna.workflow.define.Workflow workflow, string expr)
        {
            return name;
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
