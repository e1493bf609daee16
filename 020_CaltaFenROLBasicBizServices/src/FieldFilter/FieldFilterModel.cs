/*
 * Lets a user pick a task and period, browse that task's form groups and forms as a tree, choose
 * filter fields for the selected node in a popup chooser, and save or delete them.
 * FieldFilterModel keeps all working state on its provider (task, period, data area, selected tree
 * key, the list of filter field id strings, and a modified flag) and dispatches client commands
 * and incoming messages. On first request it forces the task dialog, whose reply message starts
 * the whole flow. FormTreeDataSet builds tree keys "RootNode", "G_<group id>" and "F_<form id>",
 * which GetFormIds parses back into form id lists that narrow field queries. Grids are refreshed
 * by setting a Tag on a named WebDataSet and assigning a Reload script, and edits stay in the
 * working list until SaveData or DeleteData writes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FormOperation;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    /// <summary>
    /// Page model for the filter field screen; the provider carries task, period, data area,
    /// FormKey and FilterFields between requests.
    /// </summary>
    [ModelAttribute]
    public class FieldFilterModel : WebForm<IFieldFilterProvider>
    {
        public FieldFilterModel(string name, Model.ScopeCode scope) : base(name, scope) { }

        /// <summary>
        /// Every access creates a fresh FieldFilterHelper, so no helper state survives between
        /// calls.
        /// </summary>
        private FieldFilterHelper Helper 
        {
            get
            {
                return new FieldFilterHelper();
            }
        }

        /// <summary>
        /// Listeners are registered on every load, postbacks included, so dialog and chooser
        /// replies are always handled; the task dialog is forced only on the first request, so
        /// nothing is loaded until a task is chosen.
        /// </summary>
        public override void OnLoad(System.Web.HttpContext context)
        {
            Register<MSGTaskSelect>(new MessageListener<MSGTaskSelect>(OnTaskSelected));
            Register<MsgFieldResultReturn>(new MessageListener<MsgFieldResultReturn>(OnFieldsSelected));
            if (!IsPostBack)
            {
                TaskSelectDlgManager.ForceOpenDialog(this);
            }
        }

        public override void Command()
        {
            // Command names not listed here fall through and do nothing.
            switch (Provider.CommandName)
            {
                // Changing the task resets the period to the first one (false), reloads stored
                // fields for that period, rebuilds the tree and puts the selection back on the
                // root; the period must be set before InitFilterFields because stored fields are
                // read per period.
                case "OnTaskSelected":
                    InitPeriodOption(false);
                    InitFilterFields();
                    LoadFormTreeData();
                    SetTreeSelectedKey();
                    break;
                // Stored fields are reloaded for the new period, replacing any unsaved working
                // list; the tree and FormKey are untouched, so the list stays narrowed to the
                // current node.
                case "OnPeriodSelected":
                    InitFilterFields();
                    LoadFieldListData();
                    break;
                case "OnFormSelected":
                    HtmlTreeItem treeItem =
                        Domain.FindModel<FormTreeModel>().Provider.SelectedItem;
                    // With no selected node or key, FormKey and the list stay as they were.
                    if (treeItem == null || treeItem.Key == null)
                    {
                        return;
                    }

                    Provider.FormKey = treeItem.Key;
                    LoadFieldListData();
                    break;
                case "OnSelectField":
                    PopUpFieldSelector();
                    break;
                case "OnSaveData":
                    SaveData();
                    break;
                case "OnDeleteData":
                    DeleteData();
                    break;
            }
        }

        #region 指标选择回调
        /// <summary>
        /// The dialog already supplies a period, so true keeps it as the selected option instead of
        /// replacing it with the first period.
        /// </summary>
        private void OnTaskSelected(object sender, MSGTaskSelect msg)
        {
            Provider.TaskId = msg.TaskId;
            Provider.Period = msg.PeriodKeyData;
            Provider.DataArea = msg.DataAreaCode;
            InitTaskOption();
            InitPeriodOption(true);
            InitFilterFields();
            LoadFormTreeData();
            SetTreeSelectedKey();
        }

        /// <summary>
        /// Builds the task dropdown HTML, marking the task equal to Provider.TaskId as selected;
        /// with no tasks, TaskOption keeps its previous value.
        /// </summary>
        private void InitTaskOption()
        {
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<TaskDefine> taskDefines = runTimeViewController.GetAllTaskDefines();
            if (taskDefines == null || taskDefines.Count == 0)
            {
                return;
            }
            StringBuilder strTaskOption = new StringBuilder();
            foreach (TaskDefine task in taskDefines)
            {
                strTaskOption.Append(string.Format("<option value='{0}' ", task.ID));
                if (task.ID.Equals(Provider.TaskId))
                {
                    strTaskOption.Append("selected='selected'");
                }
                strTaskOption.Append(string.Format(">{0}</option>", task.Title));
            }
            Provider.TaskOption = strTaskOption.ToString();
        }

        /// <summary>
        /// With hasSetted false the first dictionary entry becomes the period. Example: periods
        /// {"P1":"Jan","P2":"Feb"} give Period "P1" and "&lt;option value='P1'
        /// selected='selected'&gt;Jan&lt;/option&gt;&lt;option value='P2' &gt;Feb&lt;/option&gt;".
        /// With no periods, Period and PeriodOption are left unchanged.
        /// </summary>
        private void InitPeriodOption(bool hasSetted)
        {
            Dictionary<string, string> periods = DataInputCommon.GetPeriodsByTask(Context, Provider.TaskId);
            if (periods == null || periods.Count == 0)
            {
                return;
            }
            if (!hasSetted)
            {
                Provider.Period = periods.ElementAt(0).Key;
            }
            StringBuilder strPeriodOption = new StringBuilder();
            foreach (var period in periods)
            {
                strPeriodOption.Append(string.Format("<option value='{0}' ", period.Key));
                if (period.Key.Equals(Provider.Period))
                {
                    strPeriodOption.Append("selected='selected'");
                }
                strPeriodOption.Append(string.Format(">{0}</option>", period.Value));
            }
            Provider.PeriodOption = strPeriodOption.ToString();
        }

        //初始化过滤指标
        private void InitFilterFields()
        {
            // The list is replaced before the query, so an empty result leaves an empty list
            // rather than null, which later Contains, Add, Remove and Clear calls rely on; ids are
            // stored as invariant strings with duplicates skipped.
            Provider.FilterFields = new List<string>();
            IList<FieldDefine> fields = Helper.GetFilterFields(Context, Provider.TaskId, Provider.Period, Provider.DataArea);
            if (fields == null || fields.Count == 0)
            {
                return;
            }
            foreach (FieldDefine field in fields)
            {
                string fieldId = field.ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (!Provider.FilterFields.Contains(fieldId))
                {
                    Provider.FilterFields.Add(fieldId);
                }
            }
        }

        private void LoadFormTreeData()
        {
            // Tag holds the task id, which the tree data set parses as an int; the Reload script
            // makes it regenerate from the root.
            WebDataSet dataSet = Domain.GetModel<WebDataSet>("FormTreeDataSet");
            dataSet.Provider.Tag = Provider.TaskId;
            //此方法会触发WebDataSet的IResultScriptModel接口方法GetScriptObjects
            dataSet.Provider.EvalScript = (string)new WebDataSet.Reload();
        }

        private void LoadFieldListData()
        {
            // GetFormIds gives null when the root is selected, so the parameters carry null form
            // ids in that case.
            WebDataSet dataSet = Domain.GetModel<WebDataSet>("FieldListDataSet");
            IList<int> formIds = GetFormIds();
            FieldListParams param = new FieldListParams(Provider.TaskId, formIds, Provider.FilterFields);
            dataSet.Provider.Tag = param;
            //此方法会触发WebDataSet的IResultScriptModel接口方法GetScriptObjects
            dataSet.Provider.EvalScript = (string)new WebDataSet.Reload();
            // Set on every reload; callers such as SaveData and DeleteData overwrite it afterwards
            // with their own message.
            Provider.AlertInfo = "过滤指标加载完毕！";
        }

        /// <summary>
        /// Selects and unfolds the root and sets FormKey to "RootNode", so GetFormIds returns null
        /// until another node is chosen.
        /// </summary>
        private void SetTreeSelectedKey()
        {
            ITreeProvider treeProvider = Domain.FindModel<FormTreeModel>().Provider;
            //总是默认选中根节点
            treeProvider.SelectedKeys = new Dictionary<string, string[]>() { { "RootNode", new string[] { "RootNode" } } };
            treeProvider.UnfoldedKeys = new string[][] { new string[] { "RootNode" } };
            Provider.FormKey = "RootNode";
        }

        /// <summary>
        /// The stored filter fields of the current node are wrapped as FieldAccess entries for the
        /// chooser; the "FieldFilter" identifier is what OnFieldsSelected checks to ignore results
        /// meant for other choosers.
        /// </summary>
        private void PopUpFieldSelector()
        {
            IList<int> formIds = GetFormIds();
            IList<FieldDefine> fields = Helper.GetFormFilterFields(Context, Provider.TaskId, Provider.Period, Provider.DataArea, formIds);
            List<FieldAccess> accesss = new List<FieldAccess>();
            foreach (var field in fields)
            {
                FieldAccess access = new FieldAccess(field.ID, field.Title);
                accesss.Add(access);
            }
            FieldAccessArray list = new FieldAccessArray(accesss, Provider.TaskId, "FieldFilter");
            list.TaskIdList = new List<int> { Provider.TaskId };
            // The chooser's form list is only restricted when a group or form node is selected.
            if (formIds != null && formIds.Count > 0)
            {
                list.SetShowFormList(formIds.ToList());
            }
            list.SetFieldChooseType(FieldChooseType.Simple);
            list.SetIsEnableAddRowBtn(false);
            list.SetIsEnableFormulaEditBtn(false);
            // The chooser reads its parameters from user state under this key, so it must be
            // written before the window opens.
            Domain.UserState["FieldResultParam"] = (Dictionary<string, object>)list;

            String url = FieldAccessArray.GetFieldChooseUrl(Domain.Id);

            WebWindowDefine window = new WebWindowDefine("指标选择", ResolveControlUrl(url), true);
            window.Name = "FilterFieldsSelect";
            window.FullScreen = true;
            window.Modal = true;
            MSGWindowOpen windowOpen = new MSGWindowOpen(window);
            SendMessage(windowOpen);
        }

        /// <summary>
        /// Null for no key or the root. Otherwise the key is split on '_': "G_12" yields every Fix
        /// or Float form in group 12 without duplicates, and any other prefix such as "F_34" yields
        /// [34]. A group whose form query returns null yields an empty list, not null.
        /// </summary>
        private IList<int> GetFormIds()
        {
            if (Provider.FormKey == null || Provider.FormKey.Equals("RootNode"))
            {
                return null;
            }
            string type = Provider.FormKey.Split('_')[0];
            string id = Provider.FormKey.Split('_')[1];
            List<int> result = new List<int>();
            if (type.Equals("G"))
            {
                int grpId = int.Parse(id);
                IList<FormDefine> forms = FormUtil.GetAllFormDefinesInGroup(Context, AuthorityOptions.View, grpId, true);
                if (forms == null)
                {
                    return result;
                }
                foreach (var form in forms)
                {
                    if (form.FormType == FormType.Fix || form.FormType == FormType.Float)
                    {
                        if (!result.Contains(form.ID))
                        {
                            result.Add(form.ID);
                        }
                    }
                }
            }
            else
            {
                result.Add(int.Parse(id));
            }
            return result;
        }

        /// <summary>
        /// Replies from choosers with another identifier are ignored.
        /// </summary>
        private void OnFieldsSelected(object sender, MsgFieldResultReturn msg)
        {
            if (!msg.result.Identify.Equals("FieldFilter"))
            {
                return;
            }
            // An empty selection deletes every stored filter field for the task, period and data
            // area, not just the current node's, and writes immediately instead of waiting for a
            // save.
            if (msg.result.AllChooseItems == null || msg.result.AllChooseItems.Count == 0)
            {
                Helper.DeleteFilterFields(Context, Provider.TaskId, Provider.Period, Provider.DataArea);
                Provider.FilterFields.Clear();
                LoadFieldListData();
                return;
            }
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            List<FieldAccess> chooseItems = msg.result.AllChooseItems;
            //本次选择出来的数据指标id
            IList<string> thisSelectedFields = new List<string>();
            //将选择结果保存到本次选中的过滤指标列表中
            foreach (FieldAccess chooseItem in chooseItems)
            {
                string fieldStr = null;
                // A field choice uses its own ID; a data link choice is replaced by its link
                // expression when that parses as an int (e.g. "1050" gives "1050"). Any other
                // select type leaves fieldStr null and is skipped.
                if (chooseItem.FieldSelectType == FieldSelectType.Field)
                {
                    fieldStr = ((int)chooseItem.ID).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                if (chooseItem.FieldSelectType == FieldSelectType.DataLink)
                {
                    DataLinkDefine dataLink = runTimeViewController.QueryDataLinkDefine(chooseItem.ID);
                    int filedId;
                    if (!int.TryParse(dataLink.LinkExpression, out filedId))
                    {
                        continue;
                    }
                    fieldStr = filedId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrEmpty(fieldStr))
                {
                    thisSelectedFields.Add(fieldStr);
                    if (!Provider.FilterFields.Contains(fieldStr))
                    {
                        Provider.FilterFields.Add(fieldStr);
                        Provider.DataModified = true;
                    }
                }
            }
            //本次选择需要处理的表单id（即在本次选择中需要处理的数据节点id）
            IList<int> formIds = GetFormIds();
            //当前节点中已包含的过滤指标
            IList<FieldDefine> hasFilterFields = Helper.GetFormFilterFields(Context, Provider.TaskId, Provider.Period, Provider.DataArea, formIds);
            //以当前节点中的已包含的过滤指标为基础， 如果本次选择的指标中不包含这些指标，则过滤掉它们（即删除某些当前节点已包含，但是本次选择中没有选择的过滤指标）
            foreach (FieldDefine field in hasFilterFields)
            {
                // Stored fields of the current node that are missing from this selection are
                // dropped from the working list. Example: node stores 10 and 11 and the user picks
                // 11 and 12, so 12 is added, 10 is removed, and both set DataModified. Fields
                // belonging to other nodes stay in the list.
                string fieldId = ((int)field.ID).ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (!thisSelectedFields.Contains(fieldId))
                {
                    Provider.FilterFields.Remove(fieldId);
                    Provider.DataModified = true;
                }
            }

            LoadFieldListData();
            // Additions and removals are only held in memory, so the user is reminded to save.
            if (Provider.DataModified)
            {
                Provider.AlertInfo = "数据已被修改，请记得保存！";
            }
        }

        /// <summary>
        /// Writes the whole working list for the task, period and data area, then clears the
        /// modified flag and reloads the list. On failure the flag stays set and only the error
        /// alert is shown.
        /// </summary>
        private void SaveData()
        {
            try
            {
                Helper.SaveFilterFields(Context, Provider.TaskId, Provider.Period, Provider.DataArea, Provider.FilterFields);
                Provider.DataModified = false;
                LoadFieldListData();
                Provider.AlertInfo = "过滤指标保存成功！";
            }
            catch (Exception ex)
            {
                // The exception message is escaped for the single-quoted script string before it
                // goes into the jAlert call.
                string message = (ex.Message ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'")
                    .Replace("\r\n", "<br />").Replace("\n", "<br />").Replace("\r", "<br />");
                // Backslashes are doubled first so the escapes added for quotes are not doubled
                // again, and "\r\n" is replaced before single "\n" or "\r" so one line break gives
                // one <br />. Example: "a'b\r\nc" becomes "a\'b<br />c".
                Domain.AfterScript = "jAlert('过滤指标保存失败：<br />" + message + "', '系统提示', null);";
            }
        }

        private void DeleteData()
        {
            //若为根节点，则删除整个任务下的过滤指标
            IList<int> formIds = GetFormIds();
            // A root selection (null) or a group with no Fix or Float forms (empty list) deletes
            // everything stored for the task, period and data area.
            bool deleteAll = false;
            if (formIds == null || formIds.Count == 0)
            {
                deleteAll = true;
            }
            else
            {
                IList<FieldDefine> hasFilterFields = Helper.GetFormFilterFields(Context, Provider.TaskId, Provider.Period, Provider.DataArea, formIds);
                // If the node has no stored fields, the method returns without reloading or
                // showing a message.
                if (hasFilterFields == null || hasFilterFields.Count == 0)
                {
                    return;
                }
                foreach (FieldDefine field in hasFilterFields)
                {
                    string fieldId = ((int)field.ID).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    if (Provider.FilterFields.Contains(fieldId))
                    {
                        Provider.FilterFields.Remove(fieldId);
                    }
                }
                // Removing the node's fields may empty the list; then the delete path is taken
                // instead of saving an empty list.
                if (Provider.FilterFields.Count == 0)
                {
                    deleteAll = true; 
                }
            }
            if (deleteAll)
            {
                Helper.DeleteFilterFields(Context, Provider.TaskId, Provider.Period, Provider.DataArea);
                Provider.FilterFields.Clear();
            }
            else
            {
                // Saving the remaining list also writes any other unsaved changes still held in
                // the working list.
                Helper.SaveFilterFields(Context, Provider.TaskId, Provider.Period, Provider.DataArea, Provider.FilterFields);
            }
            LoadFieldListData();
            Provider.AlertInfo = "当前节点下的过滤指标已成功删除！";
        }
        #endregion
    }

    /// <summary>
    /// Tree model with no load behaviour; FieldFilterModel reads its SelectedItem and sets its
    /// selected and unfolded keys.
    /// </summary>
    [ModelAttribute]
    public class FormTreeModel : TreeModel
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            
        }
    }

    /// <summary>
    /// Loads the form tree one level at a time, returning the children of ParentId for the task id
    /// held in Tag.
    /// </summary>
    [ModelAttribute]
    public class FormTreeDataSet : TreeDataSet, IWebDataSet, IResultScriptModel
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            
        }

        /// <summary>
        /// 重写方法获取表单树
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // Without a numeric task id nothing is yielded, not even ON_SUCCESS.
            int taskId;
            if (Provider.Tag == null || !int.TryParse(Provider.Tag.ToString(), out taskId))
            {
                yield break;
            }
            // An empty ParentId means the first request, which returns only the expandable root
            // node.
            if (string.IsNullOrEmpty(ParentId))
            {
                TreeItem root = new TreeItem();
                root.Key = "RootNode";
                root.Title = "所有表单";
                root.ImgClassName = "Icon_Home";
                root.HasChildren = true;
                yield return root;
            }
            else
            {
                // Groups are listed only when HasChildren finds something inside; forms are listed
                // directly under the root only when the task has no root groups at all.
                if (ParentId.Equals("RootNode"))
                {
                    //通过任务和权限过滤条件获取所有根表单分组集合
                    IList<FormGroup> rootGrps = FormUtil.GetAllRootFormGroups(Context, AuthorityOptions.View, taskId);
                    foreach (FormGroup grp in rootGrps)
                    {
                        bool hasChildren = HasChildren(grp.ID);
                        if (!hasChildren)
                        {
                            continue;
                        }
                        TreeItem node = new TreeItem();
                        node.Key = "G_" + grp.ID;
                        node.Title = grp.Title;
                        node.ImgClassName = "Icon_Entity_Conglomerate";
                        node.HasChildren = true;
                        yield return node;
                    }
                    // Checked after the loop: if root groups exist but all are empty, the root
                    // expands to nothing.
                    if (rootGrps.Count == 0)
                    {
                        //通过任务和权限过滤条件获取任务下的所有表单集合
                        IList<FormDefine> allForm = FormUtil.GetAllFormDefinesInTask(Context, AuthorityOptions.View, taskId);
                        foreach (FormDefine form in allForm)
                        {
                            if (form.FormType != FormType.Fix && form.FormType != FormType.Float)
                            {
                                continue;
                            }
                            TreeItem node = new TreeItem();
                            node.Key = "F_" + form.ID;
                            // Titles are code in brackets followed by the title, e.g.
                            // "[B01]Balance".
                            node.Title = "[" + form.Code + "]" + form.Title;
                            node.ImgClassName = form.FormType.Equals(FormType.Fix) ? "Icon_Fix" : "Icon_Float";
                            node.HasChildren = false;
                            yield return node;
                        }
                    }
                }
                else
                {
                    // Strips the two-character prefix, so "G_12" gives "12"; form nodes have
                    // HasChildren false, so only group keys should arrive here.
                    string formGrpId = ParentId.Substring(2, ParentId.Length - 2);
                    IList<FormGroup> formGrps = FormUtil.GetChildFormGroupInGroup(Context, AuthorityOptions.View, int.Parse(formGrpId));
                    foreach (FormGroup grp in formGrps)
                    {
                        bool hasChildren = HasChildren(grp.ID);
                        if (!hasChildren)
                        {
                            continue;
                        }
                        TreeItem node = new TreeItem();
                        node.Key = "G_" + grp.ID;
                        node.Title = grp.Title;
                        node.ImgClassName = "Icon_Entity_Conglomerate";
                        node.HasChildren = true;
                        yield return node;
                    }
                    // Called with false here, while HasChildren and GetFormIds pass true for the
                    // same group.
                    IList<FormDefine> forms = FormUtil.GetAllFormDefinesInGroup(Context, AuthorityOptions.View, int.Parse(formGrpId), false);
                    foreach (FormDefine form in forms)
                    {
                        if (form.FormType != FormType.Fix && form.FormType != FormType.Float)
                        {
                            continue;
                        }
                        TreeItem node = new TreeItem();
                        node.Key = "F_" + form.ID;
                        node.Title = "[" + form.Code + "]" + form.Title;
                        node.ImgClassName = form.FormType.Equals(FormType.Fix) ? "Icon_Fix" : "Icon_Float";
                        node.HasChildren = false;
                        yield return node;
                    }
                }
            }
            // Yielded after the nodes on every path that had a valid task id.
            yield return DataItem.ON_SUCCESS;
        }

        /// <summary>
        /// 判断指定表单分组是否包含孩子节点（孩子节点包括表单分组和表单；满足条件的表单类型为浮动表和固定表）
        /// </summary>
        /// <param name="formGrpId"></param>
        /// <returns></returns>
        private bool HasChildren(int formGrpId)
        {
            // Any child group counts, even one that is itself empty, so such a group is still
            // shown as expandable.
            IList<FormGroup> childGrps = FormUtil.GetChildFormGroupInGroup(Context, AuthorityOptions.View, formGrpId);
            if (childGrps.Count > 0)
            {
                return true;
            }
            IList<FormDefine> forms = FormUtil.GetAllFormDefinesInGroup(Context, AuthorityOptions.View, formGrpId, true);
            foreach (FormDefine form in forms)
            {
                if (form.FormType == FormType.Fix || form.FormType == FormType.Float)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Table model whose OnLoad and Command do nothing, so commands sent to this table have no
    /// effect here.
    /// </summary>
    [ModelAttribute]
    public class FieldListModel : WebTable
    {
        public FieldListModel(string name, Model.ScopeCode scope) : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
           
        }

        public override void Command()
        {
            
        }
    }
}
