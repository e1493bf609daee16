/*
 * Drives a page that links synchronization groups to one scheme, whose id is read from
 * Domain.UserState under SelectedSynchronizationSchemeId. On first load the model shows the scheme
 * and its linked groups as option HTML. The AddGroup command opens a picker window, and its
 * AddGroupToSchemeMsg adds options for groups not yet listed. SetFinish then writes the client's
 * final list back as link deletions and inserts. Values reach the browser through the provider
 * interface, whose setters run client script and whose GetGroups getter reads the client's current
 * selection.
 */
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

using CaltaFen.Nep;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    /// <summary>
    /// Binds the nested GroupLinkSchemeModel to this control.
    /// </summary>
    [UsingModels(typeof(GroupLinkSchemeModel))]
    public class GroupLinkScheme : ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 分组与方案绑定展示界面数据提供者
        /// </summary>
        public class GroupLinkSchemeProvider : WebFromProvider, IGroupLinkSchemeProvider
        {
            /// <summary>
            /// 方案（编号 | 标题）
            /// </summary>
            public string Scheme { get; set; }
            /// <summary>
            /// 装载已绑定分组（Option）
            /// </summary>
            public string BindGroups { set; get; }
            /// <summary>
            /// 装载已选择分组（Option）
            /// </summary>
            public string BindSelectedGroups { set; get; }
            /// <summary>
            /// 获取的所有分组
            /// </summary>
            public string GetGroups { get; set; }
        }

        /// <summary>
        /// 分组与方案绑定展示界面数据处理中心
        /// </summary>
        [Model]
        public class GroupLinkSchemeModel : WebForm<IGroupLinkSchemeProvider>
        {
            public GroupLinkSchemeModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {
            }

            #region 基类方法

            public override void OnLoad(HttpContext context)
            {
                #region 初始化界面数据，编号触发
                // Initial data is built only on the first request; postbacks rely on what the
                // client already holds.
                if (!this.IsPostBack)
                {
                    // Requires the scheme id in UserState as an integer string. SetFinish removes
                    // it after a successful save.
                    int schemeId = int.Parse(this.Domain.UserState["SelectedSynchronizationSchemeId"].ToString());
                    List<SynchSchemeGroup> selectGroup = new List<SynchSchemeGroup>();
                    int userKey = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;
                    var scheme = CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(schemeId, userKey);
                    // Shown as "Code | Title"; every group option below uses the same pattern.
                    Provider.Scheme = scheme.Code + " | " + scheme.Title;

                    CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LinkManager.GetSchemeLinkedGroups(schemeId, selectGroup, userKey);
                    StringBuilder sbGroups = new StringBuilder();
                    foreach (var sg in selectGroup)
                    {
                        // SetFinish and OnAddGroupToScheme compare the GetGroups entries with
                        // group ids, so each option carries the group Id as its value.
                        sbGroups.Append((string)new OptionHtml(sg.Code + " | " + sg.Title, sg.Id.ToString(), false));
                    }

                    Provider.BindGroups = sbGroups.ToString();
                }
                #endregion

                #region 注册消息
                {
                    // Registration runs on every load, postbacks included, so the handler is in
                    // place whenever the picker sends its message.
                    Register<AddGroupToSchemeMsg>(OnAddGroupToScheme);
                }
                #endregion
            }

            #endregion

            #region 事件响应

            protected void OnAddGroupToScheme(object sender, AddGroupToSchemeMsg msg)
            {
                // Messages from other senders, or with an empty selection, are ignored.
                if (msg.ModelName == "GroupToScheme" && !string.IsNullOrEmpty(msg.SelectedGroups))
                {
                    string[] selectedGourps = msg.SelectedGroups.Split(',');
                    int userKey = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;
                    // Ids already listed on the client are skipped so the same group is not
                    // offered twice. The comparison is on the raw id strings.
                    string[] alreadyGroups = this.Provider.GetGroups.Split(',');
                    SynchSchemeGroup synchGroup = new SynchSchemeGroup();
                    StringBuilder sbSelectGroups = new StringBuilder();
                    foreach (var group in selectedGourps)
                    {
                        //获取对应id的分组的基本信息
                        if (!alreadyGroups.ToList().Contains(group))
                        {
                            // Each new id is parsed with int.Parse and looked up one at a time.
                            synchGroup = CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().GroupManager.QuerySynchronizationGroup(int.Parse(group), userKey);
                            sbSelectGroups.Append((string)new OptionHtml(synchGroup.Code + " | " + synchGroup.Title, synchGroup.Id.ToString(), false));
                        }
                    }

                    // Only newly added options are sent. When every id was already present the
                    // value is an empty string, which the setter script skips.
                    Provider.BindSelectedGroups = sbSelectGroups.ToString();
                }
            }

            public override void Command()
            {
                if (this.Provider.CommandName == "AddGroup")
                {
                    // Opens GroupToScheme.ascx in a 620 by 430 window with only a close button.
                    // The handler above accepts messages whose ModelName is GroupToScheme.
                    WebWindowDefine window = new WebWindowDefine("添加分组", this.ResolveControlUrl("~/Modules/MultiStageDeploy/PopUpWindow/GroupToScheme.ascx"), true);
                    window.Width = 620;
                    window.Height = 430;
                    window.Buttons = "close";
                    this.SendMessage(new MSGWindowOpen(window));
                }
                else if (this.Provider.CommandName == "SetFinish")
                {
                    try
                    {
                        //获取选择的分组
                        {
                            // An empty selection becomes an empty array, not an array holding one
                            // empty id.
                            string[] selectGoups = string.IsNullOrEmpty(Provider.GetGroups) ? new string[0] : Provider.GetGroups.Split(',');
                            int schemeId = int.Parse(this.Domain.UserState["SelectedSynchronizationSchemeId"].ToString());
                            //已经绑定的分组情况
                            List<SynchSchemeGroup> synchGroups = new List<SynchSchemeGroup>();
                            int userKey = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;
                            CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LinkManager.GetSchemeLinkedGroups(schemeId, synchGroups, userKey);
                            //删除未选择的分组
                            foreach (var group in synchGroups)
                            {
                                // Deletion runs first, against the links stored before this
                                // command, so a group kept on the client is never removed.
                                if (!selectGoups.ToList().Contains(group.Id.ToString()))
                                {
                                    CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LinkManager.DeleteLink(group.Id, schemeId, userKey);
                                }
                            }

                            // Only links the manager reports as missing are inserted, so
                            // submitting the same list twice adds nothing.
                            foreach (var sgroup in selectGoups)
                            {
                                //存在则不添加
                                if (!CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LinkManager.ExsitLink(int.Parse(sgroup), schemeId))
                                {
                                    CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LinkManager.InsertLink(int.Parse(sgroup), schemeId, userKey);
                                }
                            }
                        }

                        // These closing steps also run when GetGroups is empty, after every
                        // existing link has been deleted.
                        this.Domain.AfterScript = "$.m('GroupLinkSchemeModel').onCloseWindow(true);";
                        //Send message to SynchronizationScheme，update the Select_SynchronizationScheme's scripts
                        this.SendMessage(new ReLoadSynchronizationSchemeMsg());
                        // The scheme id is removed only on success; if an exception occurs it
                        // stays in UserState.
                        this.Domain.UserState.Remove("SelectedSynchronizationSchemeId");
                    }
                    catch (Exception ex)
                    {
                        // The exception type is matched by name, so any class called
                        // MultiStageAuthException gets the permission alert. Other messages are
                        // JavaScript-encoded before they are put into the alert script.
                        if (ex.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Links this interface to GroupLinkSchemeProvider. The ModelScriptSetter scripts run on
        /// the client only when the value is truthy, and the GetGroups getter returns what
        /// onGetGroups yields on the client.
        /// </summary>
        [ModelProvider(typeof(GroupLinkSchemeProvider))]
        public interface IGroupLinkSchemeProvider : IWebFormProvider
        {
            string Scheme { get; set; }
            /// <summary>
            /// 装载分组
            /// </summary>
            [ModelScriptSetter("if(value) this.onBindGroups(value);")]
            string BindGroups { set; }
            /// <summary>
            /// 装载已选择分组
            /// </summary>
            [ModelScriptSetter("if(value) this.onBindSelectedGroups(value);")]
            string BindSelectedGroups { set; }
            /// <summary>
            /// 获取选择的分组
            /// </summary>
            [ModelScriptGetter("return this.onGetGroups();")]
            string GetGroups { get; }
        }
    }
}
