/*
 * Picks the workflow participants who may write the current unit's data, starting from the roles
 * configured in the strategy expression. execute reads the task, period, unit, data area and form
 * parameters from the process instance and stores the unit and form resource categories in
 * instance fields. It then calls one of two private methods that read those fields. Both methods
 * first drop roles without write permission on a form or task resource, then expand the remaining
 * roles into user keys. They keep only users with write permission on the unit, checked within the
 * task period when the unit table is date-versioned.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth;
using com.miletra.dna.workflow;
using CaltaFen.ROL.Workflow.Participant;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Workflow;
using com.miletra.authority.resources;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

// registered for the engines of the server (097 ParticipantStrategies)
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1007, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.Ps_UserCanWrite))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    public class Ps_UserCanWrite : IParticipantStrategy
    {
        /// <summary>
        /// Both Name and toString return this text, so the display name and the description stay
        /// the same.
        /// </summary>
        private const string name = "某职责下能执行填报操作的所有人";
        /// <summary>
        /// Operation code passed to every canAct check in this class, so each permission test here
        /// is a write test.
        /// </summary>
        private const int OperationWrite = 1;
        /// <summary>
        /// Actor type passed to queryUser, so each key is resolved as a user.
        /// </summary>
        private const int ActorTypeUser = 1;
        private readonly int _parameterTypes;
        public Ps_UserCanWrite()
        {
            // The parameter type mask is computed once per instance; ParameterTypes only returns
            // it.
            _parameterTypes = ParticipantStrategyParameterType.GetParameterTypes(new int[] { 4 });
        }

        #region ParticipantStrategy 成员

        /// <summary>
        /// 基于流程参数,解析出潜在用户.
        /// </summary>
        public IList<User> ParsePotentialUsers(object env, String expr)
        {
            // Returns an empty list; participants come only from execute.
            return new List<User>(0);
        }

        /// <summary>
        /// This field and the ones below hold per-call state that execute fills and the two mode
        /// methods read, so those methods only work inside an execute call.
        /// </summary>
        private int taskId;
        private string period;
        private string areaCode;
        private string entitykey;
        private int formId;
        private List<int> roleKeysSelected;
        private ResourceCategory resourceCategory_unit;
        private ResourceCategory resourceCategory_form;
        /// <summary>
        /// When true, the unit checks use the canAct overload that takes a date window.
        /// </summary>
        private bool unitIsSurportVersion;
        public IList execute(object env, WorkflowEngine engine, ProcessInstance process, String expr)
        {
            try
            {
                // A taskId or formId that cannot be converted to an integer throws, and the catch
                // below rewraps the exception.
                taskId = Convert.ToInt32(process.getParam("taskId", true));
                period = process.getParam("period", true).ToString();
                entitykey = process.getParam("unit", true).ToString();
                areaCode = process.getParam("dataAreaCode", true).ToString();
                // The expression carries the configured role keys, which are the starting set for
                // both modes.
                ParticipantStrategyParameterCollection coll = ParticipantStrategyParameterCollection.Parse(expr);
                this.roleKeysSelected = coll.RoleKeys;
                formId = Convert.ToInt32(process.getParam("formId", true));
                EntityViewDefine entityView = Help.GetDefaultEntityViewDefine(taskId, Nep.AppUtils.CurrentContext);
                TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(entityView.TableID);
                // The unit resource key is derived from the entity view and the data area code. It
                // names the category used for every unit write check.
                string realEntityResKey = DataAuthority.GetRealEntityResKey(AppUtils.CurrentContext, entityView, areaCode);
                resourceCategory_unit = com.miletra.authority.Integration.Default.getResourceCategory(realEntityResKey);
                // Forms and tasks share this one category: form mode tests the form id against it,
                // and the task check tests the task's ResKey.
                resourceCategory_form = com.miletra.authority.Integration.Default.getResourceCategory("sys_forms");
                unitIsSurportVersion = DataAuthority.TableIsFurtherSurportDateVersion(tableDefine);
                // A formId of 0 selects entity mode, which checks roles against the task resource.
                // Any other value checks roles against that form.
                return formId == 0 ? GetActorInEntityMode() : GetActorInFormMode();
            }
            catch (Exception ex)
            {
                // Every failure, including one raised inside the mode methods, surfaces as this
                // single WorkflowException with the original as the inner exception.
                throw new WorkflowException("工作流参数获取失败", ex);
            }
            finally
            {
                // Clearing the role list and both categories stops the strategy object from
                // holding them after the call. The scalar fields are overwritten by the next call.
                this.roleKeysSelected = null;
                this.resourceCategory_unit = null;
                this.resourceCategory_form = null;
            }
        }

        private IList GetActorInFormMode()
        {
            List<int> roleKeys = new List<int>();
            //筛选拥有表单操作权限的职责
            foreach (int roleKey in this.roleKeysSelected)
            {
                // Example: if roles 10 and 20 are selected and only 10 may write the form,
                // roleKeys ends up as [10].
                if (resourceCategory_form.ResourceJudger.canAct(roleKey, this.formId, OperationWrite)) roleKeys.Add(roleKey);
            }

            IList userKeys = Help.GetUsersKeyByRole(roleKeys);
            bool canAct;
            CaltaFen.ROL.UserService.IUser user;
            //权限体系任务，职责执行环境包含时间戳，判断数据操作权限和职责能否处理流程
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // The default window is the table's full date-version range. It is narrowed to the
            // task period's start and end dates only for date-versioned unit tables.
            DateTime dateVersionMinValue = TableDefine.DateVersionMinValue;
            DateTime dateVersionMaxValue = TableDefine.DateVersionMaxValue;
            if (this.unitIsSurportVersion)
            {
                TaskPeriodDurDefine taskPeriodDurDefine = controller.GetTaskPeriodDurDefine(taskId, period);
                dateVersionMinValue = taskPeriodDurDefine.StartDate;
                dateVersionMaxValue = taskPeriodDurDefine.EndDate;
            }
            FormDefine formDefine = controller.QueryFormById(formId);
            TaskDefine taskDefine = controller.QueryTaskDefine(taskId);
            List<User> potentialUsers = new List<User>();
            foreach (int userKey in userKeys)
            {
                // The unit write check runs per user, not per role, so a member of a qualifying
                // role can still be dropped here.
                canAct = this.unitIsSurportVersion ? resourceCategory_unit.ResourceJudger.canAct(userKey, this.entitykey, OperationWrite, dateVersionMinValue, dateVersionMaxValue) :
                     resourceCategory_unit.ResourceJudger.canAct(userKey, this.entitykey, OperationWrite);

                // The extra check on the task resource runs only when the unit check passed and
                // the form's TaskId is 0. Its result replaces canAct.
                if (canAct && formDefine.TaskId == 0)//自由表不需要表单授权
                {
                    canAct = resourceCategory_form.ResourceJudger.canAct(userKey, taskDefine.ResKey, OperationWrite);
                }
                if (canAct)
                {
                    // A user whose lookup does not yield this IUser type is skipped. The rest are
                    // wrapped so the engine receives them as User.
                    user = com.miletra.authority.Integration.Default.ActorManager.queryUser(ActorTypeUser, userKey) as CaltaFen.ROL.UserService.IUser;
                    if (user != null)
                        potentialUsers.Add(new UserImpl(user));
                };
            }
            return potentialUsers;
        }

        private IList GetActorInEntityMode()
        {
            //验证流程节点授权
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            //判断任务定义的拥有流程executetask表单操作权限的职责
            TaskDefine taskDefine = controller.QueryTaskDefine(taskId);
            List<int> roleKeys = new List<int>();
            foreach (int roleKey in this.roleKeysSelected)
            {
                // In entity mode a role qualifies by write permission on the task resource, not on
                // a form.
                if (resourceCategory_form.ResourceJudger.canAct(roleKey, taskDefine.ResKey, OperationWrite)) roleKeys.Add(roleKey);
            }

            IList userKeys = Help.GetUsersKeyByRole(roleKeys);//获得职责下成员
            List<User> potentialUsers = new List<User>();

            bool canAct;
            CaltaFen.ROL.UserService.IUser user;
            //权限体系任务，职责执行环境包含时间戳，判断数据操作权限和职责能否处理流程
            DateTime dateVersionMinValue = TableDefine.DateVersionMinValue;
            DateTime dateVersionMaxValue = TableDefine.DateVersionMaxValue;
            if (this.unitIsSurportVersion)
            {
                TaskPeriodDurDefine taskPeriodDurDefine = controller.GetTaskPeriodDurDefine(taskId, period);
                dateVersionMinValue = taskPeriodDurDefine.StartDate;
                dateVersionMaxValue = taskPeriodDurDefine.EndDate;
            }
            foreach (int userKey in userKeys)
            {
                // This is the same unit check as in form mode, with no form-level check
                // afterwards.
                canAct = this.unitIsSurportVersion ? resourceCategory_unit.ResourceJudger.canAct(userKey, entitykey, OperationWrite, dateVersionMinValue, dateVersionMaxValue) :
                     resourceCategory_unit.ResourceJudger.canAct(userKey, entitykey, OperationWrite);
                if (canAct)
                {
                    user = com.miletra.authority.Integration.Default.ActorManager.queryUser(ActorTypeUser, userKey) as CaltaFen.ROL.UserService.IUser;
                    if (user != null) potentialUsers.Add(new UserImpl(user));
                };
            }

            return potentialUsers;
        }

        /// <summary>
        /// 返回此策略的描述信息.
        /// </summary>
        public String toString(com.miletra.dna.workflow.define.Workflow workflow, String expr)
        {
            return name;
        }

        #endregion

        #region ParticipantStrategy 成员

        public string Name
        {
            get { return name; }
        }

        public int Id
        {
            get { return 1007; }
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
