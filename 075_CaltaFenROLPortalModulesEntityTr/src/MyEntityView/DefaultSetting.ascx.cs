/*
 * Builds a settings screen that assigns a default entity view to a task and to each role allowed
 * to use that task's forms. Page_Load sets up three client models: the tree data set, the tree,
 * and the form model. Selecting a task in the tree makes TaskTreeModel send a TreeSelectMsg, which
 * DefaultSettingFormModel handles. The handler sets Provider.TaskId and rebuilds Provider.Result:
 * the task's views, a task-level row with role key 0, and one row per permitted role. On "Save",
 * each changed row is written back as an actor-to-view link for that task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.ResourceManager;
using com.miletra.authority;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.Definitions.Data;


namespace CaltaFen.ROL.Portal.Modules.EntityTree.MyEntityView
{
    /// <summary>
    /// Lists the nested model types this module uses; Page_Load refers to each of them by its type
    /// name.
    /// </summary>
    [UsingModels(
        typeof(DefaultSetting.DefaultSettingFormModel)
        , typeof(DefaultSetting.TaskTreeDataSet)
        , typeof(DefaultSetting.TaskTreeModel)
    )]
    public class DefaultSetting : global::Portal.API.Module
    {
        #region 字段

        /// <summary>
        /// The same Domains value is given to all three controls in Page_Load.
        /// </summary>
        private const string Domains = "DefaultSettingDomain";

        protected string BaseJsUrl;

        protected WebDataSetControl TaskTreeDs;

        protected WebFormControl DefaultSettingFormModel1;

        protected TreeControl TaskTree;

        #endregion

        #region 回发事件

        protected void Page_Load(object sender, EventArgs e)
        {
            string[] models = new string[]
            {
                "DefaultSettingModel",
                "TaskTreeDs",
                "TaskTree"
            };
            // Base URL for the module's client scripts, resolved against the application root on
            // every load.
            BaseJsUrl = ResolveUrl("~/Modules/Entity/EntityTree/MyEntityView/JS/");
            
            // The indexes into models tie each control to its model name, and TaskTree.Binds
            // refers to TaskTreeDs by that name, so the two must stay in step.
            DefaultSettingFormModel1.ModelName = models[0];
            DefaultSettingFormModel1.Domains = Domains;
            DefaultSettingFormModel1.ModelType = TypeUtil.GetTypeName(typeof(DefaultSettingFormModel));
            // Only the form model gets a ProviderType; its provider carries TaskId, Result,
            // Refresh and AlertMessage between requests.
            DefaultSettingFormModel1.ProviderType = TypeUtil.GetTypeName(typeof (IDefaultSettingProvider));

            TaskTreeDs.ModelName = models[1];
            TaskTreeDs.Domains = Domains;
            TaskTreeDs.ModelType = TypeUtil.GetTypeName(typeof(TaskTreeDataSet));

            TaskTree.ModelName = models[2];
            TaskTree.Domains = Domains;
            TaskTree.ModelType = TypeUtil.GetTypeName(typeof(TaskTreeModel));

            // The doubled braces are escapes, so with the name "TaskTreeDs" the string becomes
            // {model:'TaskTreeDs',query:'> *'}, which binds the tree to the data set.
            TaskTree.Binds = string.Format("{{model:'{0}',query:'> *'}}", TaskTreeDs.ModelName);
        }

        #endregion



        #region DefaultSettingProvider

        /// <summary>
        /// Concrete provider behind IDefaultSettingProvider; its properties hold the form state
        /// that the model reads and writes.
        /// </summary>
        public class DefaultSettingProvider : WebFromProvider, IDefaultSettingProvider
        {
            public string AlertMessage { get; set; }

            public bool Refresh { get; set; }

            public Result Result { get; set; }

            public int TaskId { get; set; }
        }

        /// <summary>
        /// Through the interface, AlertMessage and Refresh can only be set, while Result and TaskId
        /// can also be read back by the model.
        /// </summary>
        [ModelProvider(typeof(DefaultSettingProvider))]
        public interface IDefaultSettingProvider : IWebFormProvider
        {
            string AlertMessage { set; }

            bool Refresh { set; }

            Result Result { get; set; }

            int TaskId { get; set; }
        }

        #endregion

        /// <summary>
        /// Form model for the settings grid; it reacts to tree selections, loads the grid for the
        /// chosen task, and saves edited rows.
        /// </summary>
        [Model]
        public class DefaultSettingFormModel : WebForm<IDefaultSettingProvider>
        {


            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="name"></param>
            /// <param name="code">作用域</param>
            public DefaultSettingFormModel(string name, ScopeCode code)
                : base(name, code)
            {
            }

            
            /// <summary>
            /// 页面回发每次都会执行
            /// </summary>
            /// <param name="context"></param>
            public override void OnLoad(HttpContext context)
            {
                // The handler is registered on every load, postbacks included, not only the first
                // one.
                Register<TreeSelectMsg>(OnGetTreeSelectMsg);
                // On the first request no task is chosen yet, so TaskId starts at 0 and no Result
                // is built until a tree node is selected.
                if (!IsPostBack)
                {
                    Provider.Refresh = true;
                    Provider.TaskId = 0;
                }
                else
                {
                    Provider.Refresh = false;
                }

            }


            /// <summary>
            /// Command names other than "Save" and "Cancel" are ignored.
            /// </summary>
            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "Save":
                        Save();
                        break;
                    // Cancel rebuilds Result from stored links, so any unsaved edits in the grid
                    // are discarded.
                    case "Cancel":
                        Refresh();
                        break;
                }
            }

            
            #region 响应信使

            /// <summary>
            /// Only task leaves have numeric keys. "TaskAll" and group names fail to parse and
            /// leave selectedId at 0, so clicking those nodes changes nothing.
            /// </summary>
            private void OnGetTreeSelectMsg(object sender, TreeSelectMsg msg)
            {
                int selectedId;
                int.TryParse(msg.Key,out selectedId);
                if (selectedId!=0)
                {
                    Provider.TaskId = selectedId;
                    Refresh();
                }
            }

            #endregion

            #region 加载Provider数据

            /// <summary>
            /// Replaces Result with a new, empty instance and then fills it, so old rows never mix
            /// with the new task's rows.
            /// </summary>
            private void Refresh()
            {
                Provider.Refresh = true;
                Provider.Result = new Result();
                LoadResult();
            }


            /// <summary>
            /// Fills Result.Views with every view of the task, in the order returned, and collects
            /// them by ID into myEntityViews for later lookup by GetAView. If the task has no
            /// views, Views is left unassigned.
            /// </summary>
            private void LoadEntityViewList(int taskId, Dictionary<int, EntityViewDefine> myEntityViews)
            {
                var allViews = EntityViewUtil.GetAllEntittyViewsWithoutAuth(Context, taskId);
                if (allViews!=null && allViews.Count>0)
                {
                    Provider.Result.Views = new View[allViews.Count];
                    for (int i = 0; i < allViews.Count; i++)
                    {
                        var entityViewDefine = allViews[i];
                        // The check is on values, not keys, so a view object already in the
                        // dictionary is not added a second time.
                        if (!myEntityViews.ContainsValue(entityViewDefine))
                        {
                            myEntityViews.Add(entityViewDefine.ID, entityViewDefine);
                        }
                        Provider.Result.Views[i] = new View(entityViewDefine.ID, entityViewDefine.Title);
                    }
                }
            }


            /// <summary>
            /// Rows are built in a fixed order: row 0 is the task's own default, followed by one
            /// row per permitted role in the order getAllRoles returns them.
            /// </summary>
            private void LoadResult()
            {
                Dictionary<int, EntityViewDefine> myEntityViews = new Dictionary<int, EntityViewDefine>();
                var list = new List<Item>();
                //当前处室信使
                LoadEntityViewList(Provider.TaskId, myEntityViews);

                //给当前处室默认窗体
                var actorLinks = ActorEntityViewLinkManagerFactory.GetActorEntityViewLinkInstance().GetTaskLinkedEntityView(Context, Provider.TaskId);
                // A link whose ActorId is 0 marks the task-level default. Only the first such link
                // is used, and if there is none the ID stays 0, which shows as not set.
                int curTaskDefaultEntityViewId  = 0;
                foreach(var curTaskActorLink in actorLinks)
                {
                    if(curTaskActorLink.ActorId == 0)
                    {
                        curTaskDefaultEntityViewId = curTaskActorLink.EntityViewId;
                        break;
                    }
                }
                // The task-level row uses role key 0 and the task's title, which matches the
                // ActorId 0 check above and lets Save write it back as a task link.
                list.Add(new Item(0, EntityUtil.QueryTaskDefineWithoutProfile(Context, Provider.TaskId).Title, GetAView(curTaskDefaultEntityViewId, myEntityViews)));

                //角色信使
                {
                    // Each role is checked against the task's ResKey with this judger; only roles
                    // for which canAct returns true get a row.
                    AuthorityJudger judger = Integration.Default.GetJudger("sys_forms");
                    List<MyRole> allRoles = new List<MyRole>();
                    Integration.Default.ActorManager.getAllRoles(allRoles);
                    object resKey = EntityUtil.QueryTaskDefineWithoutProfile(Context, Provider.TaskId).ResKey; // 根据ResKey判断资源权限
                    if (true)
                        {
                            //*有窗体数据访问权限的角色列表** *
                            Dictionary<int, MyRole> roles = new Dictionary<int, MyRole>();
                            foreach (MyRole role in allRoles)
                            {
                                //获取角色操作表单的权限
                                if (judger.canAct(role.Key, resKey, 0))
                                {
                                    if (!roles.ContainsKey(role.Key)) roles.Add(role.Key, role);

                                    //角色的默认窗体
                                    var actorLink = ActorEntityViewLinkManagerFactory.GetActorEntityViewLinkInstance().GetRoleLinkedEntityView(Context, Provider.TaskId, role.Key);
                                    // A role with no stored link gets view ID 0, which GetAView
                                    // turns into the "不设置" placeholder.
                                    list.Add(new Item(role.Key, role.Title, GetAView(actorLink==null? 0 : actorLink.EntityViewId, myEntityViews)));
                                    
                                }
                            }
                            // The final array is taken from list, so the rows keep the order in
                            // which they were added.
                            Provider.Result.Items = new Item[list.Count];
                            Provider.Result.Items = list.ToArray();
                        }
                }

            }


            /// <summary>
            /// Looks up viewId in the views loaded for the current task. For example, with views
            /// {5:"A"}, an ID of 5 gives View(5,"A"), while 0 or 9 gives View(0,"不设置").
            /// </summary>
            private View GetAView(int viewId, Dictionary<int, EntityViewDefine> entityViews)
            {
                if (entityViews.ContainsKey(viewId))
                {
                    return new View(viewId, entityViews[viewId].Title);
                }
                else
                {
                    // A linked view that is not among this task's views also falls back here, so
                    // the grid shows it as not set.
                    return new View(0, "不设置");
                }
            }

            #endregion

            #region 保存信使

            /// <summary>
            /// Sends only the rows marked Changed to the link manager, using the current TaskId; a
            /// row that shows "不设置" is sent with view ID 0.
            /// </summary>
            private void Save()
            {
                Item[] items = Provider.Result.Items;
                foreach (var item in items)
                {
                    if (item.Changed)
                    {
                        // The flag is cleared before the write, so a second Save in the same state
                        // does not resend the row.
                        item.Changed = false;
                        ActorEntityViewLink actorLink =
                            new ActorEntityViewLink(item.RoleKey, Provider.TaskId, item.View.Id, false);

                        // The row's RoleKey is passed as the actor, so row 0 updates the
                        // task-level default and the other rows update their role's link.
                        ActorEntityViewLinkManagerFactory.GetActorEntityViewLinkInstance().ForceLink(Context, actorLink);
                    }
                }
                // The message is set even when no row was marked Changed.
                Provider.AlertMessage = "保存成功！";
            }

            #endregion

        }
        #region TaskTreeDataSet

        /// <summary>
        /// Produces the task tree one level at a time, based on ParentId: a root, then task groups,
        /// then the tasks in a group.
        /// </summary>
        [Model]
        public class TaskTreeDataSet : WebTreeDataSet
        {
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                IRunTimeViewCtlWithAuthority service = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                var taskAll = service.GetAllTaskDefines();

                #region 第一级树
                // An empty ParentId means the root is being requested; it returns the single
                // "TaskAll" node, which TaskTreeModel expands.
                if (string.IsNullOrEmpty(ParentId))
                {
                    yield return new TreeItem
                    {
                        Key = "TaskAll", //父节点第一层的ID
                        Title = "所有任务", //节点显示的名称
                        ImgClassName = "",//图片类名
                        HasChildren = true, //是否还有子节点
                        Tag = "1" //节点类型标记
                    };
                    yield return DataItem.ON_SUCCESS;
                }
                #endregion
                //展示处室任务类别父节点
                else if (ParentId == "TaskAll")
                {
                    #region 分组
                    // list keeps the first task seen for each group, so each group name gets
                    // exactly one node. For example, groups "A","", "A","B" give the nodes A, 无分组,
                    // B, in that order.
                    var list = new List<TaskDefine>();
                    foreach (var groupTree in taskAll)
                    {
                        if (list.Count > 0)
                        {
                            bool tag = false;
                            foreach (var groupTree1 in list)
                            {
                                if (groupTree.GroupName == groupTree1.GroupName)
                                {
                                    tag = true;
                                    break;
                                }
                            }
                            if (tag)
                            {
                                continue;
                            }
                        }
                        // An empty group name is shown and keyed as "无分组"; the leaf branch maps
                        // that key back to "".
                        var gName = groupTree.GroupName;
                        list.Add(groupTree);
                        yield return new TreeItem()
                        {
                            Key = gName == "" ? "无分组" : gName,
                            Title = gName == "" ? "无分组" : gName,//名称
                            ImgClassName = "",//图片类名
                            HasChildren = true,//是否还有子节点
                            Tag = "2" //节点类型标记
                        };
                    }
                    #endregion
                    yield return DataItem.ON_SUCCESS;
                }
                //展示某组处室类别节点的子节点（包含处室信息）
                else
                {
                    #region 级次

                    // Reverses the "无分组" mapping, so tasks with an empty GroupName are listed
                    // under that node.
                    string groupName = ParentId == "无分组" ? "" : ParentId;
                    foreach (var defineInfo in taskAll)
                    {
                        // Leaf keys are task IDs as strings; OnGetTreeSelectMsg parses them back
                        // into TaskId.
                        if (defineInfo.GroupName != groupName) continue;
                        yield return new TreeItem
                        {
                            Key = defineInfo.ID.ToString(),//以任务ID作为当前节点的Key
                            Title = defineInfo.Title,//显示名称
                            ImgClassName = "",//图片类名
                            HasChildren = false,//是否还有子节点
                            Tag = "3" //节点类型标记
                        };
                    }
                    #endregion
                    yield return DataItem.ON_SUCCESS;
                }
            }
        }

        #endregion

        #region TaskTreeModel

        /// <summary>
        /// The tree model sets the initial selection and expansion, and passes the selected key on
        /// to the form model.
        /// </summary>
        [Model]
        public class TaskTreeModel : TreeModel, ISelect
        {
            public override void OnInit(HttpContext context)
            {
                base.OnInit(context);
                // Only on the first request is the selection reset, to key "0" with an empty
                // array; on postbacks the client's selection is kept.
                if (!IsPostBack)
                {
                    //默认设置树被选中的节点
                    Dictionary<string, string[]> selectedKeys = new Dictionary<string, string[]>();
                    selectedKeys.Add("0", new string[0]);
                    Provider.SelectedKeys = selectedKeys;
                }
                //设置节点是否被展开 "TaskAll"代表的是父节点第一层设置的ID
                Provider.UnfoldedKeys = new[] { new []{ "TaskAll" } };


            }

            /// <summary>
            /// 选择内容变化时，向其他控件发送消息
            /// </summary>
            public void Select()
            {
                // Sends the selected node's key unparsed; the receiving handler ignores keys that
                // are not positive task IDs.
                TreeSelectMsg msg = new TreeSelectMsg(Provider.SelectedItem.Key);
                SendMessage(msg);
            }
        }

        #endregion


        #region TreeSelectMsg
        /// <summary>
        /// 树上节点选中的消息对象
        /// </summary>
        public class TreeSelectMsg
        {
            /// <summary>
            /// Carries the tree node key as a string, which may be a task ID, a group name or
            /// "TaskAll".
            /// </summary>
            public string Key { get; set; }

            public TreeSelectMsg(string key)
            {
                Key = key;
            }
        }
        #endregion

        #region 界面html模型

        /// <summary>
        /// Holds the grid data sent to the page: Views fills the view choices and Items holds the
        /// rows.
        /// </summary>
        public class Result
        {
            public View[] Views;

            public Item[] Items;

            /// <summary>
            /// Reads Views.Length directly, so it needs Views to have been assigned.
            /// </summary>
            public int ViewsLength
            {
                get
                {
                    return Views.Length;
                }
            }

            public int ItemsLength
            {
                get
                {
                    return Items.Length;
                }
            }
        }


        /// <summary>
        /// One grid row: a role, or the task itself when RoleKey is 0, together with its chosen
        /// default view.
        /// </summary>
        public class Item
        {
            /// <summary>
            /// Save writes a row only when this flag is true, then resets it to false.
            /// </summary>
            public bool Changed;

            public int RoleKey;
            public String RoleTitle;

            public View View;

            public Item()
            {
                Changed = false;
            }

            public Item(int roleKey, String roleTitle, View view)
            {
                Changed = false;
                RoleKey = roleKey;
                RoleTitle = roleTitle;
                View = view;
            }

            
        }

        /// <summary>
        /// A view choice; Id 0 together with the "不设置" title means no default view.
        /// </summary>
        public class View
        {
            public int Id;
            public string Title;

            public View()
            {

            }

            public View(int id, string title)
            {
                Id = id;
                Title = title;
            }
        }
        #endregion
    }
}
