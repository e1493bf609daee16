/*
 * Participant strategy 1003, whose candidates are the users holding any role key parsed from the
 * participant expression. ParsePotentialUsers and execute both delegate to Help.GetUsersByRole, so
 * a user holding several of the listed roles appears once. execute does not wrap failures.
 * toString resolves each role key to its title for display.
 */
using System.Collections.Generic;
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
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1003, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.PsGivenRole))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    public class PsGivenRole : IParticipantStrategy, ParticipantStrategy
    {
        private const string name = "某职责的用户";
        /// <summary>
        /// Parameter types computed from the single argument 4 and exposed through ParameterTypes.
        /// </summary>
        private readonly int _parameterTypes = ParticipantStrategyParameterType.GetParameterTypes(4);

        #region ---PsGivenRole构造函数
        public PsGivenRole()
        {
        }
        #endregion

        #region ---IParticipantStrategy实现
        /// <summary>
        /// 策略名称
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        public int Id
        {
            get { return 1003; }
        }

        public IList<User> ParsePotentialUsers(object env, string expr)
        {
            // RoleKeys is a List<int>, which matches the int unboxing in Help.GetUsersByRole.
            List<int> roleKeys = ParticipantStrategyParameterCollection.Parse(expr).RoleKeys;
            return Help.GetUsersByRole(roleKeys);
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
            // The runtime path, identical to ParsePotentialUsers; env, engine and process are
            // ignored.
            List<int> roleKeys = ParticipantStrategyParameterCollection.Parse(expr).RoleKeys;
            return Help.GetUsersByRole(roleKeys);
        }
        #endregion


        public string toString(com.miletra.dna.workflow.define.Workflow workflow, string expr)
        {
            // Builds "职责：" followed by the title of each role found plus "，", drops the final
            // character, and appends "的用户". Example: roles titled A and B give "职责：A，B的用户", and no
            // role keys give "职责：的用户". Keys with no matching role are left out.
            string result = "职责：";
            List<int> roleKeys = ParticipantStrategyParameterCollection.Parse(expr).RoleKeys;
            if (roleKeys.Count > 0)
            {
                foreach (int roleKey in roleKeys)
                {
                    com.miletra.authority.actors.Role role = Integration.Default.ActorManager.queryRole(1, roleKey);
                    if (role != null)
                    {
                        result += role.Title + "，";
                    }
                }
                result = result.Substring(0, result.Length - 1);
            }
            return result + "的用户";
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
