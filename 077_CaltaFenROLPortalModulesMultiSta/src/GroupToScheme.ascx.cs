/*
 * Provides a dialog for picking synchronization groups from a lazily loaded tree and handing them
 * to a scheme. GroupDSModel feeds the tree one level per request. An empty ParentId gives a single
 * root node, the root key gives the top-level groups, and any other key is parsed as a group id
 * whose children are listed. GroupToSchemeModel reads the tree's selected item from the shared
 * Domain under the name "GroupTreeModel". It turns groups into option HTML that the client adds
 * through BindGroupList, and skips ids the client already reports through GetSelectedGroups. On
 * SetFinish it closes the window and sends the chosen ids onward in an AddGroupToSchemeMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Controls.Data;
using Actions = CaltaFen.ROL.UI.Controls.Actions;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(GroupToSchemeModel),typeof(GroupDSModel),typeof(TreeModel))]
    public class GroupToScheme : ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each setter runs its client script with the assigned value, and each getter takes its
        /// value from the client script's result.
        /// </summary>
        [ModelProvider(typeof(GroupToSchemeProvider))]
        public interface IGroupToSchemeProvider : IWebFormProvider
        {
            /// <summary>
            /// The client handler runs only for a truthy value, so assigning an empty string adds
            /// nothing to the list.
            /// </summary>
            [ModelScriptSetter("if(value) this.onBindGroupList(value);")]
            string BindGroupList { set; }

            [ModelScriptGetter("return this.onGetSelectedGroups();")]
            string GetSelectedGroups { get; }
        }

        public class GroupToSchemeProvider : WebFromProvider, IGroupToSchemeProvider
        {
            public string BindGroupList { get; set; }
            public string GetSelectedGroups { get; set; }
        }

        [Model]
        public class GroupToSchemeModel : WebForm<IGroupToSchemeProvider>,Actions.ICommand
        {
            public GroupToSchemeModel(string name, Model.ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(HttpContext context)
            {
                if (!this.IsPostBack)
                {
                }
            }

            public override void Command()
            {
                // GroupTreeSelect only checks that the tree has a selection. Any error is turned
                // into an alert script rather than thrown.
                if (this.Provider.CommandName == "GroupTreeSelect")
                {
                    try{var item = ((CaltaFen.ROL.UI.Model.Model<ITreeProvider>)Domain["GroupTreeModel"]).Provider.SelectedItem;
                    if( item == null) 
                        this.Domain.AfterScript = "jAlert('服务器选择错误！', '系统提示', null);";
                     }catch (Exception ex)
                     {
                         // The exception is recognized by its type name alone, so this branch
                         // needs no reference to the exception class.
                         if (ex.GetType().Name == "MultiStageAuthException")
                             this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                         else
                             this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                     }
                }
                else if (this.Provider.CommandName == "SelectGroup")
                {
                    // SelectedItem may be null here. Only the CurrentItem branch checks it before
                    // use.
                    var item = ((CaltaFen.ROL.UI.Model.Model<ITreeProvider>)Domain["GroupTreeModel"]).Provider.SelectedItem;

                    string mode = this.Provider.CommandArgs;
                    // The client sends the ids already in its list as one comma-separated string.
                    // For example, "12,15" becomes ["12","15"], so groups 12 and 15 are not
                    // offered again.
                    string[] ids = this.Provider.GetSelectedGroups.Split(',');
                    List<SynchSchemeGroup> list = new List<SynchSchemeGroup>();
                    int userId = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;
                    StringBuilder sb=new StringBuilder();
                    SynchSchemeGroup group;
                    switch (mode)
                    {
                        case "CurrentItem":
                            if (item == null)
                            {
                                this.Domain.AfterScript = "jAlert('请先选中某个分组！', '系统提示', null);";
                                return;
                            }
                            // The root node's key is not numeric, so it has to be rejected before
                            // int.Parse below.
                            if (item.Key == "RootGroup")
                            {
                                this.Domain.AfterScript = "jAlert('不允许选择根分组！', '系统提示', null);";
                                return;
                            }
                            group=MSDManagerFactory.GetDataManageInstance().GroupManager.QuerySynchronizationGroup(
                                int.Parse(item.Key), userId);
                            // Only a group that is not already listed becomes an option. If it is
                            // already listed, an empty string is bound and the client does
                            // nothing.
                            if (!ids.ToList().Contains(group.Id.ToString()))
                            {
                                sb.Append(new OptionHtml(group.Code+" | "+group.Title, group.Id.ToString(), false));
                            }
                            this.Provider.BindGroupList = sb.ToString();
                            break;
                        case "DirectChildren":
                            break;
                        case "AllChildren":
                            break;
                        case "All":
                            // The manager fills the passed list in place with every group the user
                            // can see.
                            MSDManagerFactory.GetDataManageInstance().GroupManager.GetAllSynchronizationGroups(list, userId);
                            // With no groups at all, BindGroupList is never assigned.
                            if (list.Count != 0)
                            {
                                foreach (SynchSchemeGroup g in list)
                                {
                                    if (!ids.ToList().Contains(g.Id.ToString()))
                                    {
                                        sb.Append(new OptionHtml(g.Code + " | " + g.Title, g.Id.ToString(), false));
                                    }
                                }
                                this.Provider.BindGroupList = sb.ToString();                                
                            }
                            break;
                    }
                }
                else if (this.Provider.CommandName == "SetFinish")
                {
                    string groupList = this.Provider.GetSelectedGroups;
                    // The close script is queued before the message is sent. The raw
                    // comma-separated id string is forwarded unchanged.
                    Domain.AfterScript = "$.m('GroupToSchemeModel').onCloseWindow(true);";
                    this.SendMessage(new AddGroupToSchemeMsg("GroupToScheme", groupList));
                }
                else if (this.Provider.CommandName == "LoadTablePageData")
                {
                    // CommandArgs carries the requested page number as text and must parse as an
                    // int.
                    this.SendMessage(new PageMsg("GroupToScheme", int.Parse(this.Provider.CommandArgs)));
                }
            }
        }

        /// <summary>
        /// Tree data source: each request's ParentId decides which level is returned, and every
        /// item is marked as having children so the tree can expand it on demand.
        /// </summary>
        [Model]
        public class GroupDSModel : TreeDataSet
        {
            /// <summary>
            /// This key is compared literally as "RootGroup" in GroupToSchemeModel, so the two must
            /// stay equal.
            /// </summary>
            private string RootKey = "RootGroup";
            private string RootTitle = "根分組";
            
            public override void OnLoad(HttpContext context)
            {
            }

            public override IEnumerable<ResultData> GetScriptObjects()
            {
                int userId = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;
                //首次打開頁面
                List<SynchSchemeGroup> list = new List<SynchSchemeGroup>();
                // No ParentId means the tree's first request, which is answered with just the
                // synthetic root node.
                if (string.IsNullOrEmpty(this.ParentId))
                {
                    var ti = new TreeItem();
                    ti.Key = this.RootKey;
                    ti.Title = this.RootTitle;
                    ti.ImgClassName = "SynchronizationGroupTree_RootNodeCss";
                    ti.HasChildren = true;
                    ti.Tag = "Root";
                    yield return ti;
                }
                else if (this.ParentId == RootKey)
                {
                    MSDManagerFactory.GetDataManageInstance().GroupManager.GetRootGroups(list,userId);
                    // Each item's Tag records its neighbours' ids. For ids [4,7,9]: item 0 gets
                    // PrevID "" and NextID "7", item 1 gets "4" and "9", item 2 gets "7" and "". A
                    // single item gets "" for both.
                    for (int i = 0; i < list.Count; i++)
                    {
                        JsonObject tag = new JsonObject();
                        if (i == 0)
                        {
                            tag["PrevID"] = "";
                            if (i == list.Count-1)
                                tag["NextID"] = "";
                            else
                                tag["NextID"] = "" + list[i + 1].Id.ToString();
                        }
                        else if (i == list.Count - 1)
                        {
                            tag["NextID"] = "";
                            if (i == 0)
                                tag["PrevID"] = "0";
                            else
                                tag["PrevID"] = "" + list[i - 1].Id.ToString();
                        }
                        else
                        {
                            tag["PrevID"] = "" + list[i - 1].Id.ToString();
                            tag["NextID"] = "" + list[i + 1].Id.ToString();
                        }

                        var ti = new TreeItem();
                        ti.Key = list[i].Id.ToString();
                        ti.Title = list[i].Title;
                        ti.ImgClassName = "SynchronizationGroupTree_NormalNodeCss";
                        // The JsonObject is converted to its string form so that the sibling links
                        // travel inside the item's Tag.
                        ti.Tag = (string)tag;
                        ti.HasChildren = true;
                        yield return ti;
                    }
                }
                else
                {
                    // Any other ParentId is taken to be a numeric group id whose children are
                    // loaded. Here the sibling tags are built the same way as for the top level.
                    int id= int.Parse(this.ParentId);
                    MSDManagerFactory.GetDataManageInstance().GroupManager.GetChildGroups(list,id,userId);
                    for (int i = 0; i < list.Count; i++)
                    {
                        JsonObject tag = new JsonObject();
                        if (i == 0)
                        {
                            tag["PrevID"] = "";
                            if (i == list.Count-1)
                                tag["NextID"] = "";
                            else
                                tag["NextID"] = "" + list[i + 1].Id.ToString();
                        }
                        else if (i == list.Count - 1)
                        {
                            tag["NextID"] = "";
                            if (i == 0)
                                tag["PrevID"] = "0";
                            else
                                tag["PrevID"] = "" + list[i - 1].Id.ToString();
                        }
                        else
                        {
                            tag["PrevID"] = "" + list[i - 1].Id.ToString();
                            tag["NextID"] = "" + list[i + 1].Id.ToString();
                        }
                        
                        var ti = new TreeItem();
                        ti.Key = list[i].Id.ToString();
                        ti.Title = list[i].Title;
                        ti.ImgClassName = "SynchronizationGroupTree_NormalNodeCss";
                        ti.Tag = (string)tag;
                        ti.HasChildren = true;
                        yield return ti;
                    }
                }
                // ON_SUCCESS is yielded after all items, including after an empty child list.
                yield return ON_SUCCESS;
            }
        }
    }
}
