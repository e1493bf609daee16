/*
 * Settings dialog for a planned Excel import. It fills the task and data-area drop-downs from what
 * the current user may see, shows the FTP fields and append mode, and saves the choices as an
 * ImportExcelPara for the plan task. On first load it builds both lists and then, if stored
 * settings exist, restores the task, data area, FTP source and append mode. A change of selection
 * comes back as a TaskChange or DataAreaChange command carrying the chosen title, which is mapped
 * back to an ID or code. Confirm validates the FTP fields and stores the settings under the plan
 * task ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.DataAccess;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.PlanTask
{
     [UsingModels(typeof(ImportExcelParaSettingFormModel))]
     public partial class ImportExcelParaSetting : Module
    {
        /// <summary>
        /// Values exchanged with the page. The attribute strings are the client script tied to a
        /// property: for example, setting AlertMessage shows a jAlert only when the value is
        /// non-empty, and PlanTaskId is read through onGetPlanTaskId.
        /// </summary>
        [ModelProvider(typeof(ImportExcelParaSettingProvider))]
        public interface IImportExcelParaSettingProvider : IWebFormProvider
        {
            [ModelScriptSetter("if(value){jAlert(value,'提示');}")]
            string AlertMessage { set; }

            [ModelScriptGetter("return this.onGetPlanTaskId();")]
            string PlanTaskId { get; set; }
            [ModelScriptSetter("this.onSetTask(value);")]
            string Task { set; }
            string SelectedTaskId { get; set; }
            [ModelScriptSetter("this.onSetDataArea(value);")]
            string DataArea { set; }
            string SelectedDataAreaCode { get; set; }

            bool AppendMode { get; set; }

            /// <summary>
            /// Carried as the text "True" or "False"; Check and Confirm compare it against "True"
            /// exactly.
            /// </summary>
            [ModelScriptSetter("this.onSetViaFtp(value);")]
            [ModelScriptGetter("return this.onGetViaFtp();")]
            string ViaFtp { get; set; }
            string FtpIP { get; set; }
            string FtpPath { get; set; }
            string UserId { get; set; }
            string PassWord { get; set; }

        }

        /// <summary>
        /// Plain property holder that implements the provider interface.
        /// </summary>
        public class ImportExcelParaSettingProvider : WebFromProvider, IImportExcelParaSettingProvider
        {
            public string AlertMessage { get; set; }
            public string PlanTaskId { get; set; }
            public string Task { get; set; }
            public string SelectedTaskId { get; set; }
            public string DataArea { get; set; }
            public string SelectedDataAreaCode { get; set; }
            public bool AppendMode { get; set; }
            public string ViaFtp { get; set; }
            public string FtpIP { get; set; }
            public string FtpPath { get; set; }
            public string UserId { get; set; }
            public string PassWord { get; set; }
        }

        [Model]
        public class ImportExcelParaSettingFormModel : WebForm<IImportExcelParaSettingProvider>
        {
            /// <summary>
            /// Per instance of this form. They are built on each first load, and Command rebuilds
            /// the one it looks up for the current user.
            /// </summary>
            Dictionary<string, string> tasksList;
            /// <summary>
            /// Data-area code mapped to title, filled by GetDataAreas; GetCode reverses the mapping
            /// by title.
            /// </summary>
            Dictionary<string, string> dataAreasList;

            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    if (!string.IsNullOrEmpty(Provider.PlanTaskId))
                    {
                        // Loads the settings stored for this plan task. Without a plan task ID,
                        // the static importExcelPara keeps whatever value it already held.
                        importExcelPara = new CommonMethod().GetTaskTypeSetInfo<ImportExcelPara>(Convert.ToInt32(Provider.PlanTaskId));
                    }
                    // Empty selections make GetAllTasks and GetDataAreas default to the first task
                    // and the first data area, before any stored settings replace them.
                    Provider.SelectedTaskId = "";
                    Provider.SelectedDataAreaCode = "";

                    tasksList = new Dictionary<string, string>();
                    dataAreasList = new Dictionary<string, string>();
                    GetAllTasks();
                    GetDataAreas();

                    if (importExcelPara != null)
                    {
                        Provider.PlanTaskId = importExcelPara.PlanTaskId.ToString();
                        Provider.SelectedTaskId = importExcelPara.TaskId.ToString();
                        // The stored task ID must be among the tasks the user may see, or the
                        // dictionary lookup throws KeyNotFoundException. The same holds for the
                        // stored data-area code below.
                        SetTask(tasksList[Provider.SelectedTaskId]);

                        // An empty FTP address means no FTP source, which matches how Confirm
                        // stores the non-FTP choice, with every FtpInfo field left null.
                        if (!string.IsNullOrEmpty(importExcelPara.FtpInfo.Ip))
                        {
                            Provider.ViaFtp = "True";
                            Provider.FtpIP = importExcelPara.FtpInfo.Ip;
                            Provider.FtpPath = importExcelPara.FtpInfo.Path;
                            Provider.UserId = importExcelPara.FtpInfo.UserId;
                            Provider.PassWord = importExcelPara.FtpInfo.PassWord;
                        }
                        else
                        {
                            Provider.ViaFtp = "False";
                        }

                        Provider.SelectedDataAreaCode = importExcelPara.DataAreaCode;
                        SetDataArea(dataAreasList[Provider.SelectedDataAreaCode]);

                        Provider.AppendMode = importExcelPara.AppendMode;
                    }
                }
            }

            public override void Command()
            {
                string selectedTaskId, selectedDataAreaCode;
                switch (Provider.CommandName)
                {
                    case "TaskChange":
                        tasksList = new Dictionary<string, string>();
                        GetAllTasks();
                        // CommandArgs holds the chosen title. GetKey turns it back into the task
                        // ID, or returns empty text when no title matches.
                        selectedTaskId = GetKey(Provider.CommandArgs);
                        Provider.SelectedTaskId = selectedTaskId;
                        // GetAllTasks already rendered the list with the old selection; this call
                        // renders it again with the new one.
                        SetTask(Provider.CommandArgs);
                        break;
                    case "DataAreaChange":
                        dataAreasList = new Dictionary<string, string>();
                        GetDataAreas();
                        selectedDataAreaCode = GetCode(Provider.CommandArgs);
                        Provider.SelectedDataAreaCode = selectedDataAreaCode;
                        SetDataArea(Provider.CommandArgs);
                        break;
                    case "Confirm":
                        if (Check())
                        {
                            Confirm();
                            // The dialog is closed on the client only after the settings are
                            // saved; a failed Check leaves it open with the alert set.
                            Domain.AfterScript = "$.m('ImportExcelSettingModel').onClose(true);";
                        }
                        break;
                    default:

                        break;
                }
            }

            /// <summary>
            /// Fills tasksList with ID mapped to title for the tasks the user has authority over.
            /// Dictionary.Add throws on a repeated ID, and with no selection taskDefines[0] needs
            /// at least one task to exist.
            /// </summary>
            private void GetAllTasks()
            {
                var runTimeViewController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                var taskDefines = runTimeViewController.GetAllTaskDefines();
                foreach (TaskDefine task in taskDefines)
                {
                    tasksList.Add(task.ID.ToString(), task.Title);
                }
                if (String.IsNullOrEmpty(Provider.SelectedTaskId)) Provider.SelectedTaskId = taskDefines[0].ID.ToString();
                SetTask(tasksList[Provider.SelectedTaskId]);
            }

            private void GetDataAreas()
            {
                var runTimeDataAreaCtl = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(Context);
                // Read access is enough for a data area to be listed.
                runTimeDataAreaCtl.Authority = AuthorityOptions.Read;

                var dataAreas = runTimeDataAreaCtl.GetAllActiveDataAreas();
                foreach (var dataArea in dataAreas)
                {
                    dataAreasList.Add(dataArea.Code, dataArea.Title);
                }
                // dataAreas[0] needs at least one active data area whenever no code is selected
                // yet.
                if (String.IsNullOrEmpty(Provider.SelectedDataAreaCode)) Provider.SelectedDataAreaCode = dataAreas[0].Code;
                SetDataArea(dataAreasList[Provider.SelectedDataAreaCode]);
            }

            /// <summary>
            /// Linear search for the first ID whose title equals the text. If two tasks share a
            /// title, the one enumerated first wins.
            /// </summary>
            private String GetKey(string task)
            {
                foreach (var i in tasksList.Keys)
                {
                    if ((tasksList[i] as String) == task)
                    {
                        return i;
                    }
                }
                return "";

            }

            private String GetCode(string dataarea)
            {
                foreach (var i in dataAreasList.Keys)
                {
                    if ((dataAreasList[i] as String) == dataarea)
                    {
                        return i;
                    }
                }
                return "";

            }

            /// <summary>
            /// Builds one option tag per title in dictionary order and marks every title equal to
            /// task as selected, so equal titles are all marked. A null task, or one not in the
            /// list, gives no selected option.
            /// </summary>
            private void SetTask(string task)
            {
                var sb = new StringBuilder();
                foreach (var i in tasksList.Values)
                {
                    if ((i as String) != task)
                    {
                        sb.Append("<option>").Append(i).Append("</option>");
                    }
                    else
                    {
                        sb.Append("<option selected='selected'>").Append(i).Append("</option>");
                    }
                }
                Provider.Task = sb.ToString();
            }

            /// <summary>
            /// Works like SetTask over the data-area titles.
            /// </summary>
            private void SetDataArea(string dataarea)
            {
                var sb = new StringBuilder();
                foreach (var i in dataAreasList.Values)
                {
                    if ((i as String) != dataarea)
                    {
                        sb.Append("<option>").Append(i).Append("</option>");
                    }
                    else
                    {
                        sb.Append("<option selected='selected'>").Append(i).Append("</option>");
                    }
                }
                Provider.DataArea = sb.ToString();
            }

            /// <summary>
            /// Address, account and password are required only when ViaFtp is exactly "True";
            /// FtpPath may be empty. The first missing field sets the alert and stops the check.
            /// </summary>
            private bool Check()
            {
                if(Provider.ViaFtp == "True")
                {
                    if (string.IsNullOrEmpty(Provider.FtpIP))
                    {
                        Provider.AlertMessage = "ftp地址为空！";
                        return false;
                    }

                    if (string.IsNullOrEmpty(Provider.UserId))
                    {
                        Provider.AlertMessage = "ftp账号为空！";
                        return false;
                    }

                    if (string.IsNullOrEmpty(Provider.PassWord))
                    {
                        Provider.AlertMessage = "ftp密码为空！";
                        return false;
                    }
                }

                return true;
            }

            private void Confirm()
            {
                FtpInfo ftpInfo = new FtpInfo();
                if (Provider.ViaFtp == "True")
                {
                    ftpInfo.Ip = Provider.FtpIP;
                    ftpInfo.Path = Provider.FtpPath;
                    ftpInfo.UserId = Provider.UserId;
                    ftpInfo.PassWord = Provider.PassWord;
                }

                // int.Parse throws FormatException if PlanTaskId or SelectedTaskId is empty or not
                // a number.
                ImportExcelPara par = new ImportExcelPara()
                {
                    PlanTaskId = int.Parse(Provider.PlanTaskId),
                    TaskId = int.Parse(Provider.SelectedTaskId),
                    FtpInfo = ftpInfo,
                    DataAreaCode = Provider.SelectedDataAreaCode,
                    AppendMode = Provider.AppendMode
                };
                // Stored under the plan task ID, the same key that OnLoad reads with
                // GetTaskTypeSetInfo.
                new CommonMethod().SetTaskTypeSetInfo<ImportExcelPara>(int.Parse(Provider.PlanTaskId), par);
            }
        }

        /// <summary>
        /// Static, so a single value is shared by every form instance and request; OnLoad reads it
        /// after it may have been replaced.
        /// </summary>
        private static ImportExcelPara importExcelPara = new ImportExcelPara();
    }
}
