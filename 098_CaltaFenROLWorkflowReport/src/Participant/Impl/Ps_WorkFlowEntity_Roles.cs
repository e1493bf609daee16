/*
 * Resolves participants as the users who hold the configured roles in the process's current unit.
 * execute reads the unit parameter, parses the role keys from the strategy expression and passes
 * both to the role lookup helper. No permission filtering is done here.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CaltaFen.ROL.Workflow.Participant;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;
using com.miletra.dna.workflow;
using CaltaFen.ROL.Workflow;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.UserService;

// registered for the engines of the server (097 ParticipantStrategies)
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1009, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.Ps_WorkFlowEntity_Roles))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    /// <summary>
    /// 当前单位的职责的人
    /// </summary>
    public class Ps_WorkFlowEntity_Roles : IParticipantStrategy
    {
        private const string name = "当前单位某职责的人";
        private readonly int _parameterTypes;
        public Ps_WorkFlowEntity_Roles()
        {
            // The parameter type mask is computed once and returned unchanged by ParameterTypes.
            _parameterTypes = ParticipantStrategyParameterType.GetParameterTypes(new int[] { 4 });
        }
        /// <summary>
        /// 获取待解析的参与者集合
        /// </summary>
        /// <param name="env">计算环境</param>
        /// <param name="expr">描述表达式</param>
        /// <returns></returns>
        public IList<User> ParsePotentialUsers(object env, String expr)
        {
            // Returns an empty list; participants come only from execute.
            return new List<User>(0);
        }

        /// <summary>
        /// 解析流程的处理者
        /// </summary>
        /// <param name="engine">工作流引擎</param>
        /// <param name="process">工作流实例</param>
        /// <param name="expr">工作流策略，此处配置的是职责ID</param>
        /// <returns></returns>
        public IList execute(object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
            try
            {
                string unit = process.getParam("unit", true).ToString();
                ParticipantStrategyParameterCollection parameters = ParticipantStrategyParameterCollection.Parse(expr);
                // The unit is wrapped in a one-element list, so the lookup covers that single
                // unit.
                return Help.GetUserByEntityRole(new List<string> { unit }, parameters.RoleKeys);
            }
            catch (Exception ex)
            {
                // Any failure, whether in reading the unit parameter, parsing the expression or
                // looking up users, is rethrown as a WorkflowException with the original as the
                // inner exception.
                throw new WorkflowException("工作流参数获取失败", ex);
            }
        }

        /// <summary>
        /// 返回此策略的描述信息.
        /// </summary>
        public String toString(com.miletra.dna.workflow.define.Workflow workflow, String expr)
        {
            return name;
        }

        #region ParticipantStrategy 成员

        public string Name
        {
            get { return name; }
        }

        public int Id
        {
            get { return 1009; }
        }

        #endregion

        #region ParticipantStrategy2 成员

        public int ParameterTypes
        {
            get { return _parameterTypes; }
        }

        #endregion
    }
}
