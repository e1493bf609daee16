/*
 * Drives an entity-selection dialog by reading request values from the shared Provider bag,
 * querying entity tables and writing results back as "AddedItems" (key to caption) or
 * "AlertMessage". Entry comes through Action, keyed by a UI action name, and through three message
 * listeners registered in Load. Nearly every path first calls GetEntityViewId, which resolves and
 * caches a view id, and then one of the GetEntityTable overloads. Those overloads also store
 * "BBLXFieldCode" in Provider, which the BBLX handler later reads. Saved user formulas live in
 * per-user profiles and are mirrored into "FormulaList".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core.Controls.Grid;
using SO = CaltaFen.ROL.SystemOption.EntityTreeSystemOption;
using Nep = CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.EntityTree.CS.EntitySelect;
using CaltaFen.ROL.UI.EntityTree.Options;
using CaltaFen.ROL.StaticNames;
using CaltaFen.Nep;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.Security;
using CaltaFen.ROL.UI.Core;
using SSO = CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    /// <summary>
    /// State lives in Provider rather than in fields, so every value survives between calls and is
    /// shared with the view that fills the same keys.
    /// </summary>
    public class EntitySelectModel : Model
    {
        /// <summary>
        /// Reads "TaskId" from Provider as text and parses it; an absent or non-numeric value
        /// yields 0, which later code treats as "no task".
        /// </summary>
        public int TaskId
        {
            get
            {
                int result = 0;
                object obj = Provider["TaskId"];
                if (obj != null && int.TryParse(obj.ToString(), out result))
                {
                    return result;
                }
                return result;
            }
        }

        /// <summary>
        /// Same parse-or-0 rule as TaskId; the setter writes back to Provider, so a value resolved
        /// by GetEntityViewId persists for later calls.
        /// </summary>
        public int EntityViewId
        {
            get
            {
                int result = 0;
                object obj = Provider["EntityViewId"];
                if (obj != null && int.TryParse(obj.ToString(), out result))
                {
                    return result;
                }
                return result;
            }
            set
            {
                Provider["EntityViewId"] = value;
            }
        }

        /// <summary>
        /// Defaults to false when the key is missing or does not parse; bool.TryParse accepts
        /// "True"/"false" in any letter case.
        /// </summary>
        public bool IsFromCurNode
        {
            get
            {
                bool result = false;
                object obj = Provider["IsFromCurNode"];
                if (obj != null && bool.TryParse(obj.ToString(), out result))
                {
                    return result;
                }
                return result;
            }
        }

        /// <summary>
        /// The listener names must match the model names the sender uses, or the matching handler
        /// never runs.
        /// </summary>
        public override void Load()
        {
            base.Load();
            RegMessageListener("EntitySelect_BBLXModel", new MessageListener(OnEntitySelect_BBLX));
            RegMessageListener("EntitySelect_FlagModel", new MessageListener(OnEntitySelect_Flag));
            RegMessageListener("EntitySelect_UploadStateModel", new MessageListener(OnEntitySelect_UploadState));
        }

        /// <summary>
        /// Used as the query date whenever no period is set, so unperiodized queries all share this
        /// one version date.
        /// </summary>
        private DateTime GetQueryVersionDate()
        {
            return TableDefine.DateVersionForAll;
        }

        /// <summary>
        /// Handles an upload-state filter message: it builds the candidate rows, fetches their
        /// states in one call, and keeps rows whose state is among the ticked ones.
        /// </summary>
        private void OnEntitySelect_UploadState(string modelname, object msg)
        {
            var tmsg = (MSGEntitySelect_UploadState)msg;
            // If no state box is ticked, no query runs and only the alert is set.
            if (tmsg.Original || tmsg.Confirmed || tmsg.Uploaded || tmsg.Rejected)
            {
                int taskId = this.TaskId;
                int num = this.EntityViewId;
                string text = string.Empty;
                if (base.Provider["CurrentEntityKeyData"] != null)
                {
                    text = base.Provider["CurrentEntityKeyData"].ToString();
                }
                string period = base.Provider["PeriodStr"].ToString();
                string dataAreaCode = base.Provider["DataAreaCode"].ToString();
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(num);
                IEntityQuery entityQuery = null;
                // An empty period gives a date-version query with the task set afterwards;
                // otherwise the period-aware overload takes the task id directly, with no row
                // filter.
                if (string.IsNullOrEmpty(period))
                {
                    entityQuery = EntityUtil.NewEntityQuery(this.Context, entityViewDefine, GetQueryVersionDate());
                    entityQuery.DefaultTaskId = taskId;
                }
                else
                {
                    entityQuery = EntityUtil.NewEntityQuery(this.Context, entityViewDefine, period, (string)null, taskId);
                }

                IEntityTable table = entityQuery.ExecuteReader(this.Context);
                // All rows are used unless there is a current node and IsFromCurNode is true, in
                // which case only that node's descendants are used (the node itself is appended
                // below).
                List<IDataRow> list = new List<IDataRow>((!(!string.IsNullOrEmpty(text)) || !IsFromCurNode) ? table.GetAllRows() : table.GetAllChildRows(text));
                List<string> list2 = new List<string>();
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(text) && IsFromCurNode)
                {
                    list.Add(table.FindByEntityKey(text));
                }
                List<string> list3 = new List<string>();
                foreach (IDataRow item in list)
                {
                    list3.Add(item.EntityKeyData);
                }
                // The returned states are read by position, so this list must line up one-to-one
                // with list, in the same order.
                List<RolDataState> entitiesState = DataUploadManager.Instance.GetEntitiesState(taskId, period, dataAreaCode, list3);
                for (int i = 0; i < list.Count; i++)
                {
                    IDataRow iDataRow = list.ElementAt(i);
                    string entityKeyData = iDataRow.EntityKeyData;
                    bool flag = true;
                    // The state filter applies only with a positive task and a period; otherwise
                    // every row passes and flag stays true.
                    if (taskId > 0 && !string.IsNullOrEmpty(period))
                    {
                        RolDataState stateVal = entitiesState.ElementAt(i);
                        // A row is dropped when its state is one the message did not tick; a state
                        // outside these four cases leaves the row in.
                        if ((stateVal == RolDataState.Original && !tmsg.Original) || (stateVal == RolDataState.Uploaded && !tmsg.Uploaded) || (stateVal == RolDataState.Confirmed && !tmsg.Confirmed) || (stateVal == RolDataState.Rejected && !tmsg.Rejected))
                        {
                            flag = false;
                        }
                    }
                    if (flag)
                    {
                        list2.Add(entityKeyData);
                        if (!dictionary.ContainsKey(iDataRow.EntityKeyData))
                        {
                            dictionary.Add(iDataRow.EntityKeyData, iDataRow.RowCaption);
                        }
                    }
                }
                // The dictionary keeps the first caption per key, so repeated rows, such as the
                // appended current node, do not throw.
                base.Provider["AddedItems"] = dictionary;
            }
            else
            {
                base.Provider["AlertMessage"] = "没有选中任何" + StaticName.Upload + "状态。";
            }
        }

        /// <summary>
        /// Rebuilds "FormulaList" from the saved formulas; passing null loads them from the profile
        /// for the current TaskId.
        /// </summary>
        private void ReloadUserFormulaList(UserFormulaItem[] userFormulaItems)
        {
            List<FormulaItemInfo> list = new List<FormulaItemInfo>();
            // This fixed first entry always precedes the saved formulas, so saved ones start at
            // position 1.
            list.Add(new FormulaItemInfo("A", "", "******"));
            if (userFormulaItems == null)
            {
                userFormulaItems = GetUserFormulaArray(Context, Provider["TaskId"].ToString());
            }
            // Saved items are numbered from 1; with two saved formulas the list becomes the fixed
            // entry, then "1" and "2".
            for (int i = 0; i < userFormulaItems.Length; i++)
            {
                UserFormulaItem userFormulaItem = userFormulaItems[i];
                list.Add(new FormulaItemInfo((i + 1).ToString(), userFormulaItem.Name, userFormulaItem.Formula));
            }
            base.Provider["FormulaList"] = list;
            base.Provider["FormulaStrMember"] = "";
        }

        /// <summary>
        /// Formulas are stored per user under section "userformula" plus the key, so each task id
        /// has its own list.
        /// </summary>
        private UserFormulaItem[] GetUserFormulaArray(IContext context, string key)
        {
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<UserFormulaItem[]> profileDef = new ProfileDef<UserFormulaItem[]>
            {
                UserID = Nep.Context.GetRolContext(context).UserID,
                Section = "userformula" + key,
                IsSerialize = true
            };
            profileDef = profileServices.QueryProfile<UserFormulaItem[]>(profileDef);
            // A missing profile yields an empty array, so callers can iterate or AddRange without
            // a null check.
            if (profileDef == null)
            {
                return new UserFormulaItem[0];
            }
            return profileDef.Contents;
        }

        /// <summary>
        /// Picks the period key to preselect: null for no rows, then an explicit "Period" value,
        /// then a computed default if it exists among the rows, else the first row.
        /// </summary>
        private string _GetDefaultPeriod(TaskDefine task, IEnumerable<IDataRow> allRows)
        {
            if (allRows.Count() == 0)
            {
                return null;
            }
            // An explicit Period wins even if it is not among the rows; GetPeriodItems then finds
            // no index for it and SelectedIndex becomes -1.
            if (Provider["Period"] != null && !string.IsNullOrEmpty(Provider["Period"].ToString()))
            {
                return Provider["Period"].ToString();
            }
            // The default is computed from the type of the task's starting period, the task id and
            // the current time.
            string defaultPeriod = SO.GetDefaultPeriod(new com.miletra.period.PeriodWrapper(task.FromPeriod).Type, task.ID.ToString(), DateTime.Now);
            IEnumerable<IDataRow> source = from c in allRows
                                           where c.EntityKeyData == defaultPeriod
                                           select c;
            if (source.Count() > 0)
            {
                return source.ElementAt(0).EntityKeyData;
            }
            // Rows arrive sorted by key descending, so with keys "P3","P2","P1" and no match this
            // returns "P3".
            return allRows.ElementAt(0).EntityKeyData;
        }

        /// <summary>
        /// Publishes the task's period entities as parallel lists (caption, key, select info) plus
        /// a selected index, or null when there is no task or no period row.
        /// </summary>
        private void GetPeriodItems()
        {
            if (TaskId <= 0)
            {
                base.Provider["PeriodItems"] = null;
                return;
            }
            TaskDefine task = EntityUtil.QueryTaskDefine(base.Context, TaskId);
            EntityViewDefine periodEntityView = EntityUtil.GetPeriodEntityView(Context, task);
            IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, periodEntityView, DateTime.Now);
            IEntityTable entityTable = entityQuery.ExecuteReader(this.Context);
            // The table is disposed here, after the lazily ordered rows have been fully enumerated
            // inside the block.
            using (entityTable)
            {
                ICollection<IDataRow> allRows = entityTable.GetAllRows();
                if (allRows.Count == 0)
                {
                    base.Provider["PeriodItems"] = null;
                    return;
                }
                // Descending key order fixes both the display order and the fallback default in
                // _GetDefaultPeriod.
                IOrderedEnumerable<IDataRow> roots = from c in allRows
                                                     orderby c.EntityKeyData descending
                                                     select c;
                string defaultPeriod = _GetDefaultPeriod(task, roots);
                ListItems result = new ListItems();
                result.Items = new List<string>();
                result.KeyData = new List<string>();
                result.EntitySelectInfo = new List<string>();
                foreach (IDataRow item in roots)
                {
                    result.Items.Add(item.RowCaption);
                    result.KeyData.Add(item.EntityKeyData);
                    result.EntitySelectInfo.Add(item.EntitySelectInfo);
                }
                // IndexOf runs on the same ordered keys, so the index matches the position in
                // Items.
                result.SelectedIndex = result.KeyData.IndexOf(defaultPeriod);
                base.Provider["PeriodItems"] = result;
            }
        }
        /// <summary>
        /// Resolves EntityViewId only when it is unset (0 or less); once stored in Provider, later
        /// calls return at once.
        /// </summary>
        private void GetEntityViewId()
        {
            if (EntityViewId <= 0)
            {
                int taskId = TaskId;
                var factorViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                TaskDefine taskDefine = EntityUtil.QueryTaskDefine(base.Context, taskId);
                int num = 0;
                // Takes the first master entity view whose table is not a period entity; order in
                // MasterEntitiesID decides ties.
                foreach (int value in taskDefine.MasterEntitiesID)
                {
                    EntityViewDefine entityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(value);
                    if (!DefaultDataAccessProvider.NewSimpleAccess(Context).IsPeriodEntity(entityViewDefine.TableID))
                    {
                        num = value;
                        break;
                    }
                }
                // Reaching here with 0 means every master entity was a period entity (or there
                // were none), so resolution fails with an exception.
                if (num == 0)
                {
                    throw new Exception("获取主控实体的实体视图出错");
                }
                EntityViewId = num;
            }
        }

        /// <summary>
        /// Full load for "OnLoad" and "EntityViewChanged": formula list, view id, total count,
        /// captions for preselected keys, then period items.
        /// </summary>
        private void Reload()
        {
            try
            {
                ReloadUserFormulaList(null);
                GetEntityViewId();
                // Reset first so the count reads 0 if the table is null or a later step throws.
                base.Provider["AllEntityCount"] = 0;
                IEntityTable entityTable = GetEntityTable(EntityViewId);
                if (entityTable == null)
                {
                    return;
                }
                using (entityTable)
                {
                    base.Provider["AllEntityCount"] = entityTable.GetAllRows().Count;
                    // Preselected keys with no matching row give null rows, which AddKeysAndItems
                    // skips.
                    List<string> list = (List<string>)base.Provider["SelectedEntityKeyDatas"];
                    IList<IDataRow> list2 = new List<IDataRow>();
                    foreach (string item in list)
                    {
                        IDataRow iDataRow = entityTable.FindByEntityKey(item);
                        list2.Add(iDataRow);
                    }
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    AddKeysAndItems(list2, dictionary);
                    base.Provider["AddedItems"] = dictionary;
                }
                // Runs only when a table was returned, since the null-table branch returns early.
                GetPeriodItems();
            }
            catch (Exception)
            {
                base.Provider["AlertMessage"] = "实体选择数据加载失败。";
            }
        }

        /// <summary>
        /// Selects rows whose BBLX field equals any of the message's keys, combined with OR into
        /// one row filter.
        /// </summary>
        private void OnEntitySelect_BBLX(string modelName, object msg)
        {
            var tmsg = (MSGSelectEntitys_BBLX)msg;
            GetEntityViewId();
            EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(EntityViewId);
            TableDefine tableDefine = EntityUtil.GetTableDefine(entityViewDefine.TableID);
            string text = "";
            // With no keys no query runs and an alert is set instead.
            if (tmsg.BBLXKeys.Length > 0)
            {
                for (int i = 0; i < tmsg.BBLXKeys.Length; i++)
                {
                    if (i > 0)
                    {
                        text += " OR ";
                    }
                    // Uses the field code left in Provider by an earlier GetEntityTable call; for
                    // table T, code F and keys X, Y the filter is T[F]="X" OR T[F]="Y".
                    text += string.Format("{0}[{1}]=\"{2}\"", tableDefine.TableName, base.Provider["BBLXFieldCode"], tmsg.BBLXKeys[i]);
                }
                IEntityTable entityTable = GetEntityTable(EntityViewId, TaskId, text);
                using (entityTable)
                {
                    IList<IDataRow> allRows = entityTable.GetAllRows();
                    Dictionary<string, string> items = new Dictionary<string, string>();

                    // Narrowing happens after the filtered query, so the subtree restriction
                    // applies on top of the BBLX match.
                    allRows = CheckFromCurNode(allRows);
                    AddKeysAndItems(allRows, items);
                    base.Provider["AddedItems"] = items;
                }
            }
            else
            {
                base.Provider["AlertMessage"] = "没有选中任务报表类型。";
            }
        }

        /// <summary>
        /// When a current node is set and IsFromCurNode is true, keeps only rows that are that node
        /// or any descendant; otherwise returns the input unchanged.
        /// </summary>
        private IList<IDataRow> CheckFromCurNode(IList<IDataRow> entitys)
        {
            string entityKeyData = string.Empty;
            if (base.Provider["CurrentEntityKeyData"] != null)
            {
                entityKeyData = base.Provider["CurrentEntityKeyData"].ToString();
            }
            if (!string.IsNullOrEmpty(entityKeyData) && IsFromCurNode)
            {
                using (IEntityTable entityTable = GetEntityTable(EntityViewId, TaskId))
                {
                    IList<IDataRow> allChildRows = entityTable.GetAllChildRows(entityKeyData);
                    // The current node is seeded into the set, so it passes the filter along with
                    // its descendants.
                    HashSet<string> allChildUnitKeys = new HashSet<string>();
                    allChildUnitKeys.Add(entityKeyData);
                    foreach (var one in allChildRows)
                    {
                        if (!allChildUnitKeys.Contains(one.EntityKeyData))
                            allChildUnitKeys.Add(one.EntityKeyData);
                    }
                    IList<IDataRow> result = new List<IDataRow>();
                    // Input order is kept; with current node N having children A and B, input rows
                    // [B, X, N] become [B, N].
                    foreach (IDataRow row in entitys)
                    {
                        if (allChildUnitKeys.Contains(row.EntityKeyData))
                        {
                            result.Add(row);
                        }
                    }
                    return result;
                }
            }
            else
            {
                return entitys;
            }
        }

        /// <summary>
        /// Maps the message's keys to rows of the current view; keys with no row are silently
        /// skipped.
        /// </summary>
        private void OnEntitySelect_Flag(string modelName, object msg)
        {
            var tmsg = (MSGSelectEntitys_Flag)msg;
            string[] entityKeys = tmsg.GetEntityKeys();
            GetEntityViewId();
            IEntityTable entityTable = GetEntityTable(EntityViewId);
            using (entityTable)
            {
                Dictionary<string, string> items = new Dictionary<string, string>();
                for (int i = 0; i < entityKeys.Length; i++)
                {
                    string text = entityKeys[i];
                    IDataRow iDataRow = entityTable.FindByEntityKey(text);
                    if (iDataRow != null)
                    {
                        items.Add(iDataRow.EntityKeyData, iDataRow.RowCaption);
                    }
                }
                base.Provider["AddedItems"] = items;
            }
        }

        /// <summary>
        /// Selects only the immediate children of the current node; an empty current key leaves
        /// AddedItems untouched.
        /// </summary>
        private void GetDirectChild()
        {
            try
            {
                if (string.IsNullOrEmpty(base.Provider["CurrentEntityKeyData"].ToString()))
                {
                    return;
                }
                GetEntityViewId();
                IEntityTable entityTable = GetEntityTable(EntityViewId);
                using (entityTable)
                {
                    // GetChildRows returns one level only, unlike GetAllChildRows used elsewhere.
                    IList<IDataRow> childRows = entityTable.GetChildRows(base.Provider["CurrentEntityKeyData"].ToString());
                    Dictionary<string, string> items = new Dictionary<string, string>();
                    AddKeysAndItems(childRows, items);
                    base.Provider["AddedItems"] = items;
                }
            }
            catch (Exception)
            {
                base.Provider["AlertMessage"] = "选择直接子结点失败。";
            }
        }

        /// <summary>
        /// Selects every descendant of the current node, but not the node itself, by walking the
        /// tree recursively.
        /// </summary>
        private void GetAllChild()
        {
            try
            {
                if (string.IsNullOrEmpty(base.Provider["CurrentEntityKeyData"].ToString()))
                {
                    return;
                }
                GetEntityViewId();
                IEntityTable entityTable = GetEntityTable(EntityViewId);
                Dictionary<string, string> items = new Dictionary<string, string>();
                using (entityTable)
                {
                    // andself is false at the top so the start node is excluded; each child is
                    // then visited with andself true.
                    __richselect(items, entityTable, base.Provider["CurrentEntityKeyData"].ToString(), false);
                    base.Provider["AddedItems"] = items;
                }
            }
            catch (Exception)
            {
                base.Provider["AlertMessage"] = "选择所有子结点失败。";
            }
        }

        /// <summary>
        /// Depth-first walk: adds the given node when andself is set, then recurses into each
        /// child, so each descendant is added once.
        /// </summary>
        private void __richselect(Dictionary<string, string> items, IEntityTable entityTable, string entityKeyData, bool andself)
        {
            if (andself)
            {
                var row = entityTable.FindByEntityKey(entityKeyData);
                if (row != null && !items.ContainsKey(row.EntityKeyData))
                    items.Add(row.EntityKeyData, row.RowCaption);
            }
            // Recursion depth equals tree depth; a leaf returns after its own add because it has
            // no children.
            IList<IDataRow> childRows = entityTable.GetChildRows(entityKeyData);
            foreach (IDataRow row in childRows)
            {
                __richselect(items, entityTable, row.EntityKeyData, true);
            }
        }

        /// <summary>
        /// Selects every row of the current view, ignoring the current node and IsFromCurNode.
        /// </summary>
        private void AllSelect()
        {
            try
            {
                GetEntityViewId();
                IEntityTable entityTable = GetEntityTable(EntityViewId);
                using (entityTable)
                {
                    IList<IDataRow> allRows = entityTable.GetAllRows();
                    Dictionary<string, string> items = new Dictionary<string, string>();
                    AddKeysAndItems(allRows, items);
                    base.Provider["AddedItems"] = items;
                }
            }
            catch (Exception)
            {
                base.Provider["AlertMessage"] = "全部选择节点失败。";
            }
        }

        /// <summary>
        /// Matches rows by keyword through SearchRows, then narrows to the current subtree when
        /// IsFromCurNode applies.
        /// </summary>
        private void SearchByName()
        {
            try
            {
                GetEntityViewId();
                IEntityTable entityTable = GetEntityTable(EntityViewId);
                using (entityTable)
                {
                    string text = string.Empty;
                    string keyWords = string.Empty;
                    if (base.Provider["CurrentEntityKeyData"] != null)
                    {
                        text = base.Provider["CurrentEntityKeyData"].ToString();
                    }
                    if (base.Provider["KeyWords"] != null)
                    {
                        keyWords = base.Provider["KeyWords"].ToString();
                    }
                    // An absent "KeyWords" value is passed as an empty string; what that matches
                    // is up to SearchRows.
                    IList<IDataRow> list = entityTable.SearchRows(keyWords);
                    list = CheckFromCurNode(list);
                    Dictionary<string, string> items = new Dictionary<string, string>();
                    AddKeysAndItems(list, items);
                    base.Provider["AddedItems"] = items;
                }
            }
            catch (Exception)
            {
                base.Provider["AlertMessage"] = "按名称查找实体失败。";
            }
        }

        /// <summary>
        /// Resolves keys read from an imported file against the current view and adds those that
        /// exist.
        /// </summary>
        private void ImportFromFile()
        {
            List<string> list = (List<string>)base.Provider["EntityKeyDataFromFile"];
            // A null or empty key list means the import gave nothing, so only the alert is set.
            if (list == null || list.Count == 0)
            {
                base.Provider["AlertMessage"] = "导入的文件为空或者导入文件超时。";
                return;
            }
            GetEntityViewId();
            IEntityTable entityTable = GetEntityTable(EntityViewId, TaskId);
            using (entityTable)
            {
                List<IDataRow> list2 = new List<IDataRow>();
                foreach (string item in list)
                {
                    // Unknown keys are dropped here; duplicates are dropped later by
                    // AddKeysAndItems.
                    IDataRow iDataRow = entityTable.FindByEntityKey(item);
                    if (iDataRow != null)
                    {
                        list2.Add(iDataRow);
                    }
                }
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                AddKeysAndItems(list2, dictionary);
                base.Provider["AddedItems"] = dictionary;
            }
        }

        /// <summary>
        /// Returns the data area code or an empty string, so query setup never receives null.
        /// </summary>
        private string GetDataAreaCode()
        {
            object obj = base.Provider["DataAreaCode"];
            if (obj != null)
            {
                return obj.ToString();
            }
            return "";
        }

        /// <summary>
        /// Runs the view query using the TaskId property, with the Provider period when present and
        /// the version date otherwise; the caller must dispose the table.
        /// </summary>
        private IEntityTable GetEntityTable(int entityViewId)
        {
            EntityViewDefine viewDef = EntityUtil.GetEntityViewDefine(entityViewId);
            IEntityQuery entityQuery = null;
            string text = Provider["Period"] as string;
            if (string.IsNullOrEmpty(text))
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, viewDef, GetQueryVersionDate());
                entityQuery.DefaultTaskId = TaskId;
            }
            else
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, viewDef, text, null, TaskId);
            }
            // The data area is applied after either branch, so both period and dateless queries
            // are scoped alike.
            entityQuery.DataAreaCode = GetDataAreaCode();
            entityQuery.DefaultTaskId = TaskId;
            IEntityTable entityTable = entityQuery.ExecuteReader(Context);
            // Side effect: refreshes "BBLXFieldCode" for the view's table, which
            // OnEntitySelect_BBLX reads to build its filter.
            Provider["BBLXFieldCode"] = EntityUtil.GetBBLXFieldCode(viewDef.TableID);
            return entityTable;
        }

        /// <summary>
        /// Same as the one-argument overload except the task id comes from the caller, letting
        /// handlers pass TaskId explicitly.
        /// </summary>
        private IEntityTable GetEntityTable(int entityViewId, int taskId)
        {
            EntityViewDefine viewDef = EntityUtil.GetEntityViewDefine(entityViewId);
            IEntityQuery entityQuery = null;
            string text = Provider["Period"] as string;
            if (string.IsNullOrEmpty(text))
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, viewDef, GetQueryVersionDate());
                entityQuery.DefaultTaskId = taskId;
            }
            else
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, viewDef, text, null, taskId);
            }
            entityQuery.DataAreaCode = GetDataAreaCode();
            IEntityTable entityTable = entityQuery.ExecuteReader(Context);
            Provider["BBLXFieldCode"] = EntityUtil.GetBBLXFieldCode(viewDef.TableID);
            return entityTable;
        }

        /// <summary>
        /// Adds a row filter: set as RowFilter on dateless queries and passed into the constructor
        /// on period queries.
        /// </summary>
        private IEntityTable GetEntityTable(int entityViewId, int taskId, string formulaStr)
        {
            EntityViewDefine viewDef = EntityUtil.GetEntityViewDefine(entityViewId);
            IEntityQuery entityQuery = null;
            string text = Provider["Period"] as string;
            if (string.IsNullOrEmpty(text))
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, viewDef, GetQueryVersionDate());
                entityQuery.RowFilter = formulaStr;
                entityQuery.DefaultTaskId = taskId;
            }
            else
            {
                entityQuery = EntityUtil.NewEntityQuery(Context, viewDef, text, formulaStr, taskId);
            }
            entityQuery.DataAreaCode = GetDataAreaCode();
            IEntityTable entityTable = entityQuery.ExecuteReader(Context);
            Provider["BBLXFieldCode"] = EntityUtil.GetBBLXFieldCode(viewDef.TableID);
            return entityTable;
        }

        /// <summary>
        /// Merges rows into key-to-caption entries, skipping null rows and keys already present, so
        /// the first caption for a key wins.
        /// </summary>
        private void AddKeysAndItems(IList<IDataRow> rows, Dictionary<string, string> items)
        {
            foreach (IDataRow row in rows)
            {
                if (row != null && !items.ContainsKey(row.EntityKeyData))
                {
                    items.Add(row.EntityKeyData, row.RowCaption);
                }
            }
        }

        /// <summary>
        /// Reads the saved list, appends new items and writes the whole array back; the existing
        /// items keep their order.
        /// </summary>
        private void AppendUserFormula(IContext context, string key, UserFormulaItem[] userFormulaItems)
        {
            List<UserFormulaItem> list = new List<UserFormulaItem>();
            list.AddRange(GetUserFormulaArray(context, key));
            if (userFormulaItems != null)
            {
                list.AddRange(userFormulaItems);
            }
            SaveUserFormulaArray(context, key, list.ToArray());
        }

        /// <summary>
        /// Overwrites the profile section "userformula" plus key for the current user with the
        /// given array.
        /// </summary>
        private void SaveUserFormulaArray(IContext context, string key, UserFormulaItem[] userFormulaItems)
        {
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<UserFormulaItem[]> profileDef = new ProfileDef<UserFormulaItem[]>
            {
                UserID = Nep.Context.GetRolContext(context).UserID,
                Section = "userformula" + key,
                IsSerialize = true,
                Contents = userFormulaItems
            };
            profileServices.SaveProfile(profileDef);
        }

        /// <summary>
        /// Saves a new formula if it is not already stored, then runs it as a row filter and
        /// selects the matching rows.
        /// </summary>
        private void FormulaSubmit()
        {
            try
            {
                string text = Provider["FormulaStr"].ToString();
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                // Saved formulas are compared by exact string, so a formula differing only in
                // spacing is saved again.
                UserFormulaItem[] userFormulaArray = GetUserFormulaArray(Context, TaskId.ToString());
                bool flag = false;
                UserFormulaItem[] array = userFormulaArray;
                foreach (UserFormulaItem userFormulaItem in array)
                {
                    if (userFormulaItem.Formula == text)
                    {
                        flag = true;
                        break;
                    }
                }
                // Only a new formula triggers the save and the list rebuild; a repeat skips
                // straight to the query.
                if (!flag)
                {
                    AppendUserFormula(Context, TaskId.ToString(), new UserFormulaItem[1]
                    {
                new UserFormulaItem("", text)
                    });
                    // Rebuilding here lets FormulaList show the new entry and clears
                    // FormulaStrMember.
                    ReloadUserFormulaList(null);
                }
                GetEntityViewId();
                EntityViewDefine viewDef = EntityUtil.GetEntityViewDefine(EntityViewId);
                IEntityQuery entityQuery = null;
                string text2 = Provider["Period"] as string;
                string formulaStr = Provider["FormulaStr"] as string;
                int taskId = TaskId;
                if (string.IsNullOrEmpty(text2))
                {
                    entityQuery = EntityUtil.NewEntityQuery(Context, viewDef, GetQueryVersionDate());
                    entityQuery.RowFilter = formulaStr;
                    entityQuery.DefaultTaskId = taskId;
                }
                else
                {
                    entityQuery = EntityUtil.NewEntityQuery(Context, viewDef, text2, formulaStr, taskId);
                }
                entityQuery.DataAreaCode = GetDataAreaCode();
                // The Provider period is also passed as a master key on the query, in addition to
                // the period given at construction.
                entityQuery.MasterKeys["时期"] = Provider["Period"];
                IEntityTable entityTable = entityQuery.ExecuteReader(Context);
                using (entityTable)
                {
                    IList<IDataRow> allRows = entityTable.GetAllRows();
                    Dictionary<string, string> items = new Dictionary<string, string>();
                    allRows = CheckFromCurNode(allRows);
                    AddKeysAndItems(allRows, items);
                    base.Provider["AddedItems"] = items;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, the raw exception message is shown, so formula errors
                // reach the user as they are.
                base.Provider["AlertMessage"] = ex.Message;
            }
        }
        /// <summary>
        /// Sends the final selection to listeners on "EntitySelectModel", with the resolved view id
        /// in both id slots, the all-checked flag, selected keys and operation name.
        /// </summary>
        private void OnSubmit()
        {
            try
            {
                GetEntityViewId();
                // A missing OperateName becomes an empty string; missing or mistyped check or key
                // values throw and end in the alert.
                base.SendMessage("EntitySelectModel", new MSGSelectEntitys(EntityViewId, EntityViewId,
                    (bool)base.Provider["IsAllChecked"], ((List<string>)base.Provider["SelectedEntityKeyDatas"])
                    .ToArray(), base.Provider["OperateName"] == null ? string.Empty : base.Provider["OperateName"].ToString()));
            }
            catch (Exception)
            {
                base.Provider["AlertMessage"] = "选择实体失败。";
            }
        }

        /// <summary>
        /// Dispatches UI action names to handlers; an unknown name does nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "OnSubmit":
                    OnSubmit();
                    break;
                case "OnLoad":
                    this.Reload();
                    break;
                case "DirectChild":
                    this.GetDirectChild();
                    break;
                case "AllChild":
                    this.GetAllChild();
                    break;
                case "AllSelect":
                    this.AllSelect();
                    break;
                case "SearchByName":
                    this.SearchByName();
                    break;
                case "ImportFromFile":
                    this.ImportFromFile();
                    break;
                case "FormulaSubmit":
                    this.FormulaSubmit();
                    break;
                // A view change reuses the full reload, so counts, captions and period items
                // follow the newly chosen view.
                case "EntityViewChanged":
                    this.Reload();
                    break;
            }
        }
    }
}
