/*
 * Runs a multi-step Excel import in a portal module: an upload dialog, then a configuration
 * dialog, then a background job whose progress a polling window shows. Page_Load forwards optional
 * task, period, area, view and default-entity values as control options, and the provider's script
 * getters read them back so both dialogs can be preset. DefaultModel keeps the flow state in its
 * provider: the upload folder, the StartRead, IsGetPercentage and Complete flags, and the job
 * Guid. Import hands the dialog's choices to AnalysisImportManager, which registers a job state
 * and runs DoImport asynchronously. DoImport maps each visible sheet of each configured workbook
 * to a selected, writable form and saves the collected form data only when no error was logged.
 * ShowImportPercentage reads the shared job state by Guid and, once the job is finished, opens a
 * result log window.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Domain;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Service;
using System.IO;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using CaltaFen.ROL.Definitions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Service.Results;
using CaltaFen.ROL.DataAccess.State;
using com.miletra.expression.common;
using com.miletra.period;
using CaltaFen.ROL.Export;
using NPOI.XSSF.UserModel;
using CaltaFen.JavaLib.src.util;
using NPOI.OOXML;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel
{
    /// <summary>
    /// Binds DefaultModel to this module; the page class itself only passes the import parameters
    /// it was given on to the WebFormControl.
    /// </summary>
    [UsingModels(typeof(DefaultModel))]
    public class index : global::Portal.API.Module
    {

        /// <summary>
        /// Optional import context set on the module; when DataInputImport_TaskId is empty, none of
        /// these values are forwarded and the dialogs open without task presets.
        /// </summary>
        public string DataInputImport_TaskId;
        public string DataInputImport_Period;
        public string DataInputImport_AreaCode;
        public string DataInputImport_EntityViewId;
        public string DataInputImport_DefaultEntity;

        protected WebFormControl ImportFromExcel;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a non-empty task id triggers forwarding; the other four values are added even
            // when null or empty, so they always travel together with the task id. The option keys
            // must match the ones read by the ModelScriptGetter attributes of IDefaultProvider.
            if (!string.IsNullOrEmpty(this.DataInputImport_TaskId))
            {
                this.ImportFromExcel.Options.Add("DataInputImport_TaskId", DataInputImport_TaskId);
                this.ImportFromExcel.Options.Add("DataInputImport_Period", DataInputImport_Period);
                this.ImportFromExcel.Options.Add("DataInputImport_AreaCode", DataInputImport_AreaCode);
                this.ImportFromExcel.Options.Add("DataInputImport_EntityViewId", DataInputImport_EntityViewId);
                this.ImportFromExcel.Options.Add("DataInputImport_DefaultEntity", DataInputImport_DefaultEntity);
            }
        }
        #region IModel 和 IProvider 的定义，包含接口，数据提供者，Model
        /// <summary>
        /// State that DefaultModel reads and writes through this.Provider across the upload,
        /// configuration and progress steps; DefaultProvider backs it with plain auto-properties.
        /// </summary>
        [ModelProvider(typeof(DefaultProvider))]
        public interface IDefaultProvider
        {
           /// <summary>
           /// Assigning a non-empty message shows it in a client alert box; the setter script does
           /// nothing for an empty or null value.
           /// </summary>
           [ModelScriptSetter(@"if(value){jAlert(value,'提示');}")]
            string AlertMessage
            {
                set;
            }
            /// <summary>
            /// Folder holding the uploaded or unzipped files; UploadFile sets it, the configuration
            /// dialog URL and DoImport receive it, and Pre deletes its files and clears it.
            /// </summary>
            string FolderName
            {
                get;
                set;
            }

            /// <summary>
            /// Read-only on the interface; the script getter returns the option Page_Load
            /// forwarded, so it stays empty when the module had no task id.
            /// </summary>
            [ModelScriptGetter("return this.options['DataInputImport_TaskId'];")]
            string DataInputImport_TaskId
            {
                get;
            }
            [ModelScriptGetter("return this.options['DataInputImport_Period'];")]
            string DataInputImport_Period
            {
                get;
            }
            [ModelScriptGetter("return this.options['DataInputImport_AreaCode'];")]
            string DataInputImport_AreaCode
            {
                get;
            }
            [ModelScriptGetter("return this.options['DataInputImport_EntityViewId'];")]
            string DataInputImport_EntityViewId
            {
                get;
            }
            [ModelScriptGetter("return this.options['DataInputImport_DefaultEntity'];")]
            string DataInputImport_DefaultEntity
            {
                get;
            }
            /// <summary>
            /// 开始读取文件数据
            /// </summary>
            bool StartRead
            {
                // Set true only after the background job has been registered in Import; until then
                // ShowImportPercentage returns without doing anything.
                get;
                set;
            }
            /// <summary>
            /// 显示进度条
            /// </summary>
            bool IsGetPercentage
            {
                // Guard against overlapping progress polls: ShowImportPercentage sets it while
                // working and clears it on each path that runs to its end.
                get;
                set;
            }
            /// <summary>
            /// 显示读取完成
            /// </summary>
            bool Complete
            {
                // Set by ShowImportInfo once the result log window has been opened; every later
                // poll then returns at once.
                get;
                set;
            }
            /// <summary>
            /// 总文件个数
            /// </summary>
            int FileCount
            {
                // Set to the number of configured files at the start of Import.
                get;
                set;
            }
            Guid NewThreadJobId
            {
                // Guid of the background job state; while it is Guid.Empty a poll reports progress
                // -1.
                get;
                set;
            }
        }
        /// <summary>
        /// Concrete provider; its properties all have public setters, even those the interface
        /// exposes only as getters.
        /// </summary>
        public class DefaultProvider : IDefaultProvider
        {
            #region IDefaultProvider 接口成员

            public string AlertMessage
            {
                get;
                set;
            }

            public string FolderName
            {
                get;
                set;
            }

            public string DataInputImport_TaskId
            {
                get;
                set;
            }

            public string DataInputImport_Period
            {
                get;
                set;
            }

            public string DataInputImport_AreaCode
            {
                get;
                set;
            }

            public string DataInputImport_EntityViewId
            {
                get;
                set;
            }

            public string DataInputImport_DefaultEntity
            {
                get;
                set;
            }


            public bool StartRead
            {
                get;
                set;
            }

            public bool IsGetPercentage
            {
                get;
                set;
            }

            public bool Complete
            {
                get;
                set;
            }

            public int FileCount
            {
                get;
                set;
            }

            public Guid NewThreadJobId
            {
                get;
                set;
            }

            #endregion
        }
        [Model]
        public interface IDefaultModel
        {
            /// <summary>
            /// Operations exposed by the model: UploadFile handles the submitted upload dialog, Pre
            /// discards the current upload and starts over.
            /// </summary>
            void UploadFile();

            //开启新上传
            void Pre();
        }
        [Model]
        public class DefaultModel : Model<IDefaultProvider>, IDefaultModel
        {

            #region IDefaultModel 接口成员

            /// <summary>
            /// On the first load, not on postbacks, the upload dialog opens straight away;
            /// postbacks only run the base handling.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);
                if (this.IsPostBack)
                {
                    return;
                }
                OpenUploadFileDlg();
            }
            private void OpenUploadFileDlg()
            {
                string url;
                // Both branches load the same upload control; the URL carries DataInputImport=y
                // only when a task id is present.
                if (string.IsNullOrEmpty(this.Provider.DataInputImport_TaskId))
                {
                    url = this.ResolveControlUrl("~/Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/FileupLoad.ascx");
                }
                else
                {
                    url = this.ResolveControlUrl("~/Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/FileupLoad.ascx?DataInputImport=y");
                }
                WebWindowDefine window = new WebWindowDefine("上传文件", url, true);
                window.Width = 450;
                // This window name is the same key UploadFile uses to fetch the upload control
                // from the domain.
                window.Name = "ImportFromExcel_FileUpload";
                window.Height = 290;

                this.SendMessage(new MSGWindowOpen(window));
            }
            public void UploadFile()
            {
                // Reads only the first section of the upload stream; a missing section or an empty
                // file name shows an alert and reopens the upload dialog.
                WebFileUpload uploadFile = (WebFileUpload)this.Domain["ImportFromExcel_FileUpload"];
                ModelUploadServiceHandler.UploadContext ctx = uploadFile.UploadContext;
                UploadFileStream.Section section = null;
                if (ctx.UploadFileStream != null)
                {
                    section = ctx.UploadFileStream.NextSection();
                    if (section == null || string.IsNullOrEmpty(section.FileName))
                    {
                        this.Provider.AlertMessage = "文件为空或超时!";
                        OpenUploadFileDlg();
                        return;
                    }
                }
                string extendName;
                // File names of three characters or fewer are not processed and open no dialog.
                // The extension is taken after the last dot and lowered, so "Data.XLSX" gives
                // "xlsx"; a name without a dot yields the whole name, since LastIndexOf returns -1
                // and the substring starts at 0.
                if (section.FileName.Length > 3)
                {
                    extendName = section.FileName.Substring(section.FileName.LastIndexOf('.') + 1).ToLower();
                    if (extendName == "xls" || extendName == "xlsx")
                    {
                        // The folder name of a new FileManage is stored in the provider, because
                        // DoImport later reopens the files through FileManage(folderPath).
                        FileManage fileManager = new FileManage();
                        this.Provider.FolderName = fileManager.Folder;
                        fileManager.AddFile(section.FileName, section.DataStream);
                        // The upload stream is closed once its content has been handed to
                        // FileManage.
                        section.DataStream.Close();
                    }
                    else if (extendName == "zip")
                    {
                        FileManage fileManager = new FileManage();
                        this.Provider.FolderName = fileManager.Folder;
                        // Archive contents are unpacked into the folder; DoImport later opens only
                        // entries ending in xls or xlsx and logs any other as a read error.
                        fileManager.Unzip(section.DataStream);
                        section.DataStream.Close();
                    }
                    else
                    {
                        // Any other extension shows an alert and reopens the upload dialog, so the
                        // user can pick another file.
                        this.Provider.AlertMessage = "文件格式不正确，请转换为excel2003/2007格式文件或者zip压缩文件后再进行导入!";
                        OpenUploadFileDlg();
                        return;
                    }
                    // The extension is passed on through the configuration dialog URL.
                    OpenConfigurationDlg(extendName);
                }
            }
            private void OpenConfigurationDlg(string extendName)
            {
                WebWindowDefine window;
                // Without a task id the dialog receives only the folder and extension and gets a
                // close button; with one it also receives task id, period, area code, entity view
                // id and default entity in the query string.
                if (string.IsNullOrEmpty(this.Provider.DataInputImport_TaskId))
                {
                    string url = this.ResolveControlUrl("~/Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/ConfigureDlg.ascx?FolderName=" + this.Provider.FolderName+"&extendName="+extendName);
                    window = new WebWindowDefine("Excel导入配置页面", url, true);
                    window.Buttons = "close";
                }
                else
                {
                    string url = this.ResolveControlUrl(string.Format("~/Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/ConfigureDlg.ascx?FolderName={0}&TaskId={1}&Period={2}&AreaCode={3}&EntityViewId={4}&DefaultEntity={5}&extendName={6}",
                    this.Provider.FolderName, this.Provider.DataInputImport_TaskId, this.Provider.DataInputImport_Period, this.Provider.DataInputImport_AreaCode, this.Provider.DataInputImport_EntityViewId, this.Provider.DataInputImport_DefaultEntity, extendName));
                    window = new WebWindowDefine("Excel导入配置页面", url, true);
                }
                // Window size and name are the same in both branches.
                window.Width = 620;
                window.Height = 400;
                window.Name = "ImportFromExcel_Configure";
                this.SendMessage(new MSGWindowOpen(window));
            }
            public void Import(int taskId, string periodKeyData, string dataAreaCode, bool isAppendMode, List<ConfigureDlg.ConfigureInfo> configures, List<FormDefine> forms,string extendName)
            {
                // Resets the three flags so polls stay idle while the job is set up, then starts
                // the job, stores its Guid and only then sets StartRead, so the first poll that
                // acts already finds a registered job.
                this.Provider.StartRead = false;
                this.Provider.Complete = false;
                this.Provider.IsGetPercentage = false;
                this.Provider.FileCount = configures.Count;
                AnalysisImportManager importManager = new AnalysisImportManager();
                // Positional parameter array that DoImport reads by index in exactly this order,
                // so any change here must be mirrored there. Reading importManager.JobGuid creates
                // the Guid, so the same value goes into the array, into StartJob and into the
                // provider.
                object[] paraData = new object[] { taskId, periodKeyData, dataAreaCode, isAppendMode, configures, forms,extendName,this.Provider.FolderName,importManager.JobGuid};
                importManager.PreImport(this.Context, paraData);
                //记录插入任务的Guid，用于显示进度条
                this.Provider.NewThreadJobId = importManager.JobGuid;

                this.Provider.StartRead = true;

                // Opens the progress window bound to the ImportFromExcel domain and the
                // Import_Progress window model, sized 350x100.
                WebWindowDefine win = new WebWindowDefine("导入进度", this.ResolveControlUrl("~/Common/ProgressWindow/ProgressWindow_UserControl.axd?Domains=['ImportFromExcel']&WindowModelName=Import_Progress"), true);
                win.Width = 350;
                win.Height = 100;
                win.Name = "Import_Progress";

                this.SendMessage(new MSGWindowOpen(win));
            }
            #region 数据导入
            /// <summary>
            ///显示导入信息
            /// </summary>
            /// <param name="resultCode">导入结果类型。 1：读取文件出错 ；2：向系统写入数据出错 ；其他：导入完成</param>
            /// <param name="logs">
            /// 导入的信息列表
            /// </param>
            /// <param name="completeCount">导入成功的个数</param>
            void ShowImportInfo(int resultCode,List<OpLog> logs,string completeCount)
            {
                // Builds one log entry per call, caches it under a new Guid and opens its window.
                // The result code picks the text: 1 lists read errors with their count, 2 lists
                // write errors, and any other code lists warnings followed by info lines.
                LoginfoCacheManager logManager = LoginfoCacheManager.CreateInstance();
                if (resultCode == 1)
                {
                    ILoginfoCache log = new LoginfoCache { LogInfoGuid = Guid.NewGuid(), OutPutDownLoadFileOutPutName = "Excel导入日志.txt", ShowLogWindowTilte = "Excel导入日志" };
                    log.ShowLogDescription = "初始化文件数据失败\r\n<br/>共发现" + OpLog.GetCountByLogType(logs, LogType.Error) + "个错误\r\n<br/>处理提示：请参阅错误信息，检查对应表单内容是否正确";
                    log.LogContent = string.Join("\r\n<br />", OpLog.GetDescriptionByLogType(logs, LogType.Error));
                    logManager.AddCache(log);
                    this.SendMessage(new MSGWindowOpen(log.GetWindowDefine(this.HttpContext, this.Domain.Id)));
                }
                else if (resultCode == 2)
                {
                    LoginfoCache log = new LoginfoCache { LogInfoGuid = Guid.NewGuid(), LogContent = string.Join("\r\n<br />", OpLog.GetDescriptionByLogType(logs, LogType.Error)), ShowLogDescription = "执行失败", OutPutDownLoadFileOutPutName = "Excel导入日志.txt", ShowLogWindowTilte = "Excel导入日志" };
                    logManager.AddCache(log);
                    this.SendMessage(new MSGWindowOpen(log.GetWindowDefine(this.HttpContext, this.Domain.Id)));
                }
                else
                {
                    // completeCount is the piece of the result message before the first '|', which
                    // FinishJob fills with the number of form data providers, one per imported
                    // sheet. Example: 4 providers and 1 warning report 4 imported and 1 ignored;
                    // with no warnings only the imported count is shown.
                    LoginfoCache log = new LoginfoCache { LogInfoGuid = Guid.NewGuid(), ShowLogDescription = (OpLog.GetCountByLogType(logs, LogType.Warn) > 0 ? (completeCount + " 个文件导入成功\r\n<br/>" + OpLog.GetCountByLogType(logs, LogType.Warn) + " 个文件被忽略\r\n<br/>处理提示：请参阅警告信息") : (completeCount + " 个文件导入成功\r\n<br/>")), LogContent = string.Join("\r\n<br />", OpLog.GetDescriptionByLogType(logs, LogType.Warn)) + "\r\n<br/>" + string.Join("\r\n<br />", OpLog.GetDescriptionByLogType(logs, LogType.Info)), OutPutDownLoadFileOutPutName = "Excel导入日志.txt", ShowLogWindowTilte = "Excel导入日志" };
                    logManager.AddCache(log);
                    this.SendMessage(new MSGWindowOpen(log.GetWindowDefine(this.HttpContext, this.Domain.Id)));
                }
                // Once Complete is set, later progress polls do nothing.
                this.Provider.Complete = true;
            }
            public void ShowImportPercentage()
            {
                // Poll handler: returns at once when the import has finished, has not started, or
                // another poll is still running.
                if (this.Provider.Complete)
                {
                    return;
                }
                if (false == this.Provider.StartRead)
                {
                    return;
                }
                if (this.Provider.IsGetPercentage)
                {
                    return;
                }
                this.Provider.IsGetPercentage = true;//需要机制控制频率，避免同时不断执行提示
                
                // Without a job Guid there is nothing to track, which is reported as progress -1.
                if (this.Provider.NewThreadJobId.Equals(Guid.Empty))
                {
                    this.SendMessage(new MSGProgressValue(-1));
                    this.Provider.IsGetPercentage = false;
                    return;
                }
                // Looks up the job state that the background thread updates; when it is finished,
                // reports 100, shows the result log and passes the first '|' piece of the result
                // message as the success count.
                MemJobStateWithOpLog jobState = (MemJobStateWithOpLog)JobStateManager.GetJobState(this.Provider.NewThreadJobId);
                if (jobState.IsFinished)
                {
                    this.SendMessage(new MSGProgressValue(100));
                    ShowImportInfo(jobState.ResultCode, jobState.OpLogList, jobState.ResultMessage.Split('|')[0]);
                    this.Provider.IsGetPercentage = false;
                    return;
                }
                // While the job runs, forwards its current step, capped at 99 by UpdateJob,
                // together with its current message.
                this.SendMessage(new MSGProgressValue(jobState.CurrentStep, jobState.CurrentMessage));
                this.Provider.IsGetPercentage = false;
            }

            private void Alert(string message)
            {
                // Queues a client alert by setting the domain's AfterScript.
                this.Domain.AfterScript = "jAlert('info','" + message + "','提示');";
            }
            #endregion
            public void Pre()
            {
                // Deletes the files of the previous upload folder if there is one, clears the
                // folder name and reopens the upload dialog, so a new upload starts from an empty
                // state.
                if (!string.IsNullOrEmpty(this.Provider.FolderName))
                {
                    FileManage fileManage = new FileManage(this.Provider.FolderName);
                    fileManage.DeleteAll();
                }
                this.Provider.FolderName = null;
                OpenUploadFileDlg();
            }
            #endregion
        }
        #endregion
        #region 导入Excel业务逻辑
        /// <summary>
        /// Runs the import as a background job and reports progress through a MemJobStateWithOpLog
        /// registered in JobStateManager under JobGuid.
        /// </summary>
        public class AnalysisImportManager
        {
            #region 作业环境和进度变量
            /// <summary>
            /// 作业描述对象
            /// </summary>
            public MemJobStateWithOpLog JobState
            {
                // Fetched from JobStateManager on each access, so it returns the state StartJob
                // registered under the current Guid.
                get { return (MemJobStateWithOpLog)JobStateManager.GetJobState(_jobGuid); }
            }
            /// <summary>
            /// 本次导入工作进度对象Guid
            /// </summary>
            private Guid _jobGuid;
            /// <summary>
            /// 本次导入工作进度对象Guid
            /// </summary>
            public Guid JobGuid
            {
                
                get 
                {
                    // The Guid is created on first read, so every later reader, such as Import,
                    // StartJob and the parameter array, sees the same value.
                    if (_jobGuid == Guid.Empty)
                    {
                        _jobGuid = Guid.NewGuid();
                    }
                    return _jobGuid; 
                }
                set
                {
                    _jobGuid = value;
                }
            }
            /// <summary>
            /// 开始一个作业进度
            /// </summary>
            private void StartJob(string title)
            {
                MemJobStateWithOpLog jobState = new MemJobStateWithOpLog(JobGuid, title);
                // With 100 total steps, CurrentStep reads as a percentage.
                jobState.TotalStepCount = 100;
                JobStateManager.AddJobState(jobState);
            }
            /// <summary>
            /// 更新进度百分比
            /// </summary>
            /// <param name="pos"></param>
            /// <param name="msg"></param>
            /// <remarks>99% hold连接，防止js提前终结任务。</remarks>
            private bool UpdateJob(int pos, string msg)
            {
                // Once the job state holds an error, progress is no longer updated and false is
                // returned; the callers in DoImport do not check the result.
                if (JobState.ErrorException != null)
                {
                    return false;
                }
                JobState.CurrentMessage = msg;
                // pos is capped at 99 so that only FinishJob reports 100; for example pos 120 is
                // stored as 99.
                JobState.CurrentStep = pos > 99 ? 99 : pos;
                return true;
            }
            private void FinishJob(int code, Exception err, List<OpLog> logs, string msg)
            {
                if (logs != null)
                {
                    JobState.OpLogList = logs;
                }
                if (err != null)
                {
                    JobState.FinishJob(code, JobState.Title + "发生错误", err);
                    return;
                }
                JobState.CurrentStep = 100;
                if (code == 3)
                {
                    JobState.FinishJob(code, msg + "|" + JobState.Title + "结束");
                    return;
                }
                JobState.FinishJob(code, JobState.Title + "结束");
            }
            #endregion
            #region 导入文件数据到系统
            public void PreImport(IContext context, object[] paras)
            {
                // The job state is registered before DoImport is queued, so a poll arriving right
                // after Import finds it.
                StartJob("Excel批量上传");

                context.AsyncDo<object[]>(this.DoImport, paras);
            }
            private void DoImport(IContext context,object[] paras)
            {
                // Runs on the async context; the casts rely on Import having built paras in this
                // exact order and with these types.
                int taskId = (int)paras[0];
                string periodKeyData = paras[1].ToString();
                string dataAreaCode = paras[2].ToString();
                bool isAppendMode = (bool)paras[3];
                List<ConfigureDlg.ConfigureInfo> configures = (List<ConfigureDlg.ConfigureInfo>)paras[4];
                List<FormDefine> forms = (List<FormDefine>)paras[5];
                string extendName = paras[6].ToString();
                string folderPath = paras[7].ToString();
                // jobGuid is passed to SaveFormDataBAT.
                Guid jobGuid = (Guid)paras[8];
                //具体导入数据程序
                List<OpLog> opLogs = new List<OpLog>();
                // Any exception escaping the steps below ends the job with code 2 and its message.
                try
                {

                //实例化视图管理器
                ViewDefinitionsManagerFactory.NewInstance();
                //通过任务获取单位视图和时期视图
                TaskDefine task = EntityUtil.QueryTaskDefine(context, taskId);
                EntityViewDefine unitView = null;//单位维度实体视图
                EntityViewDefine periodView = null;//时期维度实体视图
                ISimpleAccess da = DefaultDataAccessProvider.NewSimpleAccess(context);
                // Walks the task's master entities and classes each view as a period or a unit
                // view through IsPeriodEntity, stopping once both are found. If several non-period
                // views come before the period view, the last of them is used.
                for (int entityViewIndex = 0; entityViewIndex < task.MasterEntitiesID.Length; entityViewIndex++)
                {
                    int tableId = task.MasterEntitiesID[entityViewIndex];
                    EntityViewDefine view = EntityUtil.GetEntityViewDefine(tableId);
                    if (!da.IsPeriodEntity(view.TableID))
                    {
                        unitView = view;
                    }
                    else
                    {
                        periodView = view;
                    }
                    if (unitView != null && periodView != null)
                    {
                        break;
                    }
                }
                // Without both views no file can be matched, so the job ends with code 1.
                if (unitView == null || periodView == null)
                {
                    opLogs.Add(new OpLog(LogType.Error, "所选任务找不到对应的实体表或者时期表"));
                    FinishJob(1, new Exception("读取文件出错"), opLogs, "");
                    return;
                }
                //找到对应的表
                IEntityTable unitTable = getUnitTable(context, unitView, periodKeyData);

                // Authority helper for this task, period and area; it is asked once per sheet
                // whether the form may be written.
                FormAuthorityHelper fah = new FormAuthorityHelper(task.ID, periodKeyData, dataAreaCode, context);

                //定义一个用于保存对象
                List<IFormDataProvider> fdps = new List<IFormDataProvider>();
                //遍历文件列表
                for (int fileIndex = 0; fileIndex < configures.Count; fileIndex++)
                {
                    // Each configured file is matched to a unit row by its EntityKeyData; a
                    // missing unit logs an error and skips the file, and that error later blocks
                    // the whole save.
                    ConfigureDlg.ConfigureInfo configure = configures[fileIndex];

                    //根据时期和归属单位过滤
                    IDataRow unitRow = unitTable.FindByEntityKey(configure.EntityKeyData);
                    if (unitRow == null)
                    {
                        opLogs.Add(new OpLog(LogType.Error, string.Format("文件【{1}】找不到单位:{0}", configure.EntityKeyData, configure.FileName)));
                        continue;
                    }
                    if (unitRow != null)
                    {
                        // A unit that Is7orHTable flags only gets a warning; its file is still
                        // imported.
                        if (DataInputCommon.Is7orHTable(context, taskId, unitRow.EntitySelectInfo, dataAreaCode))
                        {
                            opLogs.Add(new OpLog(LogType.Warn, string.Format("文件【{1}】单位{0}为汇总单位", configure.EntityKeyData,configure.FileName)));
                        }
                    }
                    // Parses the unit's key set from EntitySelectInfo and makes a copy with the
                    // period added, which each sheet's provider receives as its key.
                    NameValueSet uploadUnitKey = new NameValueSet();
                    uploadUnitKey.ParseString(unitRow.EntitySelectInfo);
                    NameValueSet keySetWithPeriod = uploadUnitKey.Clone1();
                    keySetWithPeriod["时期"] = periodKeyData;
                    //找到configures对应的文件路径
                    FileManage fileManage = new FileManage(folderPath);
                    //打开配置对话框中选择的文件
                    IWorkbook workbook = null;
                    // The extension is read again from the configured file name, so entries from a
                    // zip that are not xls or xlsx are rejected here. A failure to open the
                    // workbook logs an error and skips the file.
                    string[] str = configure.FileName.Split('.');
                    string extendNames = str[str.Length - 1].ToLower();
                    try
                    {
                        if (extendNames == "xlsx")
                        {
                            workbook = new XSSFWorkbook(new FileStream(Path.Combine(fileManage.FullFolderPath, configure.FileName), FileMode.Open, FileAccess.Read));
                        }
                        else if (extendNames == "xls")
                        {
                            workbook = new HSSFWorkbook(new FileStream(Path.Combine(fileManage.FullFolderPath, configure.FileName), FileMode.Open, FileAccess.Read));
                        }
                        else
                        {
                            throw new Exception("文件格式不正确，请转换为excel2003/2007格式后再进行导入!");
                        }
                    }
                    catch (Exception ex)
                    {
                        opLogs.Add(new OpLog(LogType.Error, string.Format("读取文件{0}出错：{1}", configure.FileName, ex.Message)));
                        continue;
                    }
                    int sum = workbook.NumberOfSheets;
                    // Share of files done before this one, by integer division: file index 1 of 3
                    // gives 33. It stays the same for every sheet of the file.
                    int percent = fileIndex * 100 / configures.Count;
                    //遍历当前打开的文件中所有的sheet，获取所有对象
                    for (int i = 0; i < sum; i++)
                    {
                        // An exception from one sheet is logged as an error and the loop goes on
                        // to the next sheet; hidden sheets are skipped.
                        try
                        {
                            //如果sheet被隐藏了，跳过该sheet
                            if (workbook.IsSheetHidden(i))
                            {
                                continue;
                            }
                            string sheetName = workbook.GetSheetName(i);//获取当前sheet的名字
                            ISheet sheet = workbook.GetSheetAt(i);//获取当前sheet
                            // A sheet whose name matches no form is only a warning, so unmatched
                            // sheets do not block the import.
                            FormDefine theMainForm = getFormDefineBySheetName(context, sheetName, task.ID, dataAreaCode, unitRow, forms);
                            if (theMainForm == null)
                            {
                                string log = string.Format("文件【{0}】页签【{1}】：在当前任务时期下找不到对应表单", configure.FileName, workbook.GetSheetName(i));
                                opLogs.Add(new OpLog(LogType.Warn, log));
                            }
                            else
                            {
                                // Only the two form types checked here are imported; any other
                                // type gets an info line and the sheet is skipped.
                                if (theMainForm.FormType != FormType.定性表 && theMainForm.FormType != FormType.定量表)
                                {
                                    opLogs.Add(new OpLog(LogType.Info, "不支持本表单导入，已忽略。"));
                                    continue;
                                }
                                #region 过滤出选中的表单
                                // Sheets whose form was not chosen in the configuration dialog are
                                // skipped without a log line.
                                bool isAdd = false;
                                foreach (FormDefine f in forms)
                                {
                                    if (theMainForm.ID == f.ID)
                                    {
                                        isAdd = true;
                                        break;
                                    }
                                }
                                if (!isAdd)
                                {
                                    //没有选中的表单
                                    continue;
                                }
                                #endregion
                                #region 判断该表单是否有权写入
                                // Without write rights for this unit and form, the sheet is
                                // skipped with a warning carrying the helper's message or a
                                // default text.
                                BoolResult fahResult = fah.IsFormCanWrite(unitRow.EntityKeyData, theMainForm.ID);
                                if (!fahResult)
                                {
                                    string opLog = "文件【" + configure.FileName + "】" + "单位【" + unitRow.RowCaption + "】时期【" + (new PeriodWrapper(periodKeyData)).toTitleString() + "】" + "表单【" + theMainForm.Code + "，" + theMainForm.Title + "】" + ":" + (fahResult.Message ?? "没有权限或者已经" + StaticName.Upload) + "，不允许修改";
                                    opLogs.Add(new OpLog(LogType.Warn, opLog));
                                    continue;
                                }
                                #endregion
                                #region 依次对每一个sheet进行表单对象实例化

                                try
                                {
                                    // Creating the provider may throw; an exception whose message
                                    // equals the one checked below is logged as info, any other as
                                    // an error that blocks the save.
                                    fdps.Add(new ExcelFormDataProvider(taskId, periodKeyData, dataAreaCode, unitRow.EntityKeyData, keySetWithPeriod, theMainForm, sheet, context, configure.FileName));
                                    string str1 = "文件【" + configure.FileName + "】" + "单位【" + unitRow.RowCaption + "】时期【" + (new PeriodWrapper(periodKeyData)).toTitleString() + "】" + "表单【" + theMainForm.Code + "，" + theMainForm.Title + "】" + "：成功";
                                    opLogs.Add(new OpLog(LogType.Info, str1));
                                }
                                catch (Exception e)
                                {
                                    if (e.Message == "忽略")
                                    {
                                        string str4 = string.Format(@"文件【{4}】单位【{0}】时期【" + (new PeriodWrapper(periodKeyData)).toTitleString() + "】" + "表单【{1}，{2}】已忽略", unitRow.RowCaption, theMainForm.Code, theMainForm.Title, e.Message, configure.FileName);
                                        opLogs.Add(new OpLog(LogType.Info, str4));
                                    }
                                    else
                                    {
                                        string str3 = string.Format(@"文件【{4}】单位【{0}】时期【" + (new PeriodWrapper(periodKeyData)).toTitleString() + "】" + "表单【{1}，{2}】对应表样初始化失败:{3}", unitRow.RowCaption, theMainForm.Code, theMainForm.Title, e.Message, configure.FileName);
                                        opLogs.Add(new OpLog(LogType.Error, str3));
                                    }
                                }
                                #endregion
                            }
                        }
                        catch (Exception excp)
                        {
                            opLogs.Add(new OpLog(LogType.Error, excp.Message));
                        }
                        // Progress text per sheet; the percentage does not advance within a file.
                        string s = "读取第" + (fileIndex + 1) + "个文件第" + (i + 1) + "个页签，共" + sum + "个页签";
                        UpdateJob(percent, s);
                    }
                    //当前文件读取完成后更新进度条
                    string perStr = "读取第" + (fileIndex + 1) + "个文件，已完成总进度" + percent + "%";
                    UpdateJob(percent, perStr);
                }
                //如果存在错误信息，提示且不执行导入
                if (OpLog.GetCountByLogType(opLogs, LogType.Error) < 1)
                {
                    // Saving runs only when no error was logged anywhere, so one bad file or sheet
                    // stops the whole batch while warnings do not. The saver gets the job Guid,
                    // the collected providers and the append mode.
                    SaveFormDataBAT sfd = new SaveFormDataBAT(context,jobGuid);
                    sfd.FormDataProviders = fdps;
                    //追加模式
                    sfd.IsAppendMode = isAppendMode;
                    //执行导入保存
                    sfd.ExecuteAll();
                    // A save failure adds the saver's message and ends with code 2; success ends
                    // with code 3 and the provider count as message.
                    if (sfd.HasError)
                    {
                        opLogs.Add(new OpLog(LogType.Error, sfd.ErrorMessage));
                        FinishJob(2, new Exception("向系统写入数据出错"),opLogs,"");
                    }
                    else
                    {
                        FinishJob(3, null, opLogs, fdps.Count.ToString());
                    }
                }
                else
                {
                    // Any logged error ends the job with code 1 before anything is written.
                    FinishJob(1, new Exception("读取文件出错"), opLogs, "");
                }
                }
                catch (Exception importEx)
                {
                    // Unexpected failures are appended to the log so the result window can list
                    // them.
                    opLogs.Add(new OpLog(LogType.Error, importEx.Message));
                    FinishJob(2, importEx, opLogs, "");
                }
            }
            #endregion
            #region 获取Excel页签表单定义和表单所属时期对应的数据录入单位实体表
            /// <summary>
            /// 获取Excel页签表单定义和表单所属时期对应的数据录入单位实体表
            /// </summary>
            /// <param name="context">上下文</param>
            /// <param name="sheetName">页签的名称</param>
            /// <param name="taskId">任务标识</param>
            /// <param name="dataAreaCode">任务对应的时期标识</param>
            /// <param name="unitRow">实体表</param>
            /// <param name="forms">选中的页签所对应的表单</param>
            /// <returns>Excel页签表单定义和表单所属时期对应的数据录入单位实体表</returns>
            private FormDefine getFormDefineBySheetName(IContext context, string sheetName, int taskId, string dataAreaCode, IDataRow unitRow, List<FormDefine> forms)
            {
                // Matching order: first the sheet name's first space-separated word as a form code
                // in the task; then that word against each selected form's cleaned title, throwing
                // when two titles match; then the whole cleaned sheet name against each selected
                // form's code or title, where the last match wins. Example: sheet "A01 Balance"
                // first looks up code A01.
                IRunTimeViewCtlWithAuthority rtvc = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                //相对与表单名称，Excel的页签中包含更多的非法字符，去掉页签的-
                //excel中，页签名称不允许为中括号[],但是页签名字是表单编码的话，表单编码中可以包含中括号,此时全部替换会出错
                sheetName = FilesUtilFactory.NewFileUtilInstance().FilterInValidCharInFileName(sheetName).Replace("-", "");
                string[] strSheetName = sheetName.Split(' ');
                string strTheMainFormKey = strSheetName[0];
                FormDefine theMainForm = rtvc.QueryFormByCodeInTask(taskId, strTheMainFormKey);
                if (theMainForm == null)
                {
                    foreach (FormDefine fd in forms)
                    {
                        // Form titles and codes go through the same filtering and removal of '-'
                        // as the sheet name, so they compare alike.
                        string sheetNameTemp = FilesUtilFactory.NewFileUtilInstance().FilterInValidCharInFileName(fd.Title).Replace("-", "");
                        if (sheetNameTemp == strTheMainFormKey)
                        {
                            if (theMainForm == null)
                            {
                                theMainForm = fd;
                            }
                            else
                            {
                                // This exception is caught by the per-sheet handler in DoImport
                                // and logged as an error, which blocks the save.
                                throw new Exception("存在多个表名称为【" + strTheMainFormKey + "】的表单，为了区分表单，请将表单编码和表单名称共同作为excel文件页签名称.");
                            }
                        }
                    }
                    if (theMainForm == null)
                    {
                        foreach (FormDefine fd in forms)
                        {
                            string sheetNameTemp = FilesUtilFactory.NewFileUtilInstance().FilterInValidCharInFileName(fd.Code).Replace("-", "");
                            string sheetTitleTemp = FilesUtilFactory.NewFileUtilInstance().FilterInValidCharInFileName(fd.Title).Replace("-", "");
                            if (sheetNameTemp == sheetName || sheetTitleTemp == sheetName)
                            {
                                theMainForm = fd;
                            }
                        }
                    }
                }
                return theMainForm;
            }
            #endregion
            #region 获取单位实体表，用于保存表数据关联的单位和时期
            /// <summary>
            /// 获取单位实体表，用于保存表数据关联的单位和时期
            /// </summary>
            /// <param name="context">上下文</param>
            /// <param name="unitView">单位实体视图定义</param>
            /// <param name="period">时期标识</param>
            /// <returns>单位实体表，用于保存表数据关联的单位和时期</returns>
            private IEntityTable getUnitTable(IContext context, EntityViewDefine unitView, string period)
            {
                //通过任务获取指定时期的数据录入单位实体表
                IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
                // Loads the whole unit view with rows filtered by authority.
                entityQuery.LoadMode = EntityLoadMode.Whole;
                entityQuery.FilterRowByAuthority = true;
                entityQuery.EntityView = unitView;
                // The period is set as a master key only when given; an empty period queries
                // without it.
                if (!string.IsNullOrEmpty(period))
                {
                    entityQuery.MasterKeys = new NameValueSet();
                    entityQuery.MasterKeys["时期"] = period;
                }

                IEntityTable unitTable = entityQuery.ExecuteReader(context);
                return unitTable;
            }
            #endregion
        }
        #endregion
    }
}
