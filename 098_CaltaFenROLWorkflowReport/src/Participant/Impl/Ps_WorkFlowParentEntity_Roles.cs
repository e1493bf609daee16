/*
 * Resolves participants as the users who hold the configured roles in the parent of the process's
 * current unit. execute opens an entity table for the task, period and data area, finds the
 * current unit's row and reads its parent key. It then asks the role helper for members of the
 * roles in that parent unit. GetEntityTable builds and runs the entity query.
 * GetDefaultEntityViewDefine picks the task's first master entity view that is not a period
 * entity.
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
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.UserService;

// registered for the engines of the server (097 ParticipantStrategies)
[assembly: CaltaFen.ROL.Workflow.Participant.ParticipantStrategyRegistor(1011, typeof(CaltaFen.ROL.Workflow.Report.Participant.Impl.Ps_WorkFlowParentEntity_Roles))]

namespace CaltaFen.ROL.Workflow.Report.Participant.Impl
{
    /// <summary>
    /// 当前上级单位的职责的人
    /// </summary>
    public class Ps_WorkFlowParentEntity_Roles : IParticipantStrategy
    {
        private const string name = "当前上级单位某职责的人";
        private readonly int _parameterTypes;
        public Ps_WorkFlowParentEntity_Roles()
        {
            // The parameter type mask is computed once and returned by ParameterTypes.
            _parameterTypes = ParticipantStrategyParameterType.GetParameterTypes(new int[] { 4 });
        }
        #region ParticipantStrategy 成员

        public string Name
        {
             get { return name; }
        }

        public int Id
        {
            get { return 1011;}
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
            // Nothing in execute is caught, so exceptions from reading parameters or querying the
            // table reach the caller unchanged.
            int taskId = Convert.ToInt32(process.getParam("taskId", true));
            string period = process.getParam("period", true).ToString();
            string areaCode = process.getParam("dataAreaCode", true).ToString();
            string parentEntityKey = null;

            // The using block disposes the table once the parent key has been read; only the key
            // string outlives it.
            using (IEntityTable entityTable = GetEntityTable(AppUtils.CurrentContext, taskId, period, areaCode))
            {
                string unit = process.getParam("unit", true).ToString();
                IDataRow dataRow = entityTable.FindByEntityKey(unit);
                // When no row matches the unit key, parentEntityKey stays null.
                if (dataRow != null)
                {
                    parentEntityKey = dataRow.ParentEntityKey.ToString();
                }
            }

            // A null key (no matching row) or an empty one returns an empty list without parsing
            // the expression.
            if (string.IsNullOrEmpty(parentEntityKey))
                return new List<UserImpl>();
            else
            {
                ParticipantStrategyParameterCollection parameters = ParticipantStrategyParameterCollection.Parse(expr);
                List<int> roleKeys = parameters.RoleKeys;
                // The parent key is wrapped in a one-element list, so only members of the roles in
                // that parent unit are returned.
                return Help.GetUserByEntityRole(new List<string> { parentEntityKey }, roleKeys);
            }
        }

        /// <summary>
        /// 返回此策略的描述信息.
        /// </summary>
        public String toString(com.miletra.dna.workflow.define.Workflow workflow, String expr)
        {
            return name;
        }

        #endregion

        #region ParticipantStrategy2 成员

        public int ParameterTypes
        {
            get { return _parameterTypes; }
        }

        #endregion

        #region ParticipantStrategy 成员

        public IList<User> ParsePotentialUsers(object env, string expr)
        {
            // Returns an empty list; participants come only from execute.
            return new List<User>(0);
        }

        #endregion

        /// <summary>
        /// Builds an entity query over the default entity view for the given data area and task,
        /// with the period set as a master key, and returns the open table. The caller must dispose
        /// it.
        /// </summary>
        static IEntityTable GetEntityTable(IContext context, int taskId, string period, string areaCode)
        {
            EntityViewDefine entityView = GetDefaultEntityViewDefine(taskId, context);


            IEntityQuery q = DefaultDataAccessProvider.NewEntityQuery(context);
            q.MasterKeys = new com.miletra.expression.common.NameValueSet();
            q.LoadMode = EntityLoadMode.QueryAll;
            q.FilterRowByAuthority = true;
            q.EntityView = entityView;
            q.DataAreaCode = areaCode;
            q.DefaultTaskId = taskId;
            // The period becomes the master key value, so the rows read are those for that period.
            q.MasterKeys["时期"] = period;
            IEntityTable table = q.ExecuteReader(context);
            return table;
        }

        /// <summary>
        /// Returns the task's first master entity view whose table is not a period entity, or null
        /// if there is none. An unknown task id throws ArgumentException.
        /// </summary>
        static EntityViewDefine GetDefaultEntityViewDefine(int taskid, IContext context)
        {
            //首先获取任务中的所有隐藏层
            IRunTimeViewCtlWithAuthority vc = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = vc.QueryTaskDefine(taskid);
            if (taskDefine == null)
                throw new System.ArgumentException(string.Format("指定的任务ID:{0}不存在。", taskid), "taskid");
            IEntityViewRuntimeController ec = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            //循环获取实体视图定义，与任务中的所有隐藏层进行比较

            for (int i = 0, count = taskDefine.MasterEntitiyCount; i < count; i++)
            {
                EntityViewDefine ev = ec.QueryEntityView(taskDefine.MasterEntitiesID[i]);
                //如果视图定义中包含时期字段，则下一次循环校验
                if (access.IsPeriodEntity(ev.TableID)) continue;
                return ev;
            }
            // Reached when the task has no master entities or only period ones.
            return null;
        }
    }
}
