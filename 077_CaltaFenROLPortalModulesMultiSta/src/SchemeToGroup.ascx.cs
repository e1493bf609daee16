/*
 * Lets a user choose which synchronization schemes belong to one group, using a group tree, a
 * scheme list and a form that saves the choice as group links. SchemeToGroupModel reads the group
 * id from Domain.UserState["SelectedSynchronizationGroupId"]. On first load it fills the already
 * linked schemes, it rebinds the list when a tree node is chosen, and on finish it reconciles the
 * links and removes that key. GroupDSModel feeds the tree one level at a time by parent key, and
 * GroupTreeModel sets its initial selected and unfolded keys. ISchemeToGroupProvider maps three
 * string properties onto client script calls, with option markup passed as one concatenated HTML
 * string.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.Nep;
using System.Text;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Html;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.Framework;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Html;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    /// <summary>
    /// Lists the five nested models this control is built from; each of them is declared inside
    /// this class.
    /// </summary>
    [UsingModels(typeof(SchemeToGroupModel), typeof(GroupDSModel), typeof(GroupTreeModel), typeof(SchemeListDSModel), typeof(SchemeListModel))]
    public class SchemeToGroup : ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Server-side provider whose properties carry strings between the models and the client
        /// script members declared on ISchemeToGroupProvider.
        /// </summary>
        public class SchemeToGroupProvider : WebFromProvider, ISchemeToGroupProvider
        {
            /// <summary>
            /// InitSelectedSchemes and BindSchemeList hold concatenated option HTML;
            /// GetSelectedSchemes holds the comma-separated scheme ids read back from the client.
            /// </summary>
            public string InitSelectedSchemes { get; set; }
            public string BindSchemeList { get; set; }
            public string GetSelectedSchemes { get; set; }
        }

        /// <summary>
        /// 定义表单
        /// </summary>
        [Model]
        public class SchemeToGroupModel : WebForm<ISchemeToGroupProvider>
        {

            public SchemeToGroupModel(string name, Model.ScopeCode scope) : base(name, scope) { }

            /// <summary>
            /// Runs only on the first request: it loads the schemes already linked to the current
            /// group and pushes them to the client as the initial selection.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    // Precondition: UserState must be a Dictionary<string, object> holding this
                    // key with a numeric value, otherwise the indexer or int.Parse throws.
                    int groupId = int.Parse(((Dictionary<string, object>)Domain.UserState)["SelectedSynchronizationGroupId"].ToString());
                    List<SynchScheme> list = new List<SynchScheme>();

                    var userState = Nep.Context.GetRolContext(Context);
                    int userId = userState.UserID;

                    // The manager fills the list passed in rather than returning a new one; the
                    // user id is passed with every manager call.
                    MSDManagerFactory.GetDataManageInstance().LinkManager.GetGroupLinkedSchemes(groupId, list, userId);
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in list)
                    {
                        // Text is "Code | Title" and value is the Id, e.g. Code "A01", Title
                        // "Daily", Id 7 gives text "A01 | Daily" and value "7".
                        sb.Append(new OptionHtml(item.Code + " | " + (item.Title), item.Id.ToString()));
                    }
                    Provider.InitSelectedSchemes = sb.ToString();
                }
            }

            /// <summary>
            /// Dispatches on Provider.CommandName; only three names are handled and any other
            /// command does nothing.
            /// </summary>
            public override void Command()
            {
                if (Provider.CommandName == "GroupTreeSelect")
                {
                    try
                    {
                        // The selected node is read from the sibling tree model, looked up in
                        // Domain by its name.
                        HtmlTreeItem htmlTreeItem = ((GroupTreeModel)this.Domain["GroupTreeModel"]).Provider.SelectedItem;
                        if (htmlTreeItem == null)
                        {
                            Domain.AfterScript = "jAlert('分組选择错误！', '系统提示', null);";
                            return;
                        }

                        List<SynchScheme> list = new List<SynchScheme>();

                        var userState = Nep.Context.GetRolContext(Context);
                        int userId = userState.UserID;

                        // "AllSchemes" is the root key emitted by GroupDSModel, so the root lists
                        // every scheme, while any other key is a group id whose linked schemes are
                        // listed.
                        if (htmlTreeItem.Key == "AllSchemes")
                        {
                            MSDManagerFactory.GetDataManageInstance().SchemeManager.GetAllSynchronizations(list, userId);
                        }
                        else
                        {
                            int treeItemKey = int.Parse(htmlTreeItem.Key);
                            MSDManagerFactory.GetDataManageInstance().LinkManager.GetGroupLinkedSchemes(treeItemKey, list, userId);
                        }

                        StringBuilder sb = new StringBuilder();
                        foreach (var item in list)
                        {
                            sb.Append(new OptionHtml(item.Code + " | " + (item.Title), item.Id.ToString()));
                        }
                        // The client setter for this property runs unconditionally, so an empty
                        // string is still sent when no schemes are found.
                        Provider.BindSchemeList = sb.ToString();
                    }
                    catch (Exception e)
                    {
                        // The exception is matched by type name only. Permission failures get a
                        // fixed message, while other messages are JavaScript-string-encoded before
                        // being placed inside the single-quoted alert argument.
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = (String.Format("jAlert('请确认是否具有操作权限！', '系统提示', null);"));
                        }
                        else
                        {
                            Domain.AfterScript = (String.Format("jAlert('{0}', '系统提示', null);", HttpUtility.JavaScriptStringEncode(e.Message)));
                        }
                    }
                }
                else if (Provider.CommandName == "SetFinish")
                {
                    // Reconciles stored links with the client selection. For example, with
                    // existing links {3,5} and selection "5,8", link 3 is deleted, 5 is kept and 8
                    // is inserted.
                    try
                    {
                        // With an empty selection every existing link of the group is deleted
                        // and nothing is inserted.
                        {
                            string[] schemes = string.IsNullOrEmpty(Provider.GetSelectedSchemes) ? new string[0] : Provider.GetSelectedSchemes.Split(',');
                            int groupId = int.Parse(((Dictionary<string, object>)Domain.UserState)["SelectedSynchronizationGroupId"].ToString());

                            var userState = Nep.Context.GetRolContext(Context);
                            int userId = userState.UserID;

                            List<SynchScheme> list = new List<SynchScheme>();
                            MSDManagerFactory.GetDataManageInstance().LinkManager.GetGroupLinkedSchemes(groupId, list, userId);
                            foreach (var item in list)
                            {
                                // Membership is tested on the string form of the id, so the
                                // selection entries must match Id.ToString() exactly.
                                if (!schemes.ToList<string>().Contains(item.Id.ToString()))
                                {
                                    MSDManagerFactory.GetDataManageInstance().LinkManager.DeleteLink(groupId, item.Id, userId);
                                }
                            }
                            foreach (var scheme in schemes)
                            {
                                // Each entry is parsed with int.Parse; a non-numeric entry throws
                                // into the catch below after the deletions above have already been
                                // issued.
                                if (!MSDManagerFactory.GetDataManageInstance().LinkManager.ExsitLink(groupId, int.Parse(scheme)))
                                {
                                    MSDManagerFactory.GetDataManageInstance().LinkManager.InsertLink(groupId, int.Parse(scheme), userId);
                                }
                            }
                        }
                        // Reached only when every link call succeeded. The client closes the
                        // window, other models are told to reload schemes, and the group key is
                        // removed, so after a failure the key stays for a retry.
                        Domain.AfterScript = "$.m('SchemeToGroupModel').onCloseWindow(true);";
                        SendMessage(new ReLoadSynchronizationSchemeMsg());
                        ((Dictionary<string, object>)Domain.UserState).Remove("SelectedSynchronizationGroupId");
                    }
                    catch (Exception e)
                    {
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = (String.Format("jAlert('请确认是否具有操作权限！', '系统提示', null);"));
                        }
                        else
                        {
                            Domain.AfterScript = (String.Format("jAlert('{0}', '系统提示', null);", HttpUtility.JavaScriptStringEncode(e.Message)));
                        }
                    }
                }
                else if (Provider.CommandName == "LoadTablePageData")
                {
                    // Forwards the page number from CommandArgs as a PageMsg; SchemeListDSModel
                    // registers a handler for this message.
                    SendMessage(new PageMsg("SchemeToGroup", int.Parse(Provider.CommandArgs)));
                }
            }
        }

        /// <summary>
        /// Supplies tree nodes lazily by ParentId. An empty ParentId yields the single root node,
        /// the root key yields root groups, and any other value is parsed as a group id whose child
        /// groups are returned.
        /// </summary>
        [Model]
        public class GroupDSModel : TreeDataSet
        {

            /// <summary>
            /// 树根节点
            /// </summary>
            private string RootKey = "AllSchemes";
            /// <summary>
            /// 树根节点标题
            /// </summary>
            private string RootTitle = "全部同步方案";

            public override void OnLoad(HttpContext context) { }

            public override IEnumerable<ResultData> GetScriptObjects()
            {
                var userState = Nep.Context.GetRolContext(Context);
                int userId = userState.UserID;

                List<SynchSchemeGroup> list = new List<SynchSchemeGroup>();
                // An empty ParentId means the tree is asking for its top level, which is just the
                // synthetic root.
                if (String.IsNullOrEmpty(ParentId))
                {
                    yield return new TreeItem()
                    {
                        Key = RootKey,
                        Title = RootTitle,
                        ImgClassName = "SynchronizationGroupTree_RootNodeCss",
                        HasChildren = true,
                        Tag = "Root"
                    };
                }
                else
                    if (ParentId == RootKey)
                {
                    MSDManagerFactory.GetDataManageInstance().GroupManager.GetRootGroups(list, userId);
                    // Each node's Tag records its sibling neighbours. For ids [4,9,12]: 4 gets
                    // Prev "" and Next "9", 9 gets Prev "4" and Next "12", 12 gets Prev "9" and
                    // Next "". A single item takes the first branch, so both are empty.
                    for (int i = 0; i < list.Count; i++)
                    {
                        var jo = new JsonObject();
                        if (i == 0)
                        {
                            jo["PrevID"] = "";
                            if (i == list.Count - 1)
                            {
                                jo["NextID"] = "";
                            }
                            else
                            {
                                jo["NextID"] = list[i + 1].Id.ToString();
                            }
                        }
                        else if (i == list.Count - 1)
                        {
                            jo["NextID"] = "";
                            if (i == 0)
                            {
                                jo["PrevID"] = "0";
                            }
                            else
                            {
                                jo["PrevID"] = list[i - 1].Id.ToString();
                            }
                        }
                        else
                        {
                            jo["PrevID"] = list[i - 1].Id.ToString();
                            jo["NextID"] = list[i + 1].Id.ToString();
                        }
                        yield return new TreeItem()
                        {
                            Key = list[i].Id.ToString(),
                            Title = list[i].Title,
                            ImgClassName = "SynchronizationGroupTree_NormalNodeCss",
                            Tag = jo,
                            HasChildren = true
                        };
                    }
                }
                else
                {
                    // Any key other than empty or the root key must be numeric, or int.Parse
                    // throws.
                    int parentId = int.Parse(ParentId);
                    MSDManagerFactory.GetDataManageInstance().GroupManager.GetChildGroups(list, parentId, userId);
                    // Builds the same PrevID/NextID sibling links as the root-level loop, here for
                    // the children of one group.
                    for (int i = 0; i < list.Count; i++)
                    {
                        var jo = new JsonObject();
                        if (i == 0)
                        {
                            jo["PrevID"] = "";
                            if (i == list.Count - 1)
                            {
                                jo["NextID"] = "";
                            }
                            else
                            {
                                jo["NextID"] = list[i + 1].Id.ToString();
                            }
                        }
                        else if (i == list.Count - 1)
                        {
                            jo["NextID"] = "";
                            if (i == 0)
                            {
                                jo["PrevID"] = "0";
                            }
                            else
                            {
                                jo["PrevID"] = list[i - 1].Id.ToString();
                            }
                        }
                        else
                        {
                            jo["PrevID"] = list[i - 1].Id.ToString();
                            jo["NextID"] = list[i + 1].Id.ToString();
                        }
                        yield return new TreeItem()
                        {
                            Key = list[i].Id.ToString(),
                            Title = list[i].Title,
                            ImgClassName = "SynchronizationGroupTree_NormalNodeCss",
                            Tag = jo,
                            HasChildren = true
                        };
                    }
                }
                // ON_SUCCESS follows the items in every branch, including the root case.
                yield return ON_SUCCESS;
            }

        }

        /// <summary>
        /// Sets the tree's starting state: on first load the key "0" is selected, and on every
        /// load, postbacks included, the path ["0"] is unfolded.
        /// </summary>
        [Model]
        public class GroupTreeModel : Model<ITreeProvider>
        {

            public GroupTreeModel(string name, ScopeCode scope) : base(name, scope) { }

            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    Dictionary<string, string[]> keyValues = new Dictionary<string, string[]>();
                    keyValues.Add("0", new string[0]);
                    Provider.SelectedKeys = keyValues;
                }
                Provider.UnfoldedKeys = new string[][] { 
                    new string[]{"0"}
                };
            }
        }

        /// <summary>
        /// Holds the chosen group id in Provider.Tag; GetScriptObjects yields only ON_SUCCESS and
        /// so returns no rows.
        /// </summary>
        [Model]
        public class SchemeListDSModel : WebDataSet
        {

            public SchemeListDSModel(string name, ScopeCode scope) : base(name, scope) { }

            public override IEnumerable<ResultData> GetScriptObjects()
            {
                yield return ON_SUCCESS;
            }

            /// <summary>
            /// Tag is cleared only on the first request, while the message handlers are registered
            /// on every load, postbacks included.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    Provider.Tag = string.Empty;
                }
                Register<SynchronizationGroupTreeSelectMsg>(OnSynchronizationGroupTreeSelect);
                Register<PageMsg>(OnPageOperate);
            }

            public void OnSynchronizationGroupTreeSelect(object sender, SynchronizationGroupTreeSelectMsg msg)
            {
                // Stores the selected group id and asks the client form to open its wait window.
                Provider.Tag = msg.GroupId;
                Domain.AfterScript = "$.m('SchemeToGroupModel').onOpenWaitWindow();";
            }

            public void OnPageOperate(object sender, PageMsg pageMsg)
            {
            }
        }

        [Model]
        public class SchemeListModel : WebList, ISelect
        {
            public SchemeListModel(string name, ScopeCode scope) : base(name, scope) { }

            public override void OnLoad(HttpContext context)
            {

            }

            public void Select()
            {

            }
        }

        /// <summary>
        /// Ties this interface to SchemeToGroupProvider; each attribute's script runs on the client
        /// model when the property is set or read.
        /// </summary>
        [ModelProvider(typeof(SchemeToGroupProvider))]
        public interface ISchemeToGroupProvider : IWebFormProvider
        {
            /// <summary>
            /// The script guards on value, so an empty string leaves the client's initial selection
            /// untouched.
            /// </summary>
            [ModelScriptSetter("if(value) this.onInitSelectedSchemes(value);")]
            string InitSelectedSchemes { set; }

            [ModelScriptSetter("this.onBindSchemeList(value);")]
            string BindSchemeList { set; }

            /// <summary>
            /// The returned string is expected to be comma-separated scheme ids, which SetFinish
            /// splits and parses.
            /// </summary>
            [ModelScriptGetter("return this.onGetSelectedSchemes();")]
            string GetSelectedSchemes { get; }
        }
    }
}
