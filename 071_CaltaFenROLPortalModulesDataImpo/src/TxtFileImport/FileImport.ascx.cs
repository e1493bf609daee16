/*
 * Text-file data import control. Page_Load stores the hosting module and tab references in
 * session. On first load, FormModel finds the tab and module configured for the TxtImport type,
 * reads their TaskGroup, TaskId and HasSqInfo parameters, and fills the task group and task lists
 * from one configured task, from the first configured group, or from the base class's LoadTask.
 * Upload parses the client's comma-separated selection, saves the uploaded .txt file in a fresh
 * folder under Data\ImportDataFile, runs the import and logs a summary. It then deletes the file,
 * stores an HTML result summary in user state and opens LogInfo.ascx to show it.
 */
using CaltaFen.ROL.UI.EntityTree;
using Portal.API;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.ImportExportManage.Interface;
using CaltaFen.Library.DAO;
using CaltaFen.Library.ServiceInterface;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Service;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport
{
    [UsingModelsAttribute(typeof(FormModel), typeof(FileUploadBase))]
    public partial class FileImport : global::Portal.API.Module
    {
        #region 模块参数定义
        /// <summary>
        /// Session keys under which Page_Load stores the module and tab references; GetModuleRef
        /// and GetTabRef read them back.
        /// </summary>
        public const string ModuleRefStr = "TxtImport_ModuleRef";
        public const string TabRefStr = "TxtImport_TabRef";
        public const string CurModuleType = "TxtImport";
        #endregion

        protected CaltaFen.ROL.UI.Controls.View.WebFileUploadControl WebFileUploadControl1;

        #region életciklus
        protected void Page_Load(object sender, EventArgs e)
        {
            this.BaseJsUrl = "/Modules/DataExchange/DataImportExport/TxtFileImport/js/";
            System.Web.HttpContext.Current.Session[ModuleRefStr] = this.ModuleRef;
            System.Web.HttpContext.Current.Session[TabRefStr] = this.TabRef;
        }
        #endregion

        public string BaseJsUrl
        {
            get;
            set;
        }

        #region 模型定义
        /// <summary>
        /// Adds the delimiter, the message for the client and the HasSqInFile flag to the
        /// task-selection provider's members.
        /// </summary>
        public class FormProvider : TaskSelectProvider, IFormProvider
        {
            public string SplitSymbol
            {
                get;
                set;
            }
            public string ShowMessage
            {
                get;
                set;
            }
            public bool HasSqInFile
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Builds on TaskSelectModelBase, which supplies LoadTask and TaskChange; this model fills
        /// the provider's TaskGroupList, TaskList and BeforeTask and reads AllSelectInfo.
        /// </summary>
        [ModelAttribute()]
        public class FormModel : TaskSelectModelBase<IFormProvider>
        {
            #region constructor and override methods
            public FormModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                if (!this.IsPostBack)
                {


                    string tabRef, moduleRef;
                    // The references come from the portal definition by module type, not from the
                    // session values Page_Load stored.
                    TxtImportHelper.GetTabAndModuleRef(FileImport.CurModuleType, out tabRef, out moduleRef);
                    
                    string[] taskGroups, taskIds;
                    bool hasSqInFile;
                    TxtImportHelper.GetParamsFromModule(tabRef, moduleRef, out taskGroups, out taskIds, out hasSqInFile);
                    this.Provider.HasSqInFile = hasSqInFile;
                    // With no TaskGroup parameter, the inherited LoadTask fills the lists, and any
                    // TaskId parameter is ignored, since TaskId is only checked in the else
                    // branch.
                    if (taskGroups == null || taskGroups.Length == 0)
                    {                        
                        LoadTask();
                    }
                    else
                    {
                        int taskId;
                        // The first TaskId entry wins over the groups only if it parses to a
                        // positive integer: TaskId "12;7" loads task 12, while "abc" or "0" falls
                        // back to the group list.
                        if (taskIds != null && taskIds.Length > 0 && int.TryParse(taskIds[0], out taskId) && taskId > 0)
                        {
                            LoadTaskFromModuleParam(taskId);
                        }
                        else
                        {
                            LoadTaskFromModuleParam(taskGroups);
                        }
                    }
                }
            }

            /// <summary>
            /// Shows one preselected group option and one preselected task option for the given id,
            /// records the id as BeforeTask, then hands the task to TaskChange.
            /// </summary>
            private void LoadTaskFromModuleParam(int taskId)
            {
                IRunTimeViewController runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                TaskDefine task = runtimeController.QueryTaskDefine(taskId);
                // An empty group name is shown as 未分组 (ungrouped), the same label BuildGroupString
                // uses.
                var groupName = string.IsNullOrEmpty(task.GroupName) ? "未分组" : task.GroupName;

                this.Provider.TaskGroupList = string.Format("<option selected='selected'>{0}</option>", groupName);
                this.Provider.TaskList = string.Format("<option selected='selected' value='{0}'>{1}</option>", task.ID, task.Title);
                this.Provider.BeforeTask = task.ID;
                TaskChange(task);
            }

            /// <summary>
            /// Lists every configured group with the first preselected, but takes tasks only from
            /// the first group, so groups ["A","B"] give a task list of A's tasks alone. If that
            /// group has no tasks, TaskGroupList becomes the marker "Empty", and TaskList,
            /// BeforeTask and TaskChange are skipped.
            /// </summary>
            private void LoadTaskFromModuleParam(string[] taskGroups)
            {
                var strGroup = BuildGroupString(taskGroups);
                TaskDefine task;
                var strTask = BuildTaskString(taskGroups[0], out task);
                if (task != null)
                {
                    this.Provider.TaskList = strTask;
                    this.Provider.TaskGroupList = strGroup;
                    this.Provider.BeforeTask = task.ID;
                    TaskChange(task);
                }
                else
                {
                    this.Provider.TaskGroupList = "Empty";
                }
            }
           
            /// <summary>
            /// An empty entry or the literal UngroupedTask is shown as 未分组, and options carry no
            /// value attribute, so their text is what the list holds. For example,
            /// ["UngroupedTask","Sales"] gives a selected 未分组 option followed by Sales.
            /// </summary>
            private string BuildGroupString(string[] taskGroups)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < taskGroups.Length; i++)
                {
                    var g = taskGroups[i];
                    var groupName = (string.IsNullOrEmpty(g) || g == "UngroupedTask") ? "未分组" : g;
                    if (i == 0)
                    {
                        sb.Append("<option selected='selected'>").Append(groupName).Append("</option>");
                    }
                    else
                    {
                        sb.Append("<option>").Append(groupName).Append("</option>");
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Matches tasks on exact group name; an empty name or "UngroupedTask" matches tasks
            /// whose group name is empty. The first match is preselected and
            /// returned.
            /// </summary>
            private string BuildTaskString(string groupName, out TaskDefine defaultTask)
            {
                var sb = new StringBuilder();
                // Every task definition is loaded and filtered in memory, and the option order
                // follows the order GetAllTaskDefines returns.
                IList<TaskDefine> tasks = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllTaskDefines();
                bool first = true;
                defaultTask = null;
                bool ungrouped = string.IsNullOrEmpty(groupName) || groupName == "UngroupedTask";
                foreach (TaskDefine task in tasks)
                {
                    // Grouped matching uses ==, so it is exact and case-sensitive: "Sales" does
                    // not match a task whose group is "sales".
                    if (ungrouped ? string.IsNullOrEmpty(task.GroupName) : task.GroupName == groupName)
                    {
                        if (first)
                        {
                            sb.Append("<option selected='selected' value='").Append(task.ID).Append("'>").Append(task.Title).Append("</option>");
                            defaultTask = task;
                            first = false;
                        }
                        else
                        {
                            sb.Append("<option value='").Append(task.ID).Append("'>").Append(task.Title).Append("</option>");
                        }
                    }
                }
                return sb.ToString();
            }

            protected virtual string ModelName
            {
                get
                {
                    return "TaskSelectClient";
                }
            }

            #endregion

            /// <summary>
            /// Expects AllSelectInfo as at least five comma-separated fields: task id, time period,
            /// filter flag, task title and HasSqInfo flag, where "1" means on. For example,
            /// "12,P1,1,Sales,0" gives taskId 12, selFilter true and hasSqInFile false. Empty
            /// entries are dropped, so an empty field or a comma inside the title shifts the later
            /// fields. Parsing runs before the try, so bad input throws out of Upload instead of
            /// setting ShowMessage.
            /// </summary>
            public void Upload()
            {
                string allSelectInfo = this.Provider.AllSelectInfo;
                string[] a = allSelectInfo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                int taskId = int.Parse(a[0]);
                string timePeriod = a[1];
                bool selFilter = (a[2] == "1") ? true : false;
                string task = a[3];
                string splitSymbol = this.Provider.SplitSymbol;//分隔符
                bool hasSqInFile = (a[4] == "1") ? true : false;


                bool ignoreCount = !hasSqInFile; // 起始列1 表示文件中没有机构代码、票号

                try
                {
                    // The upload model is looked up in the domain under TxtUpload; a missing entry
                    // or a wrong type throws, and the catch below shows the exception message.
                    WebFileUpload f = (WebFileUpload)this.Domain["TxtUpload"];
                    UploadFileStream fileStream = ((WebFileUploadBase<IWebFileUploadProvider>)f).UploadContext.UploadFileStream;
                    if (fileStream == null)
                    {
                        this.Provider.ShowMessage = "文件上传失败，请重试";
                        return;
                    }
                    // Only the first section of the upload stream is imported; a missing section
                    // or an empty file stops here with a prompt to choose a file.
                    UploadFileStream.Section sec = fileStream.NextSection();
                    if (sec == null || sec.FileSize == 0 || sec.DataStream.Length == 0)
                    {
                        this.Provider.ShowMessage = "请选择要导入的文件！";
                        return;
                    }
                    // Only the exact extensions .txt and .TXT pass: .Txt is rejected, and so is a
                    // name with no extension, for which Path.GetExtension returns an empty string.
                    string extractLower = ".txt";
                    string extractUpper = ".TXT";
                    string ext = Path.GetExtension(sec.FileName);
                    if (!ext.Equals(extractLower) && !ext.Equals(extractUpper))
                    {
                        this.Provider.ShowMessage = "文件名称不合法，请选择后缀为" + extractLower + "的文件";
                        return;
                    }
                    // Each upload gets a folder named by a new GUID in 32-digit "N" format, so two
                    // uploads with the same file name never share a path; the trailing backslash
                    // lets the file name be appended directly below.
                    string sFullName = GetDir() + Guid.NewGuid().ToString("N") + "\\";
                    Directory.CreateDirectory(sFullName);
                    // Path.GetFileName strips any client-side directory so the file lands inside
                    // the store folder.
                    string _fileName = Path.GetFileName(sec.FileName);
                    string excelFilePath = sFullName + _fileName;
                    sec.SaveToFile(excelFilePath);
                    IDataImport obj = MSDManagerFactory.GetDataImportInstance();
                    ImportExportPara<FieldItem> para = new ImportExportPara<FieldItem>(taskId, timePeriod, selFilter, ignoreCount, splitSymbol, sFullName, _fileName, hasSqInFile);
                    SynchResult result = obj.ImportData(this.Context, para); //保存数据
                    string itemStr = selFilter ? "存在数据项信息" : "不存在数据项信息";
                    // Details[0] is read without a count check; if Details is empty, the exception
                    // goes to the catch and every step below, including file deletion and
                    // ShareResult, is skipped.
                    string logInfo = itemStr + "，表名：" + result.Details[0].TableCode +
                        "，处理记录总数：" + result.Details[0].DataCount + "，处理成功记录数：" + result.Details[0].SuccessfullyProcessedDataCount +
                        "，任务ID：" + taskId + "，任务名称：" + task + "，时期：" + timePeriod;
                    this.Context.LogOutsideTransaction(
                        LogUtils.NewLogInfo(LogKind.Information, "数据导入结果", logInfo, Nep.Context.GetRolContext(this.Context).UserID, "数据导入")
                        );

                    if (File.Exists(excelFilePath))
                    {
                        File.Delete(excelFilePath);//删除临时文件
                    }
                    // ShareResult has to run before the window opens, because LogInfo's model
                    // reads DataImportResult from user state on its first load.
                    ShareResult(result);
                    WebWindowDefine define = new WebWindowDefine("导入结果",
                        this.ResolveControlUrl(string.Format("~/Modules/DataExchange/DataImportExport/TxtFileImport/LogInfo.ascx?" )), true);
                    define.Width = 650;
                    define.Height = 360;
                    define.Name = "LogInfoWin";

                    this.SendMessage(new MSGWindowOpen(define));
                    this.Provider.ShowMessage = "success";
                }
                catch (Exception ex)
                {
                    // Any exception from the casts, file I/O, the import or logging reaches the
                    // client only as its message text.
                    this.Provider.ShowMessage = ex.Message;
                }
            }

            #region Help methods
            private void WriteLog()
            {
            }

            /// <summary>
            /// Builds an HTML summary of the first table result, with lines joined by &lt;br/&gt;:
            /// table code, total, successful and failed counts, then one line per error item.
            /// Failed is total minus successful, so DataCount 100 with 97 successes gives 3. With
            /// no details nothing is stored, and LogInfo shows whatever DataImportResult already
            /// held, or null.
            /// </summary>
            private void ShareResult(SynchResult result)
            {
                StringBuilder logInfo = new StringBuilder();
                if (result.Details.Count > 0)
                {
                    SynchResultPreTable sr = result.Details[0];
                    logInfo.Append("表名：" + sr.TableCode + "<br/>");
                    logInfo.Append("处理记录总数：" + sr.DataCount+ "<br/>");
                    logInfo.Append("处理成功记录数：" + sr.SuccessfullyProcessedDataCount + "<br/>");
                    logInfo.Append("处理失败记录数：" + (sr.DataCount - sr.SuccessfullyProcessedDataCount) + "<br/>");

                    foreach (string str in sr.ErrorItems)
                    {
                        logInfo.Append(str + "<br/>");
                    }
                    this.Domain.UserState["DataImportResult"] = logInfo.ToString();
                }
            }

            /// <summary>
            /// Returns Data\ImportDataFile\ under the application's physical root, creating the
            /// folder on first use; it reads HttpContext.Current, so it needs a running request.
            /// </summary>
            private string GetDir()
            {
                string serverFilePath = System.Web.HttpContext.Current.Request.PhysicalApplicationPath;
                string fileStorePath = serverFilePath + "Data\\ImportDataFile\\";
                if (!Directory.Exists(fileStorePath))
                {
                    Directory.CreateDirectory(fileStorePath);
                }
                return fileStorePath;
            }

            private string GetModuleRef()
            {
                // Convert.ToString of a null object yields an empty string, so this returns ""
                // when Page_Load has not stored a value.
                return Convert.ToString(System.Web.HttpContext.Current.Session[ModuleRefStr]);
            }

            private string GetTabRef()
            {
                return Convert.ToString(System.Web.HttpContext.Current.Session[TabRefStr]);
            }
            #endregion
        }

        [ModelProviderAttribute(typeof(FormProvider))]
        public interface IFormProvider : ITaskSelectProvider
        {
            [ModelScriptGetterAttribute("return this.onGetSplitSymbol();")]
            string SplitSymbol
            {
                get;
            }
            /// <summary>
            /// Unlike the setters guarded by if(value), onShowMessage runs on every assignment,
            /// including null or empty text.
            /// </summary>
            [ModelScriptSetterAttribute("this.onShowMessage(value);")]
            string ShowMessage
            {
                set;
            }

            /// <summary>
            /// Set from the HasSqInfo module parameter on first load; Upload takes its flag from
            /// AllSelectInfo instead.
            /// </summary>
            bool HasSqInFile { get; set; }
        }

        [ModelAttribute()]
        public class FileUploadBase : WebFileUpload
        {
        }
        #endregion
    }
}
