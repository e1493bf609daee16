/*
 * Starts workflow instances in bulk for one or more task configurations and one period, and
 * records failures as text instead of throwing. Run checks its inputs, then runs Outer as the
 * "admin" user. Outer resolves the data-input engine, workflow and task definition for each config
 * and runs Inner as that config's TC_USER. Inner reads the task's unit table, and for each listed
 * unit found there it starts one workflow per form of the task through WfStartHelper. Rejections
 * and exceptions go into a StringBuilder exposed by Error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.define;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.MsgProcessor;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report.TaskConfig;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    public class TaskConfigExecutor
    {
        /// <summary>
        /// Configs processed in array order; every constructor fills it, and Run rejects an empty
        /// array.
        /// </summary>
        public TaskConfig.TaskConfig[] taskConfig { get; set; }

        public string Period { get; set; }

        public TaskConfigExecutor(TaskConfig.TaskConfig TaskConfig, string Period)
        {
            new WorkflowController();
            this.taskConfig = new CaltaFen.ROL.Workflow.Report.TaskConfig.TaskConfig[] { TaskConfig };
            this.Period = Period;
        }

        /// <summary>
        /// Looks one config up by its ID and stores the result as the only entry.
        /// </summary>
        public TaskConfigExecutor(string ConfigID, string Period)
        {
            WorkflowController controler = new WorkflowController();
            this.taskConfig = new TaskConfig.TaskConfig[] { controler.QueryConfigById(ConfigID) };
            this.Period = Period;
        }

        /// <summary>
        /// Looks up each ID in turn, so taskConfig[i] matches ConfigID[i]; an empty ID array yields
        /// an empty list, which Run rejects.
        /// </summary>
        public TaskConfigExecutor(string[] ConfigID, string Period)
        {
            WorkflowController controler = new WorkflowController();
            this.taskConfig = new TaskConfig.TaskConfig[ConfigID.Length];
            for (int i = 0; i < ConfigID.Length; i++)
            {
                this.taskConfig[i] = controler.QueryConfigById(ConfigID[i]);
            }
            this.Period = Period;
        }

        /// <summary>
        /// Keeps a reference to the caller's array, so later changes to its elements are seen by
        /// Run.
        /// </summary>
        public TaskConfigExecutor(CaltaFen.ROL.Workflow.Report.TaskConfig.TaskConfig[] TaskConfigs, string Period)
        {
            WorkflowController controler = new WorkflowController();
            this.taskConfig = TaskConfigs;
            this.Period = Period;
        }

        /// <summary>
        /// Creates the engine, access controller and message processor once and shares them across
        /// all configs; the workflow and task definition are resolved per config before switching
        /// user.
        /// </summary>
        private void Outer(IContext context)
        {
            WorkflowController workflow = new WorkflowController();
            IRunTimeViewCtlWithAuthority controller = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            String workflowEngineName = WorkflowController.DataInputEngineName;
            WorkflowEngine workflowEngine = workflow.GetWorkflowEngineByName(workflowEngineName);
            var messageProcessor = ServiceFactory.MessageService().NewMessageProcessorToLog(workflowEngineName);
            var dataAreaCode = "";
            foreach (var item in this.taskConfig)
            {
                //通过任务ID，获取任务实体
                TaskDefine taskDefine = controller.QueryTaskDefine(item.TASKID);
                com.miletra.dna.workflow.define.Workflow workFlow = workflow.GetWorkflow(workflowEngineName, item.WORKFLOWID);
                // Switches to the config's TC_USER and runs Inner, with the values resolved here
                // packed into InnerArgs.
                Context.UsingAnotherUserDoAction(context, item.TC_USER, Inner, new InnerArgs(item, taskDefine, dataAreaCode, workflowEngine, workFlow, messageProcessor));
            }
        }

        /// <summary>
        /// For each unit code in the config, finds its row in the unit table and tries a start for
        /// every form of the task; codes with no matching row are skipped without an error.
        /// </summary>
        private void Inner(IContext context, InnerArgs args)
        {
            List<CaltaFen.ROL.Workflow.Report.TaskConfig.SYS_TASKIDCONFIG_DWinfo> dws = args.TaskConfig.getDW();
            IEntityTable table = this.getUnitTable(context, args.TaskDefine);
            // Without a unit table no unit can be matched, so this config is skipped and nothing
            // is recorded.
            if (table == null)
            { return; }
            WfStartHelper helper = new WfStartHelper(args.WorkflowEngine, args.Workflow, args.MessageProcessor);
            IRunTimeViewCtlWithAuthority authority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            authority.Authority = AuthorityOptions.Rigorous;
            IList<FormDefine> forms = authority.GetAllFormByTask(args.TaskDefine.ID);
            foreach (SYS_TASKIDCONFIG_DWinfo item in dws)
            {
                IDataRow dataRow = table.FindByEntityKey(item.DWZDM);
                if (dataRow != null)
                {
                    foreach (var form in forms)
                    {
                        try
                        {
                            // A false BoolResult, for example when this task, period, unit and
                            // form were already started, carries its reason in Message.
                            var b = helper.StartWf(args.TaskDefine.ID, this.Period, args.DataAreaCode, item.DWZDM, dataRow.RowCaption, form.ID);
                            if (!b)
                            {
                                this.error.Append(b.Message);
                            }
                        }
                        catch (Exception e)
                        {
                            // If building the detailed message throws, the bare exception message
                            // is still recorded, and the loop goes on to the remaining forms and
                            // units.
                            try
                            {
                                this.error.Append(string.Format("启动（任务：{0}时期：{1}分区：{2}单位：{3}表单：{4}）流程时出错。{5}", args.TaskConfig.TASKID, Period, args.DataAreaCode, dataRow.RowCaption, form.Title, e.Message));
                            }
                            catch (Exception)
                            {
                                this.error.Append(e.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws before any workflow is touched if there are zero configs or Period is null or
        /// empty, then runs Outer as "admin" from the current application context.
        /// </summary>
        public void Run()
        {
            if (this.taskConfig.Length == 0)
            {
                throw new Exception("找不到配置项!");
            }
            if (string.IsNullOrEmpty(this.Period))
            {
                throw new Exception("未指定时期!");
            }
            Context.UsingAnotherUserDoAction(AppUtils.CurrentContext, "admin", Outer);
        }

        /// <summary>
        /// Among the task's master entity views, the last one whose table is not a period entity
        /// becomes the unit view; with views [period, unit], the unit view is chosen. Rows are read
        /// in normal load mode with authority filtering off.
        /// </summary>
        private IEntityTable getUnitTable(IContext context, TaskDefine taskDefine)
        {

            ISimpleAccess sa = DefaultDataAccessProvider.NewSimpleAccess(context);

            IDataDefinitionsManager FDataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();

            IEntityViewRuntimeController FEntityViewRuntimeController = FDataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine unitView = null;
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityView = FEntityViewRuntimeController.QueryEntityView(entityViewId);
                if (!(sa.IsPeriodEntity(entityView.TableID)))
                {
                    unitView = entityView;
                }
            }

            IEntityQuery eq = DefaultDataAccessProvider.NewEntityQuery(context);
            eq.LoadMode = EntityLoadMode.Normal;
            eq.FilterRowByAuthority = false;
            eq.EntityView = unitView;
            return eq.ExecuteReader(context);
        }

        /// <summary>
        /// Returns every message appended so far, joined with no separator; the builder is never
        /// cleared, so running one instance twice collects the errors of both runs.
        /// </summary>
        public string Error
        {
            get
            {
                return this.error.ToString();
            }
        }

        private StringBuilder error = new StringBuilder();

        /// <summary>
        /// Read-only bundle passed through UsingAnotherUserDoAction so that Inner receives the
        /// per-config values resolved in Outer.
        /// </summary>
        class InnerArgs
        {
            internal readonly TaskConfig.TaskConfig TaskConfig;
            internal readonly TaskDefine TaskDefine;
            internal readonly String DataAreaCode;
            internal readonly WorkflowEngine WorkflowEngine;
            internal readonly com.miletra.dna.workflow.define.Workflow Workflow;
            internal readonly IMessageProcessorToLog MessageProcessor;

            internal InnerArgs(TaskConfig.TaskConfig config, TaskDefine taskDefine, string dataAreaCode, WorkflowEngine engine, com.miletra.dna.workflow.define.Workflow workflow, IMessageProcessorToLog messageProcessor)
            {
                this.TaskConfig = config;
                this.TaskDefine = taskDefine;
                this.DataAreaCode = dataAreaCode;
                this.WorkflowEngine = engine;
                this.Workflow = workflow;
                this.MessageProcessor = messageProcessor;
            }
        }
    }
}
