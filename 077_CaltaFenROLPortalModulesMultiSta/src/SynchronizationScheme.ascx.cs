/*
 * Drives a form for creating or editing a synchronization scheme through the model
 * SynchronizationSchemeModel and the provider interface ISynchronizationSchemeProvider. On the
 * first request, OnLoad reads "OperateType" from Domain.UserState. For an edit it loads the
 * scheme, turns its sync type, mode and increment flag into string codes for SchemeSetting, and
 * renders its target servers as option HTML. Command dispatches on CommandName: "AddServer" opens
 * a server-picker popup, and OnAddTargetServer appends servers from AddTargetServerMsg that are
 * not already listed. The add and edit commands map the codes back to enums, resolve the listed
 * server IDs to ServerCodes, persist and log, then close the window, broadcast
 * ReLoadSynchronizationSchemeMsg and clear the UserState keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using CaltaFen.JavaLib.Struts;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.Resource;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.StaticNames;
using com.miletra.authority;
using com.miletra.authority.resources;
using com.miletra.authority.filter;
using com.miletra.authority.privilege;
using CaltaFen.ROL.TaskSetting;


namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(SynchronizationSchemeModel), new Type[] { })]
    public partial class SynchronizationScheme : ModelUserControl
    {
        // Kept empty; all loading work is done in SynchronizationSchemeModel.OnLoad.
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region ISynchronizationSchemeProvider 成员

        // Plain property implementation of ISynchronizationSchemeProvider; the ModelProvider
        // attribute on the interface names this type as its implementation.
        public class SynchronizationSchemeProvider : WebFromProvider, ISynchronizationSchemeProvider
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public string SetOperateType { get; set; }
            /// <summary>
            /// Positional codes: [0] is the sync type code, [1] the sync mode code, and [2] the
            /// increment flag ("1" for incremental, anything else for not).
            /// </summary>
            public string[] SchemeSetting { get; set; }
            public string InitTargetServer { get; set; }
            public string BindSelectedServers { get; set; }
            /// <summary>
            /// Comma-separated IDs of the servers currently listed on the form; each piece is later
            /// passed to int.Parse.
            /// </summary>
            public string GetExistServers { get; set; }
            public string BindDataAreas { get; set; }
        }
        #endregion

        // Form model: OnLoad fills the form, OnAddTargetServer merges picked servers, and Command
        // saves or opens the picker. All state between requests travels through Domain.UserState
        // and the provider.
        [ModelAttribute]
        public class SynchronizationSchemeModel : WebForm<ISynchronizationSchemeProvider>, ICommand
        {
            public SynchronizationSchemeModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// Fills the form only on the first request, because postbacks carry the client's own
            /// values. The AddTargetServerMsg handler is registered on every request that reaches
            /// the end of this method.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                if (!IsPostBack)
                {
                    //重新加载模型数据
                    if (Domain.UserState["OperateType"].ToString() == "AddSynchronizationScheme")//新增同步方案 
                    {
                        // The interface setter forwards this value to the client through
                        // onSetOperateType.
                        Provider.SetOperateType = "AddSynchronizationScheme";
                    }
                    else if (Domain.UserState["OperateType"].ToString() == "EditSynchronizationScheme")//编辑同步方案 
                    {
                        Provider.SetOperateType = "EditSynchronizationScheme";
                        // Edit mode needs the scheme ID stored in UserState; without it the user
                        // gets an alert and the form stays empty.
                        if (Domain.UserState.ContainsKey("SelectedSynchronizationSchemeId"))
                        {
                            //加载同步方案实体
                            int SelectedSynchronizationSchemeId = int.Parse(Domain.UserState["SelectedSynchronizationSchemeId"].ToString());
                            // The query takes the current user's ID along with the scheme ID.
                            SynchScheme schemeEntity = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(SelectedSynchronizationSchemeId, Context.GetRolContext().UserID);
                            Provider.Code = schemeEntity.Code;
                            Provider.Title = schemeEntity.Title;
                            string sSynchMode = "";
                            // Turns the mode enum into the code the client expects, e.g.
                            // SynchUploadData becomes "2". A mode not listed here leaves the code
                            // as an empty string.
                            switch (schemeEntity.SynchMode)
                            {
                                case SynchMode.SynchCurrAreaData:
                                    sSynchMode = "1";
                                    break;
                                case SynchMode.SynchUploadData:
                                    sSynchMode = "2";
                                    break;
                            }
                            string sSynchType = "";
                            // The codes used are 1–5 and 8–10. They must match the reverse switch
                            // in Command, so SynchAppointServers_New goes out as "9" and comes
                            // back as SynchAppointServers_New.
                            switch (schemeEntity.SynchType)
                            {
                                case SynchType.SynchAllServers:
                                    sSynchType = "1";
                                    break;
                                case SynchType.SynchAppointServers:
                                    sSynchType = "2";
                                    break;
                                case SynchType.SynchAllBud:
                                    sSynchType = "3";
                                    break;
                                case SynchType.SynchAppointBud:
                                    sSynchType = "4";
                                    break;
                                case SynchType.SynchBasedOrg:
                                    sSynchType = "5";
                                    break;
                                case SynchType.SynchAllServers_New:
                                    sSynchType = "8";
                                    break;
                                case SynchType.SynchAppointServers_New:
                                    sSynchType = "9";
                                    break;
                                case SynchType.SynchBasedOrg_New:
                                    sSynchType = "10";
                                    break;
                            }
                            // true becomes "1" and false becomes "2"; Command treats only "1" as
                            // incremental, so the value survives a round trip.
                            string IsIncrement = schemeEntity.IsIncrement ? "1" : "2";
                            // The order type, mode, increment is the same one Command reads back
                            // by index.
                            Provider.SchemeSetting = new string[] { sSynchType, sSynchMode, IsIncrement };
                            StringBuilder strTargetServer = new StringBuilder();
                            List<ServerCode> listTargetServer = schemeEntity.TargetServer;
                            // Target servers are stored as ServerCodes, so each is looked up by
                            // code to get the ID and title for the option.
                            foreach (ServerCode serverCode in listTargetServer)
                            {
                                Server serverEntity = MSDManagerFactory.GetDataManageInstance().ServerManager.FindServer(serverCode);
                                // A server with an empty code is shown as "(代码为空)" in place of the
                                // code, e.g. "(代码为空) | title", while the option value stays the
                                // numeric ID.
                                string sCode = string.IsNullOrEmpty(serverEntity.Code.ToString()) ? "(代码为空)" : serverEntity.Code.ToString();
                                strTargetServer.Append(new OptionHtml(sCode + " | " + serverEntity.Title, serverEntity.ID.ToString(), false));
                            }
                            // Sent to the client through onInitTargetServer, which fills the
                            // target-server list.
                            Provider.InitTargetServer = strTargetServer.ToString();

                        }
                        else
                        {
                            // Returning here ends OnLoad early, so the Register call below is not
                            // reached on this request.
                            Domain.AfterScript = "jAlert('同步方案选择错误！', '系统提示', null);";
                            return;
                        }
                    }
                }
                // Subscribes to AddTargetServerMsg so servers picked in the popup can be merged
                // into the list.
                this.Register<AddTargetServerMsg>(OnAddTargetServer);
            }

            /// <summary>
            /// Handles only messages from the model named "TargetServer" that carry a non-empty
            /// selection. It builds options just for IDs not already listed: picked "3,5,7" with
            /// existing "5" yields options for 3 and 7 only.
            /// </summary>
            protected void OnAddTargetServer(Object sender, AddTargetServerMsg msg)//返回编辑目标服务器后绑定已有的-------------------接收消息
            {
                if (msg.ModelName == "TargetServer" && !string.IsNullOrEmpty(msg.SelectedServers))
                {
                    string[] selectServers = msg.SelectedServers.Split(new char[] { ',' });
                    int UserID = Context.GetRolContext().UserID;
                    // Reads the client's current list through onGetExistServers; IDs are compared
                    // as exact strings.
                    string[] ExistServers = Provider.GetExistServers.Split(new char[] { ',' });
                    StringBuilder strServers = new StringBuilder();
                    foreach (string serverId in selectServers)
                    {
                        if (!ExistServers.ToList().Contains(serverId))
                        {
                            // Here servers are found by numeric ID with QueryServer, whereas
                            // OnLoad looks them up by code with FindServer.
                            Server serverEntity = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(serverId));
                            string sCode = string.IsNullOrEmpty(serverEntity.Code.ToString()) ? "(代码为空)" : serverEntity.Code.ToString();
                            strServers.Append(new OptionHtml(sCode + " | " + serverEntity.Title, serverEntity.ID.ToString(), false));
                        }
                    }
                    // Only the new options are sent; onBindSelectedServers is expected to add them
                    // to the existing list.
                    Provider.BindSelectedServers = strServers.ToString();
                }

            }

            /// <summary>
            /// Dispatches on the client's CommandName. Names other than the three handled here do
            /// nothing.
            /// </summary>
            public override void Command()
            {
                if (Provider.CommandName == "AddServer")//添加服务器
                {
                    // Opens the TargetServer popup at 620×430 with only a close button; its choice
                    // comes back through AddTargetServerMsg.
                    WebWindowDefine win = new WebWindowDefine("选择目标服务器", ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/TargetServer.ascx"), true);
                    win.Width = 620;
                    win.Height = 430;
                    win.Buttons = "close";
                    SendMessage(new MSGWindowOpen(win));
                }
                else if (Provider.CommandName == "AddSynchronizationScheme")//新建方案
                {
                    try
                    {
                        // An empty code stops the command with an alert before anything is saved.
                        if (Provider.Code == "")
                        {
                            Domain.AfterScript = "jAlert('代码不可为空！', '系统提示', null);";
                            return;
                        }
                        int groupId = 0;
                        SynchScheme schemeEntity = new SynchScheme();
                        // The new scheme's ID is also kept in groupId, which later serves as the
                        // child ID when the scheme is linked to a group.
                        schemeEntity.Id = MSDManagerFactory.GetDataManageInstance().SchemeManager.GetNextId();
                        groupId = schemeEntity.Id;
                        schemeEntity.Code = Provider.Code;
                        schemeEntity.Title = Provider.Title;
                        schemeEntity.Userid = Context.GetRolContext().UserID;
                        string[] SchemeSetting = Provider.SchemeSetting;
                        // Reverse of the mapping in OnLoad; a code not listed leaves SynchType at
                        // whatever the new entity starts with.
                        switch (SchemeSetting[0])
                        {
                            case "1":
                                schemeEntity.SynchType = SynchType.SynchAllServers;
                                break;
                            case "2":
                                schemeEntity.SynchType = SynchType.SynchAppointServers;
                                break;
                            case "3":
                                schemeEntity.SynchType = SynchType.SynchAllBud;
                                break;
                            case "4":
                                schemeEntity.SynchType = SynchType.SynchAppointBud;
                                break;
                            case "5":
                                schemeEntity.SynchType = SynchType.SynchBasedOrg;
                                break;
                            case "8":
                                schemeEntity.SynchType = SynchType.SynchAllServers_New;
                                break;
                            case "9":
                                schemeEntity.SynchType = SynchType.SynchAppointServers_New;
                                break;
                            case "10":
                                schemeEntity.SynchType = SynchType.SynchBasedOrg_New;
                                break;
                        }
                        switch (SchemeSetting[1])
                        {
                            case "1":
                                schemeEntity.SynchMode = SynchMode.SynchCurrAreaData;
                                break;
                            case "2":
                                schemeEntity.SynchMode = SynchMode.SynchUploadData;
                                break;
                        }
                        // Only "1" counts as incremental.
                        schemeEntity.IsIncrement = SchemeSetting[2] == "1" ? true : false;
                        // A scheme must have at least one target server. With an empty list the
                        // user is alerted and nothing is inserted.
                        if (!string.IsNullOrEmpty(Provider.GetExistServers))
                        {
                            string[] existServers = Provider.GetExistServers.Split(new char[] { ',' });
                            List<ServerCode> listTargetId = new List<ServerCode>();
                            foreach (string serverId in existServers)
                            {
                                // Each listed ID is resolved to its server's Code, because the
                                // scheme stores ServerCodes rather than IDs.
                                Server serverEntity = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(serverId));
                                listTargetId.Add(serverEntity.Code);
                            }
                            schemeEntity.TargetServer = listTargetId;
                        }
                        else
                        {
                            Domain.AfterScript = "jAlert('目标服务器不能为空！', '系统提示', null);";
                            return;
                        }
                        //保存方案
                        MSDManagerFactory.GetDataManageInstance().SchemeManager.InsertSynchronization(schemeEntity);
                        // Logged right after the insert, tagged with the new scheme ID.
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.SynchronizationSchema, "新增同步方案", string.Concat("方案ID：", schemeEntity.Id), Context.GetRolContext().UserID, "多级部署"));

                        //设置同步方案授权
                        try
                        {
                            // The scheme is already saved at this point. If the resource category
                            // is missing the user is told to grant rights manually; if
                            // authorization throws, the error is logged and rethrown to the outer
                            // catch, which shows it.
                            ResourceCategory rsCate = ((ResourceRegistry)Integration.Default)
                                    .getResourceCategory(SynchronizationResourceCategory.Code);
                            if (rsCate != null)
                            {
                                // Grants the category's owner control string to the current user
                                // on the new scheme's resource key.
                                rsCate.ControlStringManager.forceControlString(Context.GetRolContext().UserID, schemeEntity.ResKey, ((SynchronizationResourceCategory)rsCate).OwnerControlString);
                            }
                            else
                            {
                                Domain.AfterScript = "jAlert('获取同步方案权限类别错误：新建方案后，需要进行手动授权操作', '系统提示', null);";
                            }

                        }
                        catch (Exception e)
                        {
                            // Records the message, stack trace and any inner exception's message
                            // and stack trace in one log entry.
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Error, "多级部署", "错误信息:" + e.Message + "堆栈：" + e.StackTrace.ToString() + "内部异常：" + (e.InnerException != null ? e.InnerException.Message : "") + "内部错误堆栈：" + (e.InnerException != null ? e.InnerException.StackTrace : ""), Context.GetRolContext().UserID, "多级部署"));
                            throw e;
                        }

                        //新建方案后，连接到分组
                        if (Domain.UserState.ContainsKey("SelectedSynchronizationGroupId") && Domain.UserState["SelectedSynchronizationGroupId"].ToString() != "AllSchemes")
                        {
                            // Links the new scheme under the selected group unless the
                            // "AllSchemes" view was selected; ParentId is the group and groupId is
                            // the new scheme.
                            int ParentId = int.Parse(Domain.UserState["SelectedSynchronizationGroupId"].ToString());
                            MSDManagerFactory.GetDataManageInstance().LinkManager.InsertLink(ParentId, groupId, Context.GetRolContext().UserID);
                        }

                        // The success alert runs first, then the "AddSynchronizationScheme" window
                        // is closed.
                        Domain.AfterScript = "jAlert('新建同步方案成功！', '系统提示', null);";
                        Domain.AfterScript += "$.ui.window.close('AddSynchronizationScheme');";
                        //通知重新绑定同步方案根
                        SendMessage(new ReLoadSynchronizationSchemeMsg());
                        // Clearing the group and operation keys lets the next opening of the form
                        // start from a clean state.
                        if (Domain.UserState.ContainsKey("SelectedSynchronizationGroupId"))
                        {
                            Domain.UserState.Remove("SelectedSynchronizationGroupId");
                        }
                        Domain.UserState.Remove("OperateType");
                    }
                    catch (Exception ex)
                    {
                        // Matched by type name, so any exception class named
                        // MultiStageAuthException gets the permission message.
                        if (ex.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            // JavaScriptStringEncode escapes quotes and control characters so the
                            // message fits inside the single-quoted jAlert argument.
                            Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        }
                    }

                }
                else if (Provider.CommandName == "EditSynchronizationScheme")//编辑方案
                {
                    try
                    {
                        if (Provider.Code == "")
                        {
                            Domain.AfterScript = "jAlert('代码不可为空！', '系统提示', null);";
                            return;
                        }
                        // Uses the scheme ID that OnLoad relied on; the entity is reloaded, so
                        // fields not set below keep their stored values.
                        int SchemeId = int.Parse(Domain.UserState["SelectedSynchronizationSchemeId"].ToString());
                        SynchScheme schemeEntity = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(SchemeId, Context.GetRolContext().UserID);
                        schemeEntity.Code = Provider.Code;
                        schemeEntity.Title = Provider.Title;
                        string[] SchemeSetting = Provider.SchemeSetting;
                        // Same code-to-enum mapping as in the add branch; the two must stay in
                        // step with OnLoad.
                        switch (SchemeSetting[0])
                        {
                            case "1":
                                schemeEntity.SynchType = SynchType.SynchAllServers;
                                break;
                            case "2":
                                schemeEntity.SynchType = SynchType.SynchAppointServers;
                                break;
                            case "3":
                                schemeEntity.SynchType = SynchType.SynchAllBud;
                                break;
                            case "4":
                                schemeEntity.SynchType = SynchType.SynchAppointBud;
                                break;
                            case "5":
                                schemeEntity.SynchType = SynchType.SynchBasedOrg;
                                break;
                            case "8":
                                schemeEntity.SynchType = SynchType.SynchAllServers_New;
                                break;
                            case "9":
                                schemeEntity.SynchType = SynchType.SynchAppointServers_New;
                                break;
                            case "10":
                                schemeEntity.SynchType = SynchType.SynchBasedOrg_New;
                                break;
                        }
                        switch (SchemeSetting[1])
                        {
                            case "1":
                                schemeEntity.SynchMode = SynchMode.SynchCurrAreaData;
                                break;
                            case "2":
                                schemeEntity.SynchMode = SynchMode.SynchUploadData;
                                break;
                        }
                        schemeEntity.IsIncrement = SchemeSetting[2] == "1" ? true : false;
                        // As with adding, an empty server list blocks the update with an alert.
                        if (!string.IsNullOrEmpty(Provider.GetExistServers))
                        {
                            string[] existServers = Provider.GetExistServers.Split(new char[] { ',' });
                            List<ServerCode> listTargetId = new List<ServerCode>();
                            foreach (string serverId in existServers)
                            {
                                Server serverEntity = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(int.Parse(serverId));
                                listTargetId.Add(serverEntity.Code);
                            }
                            schemeEntity.TargetServer = listTargetId;
                        }
                        else
                        {
                            Domain.AfterScript = "jAlert('目标服务器不能为空！', '系统提示', null);";
                            return;
                        }
                        //修改方案
                        MSDManagerFactory.GetDataManageInstance().SchemeManager.UpdateSynchronization(schemeEntity, Context.GetRolContext().UserID);
                        // Logged after the update, tagged with the scheme ID.
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.SynchronizationSchema, "修改同步方案", string.Concat("方案ID：", schemeEntity.Id), Context.GetRolContext().UserID, "多级部署"));
                        Domain.AfterScript = "jAlert('编辑同步方案成功！', '系统提示', null);";
                        // Closes the window named "EditSynchronizationScheme" after the success
                        // alert.
                        Domain.AfterScript += "$.ui.window.close('EditSynchronizationScheme');";
                        SendMessage(new ReLoadSynchronizationSchemeMsg());
                        // Unlike adding, editing does not touch group links, so only the scheme ID
                        // and operation keys are cleared.
                        Domain.UserState.Remove("SelectedSynchronizationSchemeId");
                        Domain.UserState.Remove("OperateType");
                    }
                    catch (Exception ex)
                    {
                        // Same error handling as the add branch: a permission message by type
                        // name, otherwise the escaped exception text.
                        if (ex.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        }
                    }
                }
            }
        }

        // Each property is bound to client script by attributes. A setter script runs only when
        // the value is truthy, and a getter script supplies the value the server reads.
        [ModelProvider(typeof(SynchronizationSchemeProvider))]
        public interface ISynchronizationSchemeProvider : IWebFormProvider
        {
            string Code { get; set; }

            string Title { get; set; }

            /// <summary>
            /// Write-only: the server pushes the mode to the client and never reads it back.
            /// </summary>
            [ModelScriptSetter("if(value) this.onSetOperateType(value);")]
            string SetOperateType { set; }

            /// <summary>
            /// Read from the client through onGetSchemeSetting and written through
            /// onSetSchemeSetting, using the three-code array layout.
            /// </summary>
            [ModelScriptGetter("return this.onGetSchemeSetting();")]
            [ModelScriptSetter("if(value) this.onSetSchemeSetting(value);")]
            string[] SchemeSetting { get; set; }

            [ModelScriptSetter("if(value) this.onInitTargetServer(value);")]
            string InitTargetServer { set; }

            [ModelScriptSetter("if(value) this.onBindSelectedServers(value);")]
            string BindSelectedServers { set; }

            /// <summary>
            /// Read-only: the server only asks the client for the comma-separated IDs currently
            /// listed.
            /// </summary>
            [ModelScriptGetter("return this.onGetExistServers();")]
            string GetExistServers { get; }

            [ModelScriptSetter("if(value) this.onBindDataAreas(value);")]
            string BindDataAreas { set; }
        }
    }
}
