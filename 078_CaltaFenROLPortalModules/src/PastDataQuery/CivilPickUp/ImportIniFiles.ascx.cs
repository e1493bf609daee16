/*
 * Server side of a dialog that imports data-pickup settings for one task from uploaded INI files.
 * On first load the model lists all tasks and preselects one. On "Submit" it saves the form,
 * period and field uploads under a fixed import folder with GUID names, then parses them into
 * per-task filters while collecting messages. It logs the result, deletes the saved files, and
 * writes both filter sets to the database only when neither parse reported an error. The interface
 * maps each provider property to client script.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Linq;
using System.Text;

using System.Web;

using System.Web.UI;
using System.Web.UI.WebControls;

using CaltaFen.Nep;
using CaltaFen.Nep.MVC.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model.Types.Validate;

using CaltaFen.ROL.BasicBizServices.CivilConfig;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Framework;
using TaskSelect = CaltaFen.ROL.UI.EntityTree.TaskSelect;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp
{
    [UsingModelsAttribute(typeof(ImportIniFilesModel), typeof(FileUploadModel))]
    public partial class ImportIniFiles : global::Portal.API.Module
    {


        protected void Page_Load(object sender, EventArgs e)
        {
            // ModelType and ProviderType tell the form control which model and provider types
            // serve this page.
            ImportIniFilesID.ModelType = TypeUtil.GetTypeName(typeof(ImportIniFilesModel));
            ImportIniFilesID.ProviderType = TypeUtil.GetTypeName(typeof(ImportIniFilesProvider));
        }

        /// <summary>
        /// 数据提取参数导入窗口服务端提供者
        /// </summary>
        public class ImportIniFilesProvider : WebFromProvider, IImportIniFilesProvider
        {
            /// <summary>
            /// 当绑定客户端时使用
            /// </summary>
            public string[][] SetTasks { get; set; }

            /// <summary>
            /// Selected task ID; 0 means none was chosen, because the client getter returns 0 for
            /// an empty selection.
            /// </summary>
            public int TaskId { get; set; }

            /// <summary>
            /// When true, form and period INI files are imported; the period upload is checked
            /// under this flag as well.
            /// </summary>
            public bool EnableForm { get; set; }

            public bool EnableField { get; set; }

            /// <summary>
            /// Shown on the client as an alert when non-empty.
            /// </summary>
            public string AlertMessage { get; set; }
        }


        /// <summary>
        /// 数据提取参数导入窗口服务端模型
        /// </summary>
        [ModelAttribute]
        public class ImportIniFilesModel : WebForm<IImportIniFilesProvider>
        {
            /// <summary>
            /// Virtual path of the folder where uploads are saved; GetImportDirectory resolves it
            /// to a physical folder.
            /// </summary>
            private const string FileName = "~/Data/ImportIniFile/";

            public override void OnLoad(HttpContext context)
            {
                // The task list and the default task are set only on the first request, not on
                // postbacks.
                if (!IsPostBack)
                {
                    try
                    {
                        IList<TaskDefine> tasks = EntityUtil.GetAllTasks(Context);
                        string[][] taskInfos = new string[tasks.Count][];
                        int taskId = 0;
                        for (int i = 0; i < tasks.Count; i++)
                        {
                            TaskDefine taskDefine = tasks[i];
                            string taskTitle = taskDefine.Title;
                            taskInfos[i] = new string[] { taskDefine.ID.ToString(), taskTitle };
                            // Example: tasks with IDs 7 and 9 and a provider TaskId of 0 give
                            // taskId 7 and SetTasks [["7", title], ["9", title]]; a current task
                            // found for the context below then replaces 7.
                            if (i == 0 && Provider.TaskId == 0)
                            {
                                taskId = taskDefine.ID;
                            }
                        }
                        TaskSelect.CurrentTask currentTask;
                        //优先使用Session里面的值，其次（默认使用第一个任务）
                        TaskSelect.ICurrentTaskOperator currentTaskOperator = TaskSelect.CurrentTaskOperators.GetInstance();
                        bool exist = currentTaskOperator.TryGetCurrentTask(Context, out currentTask);
                        if (exist)
                        {
                            taskId = currentTask.TaskId;
                        }

                        Provider.TaskId = taskId;

                        Provider.SetTasks = taskInfos;
                    }
                    catch (Exception)
                    {
                        
                    }
                    finally
                    {
                        // In finally, so the client wait window closes even when loading the tasks
                        // fails.
                        Domain.AfterScript += "$.m('ImportIniFilesModel').onCloseWaitWindow();";
                    }

                }
            }







            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "Submit":
                        //点击保存时执行
                        IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                        // The task is queried through an authority-checking view; a null result is
                        // reported as no task or no permission, and nothing is saved.
                        TaskDefine taskDefine = runTimeViewCtl.QueryTaskDefine(Provider.TaskId);
                        if (taskDefine == null)
                        {
                            Provider.AlertMessage = "获取任务信息失败，请确认是否对任务有权限。";
                            Domain.AfterScript += "$.m('ImportIniFilesModel').onCloseWaitWindow();";
                            return;
                        }


                        string formFileName =  string.Empty;
                        string periodFileName = string.Empty;
                        // Each upload is saved under a new GUID name so separate imports never
                        // share a file. The saved path comes back in the out parameter and stays
                        // empty when the upload is disabled or absent.
                        bool checkFormResult = CheckIniFiles(Provider.EnableForm, "ImportFormIniFileModel",
                                                             "表单配置文件", string.Format("{0}.ini", Guid.NewGuid().ToString()),
                                                             out formFileName);
                        // The period mapping upload is gated by EnableForm too, since
                        // ImportFormIniFileToDB parses the form and period files together. Both
                        // checks run before the test, so a saved period file is removed below even
                        // if the form check failed.
                        bool checkPeriodResult = CheckIniFiles(Provider.EnableForm, "ImportPeriodIniFileModel",
                                                               "时期映射文件", string.Format("{0}.ini", Guid.NewGuid().ToString()),
                                                               out periodFileName);
                        if (!(checkFormResult && checkPeriodResult))
                        {
                            //删除ini文件
                            DeleteIniFiles(formFileName, periodFileName, string.Empty);
                            Domain.AfterScript += "$.m('ImportIniFilesModel').onCloseWaitWindow();";
                            return;
                        }

                        string fileName = string.Empty;
                        // The field upload is checked only after both form-side checks passed, so
                        // on its failure all three saved paths are deleted.
                        bool checkResult = CheckIniFiles(Provider.EnableField, "ImportFieldIniFileModel",
                                                         "指标配置文件", string.Format("{0}.ini", Guid.NewGuid().ToString()),
                                                         out fileName);
                        if (!checkResult)
                        {
                            //删除ini文件
                            DeleteIniFiles(formFileName, periodFileName, fileName);
                            Domain.AfterScript += "$.m('ImportIniFilesModel').onCloseWaitWindow();";
                            return;
                        }
                        List<string> msgs = new List<string>();
                        bool periodConfigError;
                        // Both parsers always run, even when the first reports errors, so the log
                        // covers every enabled file.
                        Dictionary<string, List<string>> formConfigs = ImportFormIniFileToDB(msgs, taskDefine, formFileName,periodFileName, out periodConfigError);
                        List<string> fieldMsgs = new List<string>();
                        bool fieldConfigError;
                        Dictionary<string, CivilFieldFilterItem> fieldConfigs = ImportFieldIniFileToDB(fieldMsgs, taskDefine, fileName, out fieldConfigError);
                        string logInfo = GetLogInfo(msgs, fieldMsgs);
                        // The saved INI files are removed right after parsing, on both the success
                        // and the error path.
                        DeleteIniFiles(formFileName, periodFileName, fileName);
                        ROLContext rolContext = Context.GetRolContext();
                        // The log entry is written before the error check, so failed imports are
                        // recorded too.
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.DataLoad, "数据提取配置参数导入",
                                                                               string.Format("用户({0})进行参数导入，导入信息：{1}", rolContext.UserName, logInfo),
                                                                               rolContext.UserID, "数据提取配置参数导入"));
                        // A parse error in either file blocks both database writes, so a task
                        // never gets only half of its settings. Exceptions caught inside the
                        // parsers are added to the log and also set these flags.
                        if (periodConfigError || fieldConfigError)
                        {
                            //弹出日志
                            Domain.UserState["LogInfo"] = logInfo;
                            // The log text is put in the domain's user state before the popup
                            // opens, where the log page can reach it.
                            PopDataPickLog("数据提取参数导入--日志信息");
                            Domain.AfterScript += "$.m('ImportIniFilesModel').onCloseWaitWindow();";
                            Provider.AlertMessage = "导入配置文件错误，请查看导入日志。";
                            return;
                        }
                        // Reached only when both parses succeeded; each write chooses between
                        // update and insert for this task.
                        InsertPeriodTableFilterConfig(formConfigs, taskDefine);
                        InsertCivilFieldFilterConfig(fieldConfigs, taskDefine);
                        Provider.AlertMessage = "导入配置文件成功。";
                        // Closes the wait window, then the dialog itself.
                        Domain.AfterScript += "$.m('ImportIniFilesModel').onCloseWaitWindow();";
                        //关闭窗口
                        Domain.AfterScript += "$.m('ImportIniFilesModel').CancelOnClick();";
                        break;
                }
            }

            /// <summary>
            /// 删除ini文件
            /// </summary>
            private void DeleteIniFiles(string formFileName, string periodFileName, string fieldFileName)
            {
                // An empty name marks a file that was never saved, so each path is deleted only
                // when set and present on disk.
                if (!String.IsNullOrEmpty(formFileName) && File.Exists(formFileName))
                {
                    File.Delete(formFileName);
                }
                if (!String.IsNullOrEmpty(periodFileName) && File.Exists(periodFileName))
                {
                    File.Delete(periodFileName);
                }
                if (!String.IsNullOrEmpty(fieldFileName) && File.Exists(fieldFileName))
                {
                    File.Delete(fieldFileName);
                }
            }

            /// <summary>
            /// 处理指标过滤配置
            /// </summary>
            private void InsertCivilFieldFilterConfig(Dictionary<string, CivilFieldFilterItem> fieldConfigs,
                                                      TaskDefine taskDefine)
            {
                CivilFieldFilterHelper fieldFilterHelper = new CivilFieldFilterHelper();
                // Whether the task already has a stored configuration decides between UpdateConfig
                // and InsertConfig; EnableField is stored along with the filters.
                bool hasConfigs = fieldFilterHelper.HasPeriodTableConfig(taskDefine.ID);
                if (hasConfigs)
                {
                    fieldFilterHelper.UpdateConfig(taskDefine.ID, fieldConfigs, Provider.EnableField);
                }
                else
                {
                    fieldFilterHelper.InsertConfig(taskDefine.ID, fieldConfigs, Provider.EnableField);
                }
            }

            /// <summary>
            /// 处理表单过滤配置
            /// </summary>
            private void InsertPeriodTableFilterConfig(Dictionary<string, List<string>> formConfigs, TaskDefine taskDefine)
            {
                PeriodTableFilterHelper periodTableHelper = new PeriodTableFilterHelper();
                // Same update-or-insert choice as for field filters, with EnableForm passed along.
                bool hasConfigs = periodTableHelper.HasPeriodTableConfig(taskDefine.ID);
                if (hasConfigs)
                {
                    //update
                    periodTableHelper.UpdateConfig(taskDefine.ID,formConfigs,Provider.EnableForm);
                }
                else
                {
                    //insert
                    periodTableHelper.InsertConfig(taskDefine.ID, formConfigs, Provider.EnableForm);
                }
            }


            /// <summary>
            /// Joins form messages, a blank gap, then field messages, each line ending in a
            /// newline: ["a","b"] and ["c"] give a\nb\n\n\nc\n.
            /// </summary>
            private string GetLogInfo(List<string> formMsgs, List<string> fieldMsgs)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string msg in formMsgs)
                {
                    sb.Append(msg);
                    sb.Append("\n");
                }
                sb.Append("\n\n");
                foreach (string msg in fieldMsgs)
                {
                    sb.Append(msg);
                    sb.Append("\n");
                }
                return sb.ToString();
            }

            /// <summary>
            /// 弹出导入日志窗口
            /// </summary>
            private void PopDataPickLog(string title)
            {
                string domain = Domain.Id;
                // The popup page receives only the domain ID and task ID in its query string; it
                // opens at 720 by 490, resizable.
                var url = string.Format("~/Modules/DataInput/PastDataQuery/ResultContainer.ascx?Domain={0}&TaskId={1}", domain, Provider.TaskId);
                WebWindowDefine defi = new WebWindowDefine(title, ResolveControlUrl(url), true);
                defi.Width = 720;
                defi.Height = 490;
                defi.Resizable = true;
                SendMessage(new MSGWindowOpen(defi));
            }


            /// <summary>
            /// Returns an empty dictionary with no error when indicator import is disabled. An
            /// exception is logged and sets fieldConfigError.
            /// </summary>
            private Dictionary<string,CivilFieldFilterItem> ImportFieldIniFileToDB(List<string> msgs, TaskDefine taskDefine, string fileName, out bool fieldConfigError)
            {
                Dictionary<string, CivilFieldFilterItem> fieldFilters = new Dictionary<string, CivilFieldFilterItem>();
                fieldConfigError = false;
                if (Provider.EnableField)
                {
                    FileInfo fieldConfigFileName = new FileInfo(fileName);
                    try
                    {
                        msgs.Add(string.Format("指标配置文件【{0}】开始检查：", fieldConfigFileName.Name));
                        CivilFieldFilterHelper fieldFilterHelper = new CivilFieldFilterHelper();
                        // The helper appends its own findings to msgs and reports them through
                        // HasError; an exception becomes a logged error instead of escaping
                        // Command.
                        fieldFilters = fieldFilterHelper.GetFilterFields(fileName, taskDefine, Context, msgs);
                        fieldConfigError = fieldFilterHelper.HasError;
                        if (!fieldConfigError)
                        {
                            msgs.Add("\t指标配置文件未检查出错误");
                        }
                    }
                    catch (Exception ex)
                    {
                        fieldConfigError = true;
                        msgs.Add(string.Format("\t导入出现异常，异常信息为{0}", ex.Message));
                    }
                    finally
                    {
                        // In finally, so every started check is closed in the log even after an
                        // exception.
                        msgs.Add("指标配置文件检查结束");
                    }
                }
                return fieldFilters;
            }

            private Dictionary<string, List<string>> ImportFormIniFileToDB(List<string> msgs, TaskDefine taskDefine, string formFileName, string periodIniName, out bool periodConfigError)
            {
                Dictionary<string, List<string>> formFilters = new Dictionary<string, List<string>>(); 
                periodConfigError = false;
                // With EnableForm off, the empty dictionary comes back without error, and
                // InsertPeriodTableFilterConfig still runs with no filters.
                if (Provider.EnableForm)
                {
                    FileInfo formConfigFileName = new FileInfo(formFileName);
                    
                    try
                    {
                        msgs.Add(string.Format("表单配置文件【{0}】开始检查：", formConfigFileName.Name));
                        PeriodTableFilterHelper periodTableFilterHelper = new PeriodTableFilterHelper();
                        // One helper reads the form file and the period mapping file together; its
                        // HasError flag, not an exception, signals parse problems.
                        formFilters = periodTableFilterHelper.GetPeriodTableFilter(formFileName, periodIniName, taskDefine, Context, msgs);
                        periodConfigError = periodTableFilterHelper.HasError;
                        if (!periodConfigError)
                        {
                            msgs.Add("\t表单配置文件未检查出错误");
                        }
                    }
                    catch (Exception ex)
                    {
                        periodConfigError = true;
                        msgs.Add(string.Format("\t导入出现异常，异常信息为{0}", ex.Message));
                    }
                    finally
                    {
                        msgs.Add("表单配置文件导入结束");
                    }
                }
                return formFilters;
            }


            /// <summary>
            /// Saves one uploaded INI file and reports whether the import may go on. It returns
            /// true with an empty fileName when the upload is disabled, the control has no upload
            /// stream, or the uploaded name has 3 characters or fewer. It returns false with an
            /// alert when the stream yields no named section or the extension is not .ini in any
            /// letter case.
            /// </summary>
            private bool CheckIniFiles(bool enable, string modelName, string msg, string saveFileName, out string fileName)
            {
                fileName = "";
                if (enable)
                {
                    //保存file文件
                    var ctrl = (WebFileUpload)Domain[modelName];
                    var context = ctrl.UploadContext;

                    UploadFileStream.Section section = null;
                    if (context.UploadFileStream != null)
                    {
                        // Only the first section of the stream is read.
                        section = context.UploadFileStream.NextSection();
                        if (null == section || string.IsNullOrEmpty(section.FileName))
                        {
                            Provider.AlertMessage = string.Format("{0}为空或超时，请重新选择文件。", msg);
                            return false;
                        }
                    }
                    if (null != section && section.FileName.Length > 3)
                    {
                        //创建文件并写入操作
                        var fi = new FileInfo(section.FileName);
                        if (!string.IsNullOrEmpty(fi.Extension) && fi.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
                        {
                            //保存文件

                            var dir = GetImportDirectory();
                            fileName = Path.Combine(dir, saveFileName);
                            // An existing file with the same generated name is deleted before the
                            // new one is created.
                            if (File.Exists(fileName))
                            {
                                File.Delete(fileName);
                            }
                            using (FileStream fs = File.Create(fileName))
                            {
                                var s = section.DataStream;
                                // The buffer is sized from the stream length, so the section is
                                // copied with one read and one write.
                                byte[] fileData = new byte[section.DataStream.Length];
                                s.Read(fileData, 0, fileData.Length);
                                s.Flush();
                                fs.Write(fileData, 0, fileData.Length);
                                fs.Flush();
                            }
                            section.DataStream.Close();
                        }
                        else
                        {
                            Provider.AlertMessage = string.Format("{0}格式不正确，请上传ini文件。",msg);
                            return false;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// 获取文件导入路径
            /// </summary>
            private string GetImportDirectory()
            {
                string path;
                // Under a web request the virtual path goes through MapPath. Without one, the
                // leading ~/ is stripped and the rest is appended to the application base
                // directory, giving the base directory plus Data/ImportIniFile/.
                if (HttpContext.Current != null)
                {
                    path = HttpContext.Current.Request.MapPath(FileName);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                else
                {
                    string fileName = FileName;
                    fileName = fileName.Replace("~/", "");
                    path = AppDomain.CurrentDomain.BaseDirectory + fileName;
                }
                // The folder is created when missing, so the first import works even before the
                // folder exists.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// 数据提取参数导入窗口服务端提供者
        /// </summary>
        [ModelProvider(typeof(ImportIniFilesProvider))]
        public interface IImportIniFilesProvider : IWebFormProvider
        {
            /// <summary>
            /// 当绑定客户端时使用  
            /// </summary>
            [ModelScriptSetter("this.SetTasks(value);")]
            string[][] SetTasks { get; set; }

            /// <summary>
            /// Returns 0 when nothing is selected in the task list.
            /// </summary>
            [ModelScriptGetter("return $('#ImportIniFiles_Tasks').val()?$('#ImportIniFiles_Tasks').val():0;")]
            int TaskId { get; set; }

            /// <summary>
            /// EnableForm and EnableField are read from the checked attribute of their checkboxes
            /// and have no client setter.
            /// </summary>
            [ModelScriptGetter("return $('#EnableFormIniFile').attr('checked');")]
            bool EnableForm { get;}

            [ModelScriptGetter("return $('#EnableFieldIniFile').attr('checked');")]
            bool EnableField { get; }

            /// <summary>
            /// The client shows an alert only for a non-empty message; the property has no getter.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示');}")]
            string AlertMessage { set; }
            

        }
    }
}
