/*
 * Builds a dialog page that exports one task's data for a single period, entity and data area,
 * then runs a configured ETL task on that export and waits for it to finish. Page_Load hands the
 * four query-string values to the web form as options. On first load, EtlDataExportModel looks up
 * the task, period and entity titles. On the Submit command it writes export files through
 * EtlDataExportHelper, and NoticeEtlRun then finds the ETL task by name, runs it on the export
 * folder and polls its state. The outcome text returns in the provider's AlertMsg, and appended
 * scripts close the wait and dialog windows.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CaltaFen.Nep;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using Portal.API;
using CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.EntityTree;
using System.IO;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl
{
    [UsingModels(typeof(EtlDataExportModel))]
    public class EtlDataExport : Module
    {
        protected WebFormControl EtlDataExportForm;

        /// <summary>
        /// 任务Id
        /// </summary>
        protected const string Const_TaskId = "TaskId";
        /// <summary>
        /// 时间
        /// </summary>
        protected const string Const_Period = "Period";
        /// <summary>
        /// 单位Key
        /// </summary>
        protected const string Const_EntityKey = "EntityKey";
        /// <summary>
        /// 数据区域编码
        /// </summary>
        protected const string Const_DataAreaCode = "DataAreaCode";
        protected string baseJsUrl { get ; set ;}
        protected void Page_Load(object sender, EventArgs e)
        {
            baseJsUrl = base.ResolveUrl("~/Modules/DataInput/PastDataQuery/Etl/");
            // The form is bound to its model and provider interface through type-name strings from
            // TypeUtil.
            EtlDataExportForm.ModelType = TypeUtil.GetTypeName(typeof(EtlDataExportModel));
            EtlDataExportForm.ProviderType = TypeUtil.GetTypeName(typeof(IEtlDataExportProvider));

            // All four option keys are always added; any parameter missing from the query string
            // is stored as an empty string.
            EtlDataExportForm.Options.Add(Const_TaskId, Request.QueryString[Const_TaskId] ?? string.Empty);
            EtlDataExportForm.Options.Add(Const_Period, Request.QueryString[Const_Period] ?? string.Empty);
            EtlDataExportForm.Options.Add(Const_EntityKey, Request.QueryString[Const_EntityKey] ?? string.Empty);
            EtlDataExportForm.Options.Add(Const_DataAreaCode, Request.QueryString[Const_DataAreaCode] ?? string.Empty);
        }

        /// <summary>
        /// Server-side state of the form. The same eight properties are declared on
        /// IEtlDataExportProvider, which names this class as its implementation through
        /// ModelProvider.
        /// </summary>
        [Model]
        public class EtlDataExportProvider : WebFromProvider, IEtlDataExportProvider
        {
            /// <summary>
            /// 任务id
            /// </summary>
            public int TaskId { get; set; }
            /// <summary>
            /// 任务标题
            /// </summary>
            public string TaskTitle { get; set; }
            /// <summary>
            /// 时间
            /// </summary>
            public string Period { get; set; }
            /// <summary>
            /// 时间标题
            /// </summary>
            public string PeriodTitle { get; set; }
            /// <summary>
            /// 单位key
            /// </summary>
            public string EntityKey { get; set; }
            /// <summary>
            /// 单位名称
            /// </summary>
            public string EntityTitle { get; set; }
            /// <summary>
            /// 数据区域
            /// </summary>
            public string DataAreaCode { get; set; }
            /// <summary>
            /// 消息
            /// </summary>
            public string AlertMsg { get; set; }
        }

        [ModelProvider(typeof(EtlDataExportProvider))]
        public interface IEtlDataExportProvider : IWebFormProvider
        {
            /// <summary>
            /// 任务id
            /// </summary>
            int TaskId { get; set; }
            /// <summary>
            /// 任务标题
            /// </summary>
            string TaskTitle { get; set; }
            /// <summary>
            /// 时间
            /// </summary>
            string Period { get; set; }
            /// <summary>
            /// 时间标题
            /// </summary>
            string PeriodTitle { get; set; }
            /// <summary>
            /// 单位key
            /// </summary>
            string EntityKey { get; set; }
            /// <summary>
            /// 单位名称
            /// </summary>
            string EntityTitle { get; set; }
            /// <summary>
            /// 数据区域
            /// </summary>
            string DataAreaCode { get; set; }
            /// <summary>
            /// 消息
            /// </summary>
            string AlertMsg { get; set; }
        }

        /// <summary>
        /// OnLoad prepares display titles, Command dispatches button actions, and Provider carries
        /// values between the page and this code.
        /// </summary>
        public class EtlDataExportModel : WebForm<IEtlDataExportProvider>
        {
            /// <summary>
            /// Titles are looked up only on the first request, so postbacks such as Submit skip
            /// these queries.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                if (!IsPostBack)
                {
                    UpdateInterfaceElement();
                }
            }

            /// <summary>
            /// Only the Submit command does anything; any other command name returns with no
            /// change.
            /// </summary>
            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "Submit":
                        Submit();
                        break;
                    default:
                        return;
                }
            }

            private void Submit() {

                // Both the ETL task name and the service URL must be configured; otherwise the
                // user gets a message and nothing is exported.
                if(string.IsNullOrEmpty(EfdcSysOption.EtlDataExportTaskName) ||
                    string.IsNullOrEmpty(EfdcSysOption.EtlDataExportServiceUrl)){
                    Provider.AlertMsg="请先在系统选项中配置相关信息！";
                        return;
                }

                //获取当前路径
                string webPath = string.Empty;
                // Outside a web request there is no HttpContext, so the application base directory
                // is used as the root instead.
                if(System.Web.HttpContext.Current!=null){
                    webPath = System.Web.HttpContext.Current.Request.PhysicalApplicationPath;
                }else{
                    webPath = AppDomain.CurrentDomain.BaseDirectory;
                }
                // dataAreaCode receives the outcome message from NoticeEtlRun and is shown as
                // AlertMsg. It stays empty when webPath is empty and the export is skipped.
                string dataAreaCode = string.Empty;

                if (!string.IsNullOrEmpty(webPath))
                {
                    //执行保存文件的方法
                    string SaveFolderPath = Path.Combine(webPath, "Data\\EtlExport");
                    // With webPath D:\site\ the two folders are D:\site\Data\EtlExport and
                    // D:\site\Data\TmpFile\EtlExport, written with Windows-style separators.
                    string ExportFolderPath = Path.Combine(webPath,"Data\\TmpFile\\EtlExport");
                    // The helper is built for exactly one entity, the one from the query string.
                    // SaveFolderPath goes both to the helper and later to the ETL task, so the
                    // export runs first.
                    EtlDataExportHelper helper =new EtlDataExportHelper(Provider.TaskId,Provider.Period,new List<string>{Provider.EntityKey},Provider.DataAreaCode,Context ,SaveFolderPath,ExportFolderPath);
                    helper.ExportEtlDataByForms(new List<int>());

                    //执行ETL调用
                    NoticeEtlRun(SaveFolderPath, ref dataAreaCode);
                }

                // These client scripts are appended whatever the outcome, closing the wait window
                // and then the dialog.
                Domain.AfterScript += "$.m('EtlDataExportModel').onCloseWaitWindow();";
                Domain.AfterScript += "$.ui.window.close('EtlDataExport');";

                Provider.AlertMsg = dataAreaCode;
            }

            /// <summary>
            /// 通知Etl执行
            /// </summary>
            private void NoticeEtlRun(string folderPath,ref string msg)
            {
                string taskName = EfdcSysOption.EtlDataExportTaskName;
                try
                {
                    // Any exception from here on, including failed service calls, is caught below
                    // and becomes an error message and a RunError log entry.
                    var executeService = new Etl.CS.ExecuteService(true);
                    Etl.CS.Task[] etlTasks = executeService.getAllTask();
                    Etl.CS.Task curEtltask = new Etl.CS.Task();
                    // Tasks are matched by exact, case-sensitive name, and the first match wins;
                    // with no match, curEtltask remains the new placeholder.
                    foreach (Etl.CS.Task task in etlTasks)
                    {
                        if (task.taskName == taskName)
                        {
                            curEtltask = task;
                            break;
                        }
                    }
                    // A null or empty taskGuid is treated as the configured task not existing, and
                    // the method returns before anything runs.
                    if (string.IsNullOrEmpty(curEtltask.taskGuid))
                    {
                        msg = "系统选项设置的ETL计划任务不存在。";
                        return;
                    }

                    // The value returned by executeEx is what getTaskState is asked about in the
                    // polling loop.
                    var result = executeService.executeEx(curEtltask.taskGuid, folderPath);
                    Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.RunSchedulerTask, "执行BI数据接口", "用户(" + Context.GetRolContext().UserName + ")通过Etl任务" + taskName + "执行数据提取。", Context.GetRolContext().UserID, "BI数据接口"));

                    //冻结执行，让其阻塞至执行完毕
                    int taskState = 0;
                    // Polls once a second while the state is 0, so the request waits for the whole
                    // ETL run. A task that finishes after 3.5 seconds gives 4 polls.
                    do
                    {
                        Thread.Sleep(1000);
                        taskState = executeService.getTaskState(result);
                    } while (taskState == 0);

                    // State 1 is reported as success, 2 as failure, and any other non-zero value
                    // as an unknown result; each case is logged with the user and task name.
                    if (taskState == 1)
                    {
                        msg = "BI数据接口通过Etl提取数据成功。";
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.RunSchedulerTask, "执行BI数据接口", "用户(" + Context.GetRolContext().UserName + ")通过Etl任务" + taskName + "执行数据提取成功。", Context.GetRolContext().UserID, "BI数据接口"));
                    }
                    else if (taskState == 2)
                    {
                        msg = "BI数据接口通过Etl提取数据失败。";
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.RunSchedulerTask, "执行BI数据接口", "用户(" + Context.GetRolContext().UserName + ")通过Etl任务" + taskName + "执行数据提取失败，详细信息请查看Etl日志。", Context.GetRolContext().UserID, "BI数据接口"));
                    }
                    else
                    {
                        msg = "BI数据接口通过Etl提取数据结果未知，请查看Etl日志。";
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.RunSchedulerTask, "执行BI数据接口", "用户(" + Context.GetRolContext().UserName + ")通过Etl任务" + taskName + "执行数据提取结果未知，详细信息请查看Etl日志。'", Context.GetRolContext().UserID, "BI数据接口"));
                    }
                }

                catch (Exception ex)
                {
                    msg = string.Format("BI数据接口通过Etl提取数据异常，异常内容为：{0}", ex.Message);
                    Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.RunError, "执行BI数据接口", "用户(" + Context.GetRolContext().UserName + ")通过Etl任务" + taskName + "执行数据提取，取数过程中发生异常，异常信息为：" + ex.Message, Context.GetRolContext().UserID, "BI数据接口"));
                }
            }

            private void UpdateInterfaceElement()
            {
                //获取执行参数
                IRunTimeViewCtlWithAuthority runTimeViewController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                
                //获取任务信息
                TaskDefine task = runTimeViewController.QueryTaskDefine(Provider.TaskId);
                Provider.TaskTitle = task.Title;
                //获取时间和单位的维度视图
                EntityViewDefine dimYearViewDefine = null;
                EntityViewDefine dimOrgViewDefine = null;
                // Each master entity goes into either the period view or the organisation view. If
                // several of one kind exist, the last one wins: ids [5, 8] that are both
                // non-period leave 8's view in dimOrgViewDefine.
                foreach (int Id in task.MasterEntitiesID)
                {
                    if (!EntityUtil.IsPeriodView(Context, Id))
                    {
                        dimOrgViewDefine = EntityUtil.GetEntityViewDefine(Id);
                    }
                    else
                    {
                        dimYearViewDefine = EntityUtil.GetEntityViewDefine(Id);
                    }
                }
                //获取时间名称
                if (dimYearViewDefine != null)
                {
                    // PeriodTitle is set only when a period view was found; EntityTitle below
                    // follows the same rule.
                    String periodCaption = GetRowCaptionByEntityKey(Provider.Period, dimYearViewDefine);
                    Provider.PeriodTitle = periodCaption;
                }
                //获取单位名称
                if (dimOrgViewDefine != null)
                {
                    String entityTitle = GetRowCaptionByEntityKey(Provider.EntityKey, dimOrgViewDefine);
                    Provider.EntityTitle = entityTitle;
                }
            }
            /// <summary>
            /// 根据实体key查找其对应的实体显示名称。
            /// </summary>
            /// <param name="entityKey">实体Key</param>
            /// <param name="entityView">实体视图</param>
            /// <returns>(实体key代表的)实体名称</returns>
            private String GetRowCaptionByEntityKey(String entityKey, EntityViewDefine entityView)
            {
                // The query is always filtered by Provider.Period and TaskId, even when looking up
                // the period itself, and passes an empty string as its fourth argument.
                IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, entityView, Provider.Period, string.Empty, Provider.TaskId);
                // The result table is disposed once the lookup ends, including on the early
                // return.
                using (IEntityTable resultTable = entityQuery.ExecuteQuery(Context))
                {
                    IDataRow row = resultTable.FindByEntityKey(entityKey);
                    if (row != null)
                    {
                        return row.RowCaption;
                    }
                }
                // An unknown key yields an empty caption rather than null.
                return string.Empty;
            }
        }
    }
}
