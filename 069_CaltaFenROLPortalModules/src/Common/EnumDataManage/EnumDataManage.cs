/*
 * Builds the page for maintaining enum table data per organizational unit: an entity tree picks
 * the unit, a tree of enum tables picks the table, and a toolbar and grid edit that table's rows.
 * The models talk through messages. Enum-tree selection sends MSGUpdateEnumDataGrid, and the page
 * model's commands send MSGUpdateEnumDataGridByEntity, MSGGridPageMsg and MSGReloadGrid.
 * EnumDataGridModel registers handlers for all four on every load. The grid reads the current unit
 * from EnumDataManageModel's provider, and the enum tree reads the table list that
 * EnumDefineTreeDSModel keeps in a static dictionary. Saving runs deletions, then modifications as
 * delete-and-reinsert, then insertions, writing each to a runtime table and a design table and
 * committing before the next pass re-queries both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using System.Globalization;
using System.Text;
using CaltaFen.ROL.DataAccess.Design;
using System.Collections;
using CaltaFen.ROL.UI.Controls.View;
using System.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.Data;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.ROL.Profile;
using CaltaFen.Framework;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.Portal.Modules.EntityTree;
using com.miletra.authority.actors;
using com.miletra.authority;
using com.miletra.authority.user;
using com.miletra.gmcommon.Containers;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree.Data;
using com.miletra.gmcommon.EntityTree;
using Portal;
using CaltaFen.ROL.UI.Model.Common;
using Actions = CaltaFen.ROL.UI.Controls.Actions;
using VersionEntityTree = CaltaFen.ROL.Portal.Modules.EntityTree.VersionEntityTree;

namespace CaltaFen.ROL.Portal.Modules.Common.EnumDataManage
{
    /// <summary>
    /// “实体维护”模块的模块首页的视图
    /// </summary>
    [UsingModelsAttribute(typeof(EnumDataManage.EnumDataManageModel), new Type[] { typeof(EnumDataManage.EnumDefineTreeModel), typeof(EnumDataManage.EnumDefineTreeDSModel), typeof(EnumDataManage.EnumDataManageToolbarModel), typeof(EnumDataManage.EnumDataGridModel) })]
    public class EnumDataManage : Module
    {
        /// <summary>
        /// 枚举定义树的数据集控件
        /// </summary>
        protected WebDataSetControl wdsEnumDefineTree;

        /// <summary>
        /// 枚举数据维护的表单
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl EnumDataManageForm;

        /// <summary>
        /// 枚举定义树
        /// </summary>
        protected TreeControl EnumDefineTree;

        /// <summary>
        /// 单位实体树的容器
        /// </summary>
        protected BorderLayoutDiv EntityTreeContainerDiv;

        /// <summary>
        /// 枚举数据栅格
        /// </summary>
        protected GridControl EnumDataGrid;

        /// <summary>
        /// 当前的tab名称
        /// </summary>
        protected string EnumTabRef { get; set; }

        /// <summary>
        /// 当前模块的名称
        /// </summary>
        protected string EnumModuleRef { get; set; }

        /// <summary>
        /// 页面需要输出的内容
        /// </summary>
        /// <param name="sender">输入参数</param>
        /// <param name="e">输入参数</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // TabRef and ModuleRef are copied into the page properties only on the initial,
            // non-postback request.
            if (!IsPostBack)
            {
                EnumTabRef = TabRef;
                EnumModuleRef = ModuleRef;
            }
            // The entity tree user control is created and configured on every request, postbacks
            // included, because dynamically added controls must be re-created each time. If
            // loading the control, computing the view ID or configuring it throws anything, the
            // error control is added to the container instead.
            try
            {
                //加载单位实体树
                VersionEntityTree entityTree = (VersionEntityTree)LoadControl(ResolveUrl("~/Modules/Entity/EntityTree/VersionEntityTree.ascx"));
                // Domains is given as a JavaScript-style array literal string, not as a .NET
                // collection.
                entityTree.Domains = "['EnumDataManage']";
                entityTree.ModelNameBase = "EnumDataManageEntityTreeModel";
                // GetEntityViewId returns 0 when no table with code "DW" is defined, so in that
                // case the tree receives view ID 0.
                entityTree.EntityViewId = GetEntityViewId();
                entityTree.HasRootNode = false;
                EntityTreeContainerDiv.Controls.Add(entityTree);
            }
            catch (Exception)
            {
                // The exception itself is discarded; only the error control shows that the tree
                // could not be built.
                EntityTreeContainerDiv.Controls.Add(LoadControl(ResolveUrl("~/Modules/Authority/Authority/EntityLoadErrorPage.ascx")));
            }

        }

        /// <summary>
        /// 获取单位实体对应的视图Id
        /// </summary>
        /// <returns></returns>
        protected static int GetEntityViewId()
        {
            // Looks up the table whose code is "DW" and returns the ID of its default entity view.
            // The result 0 means that table does not exist. This static method is shared by
            // Page_Load and EnumDataManageModel.SelectUserEntityNode, so both use the same view.
            IDataDefinitionsRuntimeController runTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = runTimeController.QueryTableDefineByCode("DW");
            if (tableDefine == null)
            {
                return 0;
            }
            // A second factory instance is created here to reach the entity-view controller; no
            // state is carried over from the first one.
            int entityViewID = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableDefine.ID).ID;
            return entityViewID;
        }

        /// <summary>
        /// 继承WebRender的Provider
        /// </summary>
        public class EnumDataManageProvider : WebFromProvider, IEnumDataManageProvider
        {
            /// <summary>
            /// 选择的单位key
            /// </summary>
            public string EntityTreeSelectedKey
            {
                // Set by the "EntityTreeSelected" command and read by EnumDataGridModel when it
                // filters, loads and saves rows, so this key is the current unit for the whole
                // page. A null key or the literal string "null" makes LoadFormData return an empty
                // form.
                get;
                set;
            }

            /// <summary>
            /// 选择的单位名称
            /// </summary>
            public string EntityTreeSelectedTitle
            {
                // Used only in the duplicate-code error message, where it names the unit the user
                // sees.
                get;
                set;
            }


            /// <summary>
            /// 当前的tab名称
            /// </summary>
            public string EnumTabRef
            {
                // Read by EnumDefineTreeDSModel.TryGetEnumFromModulePara, together with
                // EnumModuleRef, to fetch this module's configured parameters.
                get;
                set;
            }

            /// <summary>
            /// 当前模块的名称
            /// </summary>
            public string EnumModuleRef
            {
                get;
                set;
            }
        }

        /// <summary>
        /// 枚举表数据维护的Model
        /// </summary>
        [ModelAttribute]
        public class EnumDataManageModel : WebForm<IEnumDataManageProvider>
        {
            /// <summary>
            /// 新增信息窗口的命令
            /// </summary>
            private const string OpenNewEnumInfoWindow = "OpenNewEnumInfoWindow";
            /// <summary>
            /// 修改信息窗口的命令
            /// </summary>
            private const string OpenModifyEnumInfoWindow = "OpenModifyEnumInfoWindow";

            /// <summary>
            /// EnumDataManageModel
            /// </summary>
            private const string EnumDataManageModelName = "EnumDataManageModel";

            /// <summary>
            /// EnumDataManageModel model
            /// </summary>
            /// <param name="domain">model domain</param>
            /// <returns>EnumDataManageModel model</returns>
            public static Model GetThisModel(ModelDomain domain)
            {
                // The name passed here must stay "EnumDataManageModel", because the grid and tree
                // models look this model up by that literal string.
                return domain.GetModel<EnumDataManageModel>(EnumDataManageModelName);
            }

            /// <summary>
            /// 默认切换到与登录用户相同的单位实体
            /// </summary>
            public void SelectUserEntityNode()
            {
                // The message is created before the empty check, but it is sent only when the user
                // has at least one linked unit.
                MSGRefreshVersionEntityTree msg = new MSGRefreshVersionEntityTree();
                IList userEntitys = GetCurrentUserEntitys();
                int entityViewId = GetEntityViewId();
                msg.EntityVeiwId = entityViewId;

                // A user with no linked units gets no message, so the entity tree keeps whatever
                // selection it had.
                if (userEntitys.Count < 1) //如果没有用户单位
                {
                    return;
                }

                // Only the first linked unit is used. The list is filled as strings; a non-string
                // element would give null through the `as` cast.
                string entityKey = userEntitys[0] as string;
                // The parent path is null when the unit key is not found in the view. In that case
                // both the selection entry and UnfoldedKeys receive null.
                string[] parentEntityDataPath = GetParentEntityDataPath(entityViewId, entityKey);

                //默认选定用户单位的节点
                Dictionary<string, string[]> selectedKeys = new Dictionary<string, string[]>();
                selectedKeys.Add(entityKey, parentEntityDataPath);

                //选中和展开节点
                msg.SelectedKeys = selectedKeys;
                // Unfolding the chain of parent keys makes the selected unit's node visible in the
                // tree.
                msg.UnfoldedKeys = parentEntityDataPath;

                //发送通知，选中树节点，展开树节点
                SendMessage(msg);
            }

            /// <summary>
            /// 获取给实体选定视图的父实体的dataPath
            /// </summary>
            /// <param name="entityViewId"></param>
            /// <param name="entityKey"></param>
            /// <returns></returns>
            private string[] GetParentEntityDataPath(int entityViewId, string entityKey)
            {
                // Queries the whole entity view as of the current time. When a current task
                // exists, the query is narrowed to that task's data area. The method then finds
                // the row for the key and returns its ParentsEntityKeyDataPath, or null if the key
                // is absent.
                string[] data = null;
                CaltaFen.ROL.Definitions.EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
                var entityQuery = EntityUtil.NewEntityQuery(Context, entityViewDefine, DateTime.Now);
                CurrentTask task;
                if (CurrentTaskOperators.GetInstance().TryGetCurrentTask(Context, out task))
                {
                    entityQuery.DataAreaCode = task.DataAreaCode;
                }
                var entityTable = entityQuery.ExecuteReader(Context);
                var row = entityTable.FindByEntityKey(entityKey);
                if (row != null)
                {
                    data = row.ParentsEntityKeyDataPath;
                }
                return data;
            }

            /// <summary>
            /// 获取用户对应的单位实体
            /// </summary>
            /// <returns></returns>
            private IList GetCurrentUserEntitys()
            {
                // Fills a fresh list with the entity keys linked to the current ROL user ID. The
                // list is empty when nothing is linked, which SelectUserEntityNode checks.
                UserEntityLinkManager store = Integration.Default.UserEntityLinkManager;
                IList userEntitys = new List<string>();
                int userId = Nep.Context.GetRolContext(Context).UserID;
                store.getUserLinkedEntitysKey(userId, userEntitys);
                return userEntitys;
            }

            /// <summary>
            /// 命令处理
            /// </summary>
            public override void Command()
            {
                // Dispatches on the command name sent from the client. Names not listed here do
                // nothing.
                string commandName = Provider.CommandName;
                switch (commandName)
                {
                    // The two window commands are accepted but need no server work, so they fall
                    // through to break.
                    case OpenNewEnumInfoWindow:
                    case OpenModifyEnumInfoWindow:
                        break;
                    case "LoadEnumDataByPage":
                        int CommandArgsPageIndex;
                        // TryParse leaves 0 when the argument is not an integer, so a malformed
                        // argument asks for the first page. For example, "3" becomes page index 3,
                        // which SetPageBarInfo treats as zero-based and starts at row 60.
                        int.TryParse(Provider.CommandArgs, out CommandArgsPageIndex);
                        SendMessage(new MSGGridPageMsg(CommandArgsPageIndex));
                        break;
                    case "EntityTreeSelected":
                        // The argument must have the form "key;title" with at least one ';',
                        // otherwise reading index 1 throws IndexOutOfRangeException. Only the
                        // first two parts are kept. For example, "0101;Head" sets key "0101" and
                        // title "Head".
                        var selectedEntityKeyAndTitle = Provider.CommandArgs.Split(';');
                        Provider.EntityTreeSelectedKey = selectedEntityKeyAndTitle[0];
                        Provider.EntityTreeSelectedTitle = selectedEntityKeyAndTitle[1];

                        // The current-unit environment variable (CurDw) in the ROL context is set
                        // to the selected key before the grid is told to reload.
                        var rolContext = Nep.Context.GetRolContext(Context);
                        var rolEnvVariable = rolContext.EnvVariables.find(EnvironmentVariables.CurDw);
                        rolEnvVariable.Value = Provider.EntityTreeSelectedKey;
                        // The grid handles this in onUpdataGridByChangeEntity, which reloads data
                        // and form for the same enum table under the new unit.
                        SendMessage(new MSGUpdateEnumDataGridByEntity(Provider.EntityTreeSelectedKey));
                        break;
                    case "ReloadGridData":
                        SendMessage(new MSGReloadGrid());
                        break;
                }
            }
        }

        /// <summary>
        /// 枚举表数据维护模型的左边的枚举目录树的模型
        /// </summary>
        [ModelAttribute]
        public class EnumDefineTreeModel : TreeModel, Actions.ISelect
        {
            /// <summary>
            /// 枚举定义树名称
            /// </summary>
            private const string EnumDefineTreeModelName = "EnumDefineTreeModel";

            /// <summary>
            /// 获取EnumDefineTreeModel
            /// </summary>
            /// <param name="domain">domain</param>
            /// <returns>EnumDefineTreeModel</returns>
            public static Model GetThisModel(ModelDomain domain)
            {
                return domain.GetModel<EnumDefineTreeModel>(EnumDefineTreeModelName);
            }

            /// <summary>
            /// 载入
            /// </summary>
            /// <param name="context">httpcontext</param>
            public override void OnLoad(HttpContext context)
            {
                //如果不是回发

                //选中第一个目录
                if (!this.IsPostBack)
                {
                    // On the first request, a table listed in the module parameters wins. That
                    // dictionary is static and filled by EnumDefineTreeDSModel.OnLoad, and the
                    // first entry's key becomes the selected node.
                    if (EnumDefineTreeDSModel.EnumTablesInModuleParaDic.Count > 0)
                    {
                        SetFirstNodeSelected(EnumDefineTreeDSModel.EnumTablesInModuleParaDic.ElementAt(0).Key);
                    }
                    else
                    {
                        // Without module parameters, the first isolated enum table is preselected.
                        // Its ID string is the same key that GetScriptObjects gives its tree item.
                        var enumList = Common.GetIsolatedEnumTableList();
                        if (enumList.Count > 0)
                        {
                            SetFirstNodeSelected(enumList.ElementAt(0).ID.ToString());

                        }
                        else
                        {
                            // With no table to show, a script is appended to AfterScript that
                            // alerts the user and redirects the window to $.DefaultPageUrl.
                            this.Domain.AfterScript += "alert('没有可以建隔离数据的枚举表!');window.location.href = $.DefaultPageUrl;";
                        }

                    }
                }

                // The base load runs after the provider's selection is set, so it starts with the
                // preselected node already in place.
                base.OnLoad(context);
            }

            /// <summary>
            /// 选中指定枚举树的事件
            /// </summary>
            public void Select()
            {
                int selectedItemKeyToInt;
                // The node key is parsed as a table ID, and a key that is not an integer becomes
                // 0. EnumDataGridModel.onUpdataGrid reloads only when this ID differs from the one
                // it already shows.
                int.TryParse(Provider.SelectedItem.Key, out selectedItemKeyToInt);

                SendMessage(new MSGUpdateEnumDataGrid(selectedItemKeyToInt));
            }

            /// <summary>
            /// 设置第一个树节点选中
            /// </summary>
            /// <param name="code">枚举定义树的第一个节点的Code</param>
            private void SetFirstNodeSelected(string code)
            {
                Dictionary<string, string[]> selectedKeys = new Dictionary<string, string[]>();
                // The chosen code is the single selected key. IsDefaultFirstSelected marks the
                // selection as the automatic one made on first load.
                selectedKeys.Add(code, new string[] { "0" });
                Provider.SelectedKeys = selectedKeys;
                Provider.IsDefaultFirstSelected = true;
            }

        }

        /// <summary>
        /// 枚举表数据维护模型的左边的枚举目录树的数据的模型
        /// </summary>
        [ModelAttribute]
        public class EnumDefineTreeDSModel : WebTreeDataSet
        {
            /// <summary>
            /// 从模块的参数中获取到的表code和title组成的字典
            /// </summary>
            internal static IDictionary<string, string> EnumTablesInModuleParaDic = new Dictionary<string, string>();

            /// <summary>
            /// 获取EnumDefineTreeDSModel
            /// </summary>
            /// <param name="domain">domain</param>
            /// <returns>EnumDefineTreeDSModel</returns>
            public static Model GetThisModel(ModelDomain domain)
            {
                return domain.GetModel<EnumDefineTreeDSModel>("EnumDefineTreeDSModel");
            }

            /// <summary>
            /// 获取当前任务的定义
            /// </summary>
            /// <returns>任务定义</returns>
            private TaskDefine GetCurrentTaskDefine()
            {
                //根据配置文件中的任务Code，取得任务的定义
                var taskId = CurrentTaskOperatorAtProfile.GetTaskFromProfile(Context);

                // Resolves the task ID stored in the profile to its task definition through the
                // runtime view controller. The result may be null if the controller finds no task.
                var runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                var task = runTimeViewController.QueryTaskDefine(taskId);
                return task;
            }

            /// <summary>
            /// 载入模块参数中配置的枚举表
            /// </summary>
            /// <param name="context">上下文</param>
            public override void OnLoad(HttpContext context)
            {
                // The static dictionary is replaced only when EnumDataManageModel exists in the
                // domain. Otherwise it keeps its earlier contents. Being static, it lives for the
                // application domain and is shared by every request and user.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                if (TryGetEnumFromModulePara(out dic))
                {
                    //需要取得实体维护模块的参数
                    EnumTablesInModuleParaDic = dic;
                }
            }

            /// <summary>
            /// 得到树的数据源
            /// </summary>
            /// <returns>树的数据</returns>
            public override IEnumerable<ResultData> GetScriptObjects()
            {


                // There are two sources of nodes: the module's configured tables, or else every
                // isolated enum table.
                if (EnumTablesInModuleParaDic.Count > 0)
                {
                    foreach (var item in EnumTablesInModuleParaDic)
                    {
                        // Configured entries use the parameter value as the node key and the
                        // parameter title as its text, with no Tag.
                        var tableTreeItem = new TreeItem(item.Key, item.Value, false);
                        yield return tableTreeItem;
                    }
                    if (EnumTablesInModuleParaDic.Count == 1)
                    {
                        // With exactly one table, the script clicks the .leftSplitButton element.
                        yield return new EvalScript("$('.leftSplitButton').click()");
                    }
                    // ON_SUCCESS is the last item yielded in both branches.
                    yield return DataItem.ON_SUCCESS;
                }
                else
                {
                    var enumList = Common.GetIsolatedEnumTableList();
                    string text = string.Empty;
                    foreach (var item in enumList)
                    {
                        // The node text puts the table code in brackets before its title. For
                        // example, code "A01" and title "Color" give "[A01]Color".
                        text = string.Format("[{0}]{1}", item.Code, item.Title);
                        // The key is the table ID. Tag is "1" when Common.IsAllowEnumDataIsolated
                        // allows isolated data for that table, else "0".
                        var tableTreeItem = new TreeItem(item.ID.ToString(), text, false)
                        {
                            Tag = Common.IsAllowEnumDataIsolated(item.ID) ? "1" : "0"
                        };
                        yield return tableTreeItem;
                    }
                    if (enumList.Count == 1)
                    {
                        yield return new EvalScript("$('.leftSplitButton').click()");
                    }
                    yield return DataItem.ON_SUCCESS;
                }
            }


            /// <summary>
            /// 尝试从实体维护模块的参数中获取枚举表
            /// </summary>
            /// <param name="enumTableDic">枚举表的key和title构成的字典</param>
            /// <returns>如果枚举数据维护模型不存在，返回false</returns>
            private bool TryGetEnumFromModulePara(out Dictionary<string, string> enumTableDic)
            {
                // The out dictionary is always a new, possibly empty instance, even when false is
                // returned.
                enumTableDic = new Dictionary<string, string>();

                var enumDataManageModel = this.Domain.GetModel<EnumDataManageModel>("EnumDataManageModel");

                //当枚举数据维护模型为null时（此时本方法的调用者是树视图模型，而非本模块），返回false
                if (enumDataManageModel == null)
                {
                    // A null model means EnumDataManageModel is not in this domain, so there is no
                    // tab or module reference to read parameters from.
                    return false;
                }

                string tabRef = enumDataManageModel.Provider.EnumTabRef;
                string moduleRef = enumDataManageModel.Provider.EnumModuleRef;

                // Each parameter value becomes a key and its title the text. Entries whose value
                // is "default" are skipped. A repeated value makes Dictionary.Add throw
                // ArgumentException.
                var paras = Module.GetModuleParas(tabRef, moduleRef);
                foreach (var temp in paras)
                {
                    if (temp.value == "default")
                    {
                        continue;
                    }
                    enumTableDic.Add(temp.value, temp.title);
                }
                return true;
            }

        }

        /// <summary>
        /// 枚举表数据维护模型的工具条模型
        /// </summary>
        [ModelAttribute]
        public class EnumDataManageToolbarModel : WebToolbar
        {
            /// <summary>
            /// Each item name is used three times by AddToolbarItem's callers: as the tool name, as
            /// the command name, and as its image CSS class.
            /// </summary>
            internal const string ItemName_DelEnumData = "DeleteEnumData";
            internal const string ItemName_SaveEnumData = "SaveEnumData";
            internal const string ItemName_AppendOneLine = "AppendOneLine";
            internal const string ItemName_AppendFiveLines = "AppendFiveLines";
            internal const string ItemName_CloseForm = "CloseForm";

            /// <summary>
            /// These are the icon CSS classes used to switch items between enabled and disabled
            /// looks. The grid's save script also uses the save-disabled icon.
            /// </summary>
            internal const string ItemName_DelEnumData_Icon_Enabled = "Icon_Delete";
            internal const string ItemName_DelEnumData_Icon_Disabled = "Icon_Delete_Disabled";
            internal const string ItemName_CloseForm_Icon_Enabled = "Icon_Close";
            internal const string ItemName_SaveEnumData_Icon_Enabled = "Icon_Save";
            internal const string ItemName_SaveEnumData_Icon_Disabled = "Icon_Save_Disabled";
            internal const string ItemName_AppendOneLine_Icon_Enabled = "Icon_Add";
            internal const string ItemName_AppendOneLine_Icon_Disabled = "Icon_Add_Disabled";
            internal const string ItemName_AppendFiveLines_Icon_Ensabled = "Icon_Add";
            internal const string ItemName_AppendFiveLines_Icon_Disabled = "Icon_Add_Disabled";

            /// <summary>
            /// 载入
            /// </summary>
            /// <param name="context">httpcontext</param>
            public override void OnLoad(HttpContext context)
            {
                // All five items are added on every load, postbacks included, after the base load.
                base.OnLoad(context);
                AddToolbarItem(true, ItemName_SaveEnumData, "保  存", "default", 100, ItemName_SaveEnumData, "none", null);
                AddToolbarItem(true, ItemName_DelEnumData, "删  除", "default", 100, ItemName_DelEnumData, "none", null);
                AddToolbarItem(true, ItemName_AppendOneLine, "增加1行", "default", 100, ItemName_AppendOneLine, "none", null);
                AddToolbarItem(true, ItemName_AppendFiveLines, "增加5行", "default", 100, ItemName_AppendFiveLines, "none", null);
                AddToolbarItem(true, ItemName_CloseForm, "关闭", "default", 100, ItemName_CloseForm, "none", null);

                // Initial states are set only on the first request. Save and delete start
                // disabled, while add-one-line, add-five-lines and close start enabled.
                if (!IsPostBack)
                {
                    SetItemState(ItemName_DelEnumData, true, false);
                    SetItemIcon(ItemName_DelEnumData, ItemName_DelEnumData_Icon_Disabled);
                    SetItemState(ItemName_SaveEnumData, true, false);
                    SetItemIcon(ItemName_SaveEnumData, ItemName_SaveEnumData_Icon_Disabled);
                    SetItemState(ItemName_AppendOneLine, true, true);
                    SetItemIcon(ItemName_AppendOneLine, ItemName_AppendOneLine_Icon_Enabled);
                    SetItemState(ItemName_AppendFiveLines, true, true);
                    SetItemIcon(ItemName_AppendFiveLines, ItemName_AppendFiveLines_Icon_Ensabled);
                    SetItemState(ItemName_CloseForm, true, true);
                    SetItemIcon(ItemName_CloseForm, ItemName_CloseForm_Icon_Enabled);
                    // Update pushes the changed item states out once, after all states and icons
                    // are set.
                    this.Update();
                }


            }

            /// <summary>
            /// 命令处理
            /// </summary>
            public override void Command()
            {
                // Save and delete do nothing in this toolbar model. ReloadGridData sends the same
                // MSGReloadGrid as EnumDataManageModel does.
                switch (Provider.CommandName)
                {
                    case ItemName_SaveEnumData:
                        break;

                    case ItemName_DelEnumData:
                        break;
                    case "ReloadGridData":
                        SendMessage(new MSGReloadGrid());
                        break;
                }
            }

            /// <summary>
            /// 添加按钮
            /// </summary>
            /// <param name="canClick">可点击</param>
            /// <param name="name">工具的名称</param>
            /// <param name="title">工具的标题</param>
            /// <param name="target">工具的类型</param>
            /// <param name="width">工具的宽度</param>
            /// <param name="imageCss">css</param>
            /// <param name="itemStyle">item样式</param>
            /// <param name="onClick">工具单击事件</param>
            private void AddToolbarItem(bool canClick, string name, string title, string target, int width, string imageCss, string itemStyle, ToolBarItemClick onClick)
            {
                // Wraps the arguments in a ToolItem and registers it with the click handler. All
                // callers here pass a null handler.
                var tItem = new ToolItem()
                {
                    CanClick = canClick,
                    Name = name,
                    Title = title,
                    Width = width,
                    Target = target,
                    ImageCssClass = imageCss,
                    Style = itemStyle
                };
                this.AddItem(tItem, onClick);
            }
        }

        /// <summary>
        /// 枚举表数据维护模型的内容框模型
        /// </summary>
        public class EnumDataGridProvider : GridProvider, IEnumDataGridProvider
        {
            /// <summary>
            /// 用于在服务器端弹出窗口提示信息
            /// </summary>
            private string _alertMsg;

            /// <summary>
            /// 选中的枚举数据的目录节点的Key
            /// </summary>
            public int SelectedEnumEntityKeyTableId
            {
                // Holds the ID of the enum table shown in the grid. It is 0 until a table is
                // chosen, and every field lookup and query in EnumDataGridModel is keyed on it.
                get;
                set;
            }

            public string AlertMsg
            {
                get
                {
                    return _alertMsg;
                }
                set
                {
                    // The setter appends rather than replaces. Setting "A" and then "B" leaves
                    // "AB", so messages from several steps of one request accumulate.
                    _alertMsg = string.Format("{0}{1}", _alertMsg, value);
                }
            }

            /// <summary>
            /// The page index is zero-based: SetPageBarInfo starts at PageSize × PageIndex.
            /// </summary>
            public int PageIndex
            {
                get;
                set;
            }

            /// <summary>
            /// This flag gates reloads. When a save fails, LoadGridDataAndFormData, onReloadGrid
            /// and onChangeGridPage leave the grid untouched so the user's unsaved edits stay
            /// visible.
            /// </summary>
            public bool IsSavedSuccess
            {
                get;
                set;
            }
        }

        /// <summary>
        /// 枚举数据栅格
        /// </summary>
        [ModelAttribute]
        public class EnumDataGridModel : GridForm<IEnumDataGridProvider>
        {
            /// <summary>
            /// 分页大小
            /// </summary>
            private const int PageSize = 20;

            /// <summary>
            /// 枚举数据栅格模型的名称
            /// </summary>
            private const string EnumDataGridModelName = "EnumDataGridModel";

            /// <summary>
            /// 选中的枚举定义中的所有的字段定义
            /// </summary>
            private ICollection<FieldDefine> _allFieldDefineInSelectdEnumTable;

            /// <summary>
            /// 单位字段定义
            /// </summary>
            private FieldDefine _unitIdFieldDefine;

            /// <summary>
            /// 单位字段定义
            /// </summary>
            internal FieldDefine UnitIdFieldDefine
            {
                get
                {
                    // The unit field is fetched lazily from the selected table. If
                    // Common.GetUserDataFieldDefine returns null, the lookup runs again on every
                    // read.
                    return _unitIdFieldDefine ?? (_unitIdFieldDefine = Common.GetUserDataFieldDefine(Provider.SelectedEnumEntityKeyTableId));
                }
                set
                {
                    _unitIdFieldDefine = value;
                }
            }

            /// <summary>
            /// 得到模块
            /// </summary>
            /// <param name="domain">模块</param>
            /// <returns>模块</returns>
            public static Model GetThisModel(ModelDomain domain)
            {
                return domain.GetModel<EnumDataGridModel>(EnumDataGridModelName);
            }

            /// <summary>
            /// 重写OnLoad方法
            /// </summary>
            /// <param name="context">Context对象</param>
            public override void OnLoad(HttpContext context)
            {
                // Handlers must be registered on every load so that messages sent later in this
                // request reach this model.
                base.OnLoad(context);
                this.Register<MSGUpdateEnumDataGrid>(this.onUpdataGrid);
                this.Register<MSGUpdateEnumDataGridByEntity>(this.onUpdataGridByChangeEntity);
                this.Register<MSGGridPageMsg>(this.onChangeGridPage);
                this.Register<MSGReloadGrid>(this.onReloadGrid);
                // The field list is reloaded on every request for the table ID stored in the
                // provider. Most other methods read this cached collection.
                this._allFieldDefineInSelectdEnumTable = this.GetAllFieldDefineInSelectdEnumTable();
                //非回发，准备数据
                if (!this.IsPostBack)
                {
                    // On the first request the unit field is set explicitly and the save flag is
                    // set to true, so the initial load is not blocked.
                    UnitIdFieldDefine = Common.GetUserDataFieldDefine(Provider.SelectedEnumEntityKeyTableId);
                    Provider.IsSavedSuccess = true;
                    this.LoadGridDataAndFormData();
                }
            }

            /// <summary>
            /// 加载数据
            /// </summary>
            private void LoadGridDataAndFormData()
            {
                // Nothing is loaded after a failed save or when the table has no fields. The grid
                // and form keep their current state.
                if (!this.Provider.IsSavedSuccess || _allFieldDefineInSelectdEnumTable.Count <= 0)    //如果存在无效字段或者保存失败，那么不再更新gridData和Form，保持原来的状态不变
                {
                }
                else
                {
                    // The data source gets only the displayed fields, excluding the unit field, so
                    // its column numbering matches GetShowText and LoadFormData.
                    this.GridDataSource = new EnumDataGridDataSource(Common.GetAllShowFieldDefineInSelectdEnumTable(this._allFieldDefineInSelectdEnumTable, this.UnitIdFieldDefine));
                    // The form has to be loaded before the data so that LoadFormData fills the
                    // current form.
                    this.LoadForm(); //载入表达数据，在父类的OnPrepareRender被调用
                    this.LoadData(); //载入数据
                }
            }

            /// <summary>
            /// 重新载入Form
            /// </summary>
            public void LoadForm()
            {
                this.LoadForm(this.FormId);
            }

            /// <summary>
            /// 表单Id
            /// </summary>
            public override int FormId
            {
                get
                {
                    // The ID is generated once per model instance, the first time it is read while
                    // still 0. It is the absolute value of a new GUID's hash code.
                    if (this._formId == 0)
                    {
                        this._formId = Math.Abs(Guid.NewGuid().GetHashCode());
                    }

                    return this._formId;
                }
            }

            /// <summary>
            /// 响应刷新表数据的消息
            /// </summary>
            /// <param name="sender">发送对象</param>
            /// <param name="msg">消息实体</param>
            private void onReloadGrid(object sender, MSGReloadGrid msg)
            {
                // Reload happens only after a successful save, so a failed save does not wipe the
                // rows the user is editing.
                if (Provider.IsSavedSuccess)
                {
                    this.LoadData();
                }
            }

            /// <summary>
            /// 把字段定义的Code和值组成的string类型转化为组成Dic
            /// </summary>
            /// <param name="enumDataInfo">字段定义的Code和值构成的字符串</param>
            /// <returns></returns>
            private IDictionary<FieldDefine, string> ConvertFormStringToDic(string enumDataInfo)
            {
                // Parses text of the form "CODE:value;CODE:value". For example, "C1:01;C2:Red"
                // maps C1→"01" and C2→"Red". Each part needs a ':' or indexing throws. Every field
                // of the selected table must appear, or the lookup below throws
                // KeyNotFoundException.
                IDictionary<FieldDefine, string> enumDataDic = new Dictionary<FieldDefine, string>();
                IDictionary<string, string> fieldDefineCodeSDic = new Dictionary<string, string>();
                var codeAndValue = enumDataInfo.Split(';');
                foreach (string temp in codeAndValue)
                {
                    var kvp = temp.Split(':');
                    // A repeated code in the text makes Add throw ArgumentException.
                    fieldDefineCodeSDic.Add(kvp[0], kvp[1]);
                }

                foreach (FieldDefine temp in this._allFieldDefineInSelectdEnumTable)
                {
                    var kvp = new KeyValuePair<FieldDefine, string>(temp, fieldDefineCodeSDic[temp.Code]);
                    enumDataDic.Add(kvp);
                }
                return enumDataDic;
            }

            private IDictionary<FieldDefine, string> DictionaryConvert(IDictionary<string, string> stringValueDic)
            {
                // Performs the same field-code mapping as ConvertFormStringToDic, but from an
                // existing dictionary. Every field code of the selected table must be a key.
                IDictionary<FieldDefine, string> d = new Dictionary<FieldDefine, string>();
                foreach (FieldDefine temp in this._allFieldDefineInSelectdEnumTable)
                {
                    var kvp = new KeyValuePair<FieldDefine, string>(temp, stringValueDic[temp.Code]);
                    d.Add(kvp);
                }
                return d;
            }

            /// <summary>
            /// 响应切换数据栅格中的枚举数据的消息
            /// </summary>
            /// <param name="sender">发送对象</param>
            /// <param name="msg">消息实体</param>
            private void onUpdataGrid(object sender, MSGUpdateEnumDataGrid msg)
            {
                // Clicking the table that is already shown does nothing. Switching tables
                // refreshes the field list and the unit field before reloading.
                bool needChangeGrid = Provider.SelectedEnumEntityKeyTableId != msg.SelectedEnumEntityKeyTableId;
                if (needChangeGrid)
                {
                    Provider.SelectedEnumEntityKeyTableId = msg.SelectedEnumEntityKeyTableId;
                    _allFieldDefineInSelectdEnumTable = this.GetAllFieldDefineInSelectdEnumTable();
                    UnitIdFieldDefine = Common.GetUserDataFieldDefine(Provider.SelectedEnumEntityKeyTableId);
                    LoadGridDataAndFormData();
                }
            }

            /// <summary>
            /// 响应切换单位后刷新数据栅格的消息
            /// </summary>
            /// <param name="sender">发送对象</param>
            /// <param name="msg">消息实体</param>
            private void onUpdataGridByChangeEntity(object sender, MSGUpdateEnumDataGridByEntity msg)
            {
                // The table is unchanged; only the unit filter changes, because the load reads
                // EntityTreeSelectedKey again.
                this.LoadGridDataAndFormData();
            }

            /// <summary>
            /// 响应改变数据栅格的页数
            /// </summary>
            /// <param name="sender">发送对象</param>
            /// <param name="msg">消息实体</param>
            private void onChangeGridPage(object sender, MSGGridPageMsg msg)
            {
                // The page index is stored only when the last save succeeded, so a failed save
                // also blocks paging.
                if (Provider.IsSavedSuccess)
                {
                    Provider.PageIndex = msg.PageIndex;
                    this.LoadData();
                }
            }

            /// <summary>
            /// 获取给定ID对应的定义
            /// </summary>
            /// <param name="tableId">表的id</param>
            /// <param name="unitIdColIndex">如这个表有单位id，返回单位Id在实体表的位置，否则返回-1</param>
            /// <returns>枚举定义的字段的实例</returns>
            private IEntityTable GetEnumEntityTableWithDefaultEntityViewByTableId(int tableId, out int unitIdColIndex)
            {
                // Queries the table's default view with the cached fields. Any exception from the
                // query is swallowed and null is returned. unitIdColIndex is -1 when no column
                // matches the unit field.
                ICollection<FieldDefine> allshowFieldDefines = this._allFieldDefineInSelectdEnumTable;
                IEntityViewRuntimeController entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                EntityViewDefine defaultEntityView = entityViewRuntimeController.GetDefaultEntityViewByTable(tableId);
                var entityQuery = DefaultDataAccessProvider.NewEntityQuery(this.Context);
                this.SetEntityQueryAttr(entityQuery, defaultEntityView, allshowFieldDefines, out unitIdColIndex);
                IEntityTable entityTable = null;
                try
                {
                    entityTable = entityQuery.ExecuteQuery(this.Context);
                }
                catch (Exception)
                {
                }
                return entityTable;
            }

            /// <summary>
            /// 设置EntityQuery的属性，如果有单位字段，只取出所选单位和单位为空的数据
            /// </summary>
            /// <param name="entityQuery">entity query</param>
            /// <param name="defaultEntityView">entityview定义</param>
            /// <param name="enumFieldDefines">enum字段定义</param>
            /// <param name="unitIdColIndex">unit id列</param>
            private void SetEntityQueryAttr(IEntityQuery entityQuery, EntityViewDefine defaultEntityView, ICollection<FieldDefine> enumFieldDefines, out int unitIdColIndex)
            {
                // Only the selected columns are loaded, in the order of the field collection.
                entityQuery.LoadMode = EntityLoadMode.SelectedOnly;

                entityQuery.EntityView = defaultEntityView;
                unitIdColIndex = -1;
                if (UnitIdFieldDefine == null)
                {
                    foreach (FieldDefine temp in enumFieldDefines)
                    {
                        entityQuery.AddColumn(temp);
                    }
                }
                else
                {
                    foreach (FieldDefine temp in enumFieldDefines)
                    {
                        if (temp.Code != UnitIdFieldDefine.Code)
                        {
                            entityQuery.AddColumn(temp);
                        }
                        else
                        {
                            // AddColumn returns the column's index in the query; the unit column's
                            // index is kept for the filter below.
                            unitIdColIndex = entityQuery.AddColumn(temp);
                        }
                    }
                }

                if (unitIdColIndex != -1)
                {
                    // The filter keeps rows whose unit column equals the selected unit key or
                    // matches the "is null" entry.
                    var model = (EnumDataManageModel)this.Domain.GetModel<EnumDataManageModel>("EnumDataManageModel");
                    var singleEntityCode = model.Provider.EntityTreeSelectedKey;

                    //隔离模式下，查询某个单位
                    entityQuery.SetColumnFilterValueList(unitIdColIndex, new List<string>() { singleEntityCode, "is null" });
                }
            }

            /// <summary>
            /// 得到每一页的数据
            /// </summary>
            /// <returns>每一页的数据</returns>
            public override GridData LoadGridData()
            {
                // Builds a template grid rather than data rows: a header row and one row-2
                // template, which EnumDataGridDataSource maps onto the floating region.
                var gridData = new GridData();

                this.SetGridDataAttrs(gridData);
                return gridData;
            }

            /// <summary>
            /// 设置GridData的属性
            /// </summary>
            /// <param name="gridData">For gridData</param>
            private void SetGridDataAttrs(GridData gridData)
            {
                // The list always starts with the sequence-number title, so a count of 1 means the
                // table has no displayed fields and the grid stays empty.
                var showNames = this.GetShowText();
                if (showNames.Count == 1)
                {
                    return;
                }
                // Column 0 is left as the region anchor. For example, two displayed fields give
                // three titles and ColCount 4.
                gridData.RowCount = 3;
                gridData.ColCount = showNames.Count + 1;

                // Only the first three columns get widths: 50 for the sequence number, then 150
                // and 250. Further columns keep the grid's default width.
                int[] columnsWidth = new[] { 50, 150, 250 };
                this.SetGridDataColWidth(gridData, columnsWidth);

                //表头
                for (int column = 1; column < gridData.ColCount; column++)
                {
                    // Row 1 gets the header text and row 2 the editable template cell for the same
                    // column. Title index column − 1 maps column 1 to the sequence title.
                    this.SetGridDataHeaderCells(gridData, column, showNames[column - 1]);
                    this.SetGridDataCells(gridData, column);
                }
            }

            /// <summary>
            /// 设置GridData表头的Cell属性
            /// </summary>
            /// <param name="gridData">待插入的gridData</param>
            /// <param name="cloumn">列</param>
            /// <param name="showText">待显示的文本</param>
            private void SetGridDataHeaderCells(GridData gridData, int cloumn, string showText)
            {
                // Header cells are black on button-face colour, centred, and fully locked against
                // input, selection and editing.
                var c = gridData.getCellEx(cloumn, 1);
                c.FontColor = HtmlColor.Parse("#000000");
                c.BackColor = HtmlColor.Parse("buttonface");
                c.HorzAlign = HtmlHAlign.Center;

                c.CanInput = false;
                c.CanSelect = false;
                c.CanRead = false;
                c.CanModify = false;
                c.CanWrite = false;
                c.ShowText = showText;

                gridData.setCell(cloumn, 1, c);
            }

            /// <summary>
            /// 设置GridData内容的Cell属性
            /// </summary>
            /// <param name="gridData">待插入的gridData</param>
            /// <param name="cloumn">列</param>
            private void SetGridDataCells(GridData gridData, int cloumn)
            {
                var c = gridData.getCellEx(cloumn, 2);
                c.FontColor = HtmlColor.Parse("#000000");
                // Column 1, the sequence number, is centred on a cyan background and cannot be
                // edited or selected. Later columns are left-aligned, white, editable string
                // cells.
                c.HorzAlign = cloumn <= 1 ? HtmlHAlign.Center : HtmlHAlign.Left;
                c.BackColor = cloumn == 1 ? HtmlColor.Parse("#aaffff") : HtmlColor.Parse("#FFFFFF");

                c.CanInput = cloumn > 1;
                c.CanRead = true;
                c.Visible = true;
                c.CanModify = cloumn > 1;
                c.CanWrite = cloumn > 1;
                c.CanSelect = cloumn != 1;
                c.DataType = TDataType.Str;
                gridData.setCell(cloumn, 2, c);
            }

            /// <summary>
            /// 设置GridData每一列的属性
            /// </summary>
            /// <param name="gridData">待插入的gridData</param>
            /// <param name="widths">每一列的宽度数组</param>
            private void SetGridDataColWidth(GridData gridData, int[] widths)
            {
                // Grid columns are 1-based, so widths[0] goes to column 1.
                for (int i = 1; i <= widths.Length; i++)
                {
                    gridData.setColWidths(i, widths[i - 1]);
                }
            }

            /// <summary>
            /// 取得Form中最前面的序号列和其它显示的枚举字段的Title
            /// </summary>
            /// <returns>所有的显示的枚举字段Title类表IList&lt;string&gt;()</returns>
            private IList<string> GetShowText()
            {
                // Gives the sequence-number title followed by the titles of the displayed fields,
                // in the same order the data columns use.
                var showTitleString = new List<string>() { "序号" };
                var allShowFieldDefineInSelectdEnumTable = Common.GetAllShowFieldDefineInSelectdEnumTable(this._allFieldDefineInSelectdEnumTable, UnitIdFieldDefine);
                foreach (var temp in allShowFieldDefineInSelectdEnumTable)
                {
                    showTitleString.Add(temp.Title);
                }
                return showTitleString;
            }

            /// <summary>
            /// 取得选中的枚举定义中的所有的字段定义
            /// </summary>
            internal ICollection<FieldDefine> GetAllFieldDefineInSelectdEnumTable()
            {
                // Each call queries the runtime definitions again; it does not read the cached
                // field collection.
                var fieldDefines = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(Provider.SelectedEnumEntityKeyTableId);
                return fieldDefines;
            }

            /// <summary>
            /// LoadFormData
            /// </summary>
            /// <returns>表单数据的列表</returns>
            protected override FormData LoadFormData()
            {
                // The rows go into the floating region named "EnumDataGridRegion", the same ID the
                // data source returns for row 2.
                var data = new FormData();
                var fload = (FormDataFload)data.Fload;
                var fload2 = (FormDataFloadRegion)fload["EnumDataGridRegion"];

                var model = (EnumDataManageModel)this.Domain.GetModel<EnumDataManageModel>("EnumDataManageModel");
                var singleEntityCode = model.Provider.EntityTreeSelectedKey;

                // With no unit selected, either null or the literal text "null", an empty form is
                // returned and no rows are shown.
                if (singleEntityCode == null || singleEntityCode == "null")
                {
                    return new FormData();
                }


                // Returns the rows of the selected unit together with shared rows. It yields an
                // empty list when the query fails.
                var allDataRowsInSelectedEnum = GetAllDataRowsInCurrentEntityTable(singleEntityCode);
                if (allDataRowsInSelectedEnum == null)
                {
                    return new FormData();
                }

                // SetPageBarInfo also appends the page-bar script, so it runs even when there are
                // no rows.
                var dataCount = allDataRowsInSelectedEnum.Count;
                int start, end;
                this.SetPageBarInfo(dataCount, out start, out end);
                if (dataCount == 0)
                {
                    // With no rows, a single placeholder line is added. It carries the field
                    // metadata in ExtentInfo so the client still knows the column layout.
                    var fLoadDataEmpty = new FormDataFloadRegionData();
                    this.SetRegionDataExtentInfoWithNoRecorde(fLoadDataEmpty);
                    fload2.Add(fLoadDataEmpty);
                }
                else
                {
                    var allShowFieldDefineInSelectdEnumTable = Common.GetAllShowFieldDefineInSelectdEnumTable(this._allFieldDefineInSelectdEnumTable, UnitIdFieldDefine);
                    // Rows start through end−1 of the full list make up the current page.
                    for (var j = start; j < end; j++)
                    {
                        var fLoadData = new FormDataFloadRegionData();
                        // start is increased before the call, so the sequence numbers are 1-based
                        // within the whole list. On page 1 (index 1), the first row j=20 gets
                        // number 21. The loop counter j is separate and is not affected.
                        this.SetRowCellsAttr(fLoadData, allDataRowsInSelectedEnum[j], start = start + 1, allShowFieldDefineInSelectdEnumTable);

                        fload2.Add(fLoadData);
                    }
                }
                return data;
            }

            /// <summary>
            /// 设置页数控件的信息
            /// </summary>
            /// <param name="totalCount">总记录数</param>
            /// <param name="startPos">起始序号</param>
            /// <param name="endPos">结束序号</param>
            private void SetPageBarInfo(int totalCount, out int startPos, out int endPos)
            {
                // Worked example: 45 rows give 45/20 = 2 pages plus 1 for the remainder, so 3
                // pages. Page index 2 gives start 40, and since 20 > 45−40, end is 45. Zero rows
                // are counted as 1, so the bar shows one page and one item.
                var pageIndex = this.Provider.PageIndex;
                totalCount = totalCount == 0 ? 1 : totalCount;
                var pageCount = totalCount / PageSize;
                if ((totalCount % PageSize) != 0)
                {
                    pageCount += 1;
                }

                // The braces are passed as format arguments so that the JavaScript object literal
                // survives string.Format.
                var scriptStr = string.Format("$.m('EnumDataManageModel').onSetPageInfo({0}pageIndex:{1},pageCount:{2},itemCount:{3}{4});"
                                              , '{', pageIndex, pageCount, totalCount, '}');
                this.Domain.AfterScript = string.Format("{0}{1}", this.Domain.AfterScript, scriptStr);
                // The end is capped at the row count. A page index past the data gives a start at
                // or beyond the end, so no rows are written.
                startPos = PageSize * pageIndex;
                endPos = PageSize <= totalCount - startPos ? startPos + PageSize : totalCount;
            }

            /// <summary>
            /// 设置一行记录的单元格的属性
            /// </summary>
            /// <param name="data">一行的区域数据</param>
            /// <param name="dataRow">一行记录</param>
            /// <param name="index">当前的行数，因为有分页的问题，所以需要在方法外部改变当前行数</param>
            /// <param name="allShowFieldDefineInSelectdEnumTable">显示的必要的字段</param>
            private void SetRowCellsAttr(FormDataFloadRegionData data, IDataRow dataRow, int index, ICollection<FieldDefine> allShowFieldDefineInSelectdEnumTable)
            {
                // The line key is the row's entity key, which SaveFormData later uses to find the
                // row again. Cell "1" holds the sequence number.
                data.Key = dataRow.EntityKey.ToString();
                var orderNumber = data["1"];
                orderNumber.Value = (index++).ToString();

                var trueShowNames = new StringBuilder();
                var isNullable = string.Empty;
                // A row counts as isolated when its filter field holds a non-empty value other
                // than the shared flag. The client reads the "1"/"0" attribute.
                var isEnumIsolated = IsEnumDataIsolated(dataRow, this.Provider.SelectedEnumEntityKeyTableId);
                data["1"].Attributes["isEnumIsolated"] = isEnumIsolated ? "1" : "0";
                data["1"].Attributes["isDataRow"] = "1";

                //增强编辑状态
                var autoKeyCodeFieldDefine = this.GetAutoKeyCodeFieldDefine();
                // The AUTOKEYCODE field is looked up again for every row, and the row is then
                // checked for references that already hold values. Deletion is refused for rows
                // marked this way.
                bool isRefrencedAndHasData = Common.IsEnumDataIsRefrencedAndHasData(autoKeyCodeFieldDefine, data.Key, Context);
                data["1"].Attributes["isRefAndHasData"] = isRefrencedAndHasData ? "1" : "0";

                for (int column = 0; column < allShowFieldDefineInSelectdEnumTable.Count; column++)
                {
                    // Field k of the displayed list goes into cell k+2, matching the data source's
                    // column numbering and the header layout.
                    var enumCol = (column + 2).ToString();
                    var enumCell = data[enumCol];
                    var fieldDefine = allShowFieldDefineInSelectdEnumTable.ElementAt(column);

                    // The Calc flag is "true" when the field has a calculation expression, despite
                    // being held in isNullable.
                    isNullable = string.IsNullOrEmpty(fieldDefine.Calculation) ? "false" : "true";
                    enumCell.Title = dataRow.GetValue(fieldDefine).AsString;
                    enumCell.Value = dataRow.GetValue(fieldDefine).AsString;
                    enumCell.Attributes["isEnumIsolated"] = isEnumIsolated ? "1" : "0";
                    enumCell.Attributes["isRefAndHasData"] = isRefrencedAndHasData ? "1" : "0";
                    // roc is "0" for isolated rows and "1" for shared rows, the inverse of
                    // isEnumIsolated.
                    enumCell.Attributes["roc"] = isEnumIsolated ? "0" : "1";
                    enumCell.Attributes["isDataRow"] = "1";
                    // Each field adds a segment such as
                    // "Tittle:Name,Code:C2,Value:Red,Type:…,Length:50,Calc:false;". The spelling
                    // "Tittle" and the key "EnunDataInfo" are what the client reads.
                    trueShowNames.AppendFormat("Tittle:{0},Code:{1},Value:{2},Type:{3},Length:{4},Calc:{5};", fieldDefine.Title, fieldDefine.Code, enumCell.Title, fieldDefine.Type, fieldDefine.Size, isNullable);
                }
                var enumDataInfo = trueShowNames.ToString().TrimEnd(';');
                // The final ';' is trimmed, so segments are separated but not terminated by ';'.
                data.ExtentInfo = new Dictionary<string, object> { { "EnunDataInfo", enumDataInfo } };
            }

            /// <summary>
            /// 当无数据记录的时候设置区域数据的数据单元的属性
            /// </summary>
            /// <param name="data">for FormDataFloadRegionData</param>
            private void SetRegionDataExtentInfoWithNoRecorde(FormDataFloadRegionData data)
            {
                // Builds the placeholder line's metadata with the same segment format as a real
                // row, but with empty values. Every cell is marked isolated, so the client treats
                // it as editable.
                var trueShowNames = new StringBuilder();
                var isNullable = string.Empty;
                var allShowFieldDefineInSelectdEnumTable = Common.GetAllShowFieldDefineInSelectdEnumTable(this._allFieldDefineInSelectdEnumTable, UnitIdFieldDefine);
                data["1"].Value = "1";
                data["1"].Attributes["isEnumIsolated"] = "1";
                for (int column = 0; column < allShowFieldDefineInSelectdEnumTable.Count; column++)
                {
                    var enumCol = (column + 2).ToString();
                    var enumCell = data[enumCol];
                    enumCell.Attributes["isEnumIsolated"] = "1";
                    var fieldDefine = allShowFieldDefineInSelectdEnumTable.ElementAt(column);
                    isNullable = string.IsNullOrEmpty(fieldDefine.Calculation) ? "false" : "true";

                    trueShowNames.AppendFormat("Tittle:{0},Code:{1},Value:{2},Type:{3},Length:{4},Calc:{5};", fieldDefine.Title, fieldDefine.Code, string.Empty, fieldDefine.Type, fieldDefine.Size, isNullable);
                }
                var enumDataInfo = trueShowNames.ToString().TrimEnd(';');
                data.ExtentInfo = new Dictionary<string, object> { { "EnunDataInfo", enumDataInfo } };
            }

            /// <summary>
            /// 枚举数据是否被用户隔离的
            /// </summary>
            /// <param name="dataRow">一行数据</param>
            /// <param name="tableId">表示枚举子表的id</param>
            /// <returns>返回枚举数据是否隔离的boolean值</returns>
            [Obsolete("已过时，使用IsEnumDataIsolated(IDataRow dataRow)代替")]
            private bool IsEnumDataIsolated(IDataRow dataRow, int tableId)
            {
                // Finds the table's filter field for user data and reads that value from the row.
                // Any exception, for example when no such field exists, counts as not isolated.
                IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                var filterUserDataFieldDefine = runtimeController.GetFilterUserDataFieldInDictionaryTable(tableId);

                var isEnumIsolated = false;
                try
                {
                    var filterUserDataValue = dataRow.GetValue(filterUserDataFieldDefine).AsString;
                    // An empty value or the shared flag means the row is shared.
                    if (!string.IsNullOrEmpty(filterUserDataValue) && filterUserDataValue != Common.GetSharedEnumFlag(filterUserDataFieldDefine))
                    {
                        isEnumIsolated = true;
                    }
                }
                catch (Exception)
                {
                    isEnumIsolated = false;
                }
                return isEnumIsolated;
            }

            /// <summary>
            /// 取得所有的行
            /// </summary>
            /// <returns>所有行的列表</returns>
            private IList<IDataRow> GetAllDataRowsInCurrentEntityTable(string entityKey)
            {
                // Dimension values are the unit key, when it is non-empty, plus the shared flag.
                // For an empty key, only shared rows are requested.
                IList<IDataRow> allEnumDataRows = new List<IDataRow>();
                var dimensionValues = new List<string>();
                if (!string.IsNullOrEmpty(entityKey))
                {
                    dimensionValues.Add(entityKey);
                }
                dimensionValues.Add(Common.GetSharedEnumFlag(UnitIdFieldDefine));
                // The last argument is false here, while SaveFormData passes true for its write
                // query.
                var entityQuery = Common.GetRunTimeEntityQueryByTableIdInDefaultView(Provider.SelectedEnumEntityKeyTableId, Context, this._allFieldDefineInSelectdEnumTable, dimensionValues, this.UnitIdFieldDefine, false);
                IEntityTable entityTable = null;
                if (entityQuery != null)
                {
                    try
                    {
                        entityTable = entityQuery.ExecuteReader(Context);
                    }
                    catch (Exception exp)
                    {
                        // The query error is appended to AlertMsg, and the method still returns an
                        // empty list rather than null.
                        this.Provider.AlertMsg = exp.Message;
                    }
                }
                if (entityTable == null)
                {
                    return allEnumDataRows;
                }
                allEnumDataRows = entityTable.GetAllRows();

                return allEnumDataRows;
            }

            /// <summary>
            /// 获取自动生成编码列的FieldDefine定义
            /// </summary>
            /// <returns></returns>
            private FieldDefine GetAutoKeyCodeFieldDefine()
            {
                // Returns the field whose code is "AUTOKEYCODE", compared without case, from a
                // fresh definition query. It returns null when the table has no such field.
                var allFDs = this.GetAllFieldDefineInSelectdEnumTable();
                foreach (FieldDefine fd in allFDs)
                {
                    if (fd.Code.ToUpper() == "AUTOKEYCODE")
                    {
                        return fd;
                    }
                }
                return null;
            }

            /// <summary>
            /// 保存表格中的数据
            /// </summary>
            /// <param name="formData">formData</param>
            /// <returns>是否成功</returns>
            protected override bool SaveFormData(FormData formData)
            {
                // The unit field is appended after the displayed fields. Grid cell j therefore
                // still maps to element j−2, and the unit field is last, so both queries load it.
                var allShowFieldDefineInSelectdEnumTable = Common.GetAllShowFieldDefineInSelectdEnumTable(this._allFieldDefineInSelectdEnumTable, UnitIdFieldDefine);
                allShowFieldDefineInSelectdEnumTable.Add(UnitIdFieldDefine);

                var model = (EnumDataManageModel)this.Domain.GetModel<EnumDataManageModel>("EnumDataManageModel");
                var singleEntityCode = model.Provider.EntityTreeSelectedKey;
                // The write query covers the selected unit's rows and the shared rows, the same
                // set the grid shows.
                var allDimensionValuesList = new List<string>() { singleEntityCode, Common.GetSharedEnumFlag(UnitIdFieldDefine) };
                var tableId = Provider.SelectedEnumEntityKeyTableId;
                var entityQuery = Common.GetRunTimeEntityQueryByTableIdInDefaultView(tableId, this.Context, allShowFieldDefineInSelectdEnumTable, allDimensionValuesList, this.UnitIdFieldDefine, true);
                // Every change is mirrored into the design-time table for the same table ID, so
                // both tables must find, delete and append the same keys.
                var designEntityQuery = Common.GetDesignEntityQueryByTableIdInDefaultView(tableId, this.Context, allShowFieldDefineInSelectdEnumTable);
                IEntityTable runTimeEntityTable = null;
                var alertMsg = new StringBuilder();
                IDesignDataTable designDataTable = null;
                StringBuilder stringBuilder = new StringBuilder();//记录日志
                try
                {
                    runTimeEntityTable = entityQuery.ExecuteQuery(this.Context);

                    designDataTable = designEntityQuery.ExecuteQuery(this.Context);
                    // At this point the alert builder is still empty, so the message reads only as
                    // a plain failure. The finally block disposes whichever table is not null.
                    if (runTimeEntityTable == null || designDataTable == null)
                    {
                        this.Provider.AlertMsg = string.Format("保存失败！{0}", alertMsg);
                        this.Provider.IsSavedSuccess = false;
                        return false;
                    }

                    var gridFormData = (FormDataFload)formData.Fload;
                    var gridFormDataRegion = (FormDataFloadRegion)gridFormData["EnumDataGridRegion"];

                    var deleteRowResult = string.Empty;

                    var lineCount = gridFormDataRegion.Count;
                    var checkedDeleteRowEntityKeyValues = new HashSet<string>();
                    var checkedDesignDeleteRowEntityKeyValues = new HashSet<string>();

                    // Rows are matched by a single business key. A table with zero or several key
                    // fields is rejected by throwing, and the outer catch turns that into a failed
                    // save.
                    if (runTimeEntityTable.EntityTableDefine.BizKeyFieldsID.Length != 1)
                    {
                        throw new ROLDataException("只支持枚举一个主键。");
                    }
                    var runtimeKeyFielddefine = runTimeEntityTable.GetFieldByID(runTimeEntityTable.EntityTableDefine.BizKeyFieldsID[0]);
                    if (designDataTable.EntityTableDefine.BizKeyFieldsID.Length != 1)
                    {
                        throw new ROLDataException("只支持枚举一个主键。");
                    }
                    var designKeyFielddefine = designDataTable.GetFieldByID(designDataTable.EntityTableDefine.BizKeyFieldsID[0]);

                    var needToAppendData = false;
                    var needToUpdateData = false;
                    var resultIsTrueForAppend = false;
                    var resultIsTrueForDeleteOrModify = false;
                    // First pass: only lines in the Deleted state are handled.
                    for (var i = 0; i < lineCount; i++)
                    {
                        var gridFormDataRegionData = (FormDataFloadRegionData)gridFormDataRegion[i];

                        //删除记录
                        var stateCode = (FormDataFloadRegionData.StateCode)gridFormDataRegionData.State;
                        if (stateCode == FormDataFloadRegionData.StateCode.Deleted)
                        {
                            //根据主表的主键查询到要删除的记录的行标识
                            var keyValue = new NameValueSet();
                            // The grid line key is written into a key set for the business key
                            // field, and that set is used to find the row in each table.
                            runTimeEntityTable.SetKey(keyValue, runtimeKeyFielddefine, gridFormDataRegionData.Key);
                            var deleteRow = runTimeEntityTable.FindRow(keyValue.ToDimValueSet());
                            var designkeyValue = new NameValueSet();
                            designDataTable.SetKey(designkeyValue, designKeyFielddefine, gridFormDataRegionData.Key);
                            var designDeleteRow = designDataTable.FindRow(designkeyValue.ToDimValueSet());

                            //运行期表或设计期表中已经没有这条枚举数据时，跳过这条记录
                            if (deleteRow == null)
                            {
                                // A line whose row is missing in either table is skipped with a
                                // message, and the remaining lines continue.
                                alertMsg.AppendFormat("运行期表【{0}】不存在主键为{1}的枚举数据！", runTimeEntityTable.EntityTableDefine.TableName, gridFormDataRegionData.Key);
                                continue;
                            }
                            else if (designDeleteRow == null)
                            {
                                alertMsg.AppendFormat("设计期表【{0}】不存在主键为{1}的枚举数据！", designDataTable.EntityTableDefine.TableName, gridFormDataRegionData.Key);
                                continue;
                            }
                            //共享的枚举不允许被删除
                            bool rowCanBeDeleted = Common.IsEnumDataIsolated(deleteRow, UnitIdFieldDefine, Common.GetSharedEnumFlag(UnitIdFieldDefine));

                            // Shared rows, those without an isolated unit value, are never
                            // deleted; the line is skipped with a message.
                            if (!rowCanBeDeleted)
                            {
                                alertMsg.AppendFormat("代码为{0}的枚举为共享枚举，删除失败！", gridFormDataRegionData.Key);
                                continue;
                            }

                            #region 被引用且有记录值的，不能被删除
                            var autoKeyCodeFieldDefine = this.GetAutoKeyCodeFieldDefine();
                            bool isRefrencedAndHasData = Common.IsEnumDataIsRefrencedAndHasData(autoKeyCodeFieldDefine, gridFormDataRegionData.Key, Context);
                            if (isRefrencedAndHasData)
                            {
                                // The message shows the row's first two columns.
                                alertMsg.AppendFormat("{0}【{1}】的数据被引用且已经存在值，不能删除！", deleteRow.GetAsString(0), deleteRow.GetAsString(1));
                                continue;
                            }
                            #endregion
                            else
                            {
                                // The row is deleted in both tables. needToUpdateData makes the
                                // pass commit, and the log text records the key.
                                runTimeEntityTable.DeleteRow(deleteRow.RowKeyData);
                                designDataTable.DeleteRow(designDeleteRow.RowKeyData);
                                deleteRow.ValidateAll();
                                designDeleteRow.ValidateAll();
                                needToUpdateData = true;
                                stringBuilder.AppendFormat("删除了代码为{0}的记录；", gridFormDataRegionData.Key);
                            }
                        }
                    }
                    if (needToUpdateData)
                    {
                        // Because of `&&`, the design table is committed only if the runtime
                        // commit returns true. Both tables are then re-queried so the next pass
                        // sees the rows left after deletion.
                        resultIsTrueForDeleteOrModify = runTimeEntityTable.CommitChanges(true) && designDataTable.CommitChanges(true);
                        runTimeEntityTable = entityQuery.ExecuteQuery(this.Context);
                        designDataTable = designEntityQuery.ExecuteQuery(this.Context);
                    }
                    // The flag is reset so the modify pass commits only if it changes something
                    // itself.
                    needToUpdateData = false;
                    for (var i = 0; i < lineCount; i++)
                    {
                        var gridFormDataRegionData = (FormDataFloadRegionData)gridFormDataRegion[i];

                        //修改记录
                        if (gridFormDataRegionData.State == (int)FormDataFloadRegionData.StateCode.Modified)
                        {
                            //DataGrid修改值不会导致行key或单位Code改变。所以可以通过设置key里的值来找到指定字段
                            var keyValue = new NameValueSet();
                            // A modified line keeps its original key and unit, so the same key
                            // lookup finds the stored row.
                            runTimeEntityTable.SetKey(keyValue, runtimeKeyFielddefine, gridFormDataRegionData.Key);
                            var modifyRow = runTimeEntityTable.FindRow(keyValue.ToDimValueSet());

                            var designkeyValue = new NameValueSet();
                            designDataTable.SetKey(designkeyValue, designKeyFielddefine, gridFormDataRegionData.Key);
                            var designModifyRow = designDataTable.FindRow(designkeyValue.ToDimValueSet());

                            // A modified line whose row is missing in either table is skipped
                            // silently.
                            if (modifyRow == null || designModifyRow == null)
                            {
                                continue;
                            }
                            //而被修改的记录的共享标识必须是非共享的，不能修改共享的枚举数据
                            bool rowCanBeModified = Common.IsEnumDataIsolated(modifyRow, UnitIdFieldDefine, Common.GetSharedEnumFlag(UnitIdFieldDefine));
                            // Shared rows are never modified; the line is skipped with a message.
                            if (!rowCanBeModified)
                            {
                                alertMsg.AppendFormat("代码为{0}的枚举为共享枚举，修改失败！", gridFormDataRegionData.Key);
                                continue;
                            }
                            //修改的行先删除再插入，所以修改后的代码被其它行占用时不修改，以免删除后无法再插入
                            var modifiedCode = gridFormDataRegionData["2"].Value;
                            // Column "2" holds the first displayed field, the enum code. The check
                            // runs before deletion because a modified row is deleted and
                            // re-inserted; if the new code is taken, the re-insert could not
                            // happen after the delete.
                            if (this.IsEnumCodeTakenAfterSave(modifiedCode, modifyRow, allShowFieldDefineInSelectdEnumTable.ElementAt(0), runTimeEntityTable, gridFormDataRegion, gridFormDataRegionData))
                            {
                                alertMsg.Append(this.SetErrorStrWhenEnumCodeExist(modifiedCode, runTimeEntityTable));
                                continue;
                            }
                            // Keys recorded here are the only Modified lines the insert pass will
                            // re-append, so a modification skipped above is never re-inserted.
                            if (!checkedDeleteRowEntityKeyValues.Contains(modifyRow.EntityKeyData))
                            {
                                checkedDeleteRowEntityKeyValues.Add(modifyRow.EntityKeyData);
                            }
                            //实现是 删除指定行，然后再插入这行数据
                            runTimeEntityTable.DeleteRow(modifyRow.RowKeyData);
                            // The row is only deleted here. Its new values are written in the
                            // insert pass, after this deletion is committed.
                            modifyRow.ValidateAll();
                            if (!checkedDesignDeleteRowEntityKeyValues.Contains(designModifyRow.EntityKeyData))
                            {
                                checkedDesignDeleteRowEntityKeyValues.Add(designModifyRow.EntityKeyData);
                            }
                            designDataTable.DeleteRow(designModifyRow.RowKeyData);
                            designModifyRow.ValidateAll();
                            needToUpdateData = true;
                        }
                    }

                    if (needToUpdateData)
                    {
                        // This result replaces the one from the delete pass. When both passes
                        // commit, only the modify pass's outcome is kept.
                        resultIsTrueForDeleteOrModify = runTimeEntityTable.CommitChanges(true) && designDataTable.CommitChanges(true);
                        runTimeEntityTable = entityQuery.ExecuteQuery(this.Context);
                        designDataTable = designEntityQuery.ExecuteQuery(this.Context);
                    }

                    // These are the dimension names of the business key fields, used to re-append
                    // modified rows under their old key. Both are empty when the runtime key field
                    // is null.
                    var unitIdCode = runtimeKeyFielddefine == null ? string.Empty : DefaultDataAccessProvider.NewDataAssist(this.Context).GetFieldDimensionName(runtimeKeyFielddefine);
                    var unitIdDesignCode = runtimeKeyFielddefine == null ? string.Empty : DefaultDataAccessProvider.NewDesignDataAssist(this.Context).GetFieldDimensionName(designKeyFielddefine);

                    //添加记录，新增和修改的记录都在这里插入
                    for (int i = 0; i < lineCount; i++)
                    {
                        // Third pass: Inserted lines and re-appended Modified lines get their
                        // values written here.
                        var gridFormDataRegionData = (FormDataFloadRegionData)gridFormDataRegion[i];
                        var repeatLine = 0;
                        var firstEnumColumn = allShowFieldDefineInSelectdEnumTable.ElementAt(0);
                        var hasConfilect = false;

                        var stateCode = (FormDataFloadRegionData.StateCode)gridFormDataRegionData.State;
                        if (stateCode != FormDataFloadRegionData.StateCode.Inserted && stateCode != FormDataFloadRegionData.StateCode.Modified)
                        {
                            continue;
                        }
                        // A Modified line is re-appended only if its key was recorded when its row
                        // was deleted. This relies on the grid line key matching the row's
                        // EntityKeyData.
                        if (stateCode == FormDataFloadRegionData.StateCode.Modified && !checkedDeleteRowEntityKeyValues.Contains(gridFormDataRegionData.Key))
                        {
                            continue;
                        }

                        // The code in cell "2" is checked against the runtime table as re-queried
                        // after the earlier commits. A modified row's old code is already gone, so
                        // keeping the same code does not conflict.
                        hasConfilect = this.CheckEnumCodeExist(gridFormDataRegionData["2"].Value, firstEnumColumn, runTimeEntityTable, out deleteRowResult);
                        #region 运行时&&设计时处理新增
                        if (hasConfilect)
                        {
                            alertMsg.Append(deleteRowResult);
                        }
                        else
                        {
                            IDataRow appendNewRow;
                            IDataRow designAppendNewRow;
                            // A modified line is re-appended with its original key in both tables,
                            // which needs both dimension names and both deletion records.
                            if (!string.IsNullOrEmpty(unitIdCode) && checkedDeleteRowEntityKeyValues.Contains(gridFormDataRegionData.Key) && !string.IsNullOrEmpty(unitIdDesignCode) && checkedDesignDeleteRowEntityKeyValues.Contains(gridFormDataRegionData.Key) && gridFormDataRegionData.State == (int)FormDataFloadRegionData.StateCode.Modified)
                            {
                                //被修改的记录沿用原来的主键重新插入
                                var dimValueSet = new DimValueSet(runTimeEntityTable.RowDimensions);
                                dimValueSet[unitIdCode] = gridFormDataRegionData.Key;
                                appendNewRow = runTimeEntityTable.AppendRow(dimValueSet);
                                var designDimValueSet = new DimValueSet(designDataTable.RowDimensions);
                                designDimValueSet[unitIdDesignCode] = gridFormDataRegionData.Key;
                                designAppendNewRow = designDataTable.AppendRow(designDimValueSet);
                            }
                            else
                            {
                                // A new line gets a new runtime row. That row's entity key becomes
                                // the design row's key, so the two tables stay paired.
                                appendNewRow = runTimeEntityTable.NewEmptyRow(true);
                                var designDimValueSet = new DimValueSet(designDataTable.RowDimensions);
                                designDimValueSet[unitIdDesignCode] = appendNewRow.EntityKey;
                                designAppendNewRow = designDataTable.AppendRow(designDimValueSet);
                            }

                            // Cell j maps to displayed field j−2. Empty cells are counted.
                            for (int j = 2; j < gridFormDataRegionData.Count; j++)
                            {
                                var dataCell = gridFormDataRegionData[j.ToString()];
                                appendNewRow.SetValue(allShowFieldDefineInSelectdEnumTable.ElementAt(j - 2), dataCell.Value);
                                designAppendNewRow.SetValue(allShowFieldDefineInSelectdEnumTable.ElementAt(j - 2), dataCell.Value);
                                if (string.IsNullOrEmpty(dataCell.Value))
                                {
                                    repeatLine++;
                                }
                            }

                            // The unit is stamped and the row counted only when at least one cell
                            // has a value. For example, a line with Count 5 has three data cells,
                            // and all three empty gives repeatLine 3, so it is not counted.
                            if (repeatLine != (gridFormDataRegionData.Count - 2))
                            {
                                var entityCode = ((EnumDataManageModel)Domain.GetModel<EnumDataManageModel>("EnumDataManageModel")).Provider.EntityTreeSelectedKey;

                                // The unit field is set to the selected unit key, so every saved
                                // row belongs to that unit.
                                appendNewRow.SetValue(this.UnitIdFieldDefine, entityCode);
                                designAppendNewRow.SetValue(this.UnitIdFieldDefine, entityCode);
                                appendNewRow.ValidateAll();
                                designAppendNewRow.ValidateAll();
                                needToAppendData = true;
                                stringBuilder.AppendFormat("添加了代码为{0}的记录；", appendNewRow.EntityKey);
                            }
                        }
                        #endregion
                    }

                    try
                    {
                        // Here too, the design table commits only if the runtime commit returns
                        // true.
                        if (needToAppendData)
                        {
                            resultIsTrueForAppend = runTimeEntityTable.CommitChanges(true) && designDataTable.CommitChanges(true);
                        }
                    }
                    catch (InvalidParentEntityValueException exp)
                    {
                        // A missing parent entity is reported by listing each offending value from
                        // the exception's error infos.
                        alertMsg.AppendFormat("父节点设置错误：不存在代码为");
                        InvalidEntityErrorInfos eeInfo = exp.EntityErrorInfos;
                        foreach (InvalidEntityValueInfo info in eeInfo)
                        {
                            alertMsg.AppendFormat("【{0}】", info.OtherInfo);
                        }
                        alertMsg.Append("的枚举。");
                        // The message is rethrown as a plain exception. The outer catch moves it
                        // into AlertMsg and marks the save failed.
                        throw new Exception(alertMsg.ToString());
                    }

                    // Success means at least one pass committed. Lines skipped along the way are
                    // still listed after "其中：".
                    if (resultIsTrueForAppend || resultIsTrueForDeleteOrModify)
                    {
                        // The script disables the save button, clears the client's changed flag
                        // and shows the alert. JavaScriptStringEncode keeps the message valid
                        // inside the single-quoted string.
                        string afterScript = string.Format("$.m('EnumDataManageToolbarModel').DisabledButton('{0}', '{1}');$.m('EnumDataGridModel')._isGridValueChanged=false;jAlert('保存成功！{2}{3}', '系统提示', null)",
                                                                          EnumDataManageToolbarModel.ItemName_SaveEnumData, EnumDataManageToolbarModel.ItemName_SaveEnumData_Icon_Disabled,
                                                                          string.IsNullOrEmpty(alertMsg.ToString()) ? "" : "其中：", HttpUtility.JavaScriptStringEncode(alertMsg.ToString()));

                        this.Domain.AfterScript += afterScript;
                        // The same log text is written once for each table name.
                        Common.WritLog(Context, runTimeEntityTable.EntityTableDefine.TableName, stringBuilder.ToString());
                        Common.WritLog(Context, designDataTable.EntityTableDefine.TableName, stringBuilder.ToString()); //记录日志
                        runTimeEntityTable.Dispose();
                        designDataTable.Dispose();
                        this.Provider.IsSavedSuccess = true;
                    }
                    else
                    {
                        // When there are no lines and nothing was committed, the save counts as
                        // successful and the toolbar is reset.
                        if (lineCount == 0)
                        {
                            this.SetToolbarAndGridStatusWhenGridHasNoChange();
                            Provider.IsSavedSuccess = true;
                            return true;
                        }
                        // The failure message lists the reasons collected for each skipped line.
                        this.Provider.AlertMsg = string.Format("保存失败！{0}", alertMsg.ToString());
                        runTimeEntityTable.Dispose();
                        designDataTable.Dispose();
                        this.Provider.IsSavedSuccess = false;
                    }
                }
                catch (Exception exp)
                {
                    // Every exception in the save, including the single-key check and the rethrown
                    // parent-value error, ends up here. The message is appended to AlertMsg and
                    // the exception is recorded on the context.
                    this.Provider.AlertMsg = exp.Message;
                    this.Provider.IsSavedSuccess = false;
                    Context.MarkException(exp);
                }
                finally
                {
                    // The finally block disposes whichever tables are still referenced, on every
                    // exit path including the early return.
                    if (runTimeEntityTable != null)
                    {
                        runTimeEntityTable.Dispose();
                    }

                    if (designDataTable != null)
                    {
                        designDataTable.Dispose();
                    }
                }
                // The return value is the provider flag, which the reload and paging handlers also
                // check.
                return Provider.IsSavedSuccess;
            }

            /// <summary>
            /// 检查枚举的Code是否存在
            /// </summary>
            /// <param name="newValue">datagrid表格的输入的新行的枚举表的Code的值</param>
            /// <param name="enumCodeDefine">第一列的枚举的Code的字段</param>
            /// <param name="entityTable">运行期的表</param>
            /// <param name="errorStr">输错误信息字符串</param>
            /// <returns>是否枚举Code已经存在</returns>
            private bool CheckEnumCodeExist(string newValue, FieldDefine enumCodeDefine, IEntityTable entityTable, out string errorStr)
            {
                // Whether the code exists is decided by Common.IsEnumCodeExistInEntityTable. When
                // it does, the error text names the table and the selected unit's title, otherwise
                // it is empty.
                bool hasEnumCodeExistInEntityTable = Common.IsEnumCodeExistInEntityTable(newValue, enumCodeDefine, entityTable);
                if (hasEnumCodeExistInEntityTable)
                {
                    errorStr = SetErrorStrWhenEnumCodeExist(newValue, entityTable);
                }
                else
                {
                    errorStr = "";
                }
                return hasEnumCodeExistInEntityTable;
            }

            /// <summary>
            /// 修改后的枚举代码在保存后是否被其它行占用：表中本次未修改的行，或表格中其它新增、修改的行
            /// </summary>
            private bool IsEnumCodeTakenAfterSave(string newValue, IDataRow modifyRow, FieldDefine enumCodeDefine, IEntityTable entityTable, FormDataFloadRegion gridRegion, FormDataFloadRegionData modifyLine)
            {
                // The code counts as taken by another changed grid line when that line's cell "2"
                // equals the new code. The line being checked and lines in other states are
                // ignored.
                var modifiedKeys = new HashSet<string>();
                for (var i = 0; i < gridRegion.Count; i++)
                {
                    var line = gridRegion[i];
                    if (line == modifyLine || (line.State != (int)FormDataFloadRegionData.StateCode.Modified && line.State != (int)FormDataFloadRegionData.StateCode.Inserted))
                    {
                        continue;
                    }
                    if (line.State == (int)FormDataFloadRegionData.StateCode.Modified)
                    {
                        // Keys of other modified lines are collected, because their stored codes
                        // may change in this save and must not count as conflicts.
                        modifiedKeys.Add(line.Key);
                    }
                    if (line["2"].Value == newValue)
                    {
                        return true;
                    }
                }
                // The code also counts as taken by a stored row other than this one or another
                // modified row. For example, if A changes 01→02 while B changes 02→03, stored B is
                // ignored and grid B holds 03, so 02 is free for A.
                foreach (IDataRow row in entityTable.GetAllRows())
                {
                    if (row.EntityKeyData != modifyRow.EntityKeyData && !modifiedKeys.Contains(row.EntityKeyData) && row.GetValue(enumCodeDefine).AsString == newValue)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// 重复了枚举Code，设置错误信息
            /// </summary>
            /// <param name="newValue">为枚举的Code值</param>
            /// <param name="entityTable">为运行时的表</param>
            /// <returns>为错误信息的字符串</returns>
            private string SetErrorStrWhenEnumCodeExist(string newValue, IEntityTable entityTable)
            {
                // The unit title stays empty when EnumDataManageModel is not in the domain.
                var unitCode = "";
                var model = this.Domain.GetModel<EnumDataManageModel>("EnumDataManageModel");
                if (model != null)
                {
                    unitCode = model.Provider.EntityTreeSelectedTitle;
                }
                string errorStr = string.Format("代码为【{0}】的枚举在枚举表【{1}】，单位【{2}】中已经存在！"
                                                            , newValue, entityTable.EntityTableDefine.TableName, unitCode);

                return errorStr;
            }

            /// <summary>
            /// 保存失败没有数据更新的时候，设置按钮和Grid的状态，以免不保存仍提示需要确定是否保存
            /// </summary>
            private void SetToolbarAndGridStatusWhenGridHasNoChange()
            {
                // The script disables the save button and clears the client's changed flag, so the
                // client stops treating the grid as changed. It also marks the save as successful.
                this.Domain.AfterScript += string.Format("$.m('EnumDataManageToolbarModel').DisabledButton('{0}', '{1}');$.m('EnumDataGridModel')._isGridValueChanged=false;"
                                                                            , EnumDataManageToolbarModel.ItemName_SaveEnumData, EnumDataManageToolbarModel.ItemName_SaveEnumData_Icon_Disabled);
                this.Provider.IsSavedSuccess = true;
            }
        }

        /// <summary>
        /// 枚举表数据维护模型的栅格的图形数据源，用这种方式可以提高控件加载的速度.
        /// </summary>
        public class EnumDataGridDataSource : IGridDataSource, ITDAttributeAdapter
        {
            /// <summary>
            /// 显示的字段的定义
            /// </summary>
            private ICollection<FieldDefine> _allShowFieldDefine;

            /// <summary>
            /// From AttributeNames
            /// </summary>
            private readonly string[] _attributeNames = new[] { "fIdentity", "fFS", "dF", "iM", "vM", "iMT", "tM", "sETree", "isEnumIsolated", "isDataRow", "fieldLength", "canContainChinese", "isNullable", "isRefAndHasData" };

            /// <summary>
            /// Initializes a new instance of the EnumDataGridDataSource class，枚举表数据维护模型的栅格的图形数据源的构造函数.
            /// </summary>
            /// <param name="allShowFieldDefines">显示的表字段的定义</param>
            public EnumDataGridDataSource(ICollection<FieldDefine> allShowFieldDefines)
            {
                // The collection is kept as given and indexed by column in GetAttrValue. Column 2
                // maps to element 0.
                this._allShowFieldDefine = allShowFieldDefines;
            }

            /// <summary>
            /// Gets or sets a value indicating whether the data is permillage data.
            /// </summary>
            public bool IsPermillage
            {
                get;
                set;
            }

            /// <summary>
            /// Obtain the area which the specified cell is located in.
            /// </summary>
            /// <param name="gridData">请求数据的gridData</param>
            /// <param name="rowNum">请求数据的行</param>
            /// <param name="colNum">请求数据的列</param>
            /// <returns>为区域Id</returns>
            public string GetRegionId(GridData gridData, int rowNum, int colNum)
            {
                // Only grid row 2, the template row, belongs to a region, and it is always
                // "EnumDataGridRegion".
                if (rowNum.Equals(2))
                {
                    return "EnumDataGridRegion";
                }
                return null;
            }

            /// <summary>
            /// Obtain the data binding properties of the specified cell.
            /// </summary>
            /// <param name="gridData">GridData</param>
            /// <param name="rowNum">行</param>
            /// <param name="colNum">列</param>
            /// <returns>表格的联系数据</returns>
            public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
            {
                if (!rowNum.Equals(2))
                {
                    return null;
                }

                // The link ID is the column number as text. It matches the cell keys "1", "2", …
                // that LoadFormData fills.
                return colNum.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Obtain the floating region the specified cell is located in.
            /// </summary>
            /// <param name="gridData">gridData</param>
            /// <param name="rowNum">行号</param>
            /// <param name="colNum">列号</param>
            /// <returns>区域定义的Id</returns>
            public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
            {
                // The floating region is anchored only at row 2, column 0.
                if ((rowNum == 2) && (colNum == 0))
                {
                    return "EnumDataGridRegion";
                }

                return null;
            }

            /// <summary>
            /// Obtain the kind of the area which the specified cell is located in.
            /// </summary>
            /// <param name="gridData">请求数据的gridData</param>
            /// <param name="rowNum">请求数据的行</param>
            /// <param name="colNum">请求数据的列</param>
            /// <returns>为区域类型</returns>
            public string GetRegionKind(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum.Equals(2))
                {
                    // Row 2 is a floating region, so it repeats once for each form data line.
                    return DataRegionKind.Float.ToString(); //浮动数据区域
                }
                return null;
            }

            /// <summary>
            /// Load the data for each page.
            /// </summary>
            /// <returns>每一页的数据</returns>
            public GridData LoadGridData()
            {
                // Grid data comes from EnumDataGridModel.LoadGridData; this data source does not
                // support building it.
                throw new NotSupportedException();
            }

            /// <summary>
            /// Gets _attributeNames
            /// </summary>
            public string[] AttributeNames
            {
                get
                {
                    return this._attributeNames;
                }
            }

            /// <summary>
            /// Obtain the specified extended GridData after the reading values.
            /// </summary>
            /// <param name="gridData">gridData</param>
            /// <param name="rowNum">rowNum</param>
            /// <param name="colNum">colNum</param>
            /// <param name="attrName">attrName</param>
            /// <returns>The GridData</returns>
            public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
            {
                // Rows 1 and below and columns 0–1 (header and sequence number) have no field
                // attributes.
                if (rowNum < 2)
                {
                    return null;
                }

                if (colNum < 2)
                {
                    return null;
                }

                switch (attrName)
                {
                    case "fieldLength":
                        // Field length is the field's Size, so the client can limit input length.
                        return this._allShowFieldDefine.ElementAt(colNum - 2).Size.ToString();
                    case "canContainChinese":
                        // "canContainChinese" is "1" when the field code contains "TITLE" in any
                        // case.
                        return this._allShowFieldDefine.ElementAt(colNum - 2).Code.ToUpperInvariant().Contains("TITLE") ? "1" : "0";
                    case "isNullable":
                        // This uses the field's Nullable flag, unlike the Calc flag in ExtentInfo,
                        // which tests for a calculation expression.
                        return this._allShowFieldDefine.ElementAt(colNum - 2).Nullable ? "1" : "0";
                    case "isDataRow":
                        return "1";
                }

                return null;
            }

            /// <summary>
            /// Assignments, not supported.
            /// </summary>
            /// <param name="gridData">gridData</param>
            /// <param name="rowNum">行号</param>
            /// <param name="colNum">列号</param>
            /// <param name="attrName">属性名</param>
            /// <param name="attrValue">属性值</param>
            public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
            {
                // Attributes are read-only through this data source; every write throws.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 枚举数据栅格的Provider接口
        /// </summary>
        [ModelProviderAttribute(typeof(EnumDataGridProvider))]
        public interface IEnumDataGridProvider : IGridProvider
        {
            /// <summary>
            /// 选中的枚举数据的目录节点的Key
            /// </summary>
            int SelectedEnumEntityKeyTableId
            {
                // Implemented by EnumDataGridProvider. The grid model reaches these members only
                // through this interface.
                get;
                set;
            }

            /// <summary>
            /// 当前页
            /// </summary>
            int PageIndex
            {
                get;
                set;
            }

            /// <summary>
            /// 是否保存成功
            /// </summary>
            bool IsSavedSuccess
            {
                get;
                set;
            }

            /// <summary>
            /// 提示信息
            /// </summary>
            string AlertMsg
            {
                get;
                set;
            }
        }

        /// <summary>
        /// 枚举数据维护的Provider接口
        /// </summary>
        [ModelProviderAttribute(typeof(EnumDataManageProvider))]
        public interface IEnumDataManageProvider : IWebFormProvider
        {
            /// <summary>
            /// 选择的单位key
            /// </summary>
            string EntityTreeSelectedKey
            {
                // Implemented by EnumDataManageProvider. Other models read the current unit
                // through this member after looking up EnumDataManageModel by name.
                get;
                set;
            }

            /// <summary>
            /// 选择的单位名称
            /// </summary>
            string EntityTreeSelectedTitle
            {
                get;
                set;
            }

            /// <summary>
            /// 当前的tab名称
            /// </summary>
            string EnumTabRef
            {
                get;
                set;
            }

            /// <summary>
            /// 当前模块的名称
            /// </summary>
            string EnumModuleRef
            {
                get;
                set;
            }
        }
    }
}
