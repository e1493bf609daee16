/*
 * Picks the workflow participants who may write the current unit's data, but only from members of
 * the configured roles within that unit. execute reads the task, period, unit, data area and form
 * parameters and stores the unit and form resource categories in instance fields. It then
 * dispatches on formId to one of two private methods that read those fields. Each method keeps the
 * roles with write permission on a form or task resource and looks up their members in the current
 * unit. It keeps the users with write permission on the unit, checked within the task period when
 * the unit table is date-versioned.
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
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1010, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.Ps_WorkFlowEntity_Roles_UserCanWrite))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    /// <summary>
    /// 当前单位下某职责能执行填报操作的所有人
    /// </summary>
    public class Ps_WorkFlowEntity_Roles_UserCanWrite : IParticipantStrategy
    {
        /// <summary>
        /// Both Name and toString return this text.
        /// </summary>
        private const string name = "当前单位某职责下能执行填报操作的所有人";
        /// <summary>
        /// Operation code passed to every canAct call here, so each permission test is a write
        /// test.
        /// </summary>
        private const int OperationWrite = 1;
        private const int ActorTypeUser = 1;
        private readonly int _parameterTypes;
        public Ps_WorkFlowEntity_Roles_UserCanWrite()
        {
            // The parameter type mask is computed once per instance and returned by
            // ParameterTypes.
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
        /// This field and the ones below are per-call state written by execute and read by the mode
        /// methods, so those methods only work inside execute.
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
        /// When true, the unit checks pass a date window to canAct.
        /// </summary>
        private bool unitIsSurportVersion;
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
                // A taskId or formId that cannot be converted to an integer throws, and the catch
                // below rewraps the exception.
                taskId = Convert.ToInt32(process.getParam("taskId", true));
                period = process.getParam("period", true).ToString();
                entitykey = process.getParam("unit", true).ToString();
                areaCode = process.getParam("dataAreaCode", true).ToString();
                // The parsed expression supplies the role keys that both modes start from.
                ParticipantStrategyParameterCollection coll = ParticipantStrategyParameterCollection.Parse(expr);
                this.roleKeysSelected = coll.RoleKeys;
                formId = Convert.ToInt32(process.getParam("formId", true));
                EntityViewDefine entityView = Help.GetDefaultEntityViewDefine(taskId, Nep.AppUtils.CurrentContext);
                TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(entityView.TableID);
                // The unit resource key is derived from the default entity view and the data area
                // code, and it selects the category for the unit write checks.
                string realEntityResKey = DataAuthority.GetRealEntityResKey(AppUtils.CurrentContext, entityView, areaCode);
                resourceCategory_unit = com.miletra.authority.Integration.Default.getResourceCategory(realEntityResKey);
                // One category serves both forms and tasks. Form mode tests the form id, and the
                // other checks test the task's ResKey.
                resourceCategory_form =  com.miletra.authority.Integration.Default.getResourceCategory("sys_forms");
                unitIsSurportVersion = DataAuthority.TableIsFurtherSurportDateVersion(tableDefine);
                // A formId of 0 selects entity mode (roles checked against the task resource); any
                // other value selects form mode (roles checked against that form).
                return formId == 0 ? GetActorInEntityMode() : GetActorInFormMode();
            }
            catch (Exception ex)
            {
                // Errors from parameter reading, definition lookups or the mode methods all
                // surface as this WorkflowException, with the original as the inner exception.
                throw new WorkflowException("工作流参数获取失败", ex);
            }
            finally
            {
                // The role list and categories are released after every call; the scalar fields
                // are overwritten by the next one.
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
                // Example: if roles 10 and 20 are selected and only 20 may write the form, only
                // role 20 is expanded into users.
                if (resourceCategory_form.ResourceJudger.canAct(roleKey, this.formId, OperationWrite)) roleKeys.Add(roleKey);
            }

            // Members are looked up only in the current unit, so holders of the same roles in
            // other units are not candidates.
            IList userKeys = Help.GetUserKeysByEntityRole(new List<string> { entitykey }, roleKeys);//获得职责下成员
            bool canAct;
            CaltaFen.ROL.UserService.IUser user;
            //权限体系任务，职责执行环境包含时间戳，判断数据操作权限和职责能否处理流程
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // The full date-version range is the default. A date-versioned unit table narrows it
            // to the task period's start and end dates.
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
                // Even a member of the unit must still pass the unit write check, with or without
                // the date window.
                canAct = this.unitIsSurportVersion ? resourceCategory_unit.ResourceJudger.canAct(userKey, this.entitykey, OperationWrite, dateVersionMinValue, dateVersionMaxValue) :
                     resourceCategory_unit.ResourceJudger.canAct(userKey, this.entitykey, OperationWrite);

                // The task resource check is added only when the unit check passed and the form's
                // TaskId is 0, and its result replaces canAct.
                if (canAct && formDefine.TaskId == 0)//自由表不需要表单授权
                {
                    canAct = resourceCategory_form.ResourceJudger.canAct(userKey, taskDefine.ResKey, OperationWrite);
                }
                if (canAct)
                {
                    // A key whose lookup does not yield this IUser type is skipped. Matching users
                    // are wrapped in UserImpl for the engine.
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
                // Here a role qualifies by write permission on the task resource rather than on a
                // form.
                if (resourceCategory_form.ResourceJudger.canAct(roleKey, taskDefine.ResKey, OperationWrite)) roleKeys.Add(roleKey);
            }

            // Like form mode, the member lookup is limited to the current unit.
            IList userKeys = Help.GetUserKeysByEntityRole(new List<string> { entitykey }, roleKeys);//获得职责下成员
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
                // The unit write check is the only per-user filter in entity mode.
                canAct = this.unitIsSurportVersion ? resourceCategory_unit.ResourceJudger.canAct(userKey, entitykey, OperationWrite, dateVersionMinValue, dateVersionMaxValue) :
                     resourceCategory_unit.ResourceJudger.canAct(userKey, entitykey, OperationWrite);
                if (canAct)
                {
                    user = com.miletra.authority.Integration.Default.ActorManager.queryUser(ActorTypeUser, userKey) as CaltaFen.ROL.UserService.IUser;
                    if (user != null)
                        potentialUsers.Add(new UserImpl(user));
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

        #region ParticipantStrategy 成员

        public string Name
        {
             get { return name; }
        }

        public int Id
        {
            get { return 1010;}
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
