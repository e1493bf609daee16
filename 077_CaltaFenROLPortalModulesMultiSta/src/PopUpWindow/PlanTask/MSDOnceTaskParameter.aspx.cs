/*
 * Runs the server side of a pop-up where a user picks synchronization schemes for a single-run
 * plan task. A tree data set returns scheme groups one level at a time, and tags each node with
 * the ids of its neighbouring siblings. On first load, the form model reads a task id through its
 * provider and restores that task's saved schemes and entity ids into the page. On later commands
 * it fills the scheme list for the chosen group, or broadcasts the chosen scheme's sync type and
 * increment flag. Submit splits the comma-separated selection and passes it on as a
 * SelectSchemesMsg for other models to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Common;

using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.PlanTask
{
    /// <summary>
    /// 任务计划方式参数-单次任务
    /// </summary>
    [UsingModelsAttribute(typeof(MSDPlanTaskParameter.msdPlanTaskSynchGroupTreeDSModel), new Type[] { typeof(MSDPlanTaskParameter.msdPlanTaskFormModel), typeof(MSDPlanTaskParameter.msdPlanTaskSynchGroupTreeModel) })]
    public partial class MSDPlanTaskParameter: ModelUserControl
    {
        // Holds the resolved app-relative script folder. It is assigned only on the first request.
        public string BaseJsUrl
        {
            get;
            set;
        }

        // Holds the planTaskId query-string value, which is null when that parameter is absent.
        public string PlanTaskId
        { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks neither property is assigned, so both stay null for that request.
            if (!IsPostBack)
            {
                BaseJsUrl = ResolveUrl("~/Modules/MultiStageDeploy/Script/");
                PlanTaskId = Request.QueryString["planTaskId"];
            }
        }

        /// <summary>
        /// 同步方案分组树DataSet
        /// </summary>
        [Model]
        public class msdPlanTaskSynchGroupTreeDSModel : TreeDataSet, IResultScriptModel
        {
            /// <summary>
            /// Key of the synthetic root node. Command compares the selected key with the same
            /// literal "AllSchemes" to load every scheme, so the two values must stay equal.
            /// </summary>
            private string RootKey = "AllSchemes";
            private string RootTitle = "全部同步方案";

            /// <summary>
            /// An empty ParentId means the first fetch, which yields only the root node. A ParentId
            /// equal to RootKey yields the top-level groups. Any other ParentId is treated as a
            /// numeric group id and yields that group's children.
            /// </summary>
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                if (string.IsNullOrEmpty(ParentId))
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
                {
                    // The current user's id is passed to every manager lookup below.
                    int userId = Context.GetRolContext().UserID;

                    List<SynchSchemeGroup> list = new List<SynchSchemeGroup>();

                    if (ParentId == RootKey)
                    {
                        //不过滤权限：因为管理分组权限是加在操作分组的权限下面
                        MSDManagerFactory.GetDataManageInstance().GroupManager.GetRootGroups(list, userId);

                        // Worked example: for group ids 5, 7, 9, the tags are 5 with PrevID "" and
                        // NextID "7", then 7 with "5" and "9", then 9 with "7" and "". A single
                        // group gets "" for both.
                        for (int i = 0; i < list.Count; i++)
                        {
                            JsonObject Adjacent = new JsonObject();
                            if (i == 0)
                            {
                                Adjacent["PrevID"] = "";
                                if (i == list.Count - 1)
                                {
                                    Adjacent["NextID"] = "";
                                }
                                else
                                {
                                    Adjacent["NextID"] = list[i + 1].Id.ToString();
                                }
                            }
                            else if (i == list.Count - 1)
                            {
                                Adjacent["NextID"] = "";
                                if (i == 0)
                                {
                                    Adjacent["PrevID"] = "0";
                                }
                                else
                                {
                                    Adjacent["PrevID"] = list[i - 1].Id.ToString();
                                }
                            }
                            else
                            {
                                Adjacent["PrevID"] = list[i - 1].Id.ToString();
                                Adjacent["NextID"] = list[i + 1].Id.ToString();
                            }

                            // HasChildren is always true, so the client offers expansion on every
                            // group. Real children are fetched only when a node is expanded, and
                            // an empty level yields nothing but ON_SUCCESS.
                            yield return new TreeItem()
                            {
                                Key = list[i].Id.ToString(),
                                Title = list[i].Title,
                                ImgClassName = "SynchronizationGroupTree_NormalNodeCss",
                                Tag = Adjacent,
                                HasChildren = true
                            };
                        }
                    }
                    else
                    {
                        // A non-numeric key makes int.Parse throw here, and nothing in this method
                        // catches it.
                        int parentGroupId = int.Parse(ParentId);

                        //不过滤权限：因为管理分组权限是加在操作分组的权限下面
                        MSDManagerFactory.GetDataManageInstance().GroupManager.GetChildGroups(list, parentGroupId, userId);

                        for (int i = 0; i < list.Count; i++)
                        {
                            JsonObject Adjacent = new JsonObject();
                            if (i == 0)
                            {
                                Adjacent["PrevID"] = "";
                                if (i == list.Count - 1)
                                {
                                    Adjacent["NextID"] = "";
                                }
                                else
                                {
                                    Adjacent["NextID"] = list[i + 1].Id.ToString();
                                }
                            }
                            else if (i == list.Count - 1)
                            {
                                Adjacent["NextID"] = "";
                                if (i == 0)
                                {
                                    Adjacent["PrevID"] = "0";
                                }
                                else
                                {
                                    Adjacent["PrevID"] = list[i - 1].Id.ToString();
                                }
                            }
                            else
                            {
                                Adjacent["PrevID"] = list[i - 1].Id.ToString();
                                Adjacent["NextID"] = list[i + 1].Id.ToString();
                            }

                            yield return new TreeItem()
                            {
                                Key = list[i].Id.ToString(),
                                Title = list[i].Title,
                                ImgClassName = "SynchronizationGroupTree_NormalNodeCss",
                                Tag = Adjacent,
                                HasChildren = true
                            };
                        }
                    }
                }

                // ON_SUCCESS is always the last item yielded, in both the root branch and the
                // child branches.
                yield return ON_SUCCESS;
            }

            public override void OnLoad(HttpContext context)
            {
            }
        }

        /// <summary>
        /// WebForm自定义Provider
        /// </summary>
        [ModelProvider(typeof(msdPlanTaskFormProvider))]
        public interface ImsdPlanTaskFormProvider : IWebFormProvider
        {
            /// <summary>
            /// The setter script runs on the client when the server assigns the property. The
            /// if(value) guard means assigning string.Empty does not call onInitSelectedSchemes.
            /// </summary>
            [ModelScriptSetter("if(value) this.onInitSelectedSchemes(value);")]
            string InitSelectedSchemes { set; }

            /// <summary>
            /// This setter has no guard, so an empty string still reaches onBindSchemeList and
            /// leaves the client list empty.
            /// </summary>
            [ModelScriptSetter("this.onBindSchemeList(value);")]
            string BindSchemeList { set; get; }

            /// <summary>
            /// Each getter runs its script on the client to obtain the value sent back to the
            /// server.
            /// </summary>
            [ModelScriptGetter("return this.onGetSelectedSchemes();")]
            string GetSelectedSchemes { get; }

            [ModelScriptGetter("return this.onReturnPlanTaskId();")]
            string TaskId { get; }

            [ModelScriptGetter("return this.onGetPostState();")]
            string GetPostBack { get; }

            [ModelScriptSetter("if(value) this.onSetPostState(value);")]
            string SetPostBack { set; }

            /// <summary>
            /// HasError has no script attribute, so it stays server-side state that the load and
            /// submit paths set.
            /// </summary>
            bool HasError { get; set; }
        }

        /// <summary>
        /// WebForm自定义Provider
        /// </summary>
        public class msdPlanTaskFormProvider : WebFromProvider, ImsdPlanTaskFormProvider
        {
            /// <summary>
            /// These are plain storage properties behind the interface. The script attributes on
            /// the interface decide how each one reaches the client.
            /// </summary>
            public string InitSelectedSchemes { set; get; }
            public string BindSchemeList { set; get; }
            public string GetSelectedSchemes { set; get; }
            public string TaskId { set; get; }
            public string GetPostBack { set; get; }
            public string SetPostBack { set; get; }
            public bool HasError { get; set; }
        }

        /// <summary>
        /// WebForm模型
        /// </summary>
        [Model]
        public class msdPlanTaskFormModel : WebForm<ImsdPlanTaskFormProvider>
        {
            public msdPlanTaskFormModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// 页面加载时执行
            /// </summary>
            /// <param name="context"></param>
            public override void OnLoad(HttpContext context)
            {
                // The restore below happens only on the first request. Postbacks leave the
                // restored selection untouched.
                if (!IsPostBack)
                {
                    Provider.HasError = false;

                    // A missing id flags the error and queues an alert without returning.
                    if(string.IsNullOrEmpty(Provider.TaskId))
                    {
                        Provider.HasError = true;
                        Domain.AfterScript = "jAlert('窗口参数错误！', '错误', null);";
                    }

                    // The conversion only rejects ids that are not integers. A FormatException or
                    // OverflowException, as with "abc" or "99999999999", ends OnLoad with HasError
                    // set.
                    try
                    {
                        int taskId = Convert.ToInt32(Provider.TaskId);
                    }
                    catch(System.Exception)
                    {
                        Provider.HasError = true;
                        Domain.AfterScript = "jAlert('窗口参数错误！', '错误', null);";
                        return;
                    }

                    CommonMethod commonMethod = new CommonMethod();
                    // Loads the task's saved settings, typed as SynchManualPara, for the numeric
                    // task id.
                    SynchManualPara manualPara = commonMethod.GetTaskTypeSetInfo<SynchManualPara>(Convert.ToInt32(Provider.TaskId));

                    // The result is stored even when it is null, so later code reading this key
                    // must handle null.
                    Domain.UserState["PlanTaskManuaPara"] = manualPara;
                    if (manualPara != null)
                    {
                        int userId = Context.GetRolContext().UserID;
                        StringBuilder sbOptionHtml = new StringBuilder();
                        // Each saved id is a string. A non-numeric entry makes Convert.ToInt32
                        // throw, and nothing in OnLoad catches it.
                        foreach(string taskSynIdStr in manualPara.SynchemIDS)
                        {
                            int synid = Convert.ToInt32(taskSynIdStr);
                            SynchScheme synScheme = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(synid, userId);
                            // One missing scheme aborts the whole restore. The initial selection
                            // is cleared and the method returns before the entity ids are stored.
                            if (synScheme == null)
                            {
                                Provider.HasError = true;
                                Domain.AfterScript = "jAlert('所配置的同步方案已不存在，请重新设置！', '错误', null);";
                                Provider.InitSelectedSchemes = string.Empty;
                                return;
                            }
                            // The option text is "Code | Title" and the value is the id. For
                            // example, Code "S01", Title "Daily" and Id 12 give the text "S01 |
                            // Daily" with value "12".
                            sbOptionHtml.Append(new OptionHtml(synScheme.Code + " | " + synScheme.Title, synScheme.Id.ToString(), false));

                            // These messages are sent per scheme, so receivers get one type
                            // message and one increment message for each saved scheme, in saved
                            // order.
                            SendMessage(new SelectSynType(synScheme.SynchType));
                            SendMessage(new SelectSynIncrement(synScheme.IsIncrement));
                        }
                        Provider.InitSelectedSchemes = sbOptionHtml.ToString();
                        // The saved entity ids are left in UserState under this key for whichever
                        // model reads them.
                        Domain.UserState["SelectEntitys_DefaultDatas"] = manualPara.EntityIds;
                    }
                    else
                    {
                        Provider.InitSelectedSchemes = string.Empty;
                    }
                }
            }

            /// <summary>
            /// 触发事件
            /// </summary>
            public override void Command()
            {
                // CommandName picks the branch, and an unknown name does nothing.
                if (Provider.CommandName == "GroupTreeSelect")
                {
                    try
                    {
                        // Reads the selected node from the tree model registered in Domain as
                        // "msdPlanTaskSynchGroupTree". That model must be a Model<ITreeProvider>
                        // or the cast fails.
                        HtmlTreeItem treeItem = ((Model<ITreeProvider>)Domain["msdPlanTaskSynchGroupTree"]).Provider.SelectedItem;
                        if (treeItem == null)
                        {
                            Domain.AfterScript = "jAlert('分組选择错误！', '系统提示', null);";
                            return;
                        }

                        List<SynchScheme> schemeList = new List<SynchScheme>();
                        int userId = Context.GetRolContext().UserID;
                        // The root node's key loads every scheme the user can see. Any other key
                        // is parsed as a group id.
                        if (treeItem.Key == "AllSchemes")
                        {
                            MSDManagerFactory.GetDataManageInstance().SchemeManager.GetAllSynchronizations(schemeList, userId);
                        }
                        else
                        {
                            // A non-numeric key throws here, and the catch below shows the error
                            // as an alert.
                            int groupId = int.Parse(treeItem.Key);
                            MSDManagerFactory.GetDataManageInstance().LinkManager.GetGroupLinkedSchemes(groupId, schemeList, userId);
                        }
                        // Builds the options the same way as the restore in OnLoad, as "Code |
                        // Title" with the id as value.
                        StringBuilder sbOptionHtml = new StringBuilder();
                        foreach (SynchScheme ss in schemeList)
                        {
                            sbOptionHtml.Append(new OptionHtml(ss.Code + " | " + ss.Title, ss.Id.ToString(), false));
                        }

                        Provider.BindSchemeList = sbOptionHtml.ToString();

                    }
                    catch (System.Exception ex)
                    {
                        // Any failure in the lookup reaches the user as an alert that shows the
                        // exception text.
                        Domain.AfterScript = "jAlert('" + ex.Message + "', '系统提示', null);";
                    }
                }
                else if (Provider.CommandName == "LoadTablePageData")
                {
                    // CommandArgs must be an integer. It is forwarded with the "SchemeToGroup" tag
                    // to whichever model handles PageMsg.
                    SendMessage(new PageMsg("SchemeToGroup", int.Parse(Provider.CommandArgs)));
                }
                else if (Provider.CommandName == "SchemeSelect")
                {
                    // Unlike the GroupTreeSelect branch, this one has no try/catch, so a bad
                    // argument propagates.
                    int synid = Convert.ToInt32(Provider.CommandArgs);
                    int userId = Context.GetRolContext().UserID;
                    SynchScheme ss = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(synid, userId);
                    // For a missing scheme, the default SynchType is still sent, but the increment
                    // message is skipped.
                    SendMessage(new SelectSynType(ss == null ? default(SynchType) : ss.SynchType));
                    if (ss != null)
                    {
                        SendMessage(new SelectSynIncrement(ss.IsIncrement));
                    }
                }
            }

            public void Submit()
            {
                try
                {
                    // The selection comes from the client getter as comma-separated ids. For
                    // example, "3,8," splits into ["3","8"] because empty entries are dropped.
                    if (!string.IsNullOrEmpty(Provider.GetSelectedSchemes))
                    {
                        string[] schemeidarry = Provider.GetSelectedSchemes.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                        SendMessage(new SelectSchemesMsg(schemeidarry));
                        // On success the method returns without touching HasError, so the value
                        // left by OnLoad stands.
                        return;
                    }
                    else
                    {
                        Provider.HasError = true;
                        // The += appends the alert to any script already queued for this request.
                        Domain.AfterScript += "jAlert('至少选择一个同步方案', '系统提示', null);";
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns "-1" when the scheme is not found. Otherwise it returns the SynchType's
            /// numeric value as a string.
            /// </summary>
            private string GetSynType(int synid)
            {
                int userId = Context.GetRolContext().UserID;
                SynchScheme ss = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(synid, userId);
                if (ss == null)
                {
                    return "-1";
                }
                return Convert.ToInt32(ss.SynchType).ToString();
            }
        }

        /// <summary>
        /// TreeView模型
        /// </summary>
        [Model]
        public class msdPlanTaskSynchGroupTreeModel : Model<ITreeProvider>
        {
            public msdPlanTaskSynchGroupTreeModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    // On first load only, the selection is set to key "0" with an empty array of
                    // keys.
                    Provider.SelectedKeys = new Dictionary<string, string[]> { { "0", new string[] { } } };
                }

                // This runs on every request, postbacks included, so the unfolded state is reset
                // to key "0" each time.
                Provider.UnfoldedKeys = new string[][] { new string[] { "0" } };
            }
        }
    }
}
