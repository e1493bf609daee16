/*
 * Drives a three-step export of a task's data format file. On first load it opens a
 * task-and-period selection window. On MSGTaskSelect it stores the task and period in the domain's
 * UserState and opens a form chooser. On MsgFormChooseResult it reads them back, writes an XML
 * format file for the chosen forms under the application's Data/Import folder, and sends the
 * browser to a download URL. The handlers share data only through the UserState keys TaskId and
 * Period, so the task selection must arrive before the form result.
 */
using System;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.DownLoad;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{

	#region Entry Module			
    
    [UsingModels(typeof(EntryModel))]
    public partial class EntryPageFormatExport : Module
    {
        #region Page Method 或 Event Handle
        protected void Page_Load(object sender, EventArgs e)
		{

		}
        #endregion
        #region Properties
        //请使用 ResolveUrl 方法而非直接指定
        public String BaseJsUrl
        {
            get;
            set;
        }
        #endregion
    
        #region Provider Define
        
        public class EntryProvider : IEntryProvider
        {
        }
        #endregion
        
        #region Model Define
        
        [Model]
        public partial class EntryModel : Model<IEntryProvider>
        {
            
            public EntryModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// The handlers are registered at init so that messages sent back by the windows opened
            /// later are routed to this model.
            /// </summary>
            public override void OnInit(HttpContext context)
            {
                base.OnInit(context);
                this.Register<MSGTaskSelect>(OnTaskSelected);
                this.Register<MsgFormChooseResult>(OnGetFormChooseResult);
            }
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    // The query string carries IsOnLoad once, set to "true".
                    string url = string.Format("~/Modules/Entity/EntityTree/TaskSelect/TaskSelect.ascx?Domains={0}&IsOnLoad={1}&HidePerioed=false&HideDataArea=true", "['FormatExport']", "true");
                    WebWindowDefine win = new WebWindowDefine("导出数据格式文件", ResolveControlUrl(url), true);
                    win.Width = 420;
                    win.Height = 200;
                    win.Name = "DataImportWin";
                    SendMessage(new MSGWindowOpen(win));

                }
            }

            private void OnTaskSelected(object sender, MSGTaskSelect msg)
            {
                // TaskId and Period are kept in UserState because OnGetFormChooseResult runs on a
                // later message and reads them only from there.
                int taskId = msg.TaskId;

                (this.Domain.UserState as Dictionary<string, object>)["TaskId"] = taskId;
                (this.Domain.UserState as Dictionary<string, object>)["Period"] = msg.PeriodKeyData;
                string url = FormChooseUtil.GetFormChooseCtrlUrl(true, "FormatExport", taskId, FormChooseGetResultMode.MultiWindows, Domain.Id);
                WebWindowDefine windowDefine = new WebWindowDefine("表单选择", ResolveControlUrl(url), true);
                windowDefine.Width = 720;
                windowDefine.Height = 490;
                windowDefine.Buttons = "close";
                SendMessage(new MSGWindowOpen(windowDefine));
            }

            private void OnGetFormChooseResult(object sender, MsgFormChooseResult msg)
            {
                // A null TaskId leaves taskID at 0, and a null Period leaves period empty. If no
                // task define is found, taskSign stays empty when the file name is built.
                int taskID = 0;
                if ((this.Domain.UserState as Dictionary<string, object>)["TaskId"] != null)
                {
                    taskID = Int32.Parse((this.Domain.UserState as Dictionary<string, object>)["TaskId"].ToString());
                }
                string period = string.Empty;
                if ((this.Domain.UserState as Dictionary<string, object>)["Period"] != null)
                {
                    period = (this.Domain.UserState as Dictionary<string, object>)["Period"].ToString();
                }

                string taskSign = string.Empty;
                IRunTimeViewController caption = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                TaskDefine defines = caption.QueryTaskDefine(taskID);
                if (defines != null)
                {
                    taskSign = defines.TaskSign;
                }


                string fileName = Utility.GetFormatFileName(taskSign, "", ".xml");
                string filePath = Path.Combine(System.Web.HttpRuntime.AppDomainAppPath + "Data/Import", fileName);
                // The file is built from the task, the period and the chosen form ids. It must
                // exist on disk before DownloadInfo points the browser at its path.
                ImportParaFile paraFile = new ImportParaFile(taskID, period, String.Empty, filePath, msg.FormIdInts.ToList(), null);
                FormatFile.CreateFormatFile(paraFile);
                DownloadInfo(filePath, fileName);

            }

            /// <summary>
            /// Does not write the file into this response. Instead it appends a script to the
            /// domain's AfterScript that sets window.location to the resolved download URL. With no
            /// domain, nothing is appended and no download starts.
            /// </summary>
            private void DownloadInfo(string filePath, string fileName)
            {
                DownloadUrlInfo info = new DownloadUrlInfo(filePath, fileName, DeleteType.None);
                string downloadUrl = DownLoadConst.GetDownLoadUrl(info, HttpContext.Current);
                var domain = (this.Domain);
                if (domain != null)
                {
                    domain.AfterScript += string.Format("window.location.href='{0}'", ResolveUrl(downloadUrl));
                }
            }
        }
        #endregion

    }
	#endregion

}
