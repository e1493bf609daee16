/*
 * Participant strategy 1004, whose candidates are the users linked to any entity key in the
 * participant expression who also hold any of its role keys. ParsePotentialUsers and execute both
 * parse the expression and delegate to Help.GetUserByEntityRole, so each user appears once, in
 * entity order. execute wraps any failure in a WorkflowException. The display text is the fixed
 * strategy name, whatever the expression holds.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UserService;
using com.miletra.authority.organization;
using CaltaFen.ROL.BLL;
using com.miletra.dna.workflow;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.orgauth;
using ParticipantStrategy = com.miletra.dna.workflow.orgauth.ParticipantStrategy;
using System.Collections;
using CaltaFen.ROL.Workflow.Participant;

// registered for the engines of the server (097 ParticipantStrategies)
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1004, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.Ps_Entities_Roles))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    /// <summary>
    /// 某单位某职责的人员
    /// </summary>
    public class Ps_Entities_Roles : IParticipantStrategy, ParticipantStrategy
    {
        private const string name = "某单位某职责的人员";
        /// <summary>
        /// Computed from the arguments 8 and 4, the same pair that strategy 1008 uses.
        /// </summary>
        private readonly int _parameterTypes = ParticipantStrategyParameterType.GetParameterTypes(8, 4);

        public Ps_Entities_Roles()
        {
        }

        public IList<User> ParsePotentialUsers(object env, string expr)
        {
            // An expression with no entity keys or no role keys yields an empty list, because the
            // result is the intersection of both groups.
            ParticipantStrategyParameterCollection parameterCollection = ParticipantStrategyParameterCollection.Parse(expr);

            List<string> entityKeys = parameterCollection.EntityKeys;
            List<int> roleKeys = parameterCollection.RoleKeys;

            return Help.GetUserByEntityRole(entityKeys, roleKeys);
        }

        #region ParticipantStrategy 成员

        public IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr)
        {

            // Only execute converts failures into WorkflowException; ParsePotentialUsers lets them
            // propagate.
            try
            {
                ParticipantStrategyParameterCollection parameterCollection = ParticipantStrategyParameterCollection.Parse(expr);

                List<string> entityKeys = parameterCollection.EntityKeys;
                List<int> roleKeys = parameterCollection.RoleKeys;

                return Help.GetUserByEntityRole(entityKeys, roleKeys);
            }
            catch (Exception ex)
            {
                throw new WorkflowException("工作流参数获取失败", ex);
            }
        }

        #endregion


        #region ParticipantStrategy 成员

        public string toString(com.miletra.dna.workflow.define.Workflow workflow, string expr)
        {
            return name;
        }

        #endregion

        public string Name
        {
            get { return name; }
        }

        public int Id
        {
            get { return 1004; }
        }

        #region IParticipantStrategy 成员

        public int ParameterTypes
        {
            get { return this._parameterTypes; }
        }

        #endregion
    }
}
