/*
 * Plan task that starts workflows in bulk. `Run` calls `adminFun` as the `admin` user. `adminFun`
 * takes config ids from element 0 of the parameter list, loads each `TaskConfig` and task
 * definition, and runs `userFun` as `admin` for each. `userFun` gets the period from element 2,
 * either mapped from a date through `EntityTreeSystemOption` or used as text. It then starts
 * workflows for each configured unit found in the task's non-period entity table. Failure and
 * rejection texts collect in the shared `error` and `info` builders, and `Run` throws one
 * exception combining them.
 */
using System;
using System.Linq;
using System.Text;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.SystemOption;
using Portal.API;
using CaltaFen.ROL.Workflow.MsgProcessor;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    public class PlanTaskExecutor : IExecutePlanTask
    {
        /// <summary>
        /// Shared by every config and unit processed through this instance; nothing in this class
        /// clears them.
        /// </summary>
        private StringBuilder error = new StringBuilder();
        private StringBuilder info = new StringBuilder();

        /// <summary>
        /// Returns the stored task-type setting for the plan task as a string array.
        /// </summary>
        public object GetParameter(int planTaskId)
        {
            var commonMethod = new CommonMethod();
            return commonMethod.GetTaskTypeSetInfo<string[]>(planTaskId);
        }

        /// <summary>
        /// Both bounds are inclusive, and a null or empty bound leaves that side open. A period
        /// equal to `start` or `end` counts as in range. Comparison uses string ordering.
        /// </summary>
        private bool IsInRange(string period, string start, string end)
        {
            if (string.IsNullOrEmpty(start) || start.CompareTo(period) <= 0)
            {
                if (string.IsNullOrEmpty(end) || end.CompareTo(period) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Bundles the arguments because `UsingAnotherUserDoFunc` passes a single parameter to the
        /// function it runs.
        /// </summary>
        class paramsClass
        {
            public TaskConfig.TaskConfig config;
            public Definitions.TaskDefine taskdefine;
            public string engineName;
            public object obj;
        }

        /// <summary>
        /// Always returns true; problems surface as appended text or thrown exceptions.
        /// </summary>
        private bool userFun(IContext context, paramsClass paramsClass)
        {
            string engineName = paramsClass.engineName;
            var config = paramsClass.config;
            var taskDefine = paramsClass.taskdefine;
            object o = paramsClass.obj;
            WorkflowController dao = new WorkflowController();

            DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);

            com.miletra.dna.workflow.define.Workflow workflowDefine = dao.GetWorkflow(engineName, config.WORKFLOWID);
            var wfEngine = dao.GetWorkflowEngineByName(engineName);
            var messageProcessorToLog = ServiceFactory.MessageService().NewMessageProcessorToLog(engineName);
            // Stays empty, so `StartWf` gets an empty partition key and the error texts show the
            // default-partition label.
            string planPartitionKeyData = "";

            var allDw = config.getDW();
            var unitTable = getUnitTable(context, taskDefine);
            // With no unit table, the config is skipped silently.
            if (unitTable == null)
            {
                return true;
            }

            string period;
            // A date period is checked against the config's start and end periods, and one outside
            // that range throws.
            if (((System.Collections.IList)o)[2] is DateTime)
            {
                period = getPeriod(taskDefine, Convert.ToDateTime(((System.Collections.IList)o)[2]));
                if (!IsInRange(period, config.StartPeriod, config.EndPeriod))
                {
                    throw new Exception(period + "不在设置的时期区间内");
                }
            }
            else
            {
                // A non-date value is used as the period text directly, without the range check.
                period = ((System.Collections.IList)o)[2].ToString();
            }

            // An empty period starts nothing.
            if (string.IsNullOrEmpty(period))
            {
                return true;
            }

            WfStartHelper wfStartHelper = new WfStartHelper(wfEngine, workflowDefine, messageProcessorToLog);
            IRunTimeViewCtlWithAuthority iRunTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            iRunTimeViewCtlWithAuthority.Authority = AuthorityOptions.Formscheme;
            // Forms are loaded under form-scheme authority and used only in the per-form branch.
            var forms = iRunTimeViewCtlWithAuthority.GetAllFormByTask(taskDefine.ID);
            foreach (var sys_TASKIDCONFIG_DWinfo in allDw)
            {
                // When `UintAsWhole` is 0, one workflow starts per unit. Otherwise one starts per
                // unit and form, so 3 found units with 4 forms make 12 `StartWf` calls.
                if (config.UintAsWhole == 0)
                {
                    // Configured units missing from the unit table are skipped.
                    IDataRow row = unitTable.FindByEntityKey(sys_TASKIDCONFIG_DWinfo.DWZDM);
                    if (row != null)
                    {
                        try
                        {
                            var startWfResult = wfStartHelper.StartWf(taskDefine.ID, period, planPartitionKeyData,
                                                                      sys_TASKIDCONFIG_DWinfo.DWZDM, row.RowCaption);
                            // A result that tests false has its message added to `info` and is not
                            // treated as an exception.
                            if (!startWfResult)
                            {
                                info.Append(startWfResult.Message);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Building the detailed text parses the period again and may itself
                            // throw; in that case only the original exception's message is kept.
                            try
                            {
                                error.Append(string.Format("启动（任务：{0}时期：{1}分区：{2}单位：{3}）流程时出错:{4}。<br />",
                                                                               taskDefine.Title,
                                                                               new com.miletra.period.PeriodWrapper(period).toTitleString(),
                                                                               string.IsNullOrEmpty(planPartitionKeyData) ? "默认分区" : planPartitionKeyData,
                                                                               row.RowCaption,
                                                                               ex.Message));
                            }
                            catch (Exception e)
                            {
                                error.Append(ex.Message);
                            }
                        }
                    }
                }
                else
                {
                    var row = unitTable.FindByEntityKey(sys_TASKIDCONFIG_DWinfo.DWZDM);
                    if (row != null)
                    {
                        foreach (var form in forms)
                        {
                            try
                            {
                                var startWfResult = wfStartHelper.StartWf(taskDefine.ID, period, planPartitionKeyData,
                                                                          sys_TASKIDCONFIG_DWinfo.DWZDM, row.RowCaption, form.ID);
                                if (!startWfResult)
                                {
                                    info.Append(startWfResult.Message);
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    error.Append(string.Format("启动（任务：{0}时期：{1}分区：{2}单位：{3}表单：{4}）流程时出错:{5}。<br />",
                                                                               taskDefine.Title,
                                                                               new com.miletra.period.PeriodWrapper(period).toTitleString(),
                                                                               string.IsNullOrEmpty(planPartitionKeyData) ? "默认分区" : planPartitionKeyData,
                                                                               row.RowCaption, form.Title,
                                                                               ex.Message));
                                }
                                catch (Exception e)
                                {
                                    error.Append(ex.Message);
                                }
                            }
                        }

                    }
                }
            }
            return true;

        }

        /// <summary>
        /// Nothing happens when the parameter or its element 0 is null. An unknown config id
        /// throws. All configs share one engine, `DataInputEngineName`.
        /// </summary>
        private bool adminFun(IContext adminContext, object o)
        {
            if (o == null)
            {
                return true;
            }
            string[] configIdArr = (string[])((System.Collections.IList)o)[0];
            if (configIdArr == null)
            {
                return true;
            }
            WorkflowController dao = new WorkflowController();

            var runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(adminContext);

            string engineName = WorkflowController.DataInputEngineName;
            var wfEngine = dao.GetWorkflowEngineByName(engineName);
            var messageProcessorToLog = ServiceFactory.MessageService().NewMessageProcessorToLog(engineName);

            foreach (var configId in configIdArr)
            {
                var config = dao.QueryConfigById(configId);
                if (config == null)
                {
                    throw new Exception("找不到配置项!");
                }
                var taskDefine = runTimeView.QueryTaskDefine(config.TASKID);

                // The context handed to `userFun` is whichever is current at this point, and
                // `userFun` also runs as `admin`.
                IContext context = AppUtils.CurrentContext;
                var param = new paramsClass();
                param.taskdefine = taskDefine;
                param.config = config;
                param.engineName = engineName;
                param.obj = o;
                Context.UsingAnotherUserDoFunc<paramsClass, bool>(context, "admin", userFun, param);

            }
            return true;
        }
        
        /// <summary>
        /// After processing, any collected text is thrown as one exception, with `info` first, then
        /// `&lt;br /&gt;`, then `error`.
        /// </summary>
        public void Run(object o)
        {
            IContext context = AppUtils.CurrentContext;
            Context.UsingAnotherUserDoFunc<object, bool>(context, "admin", adminFun, o);
            if (error.Length > 0 || info.Length > 0)
            {
                throw new Exception(info.ToString() + "<br />" + error.ToString());
            }
        }



        /// <summary>
        /// Picks a master entity of the task whose table is not a period entity, then loads all its
        /// rows with authority row filtering switched off.
        /// </summary>
        private IEntityTable getUnitTable(IContext context, TaskDefine taskDefine)
        {
            ISimpleAccess sa = DefaultDataAccessProvider.NewSimpleAccess(context);
            IDataDefinitionsManager ddm = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController ec = ddm.GetEntityViewRuntimeController();
            EntityViewDefine nonPeroidEntityID = null;
            // The loop does not break, so when several entities qualify the last one wins.
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityID = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityDefine = ec.QueryEntityView(entityID);
                if (!sa.IsPeriodEntity(entityDefine.TableID))
                {
                    nonPeroidEntityID = entityDefine;
                }
            }

            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.LoadMode = EntityLoadMode.All;
            entityQuery.FilterRowByAuthority = false;
            entityQuery.EntityView = nonPeroidEntityID;
            return entityQuery.ExecuteReader(context);
        }

        /// <summary>
        /// Takes the period type from the task's `FromPeriod` key and maps the date to a period key
        /// of that type.
        /// </summary>
        private string getPeriod(TaskDefine taskDefine, DateTime time)
        {
            return EntityTreeSystemOption.GetDefaultPeriod(new com.miletra.period.PeriodWrapper(taskDefine.FromPeriod).Type,
                                                                             taskDefine.ID.ToString(), time);
        }

        #region IExecutePlanTask 成员


        /// <summary>
        /// Always empty; outcomes are reported through the exception thrown by `Run`.
        /// </summary>
        public string GetRunLog(object o)
        {
            return string.Empty;
        }


        #endregion
    }


}
