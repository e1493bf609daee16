/*
 * Shows the options dialog offered while uploading a unit: upload alone, or upload together with
 * returning other tasks the unit has already uploaded. On the first request, Page_Load copies the
 * query-string values into the control's options, and the script getters of IUploadOptionsProvider
 * hand them to the model. UploadOptionsModel.OnLoad asks the upload plugin for those other tasks
 * and sends the client a row of checkboxes. Later commands from the page tick or untick tasks and
 * store return comments in the same TaskOptions list. OK and Confirmed turn the ticked tasks into
 * a map of task id to comment, send an upload, upload-with-reject or reject message, and set
 * CloseWindow so the script closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using CaltaFen.Nep;
using CaltaFen.ROL.DataInput.States.Handlers;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MsgSendingManager;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
// using CaltaFen.ROL.UI.Common.Controls; -- the namespace is not in the tree, and declaring it would hide UI.Controls from the UI.Common files that name it Controls.X; DomainMsgKey stands in DataUploadPlugin
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI2.DataFilter;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel
{
	/// <summary>
	/// Links the control to UploadOptionsModel, which does the server-side work.
	/// </summary>
	[UsingModelsAttribute(typeof(UploadOptionsModel))]
	public class LTUploadOption : ModelUserControl
	{
        protected WebFormControl UploadOptions;
		protected void Page_Load(object sender, EventArgs e)
		{
			// Options are filled only on the first request.
			if (IsPostBack)
			{
				return;
			}
			BaseJsUrl = ResolveUrl("~/Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/");
			string doctypeCode = string.Empty;
			// Without a Domains value, the dialog uses DataUploadDomain.
			doctypeCode = Request.QueryString["Domains"] ?? "DataUploadDomain";
			UploadOptions.Domains = doctypeCode;
			// A missing TaskId becomes "0", and OnLoad then lists no tasks.
			UploadOptions.Options.Add("TaskId", Request.QueryString["TaskId"] ?? "0");
			UploadOptions.Options.Add("Period", Request.QueryString["Period"] ?? "");
			UploadOptions.Options.Add("AreaCode", Request.QueryString["AreaCode"] ?? "");
			UploadOptions.Options.Add("EntityKey", Request.QueryString["EntityKey"] ?? "");
			UploadOptions.Options.Add("HasError", Request.QueryString["HasError"] ?? "0");
		}

        protected string BaseJsUrl = "";
		public string Upload = StaticName.Upload;
		public string Reject = StaticName.Return;
		/// <summary>
		/// Server-side store for the values that IUploadOptionsProvider exposes. Members that have
		/// script setters are pushed to the page when they are assigned.
		/// </summary>
		public class UploadOptionsProvider : WebFromProvider, IUploadOptionsProvider
		{
			public int TaskId { get; set; }
			public string Period { get; set; }
			public string AreaCode { get; set; }
			public string EntityKey { get; set; }
			public bool HasError { get; set; }

			public IList<TaskOptions> UploadAndRejectOption { get; set; }
			public string[] TaskOptions { get; set; }

			public int UploadOption { get; set; }

			public string CloseWindow { get; set; }

			public string TxtComment { get; set; }

			public int CurrentTaskId { get; set; }

			public string AlertMsg { get; set; }

            public string OnConfirm { get; set; }

            public string AlertMsgWithClose { get; set; }
		}

		[Model]
		public class UploadOptionsModel : WebForm<IUploadOptionsProvider>
		{
			public UploadOptionsModel(string name, ScopeCode scope) : base(name, scope)
			{
			}
			public override void OnLoad(HttpContext context)
			{
				if (IsPostBack)
				{
					return;
				}
				// TaskId 0 means no task was given, so nothing is listed.
				if (this.Provider.TaskId == 0)
				{
					return;
				}
				// 2 is the default choice. In Command it selects the branch that looks at ticked
				// tasks instead of sending a plain upload.
				this.Provider.UploadOption = 2;
				var strUploadAndReject = "";
				var strOnlyReject = "";
				var taskOptions = GetUploadTaskOptions(ref strUploadAndReject, ref strOnlyReject);
				// GetUploadTaskOptions returns null when no other task is uploaded, and then no
				// options are sent.
				if (taskOptions != null && taskOptions.Count > 0)
				{
					this.Provider.UploadAndRejectOption = taskOptions.Values.ToList();
					var activeIndex = 1;
					if (string.IsNullOrEmpty(strUploadAndReject))
					{
						activeIndex = 0;
						strUploadAndReject = "无已" + StaticName.Upload + "任务";
					}
					// The script's SetOptions receives a flag and the checkbox HTML together in
					// one string array.
					this.Provider.TaskOptions = new string[] { activeIndex.ToString(), strUploadAndReject };
					
				} 
						
			}

			/// <summary>
			/// For each uploaded task, this records whether the parent or grandparent unit has
			/// uploaded it and whether its period can be written, then appends one checkbox to
			/// uploadAndReject. Odd positions are followed by two spaces and even positions by a
			/// line break, so three tasks give: first, spaces, second, break, third, spaces.
			/// onlyReject is not changed.
			/// </summary>
			private IDictionary<int, TaskOptions> GetUploadTaskOptions(ref string uploadAndReject, ref string onlyReject)
			{
                IUploadPlugin uploadPlugin = UploadPluginManager.NewInstance(Context);
				var otherUploadedTask =
					uploadPlugin.GetAllUploadedTasks(Provider.TaskId, Provider.Period, Provider.AreaCode, Provider.EntityKey);
				if (otherUploadedTask.Count == 0)
				{
					return null;
				}

				var taskOptions = new Dictionary<int, TaskOptions>();
				var index = 0;
				var formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                foreach (var uploadedTask in otherUploadedTask)
                {
                    index++;
                    // Null forms make the parent check use whole-task upload states.
                    var isParentAllUploaded = uploadPlugin.CheckParentUploaded(uploadedTask.ID, Provider.Period, Provider.AreaCode, Provider.EntityKey, null);
                    var currentPeriodCanWrite = formController.IsCurrentPeriodCanWrite(uploadedTask.ID, Provider.Period);
                    var option = new LTUploadOption.TaskOptions { TaskId = uploadedTask.ID, Title = uploadedTask.Title, Comment = "", IsParentUploaded = isParentAllUploaded, CanWrite = currentPeriodCanWrite };
                    uploadAndReject += BuildOption(option, "u2r");
                    if (index % 2 == 0)
                    {
                        uploadAndReject += "<br />";
                    }
                    else
                    {
                        uploadAndReject += "&nbsp;&nbsp;";
                    }
                    taskOptions.Add(uploadedTask.ID, option);
                }
				return taskOptions;
			}

			/// <summary>
			/// The element id joins flag and task id, for example "u2r15" for task 15, and the
			/// label's for attribute points to it. Checkbox and label carry the same attributes for
			/// the script. A task whose parent has uploaded it is disabled and gets canreject "0".
			/// </summary>
			private string BuildOption(TaskOptions option, string flag)
			{
				var ret = new System.Text.StringBuilder();
				var id = flag + option.TaskId;
				var attrs = " taskid='" + option.TaskId + "' comment='" + (option.Comment ?? string.Empty) + "' canreject='"
						  + (option.IsParentUploaded ? "0" : "1") + "' uploadoptionflag='" + flag + "' taskcanwrite='" + (option.CanWrite ? "1" : "0") + "'";
				ret.Append(" <input type='checkbox' id='" + id + "' " + attrs
						   + (option.IsParentUploaded ? " disabled='disabled' " : "")
						   + "   onclick=\"$.m('UploadOptions').optoinclick(this);\" />");
				ret.Append("<label for='" + id + "' " + attrs + " onclick=\"$.m('UploadOptions').optoinclick(this);\">" +
						   option.Title + "</label>");
				return ret.ToString();

			}
			public override void Command()
			{
				// The page script sets CommandName and CommandArgs for each action.
				switch (Provider.CommandName)
				{
					case "Confirmed":
						{
							ExcuteRejectOption();
							return;
						}
					case "OK":
						{
							var retOK = true;
							// UploadOption 0 sends nothing and 1 sends a plain upload. 2 and above
							// go through the ticked tasks.
							if (Provider.UploadOption < 2)
							{
								if (Provider.UploadOption > 0)
								{
									SendMessage(new MSGComment(Provider.TxtComment
										, DomainMsgKey.DataUpLoadPlugin_Upload, Convert.ToBoolean(Provider.HasError)));
								}
							}
							else
							{
								var isParentUploaded = false;
								// isParentUploaded becomes true only when every listed task is
								// already uploaded at the parent.
								var results = GetTaskCommentResult(ref isParentUploaded);
								if (results == null || results.Count == 0)
								{
									//上报并退回
									//判断是否勾选父任务 
									if (isParentUploaded)
									{
										// With nothing ticked, ExcuteRejectOption finds no ticked
										// task. For option 2 it then sends a plain upload.
										ExcuteRejectOption();
									}
									else
									{
										// Leaving retOK false keeps the dialog open for the alert.
										retOK = false;
										Provider.AlertMsg = "请选择要" + StaticName.Return + "的任务！";
									}
								}
								else
								{
									ExcuteRejectOption();
								}
							}
							if (!retOK)
							{
								return;
							}
							// Reached after every successful path, so the dialog closes after a
							// plain upload as well as after a return.
							Provider.CloseWindow = "close";

							return;
						}
					case "RejectComment":
						{
							// Replaces the stored comment of CurrentTaskId with the text in
							// CommandArgs.
							SetTaskOption(Provider.CurrentTaskId, Provider.CommandArgs);
							return;
						}
					case "Checked":
						{
							// The argument is a task id. Int32.Parse throws on a non-numeric
							// value.
							var checkTaskId = Int32.Parse(Provider.CommandArgs);
							foreach (var task in Provider.UploadAndRejectOption)
							{
								if (task.TaskId == checkTaskId)
								{
									task.IsChecked = true;
								}
							}
							return;
						}
					case "NonChecked":
						{
							var taskId = Int32.Parse(Provider.CommandArgs);
							foreach (var task in Provider.UploadAndRejectOption)
							{
								if (task.TaskId == taskId)
								{
									task.IsChecked = false;
								}
							}
							return;
						}
				}
			}

			/// <summary>
			/// Sends the message for the current choice, with the ticked tasks wrapped under key 1.
			/// For options up to 2, option 1 or nothing ticked sends a plain upload, and otherwise
			/// an upload with reject is sent. Above 2, only a reject is sent. With nothing ticked,
			/// an alert is shown instead and CloseWindow is not set.
			/// </summary>
			private void ExcuteRejectOption()
			{
				var noValue = false;
                var results = this.GetTaskCommentResult(ref noValue);
               
                var resultDicts = new Dictionary<int, IDictionary<int, string>>();
                resultDicts.Add(1, results);
				if (Provider.UploadOption <= 2)
				{
					if (Provider.UploadOption == 1 || results == null || results.Count == 0)
					{
						SendMessage(new MSGComment(Provider.TxtComment
							, DomainMsgKey.DataUpLoadPlugin_Upload, Convert.ToBoolean(Provider.HasError)));
					}
					else
					{
                        SendMessage(new MsgUploadWithReject(Provider.TxtComment
                            , DomainMsgKey.DataUpLoadPlugin_Upload, resultDicts, Convert.ToBoolean(Provider.HasError)));
					}
                    Provider.CloseWindow = "close";
                }
				else
				{
					if (results == null || results.Count == 0)
					{
						Provider.AlertMsgWithClose = "执行完成!";
						return;
					}
					SendMessage(new MSGComment(DomainMsgKey.DataUpLoadPlugin_Reject
						, resultDicts, false));
					Provider.CloseWindow = "close";
				}
			}

			private void PopRejectComment(string comment)
			{
				var url = string.Format("~/Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/UploadComment.ascx?Domains={0}&Comment={1}", "['DataInput']", comment);
				var window = new WebWindowDefine("填写" + StaticName.Return + "说明", ResolveControlUrl(url), true);
				window.Width = 300;
				window.Height = 200;
				SendMessage(new MSGWindowOpen(window));
			}

			private string GetTaskOption(int taskId, bool isChecked)
			{
				foreach (var task in Provider.UploadAndRejectOption)
				{
					if (task.TaskId == taskId)
					{
						task.IsChecked = isChecked;
						return task.Comment;
					}
				}
				return string.Empty;
			}

			private void SetTaskOption(int taskId, string comment)
			{
				foreach (var task in Provider.UploadAndRejectOption)
				{
					if (task.TaskId == taskId)
					{
						task.Comment = comment;
						break;
					}
				}
			}

			/// <summary>
			/// Maps each ticked task id to its comment and reports whether every option has its
			/// parent uploaded. Worked example: three options, two with a parent upload and one
			/// ticked, give a one-entry map and false. No options give null and leave the flag as
			/// passed in.
			/// </summary>
			private IDictionary<int, string> GetTaskCommentResult(ref bool isParentAllUploaded)
			{
				var options = Provider.UploadAndRejectOption;
				if (options == null || options.Count == 0)
				{
					return null;
				}
				var ret = new Dictionary<int, string>();
				var upLoadCount = 0;
				foreach (var option in options)
				{
					if (option.IsChecked) ret.Add(option.TaskId, option.Comment);
					if (option.IsParentUploaded) upLoadCount++;
				}
				isParentAllUploaded = options.Count == upLoadCount;
				return ret;
			}
		}

        /// <summary>
        /// One row of the dialog. IsChecked follows the Checked and NonChecked commands, and
        /// Comment follows the RejectComment command.
        /// </summary>
        [Serializable]
        public class TaskOptions
        {
            public int TaskId { get; set; }
            public bool IsChecked { get; set; }
            public string Title { get; set; }
            public string Comment { get; set; }
            public bool IsParentUploaded { get; set; }
            public bool CanWrite { get; set; }

        }

		[ModelProvider(typeof(UploadOptionsProvider))]
		public interface IUploadOptionsProvider : IWebFormProvider
		{
            /// <summary>
            /// Each getter reads the option that Page_Load stored under the same name.
            /// </summary>
            [ModelScriptGetter("return this.options['TaskId'];")]
			int TaskId { get; }

			[ModelScriptGetter("return this.options['Period'];")]
			string	Period { get; }
			[ModelScriptGetter("return this.options['AreaCode'];")]
			string AreaCode { get; }
			[ModelScriptGetter("return this.options['EntityKey'];")]
			string EntityKey { get; }
			[ModelScriptGetter("return this.options['HasError'];")]
			bool HasError { get; }

            IList<TaskOptions> UploadAndRejectOption { get; set; }

			/// <summary>
			/// In the script setters, an empty or null value does nothing, so clearing these on the
			/// server does not reach the page.
			/// </summary>
			[ModelScriptSetter("if(value){this.SetOptions(value);}")]
			string[] TaskOptions { set; }

			int UploadOption { get; set; }

			[ModelScriptSetter("if(value){this.onClose(value);}")]
			string CloseWindow { set; }

			string TxtComment { get; set; }

			int CurrentTaskId { get; set; }

			[ModelScriptSetter("if(value){this.onAlert(value);}")]
			string AlertMsg { set; }

            [ModelScriptSetter("if(value){this.onAlertConfirm(value);}")]
			string OnConfirm { set; }

			[ModelScriptSetter("if(value){this.onAlertWithClose(value);}")]
			string AlertMsgWithClose { set; }
		}
	}
}
