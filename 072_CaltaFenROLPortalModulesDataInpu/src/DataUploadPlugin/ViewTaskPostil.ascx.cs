/*
 * Shows a task or form annotation held in domain state and lets the user export it as a text file.
 * On first load the model copies UserState TaskPostil into the form; the ExportTaskPostil command
 * writes the current annotation into the upload temp folder and sends the browser to the download
 * handler. Results and errors reach the page only as script added to Domain.AfterScript.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    using System;
    using System.IO;
    using CaltaFen.Framework.Asm;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Controls.Actions;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;

    [UsingModels(typeof(ViewTaskPostilModel))]
    public class ViewTaskPostil : ModelUserControl
    {
        public ViewTaskPostil()
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public class ViewTaskPostilProvider : WebFromProvider, IViewTaskPostilProvider
        {
            /// <summary>
            /// 任务批注
            /// </summary>
            public string TaskPostil { get; set; }
        }

        [ModelAttribute]
        public class ViewTaskPostilModel : WebForm<IViewTaskPostilProvider>
        {
            public ViewTaskPostilModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                // Only the first request loads the annotation, so an edited value on postback is
                // not overwritten; a missing or null entry leaves the field empty.
                if (!this.IsPostBack)
                {
                    try
                    {
                        if (this.Domain.UserState.ContainsKey("TaskPostil") && this.Domain.UserState["TaskPostil"] != null)
                        {
                            this.Provider.TaskPostil = this.Domain.UserState["TaskPostil"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the dialog is closed by clicking its close button, then the
                        // exception text is shown, encoded so it stays inside the quoted script
                        // string.
                        this.Domain.AfterScript += "$('#close').click();";
                        this.Domain.AfterScript += "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "', '提示', null);";
                    }
                }
            }

            public override void Command()
            {
                if (this.Provider.CommandName == "ExportTaskPostil")
                {
                    try
                    {
                        // Assignment rather than +=, so earlier AfterScript is dropped and the
                        // window close runs before any alert or download redirect appended below.
                        this.Domain.AfterScript = "$.ui.window.close('TaskPostil');";
                        TaskDefine task = null;
                        FormDefine form = null;
                        int id = 0;
                        bool isTask = false;
                        // IsTask chooses between task and form lookup and defaults to false;
                        // Convert.ToBoolean throws on text other than true or false, and the catch
                        // turns that into an alert.
                        if (this.Domain.UserState.ContainsKey("IsTask") && this.Domain.UserState["IsTask"] != null) isTask = Convert.ToBoolean(this.Domain.UserState["IsTask"]);
                        if (this.Domain.UserState.ContainsKey("TaskId") && this.Domain.UserState["TaskId"] != null)
                        {
                            id = int.Parse(this.Domain.UserState["TaskId"].ToString());
                        }
                        else
                        {
                            // Without a TaskId there is nothing to look up; this return also skips
                            // the UserState cleanup at the end of Command.
                            this.Domain.AfterScript += "jAlert('导出" + (isTask ? "任务" : "表单") + "批注信息出错！', '提示', null);";
                            return;
                        }

                        if (isTask)
                        {
                            var taskCtlWith = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(this.Context);
                            task = taskCtlWith.QueryTaskDefine(id);
                        }
                        else
                        {
                            var runtimeTask = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                            form = runtimeTask.QueryFormById(id);
                        }

                        var root = SettingsEngine.Current.RootPath + System.Configuration.ConfigurationManager.AppSettings["UploadTempPath"].Replace("~", "");
                        // Invalid file-name characters are split out and rejoined with
                        // underscores, e.g. a title A/B gives A_B_批注信息.txt; a null title gives
                        // _批注信息.txt.
                        string name = string.Join("_", ((isTask ? task.Title : form.Title) ?? string.Empty).Split(Path.GetInvalidFileNameChars())) + "_批注信息.txt";
                        if (!System.IO.Directory.Exists(root))
                        {
                            System.IO.Directory.CreateDirectory(root);
                        }

                        // File.Create overwrites an earlier export with the same name.
                        using (StreamWriter fileWriter = new StreamWriter(System.IO.File.Create(root + name)))
                        {
                            fileWriter.WriteLine("批注信息：\r\n" + this.Provider.TaskPostil);
                        }

                        var taskPath = root.Replace('\\', '/') + name;
                        // The path is forward-slashed and escaped into the download handler's
                        // query string; the redirect runs after the close script.
                        var url = this.ResolveUrl(string.Format("~/Modules/Common/DownLoad/DownLoadHandle.ashx?Type=1&Path={0}", Uri.EscapeDataString(taskPath)));
                        this.Domain.AfterScript += "window.location='" + System.Web.HttpUtility.JavaScriptStringEncode(url) + "'";
                    }
                    catch (Exception ex)
                    {
                        this.Domain.AfterScript += "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "', '提示', null);";
                    }
                }

                // Both keys are cleared after every command, whatever its name or result, so they
                // must be stored again before the next opening; IsTask is left in place.
                this.Domain.UserState.Remove("TaskId");
                this.Domain.UserState.Remove("TaskPostil");
            }
        }

        [ModelProvider(typeof(ViewTaskPostilProvider))]
        public interface IViewTaskPostilProvider: IWebFormProvider
        {
            /// <summary>
            /// 用于显示任务批注
            /// </summary>
            string TaskPostil { get; set; }
        }
    }
}
