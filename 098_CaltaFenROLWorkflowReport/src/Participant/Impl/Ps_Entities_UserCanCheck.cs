/*
 * Participant strategy 1008. Among users linked to the expression's entities who hold its roles,
 * it picks those whose permissions let them act on the current unit's data for the running
 * process. execute reads taskId, period, unit, dataAreaCode and formId from the process and stores
 * them, with the parsed keys and two resource categories, in instance fields. It then calls the
 * entity-mode helper when formId is 0 and the form-mode helper otherwise. The helpers read only
 * these fields, so they hold valid data only during an execute call.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UserService;
using com.miletra.authority.organization;
using com.miletra.authority;
using CaltaFen.ROL.BLL;
using com.miletra.dna.workflow;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.orgauth;
using ParticipantStrategy = com.miletra.dna.workflow.orgauth.ParticipantStrategy;
using System.Collections;
using CaltaFen.ROL.DataAccess;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.Workflow.Participant;

// registered for the engines of the server (097 ParticipantStrategies)
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1008, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.Ps_Entities_UserCanCheck))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    /// <summary>
    /// 某单位某职责下能执行审核操作的所有人
    /// </summary>
    public class Ps_Entities_UserCanCheck : IParticipantStrategy, ParticipantStrategy
    {
        private const string name = "某单位某职责下能执行审核操作的所有人";
        private readonly int _parameterTypes = ParticipantStrategyParameterType.GetParameterTypes(8, 4);

        /// <summary>
        /// Filled by execute before either helper runs; the scalar fields keep their last values
        /// after execute returns, while the lists and categories are set to null.
        /// </summary>
        private int taskId;
        private string period;
        private string areaCode;
        private string entitykey;
        private int formId;
        private List<string> entityKeysSelected;
        private List<int> roleKeysSelected;

        private ResourceCategory resourceCategory_unit;
        private ResourceCategory resourceCategory_form;
        /// <summary>
        /// True when the unit table supports date versions; the helpers then limit permission
        /// checks to the task period's start and end dates.
        /// </summary>
        private bool unitIsSurportVersion;

        public Ps_Entities_UserCanCheck()
        {
        }

        /// <summary>
        /// Candidates depend on process parameters that exist only at run time, so an empty list is
        /// returned whatever the expression.
        /// </summary>
        public IList<User> ParsePotentialUsers(object env, string expr)
        {
            //初始化阶段,不需要计算节点可能的执行者，所以此处不做任何操作
            return new List<User>(0);
        }

        #region ParticipantStrategy 成员
        public IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr)
        {

            try
            {
                // Convert.ToInt32 turns a null parameter into 0, so a missing formId selects
                // entity mode; a null period, unit or dataAreaCode makes ToString throw, which the
                // catch wraps in WorkflowException.
                taskId = Convert.ToInt32(process.getParam("taskId", true));
                period = process.getParam("period", true).ToString();
                entitykey = process.getParam("unit", true).ToString();
                areaCode = process.getParam("dataAreaCode", true).ToString();
                ParticipantStrategyParameterCollection parameterCollection = ParticipantStrategyParameterCollection.Parse(expr);
                entityKeysSelected = parameterCollection.EntityKeys;
                roleKeysSelected = parameterCollection.RoleKeys;
                formId = Convert.ToInt32(process.getParam("formId", true));

                // The task's first non-period master entity view; if there is none, this is null
                // and the TableID access throws, which surfaces as WorkflowException.
                var controller_entity = Help.GetDefaultEntityViewDefine(taskId, AppUtils.CurrentContext);
                var tableDefine_unit = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(controller_entity.TableID);
                var resKey_unit = DataAuthority.GetRealEntityResKey(AppUtils.CurrentContext, controller_entity, areaCode);

                this.resourceCategory_unit = ((ResourceRegistry)Integration.Default).getResourceCategory(resKey_unit);
                // The "sys_forms" category serves the role and user checks against the form and
                // the task's resource key; the unit category comes from the resource key resolved
                // for this entity view and data area.
                this.resourceCategory_form = ((ResourceRegistry)Integration.Default).getResourceCategory("sys_forms");
                this.unitIsSurportVersion = DataAuthority.TableIsFurtherSurportDateVersion(tableDefine_unit);

                return formId == 0 ? GetActorInEntityMode() : GetActorInFormMode();
            }
            catch (Exception ex)
            {
                throw new WorkflowException("工作流参数获取失败", ex);
            }
            finally
            {
                // Runs on success and failure alike, so no key list or resource category outlives
                // the call.
                this.entityKeysSelected = null;
                this.roleKeysSelected = null;
                this.resourceCategory_unit = null;
                this.resourceCategory_form = null;
            }
        }

        private IList GetActorInFormMode()
        {
            var roleKeys_form = new List<int>();

            // Keeps the roles that pass operation 3 on formId in the forms category; candidates
            // are then drawn only from these roles.
            foreach (var roleKey in roleKeysSelected)
            {
                if (this.resourceCategory_form.ResourceJudger.canAct(roleKey, formId, 3))
                {
                    roleKeys_form.Add(roleKey);
                }
            }
            //找到单位用户集合
            var userKeys = Help.GetUserKeysByEntityRole(entityKeysSelected, roleKeys_form);
            var users = new List<User>();
            var taskManager = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Without date versioning, the widest version dates stay in place and the undated
            // canAct overload is used.
            DateTime start = TableDefine.DateVersionMinValue, end = TableDefine.DateVersionMaxValue;

            //采集表维度发生了变化
            if (unitIsSurportVersion)
            {
                var taskPeriodDurDefine = taskManager.GetTaskPeriodDurDefine(taskId, period);
                start = taskPeriodDurDefine.StartDate;
                end = taskPeriodDurDefine.EndDate;
            }
            var formDefine = taskManager.QueryFormById(formId);
            var taskDefine = taskManager.QueryTaskDefine(taskId);
            foreach (int userKey in userKeys)
            {
                // Each candidate needs operation 5 on the unit's entity key, checked over the
                // period range when the unit table is date-versioned; when the form's TaskId is 0,
                // the user must also pass operation 3 on the task's resource key.
                bool canWrite = unitIsSurportVersion
                    ? this.resourceCategory_unit.ResourceJudger.canAct(userKey, entitykey, 5, start, end)
                    : this.resourceCategory_unit.ResourceJudger.canAct(userKey, entitykey, 5);
                if (canWrite && formDefine.TaskId == 0)
                {
                    canWrite = this.resourceCategory_form.ResourceJudger.canAct(userKey, taskDefine.ResKey, 3);
                }
                if (canWrite)
                {
                    // Keys that do not resolve to an IUser are dropped without notice.
                    var user = Integration.Default.ActorManager.queryUser(1, userKey) as CaltaFen.ROL.UserService.IUser;
                    //用户、单位、职责关联关系
                    if (user != null)
                    {
                        users.Add(new UserImpl(user));
                    }
                }
            }
            return users;
        }

        private IList GetActorInEntityMode()
        {
            var taskManager = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var taskDefine = taskManager.QueryTaskDefine(taskId);
            //角色是否可以操作任务，数据采集，因为之后需要判断基本信息采集权限
            var roleKeys_canSee = new List<int>();
            // Entity mode filters roles by operation 3 on the task's resource key rather than on a
            // form.
            foreach (var roleKey in roleKeysSelected)
            {
                if (this.resourceCategory_form.ResourceJudger.canAct(roleKey, taskDefine.ResKey, 3))
                {
                    roleKeys_canSee.Add(roleKey);
                }
            }
            //找到单位用户集合
            var userKeys = Help.GetUserKeysByEntityRole(entityKeysSelected, roleKeys_canSee);
            var users = new List<User>();
            DateTime start = TableDefine.DateVersionMinValue, end = TableDefine.DateVersionMaxValue;
            //采集表维度发生了变化
            if (unitIsSurportVersion)
            {
                var taskPeriodDurDefine = taskManager.GetTaskPeriodDurDefine(taskId, period);
                start = taskPeriodDurDefine.StartDate;
                end = taskPeriodDurDefine.EndDate;
            }
            foreach (int userKey in userKeys)
            {
                // Entity mode checks operation 0 on the unit's entity key, with the same
                // date-range rule as form mode, and adds no form-level check.
                var canWrite = unitIsSurportVersion
                    ? this.resourceCategory_unit.ResourceJudger.canAct(userKey, entitykey, 0, start, end)
                    : this.resourceCategory_unit.ResourceJudger.canAct(userKey, entitykey, 0);
                if (canWrite)
                {
                    var user = Integration.Default.ActorManager.queryUser(1, userKey) as CaltaFen.ROL.UserService.IUser;
                    //用户、单位、职责关联关系
                    if (user != null)
                    {
                        users.Add(new UserImpl(user));
                    }
                }
            }
            return users;
        }

        public string toString(com.miletra.dna.workflow.define.Workflow workflow, string expr)
        {
            return name;
        }

        #endregion

        #region Properties
        public string Name
        {
            get { return name; }
        }

        public int Id
        {
            get { return 1008; }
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
