/*
 * Shows the log of one synchronization run in a popup. The record id comes from
 * Domain.UserState["SynRecordID"]. On the first load every entry for it is read and written as
 * text into DetailedInfo. The ViewAll and ViewError commands re-read either all entries or the
 * error-level ones. Each entry becomes a "date：info" line followed by a blank line. Without a
 * record id nothing is loaded, and failures append an alert to AfterScript instead of propagating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using Actions = CaltaFen.ROL.UI.Controls.Actions;
namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    [UsingModels(typeof(MSDLogInfosModel))]
    public class MSDLogInfos : ModelUserControl
    {
        protected string BaseJsUrl = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set only on the first request; on postbacks BaseJsUrl keeps its empty default.
                this.BaseJsUrl = base.ResolveUrl(@"~/Modules/MultiStageDeploy/Script/");
            }
        }

        [ModelProvider(typeof(MSDLogInfosProvider))]
        public interface IMSDLogInfosProvider : IWebFormProvider
        {
            string DetailedInfo { get; set; }
        }

        public class MSDLogInfosProvider : WebFromProvider, IMSDLogInfosProvider
        {
            public string DetailedInfo { get; set; }

        }

        [Model]
        public class MSDLogInfosModel : WebForm<IMSDLogInfosProvider>,Actions.ICommand
        {
            public MSDLogInfosModel(string name, Model.ScopeCode scope) : base(name, scope) { }
            /// <summary>
            /// 从 启动同步 的窗口 传过来的 同步记录ID ，所以得到的是本次同步的日志信息
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                if (!this.IsPostBack)
                {
                    // The as-cast gives null when the key is missing or holds a non-string, and
                    // either case leaves the log empty.
                    string recordId = this.Domain.UserState["SynRecordID"] as string;
                    if (recordId == null) return;
                    try
                    {
                        IList logs=new ArrayList();
                        // GetLog fills the passed list in place. Its items are read back as
                        // SynchLog.
                        MSDManagerFactory.GetDataManageInstance().LogManager.GetLog(recordId,logs);
                        StringBuilder resultLogInfos=new StringBuilder();
                        foreach (object o in logs)
                        {
                            SynchLog log = o as SynchLog;
                            // AppendLine followed by an empty AppendLine leaves a blank line
                            // between entries.
                            resultLogInfos.AppendLine(string.Format("{0}：{1}",
                                log.Date.ToString(""),
                                       log.Info)).AppendLine();
                        }
                        this.Provider.DetailedInfo = resultLogInfos.ToString();
                    }
                    catch (Exception ex)
                    {
                        // += keeps any script already queued and adds this alert after it.
                        this.Domain.AfterScript += "jAlert(\"" + System.Web.HttpUtility.HtmlEncode(ex.Message) + "\", '系统提示', null);";
                    }
                }
            }

            /// <summary>
            /// 当 客户端发 查看全部 消息过来时，就重新读取 所有 日志信息
            /// 当 客户端发 查看错误 消息过来时，就读取 错误 级别的日志信息
            /// </summary>
            public override void Command()
            {
                // The record id is read once before the command switch. Each branch returns
                // without touching DetailedInfo when it is null.
                string recordId = this.Domain.UserState["SynRecordID"] as string;
                if (this.Provider.CommandName == "ViewAll")
                {
                    if (recordId == null) 
                        return;
                    try
                    {
                        IList logs = new ArrayList();
                        MSDManagerFactory.GetDataManageInstance().LogManager.GetLog(recordId, logs);
                        StringBuilder resultLogInfos = new StringBuilder();
                        foreach (object o in logs)
                        {
                            SynchLog log = o as SynchLog;
                            resultLogInfos.AppendLine(string.Format("{0}：{1}",
                                log.Date.ToString(""),
                                       log.Info)).AppendLine();
                        }
                        this.Provider.DetailedInfo = resultLogInfos.ToString();
                    }
                    catch (Exception ex)
                    {
                        this.Domain.AfterScript += "jAlert(\"" + System.Web.HttpUtility.HtmlEncode(ex.Message) + "\", '系统提示', null);";
                    }
                }
                else if (this.Provider.CommandName == "ViewError")
                {
                    if (recordId == null) return;
                    try
                    {
                        IList logs = new ArrayList();
                        // Same as ViewAll except for the true argument to GetLog, and DetailedInfo
                        // is replaced rather than appended to.
                        MSDManagerFactory.GetDataManageInstance().LogManager.GetLog(recordId, true, logs);
                        StringBuilder resultLogInfos = new StringBuilder();
                        foreach (object o in logs)
                        {
                            SynchLog log = o as SynchLog;
                            resultLogInfos.AppendLine(string.Format("{0}：{1}",
                                log.Date.ToString(""),
                                       log.Info)).AppendLine();
                        }
                        this.Provider.DetailedInfo = resultLogInfos.ToString();
                    }
                    catch (Exception ex)
                    {
                        this.Domain.AfterScript += "jAlert(\"" + System.Web.HttpUtility.HtmlEncode(ex.Message) + "\", '系统提示', null);";
                    }
                }
            }
        }
    }
}
