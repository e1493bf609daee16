using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web;
using CaltaFen.ROL;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib;
using System.Web.Script.Serialization;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;
using CaltaFen.Framework;
using CaltaFen.ROL.UI.Core;

using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.UI.Controls.EntityTree;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class UserTreeModel : Model
    {
        /// <summary>
        /// Page size for keyword search results in FilterTreeNodes, separate from the GenerateSize
        /// used when loading the tree; 45 hits give Ceiling(45 / 20.0) = 3 pages.
        /// </summary>
        private const int FilterPerPageCount = 20;

        /// <summary>
        /// 当前LOAD出来的实体
        /// </summary>
        public EntityData CurrentEntity
        {
            get;
            set;
        }

        /// <summary>
        /// SetCurrentEntity writes into CurrentEntity for every node it builds, so an empty
        /// EntityData is set here when nothing has set one; with the property still null, building
        /// the first node would throw.
        /// </summary>
        public override void Load()
        {
            base.Load();
            if (CurrentEntity == null)
            {
                CurrentEntity = new EntityData();
            }
        }

        /// <summary>
        /// Puts a map of view ID to title into "AllEntityViews" for every view defined on the same
        /// table as the current view. This happens only when that table is a hierarchical entity
        /// table whose name, compared in upper case, is not "DW"; otherwise, or when the view id
        /// resolves to 0, the key is left as it was.
        /// </summary>
        private void GetAllEntityViews()
        {
            // Resolves the view id from the task first when Provider holds none, so the parse
            // below has a numeric string to read.
            GetEntityViewId();
            //根据EntityViewd获取tableId
            int viewId = int.Parse(Provider["EntityViewId"].ToString());
            // A 0 here means GetEntityViewId found no usable view for the task, so there is no
            // view for the lookups below to read.
            if (viewId == 0) return;
            EntityViewDefine view = EntityUtil.GetEntityViewDefine(viewId);
            TableDefine table = EntityUtil.GetTableDefine(view.TableID);

            Dictionary<int, string> dicViews = new Dictionary<int, string>();

            if (table.Kind == TableKind.Entity_Hierarchical && table.TableName.ToUpper() != "DW")//主实体
            {
                List<EntityViewDefine> views = EntityUtil.GetAllViewsByTableId(view.TableID);
                for (int i = 0; i < views.Count; i++)
                {
                    // Guards against a view ID listed twice; the first title seen is the one kept.
                    if (!dicViews.ContainsKey(views[i].ID))
                        dicViews.Add(views[i].ID, views[i].Title);
                }
                Provider["AllEntityViews"] = dicViews;
            }
        }

        /// <summary>
        /// Returns the version date for queries that have no period. When Provider has no
        /// "QueryVersionDate", the table-wide default is stored there and returned; when the stored
        /// value parses as a DateTime, that parsed date is returned.
        /// </summary>
        private DateTime GetQueryVersionDate()
        {
            DateTime _queryVersionDate = TableDefine.DateVersionForAll;

            if (Provider["QueryVersionDate"] == null)
            {
                Provider["QueryVersionDate"] = _queryVersionDate;
            }
            else
            {
                if (!DateTime.TryParse(Provider["QueryVersionDate"].ToString(), out _queryVersionDate))
                {
                    Provider["QueryVersionDate"] = TableDefine.DateVersionForAll;
                }
            }

            return _queryVersionDate;
        }

        /// <summary>
        /// 获取Entitytable
        /// </summary>
        private IEntityTable GetEntityTable(int entityViewId, int taskId, string period)
        {
            // Opens a query over the given view and runs it. With no period the rows come from the
            // version date of GetQueryVersionDate; with a period they come from that period and
            // task. The returned table is handed to the caller to dispose.
            EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
            IEntityQuery q;
            // A missing "AreaCode" becomes an empty string, and the area is applied to either kind
            // of query.
            string _areaCode = Provider["AreaCode"] == null ? "" : Provider["AreaCode"].ToString();
            if (string.IsNullOrEmpty(period))
            {
                q = EntityUtil.NewEntityQuery(Context, viewDefine, GetQueryVersionDate());
            }
            else
            {
                q = EntityUtil.NewEntityQuery(Context, viewDefine, period, null, taskId);
            }
            q.DataAreaCode = _areaCode;

            IEntityTable entityTable = q.ExecuteReader(Context);
            return entityTable;
        }

        /// <summary>
        /// Returns the selected entities that sit directly under pEntityKeyData when the tree shows
        /// only selected entities: those below the parent with no other selected entity in between,
        /// so unselected levels are skipped. Example: selected {A, C}, with C's path [A, B]. At the
        /// top level (empty parent), A has an empty path and is kept, while C is dropped because A
        /// is in its path. Under A, C is kept because B, the only path entry after A, is not
        /// selected.
        /// </summary>
        private List<IDataRow> GetDirectChildren(string pEntityKeyData, List<string> selectedEntityIds, IEntityTable entityTable)
        {
            List<IDataRow> result = new List<IDataRow>();
            List<IDataRow> children = GetAllChildren(pEntityKeyData, selectedEntityIds, entityTable);
            foreach (IDataRow row in children)
            {
                if (!HasSubLevelChild(row, pEntityKeyData, selectedEntityIds, entityTable))
                {
                    result.Add(row);
                }
            }
            return result;
        }

        /// <summary>
        /// Collects every selected entity found in the table whose ancestor path contains
        /// pEntityKeyData at any depth; an empty parent accepts every entity found. Keys missing
        /// from the table are dropped, and the order follows selectedEntityIds.
        /// </summary>
        private List<IDataRow> GetAllChildren(string pEntityKeyData, List<string> selectedEntityIds, IEntityTable entityTable)
        {
            List<IDataRow> result = new List<IDataRow>();
            for (int i = 0; i < selectedEntityIds.Count; i++)
            {
                IDataRow row = entityTable.FindByEntityKey(selectedEntityIds[i]);
                if (row != null)
                {
                    string[] parentsPath = row.ParentsEntityKeyDataPath;
                    if (string.IsNullOrEmpty(pEntityKeyData) || parentsPath.Contains(pEntityKeyData))
                    {
                        result.Add(row);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when a selected key appears in the row's ancestor path after the position
        /// of curParentEntityKeyData, meaning a nearer selected ancestor sits between the row and
        /// that parent. When the parent is not in the path, IndexOf gives -1, the scan starts at 0
        /// and the whole path is checked; this is how an empty parent rejects any row that has a
        /// selected ancestor.
        /// </summary>
        private bool HasSubLevelChild(IDataRow selectDataRow, string curParentEntityKeyData, List<string> allSelectEntityIds, IEntityTable entityTable)
        {
            List<string> path = selectDataRow.ParentsEntityKeyDataPath.ToList<string>();
            int curIndex = path.IndexOf(curParentEntityKeyData) + 1;

            for (int i = curIndex; i < path.Count; i++)
            {
                for (int j = 0; j < allSelectEntityIds.Count; j++)
                {
                    if (allSelectEntityIds[j] == path[i])
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends one TreeNodeDataItem per node to result, either for all nodes (GenerateSize 0)
        /// or for the page starting at Provider "Index". The child count is the number of nearest
        /// selected descendants when isLoadFromEntitySelect is set, and the full child row count
        /// otherwise. The level is the parent path length plus one, so a node with an empty parent
        /// path is level 1.
        /// </summary>
        private void AddNodesToList(int taskId, string periodId, List<TreeNodeDataItem> result, IList<IDataRow> allNodes, IEntityTable entityTable, bool isLoadFromEntitySelect)
        {
            // Provider must hold a boxed int here; any other type, or null, throws on the cast.
            int GenerateSize = (int)Provider["GenerateSize"];
            // This list is read only by GetDirectChildren, so it is needed only when
            // isLoadFromEntitySelect is set.
            List<string> allSelectEntityKeys = (List<string>)Provider["SelectedEntityKeyDatas"];
            // States are fetched once for the whole list, so each node's state is read by its
            // index in allNodes.
            List<RolDataState> errorStatusList = GetEntityStates(allNodes);

            if (GenerateSize == 0)
            {
                for (int i = 0; i < allNodes.Count; i++)
                {
                    var node = allNodes.ElementAt(i);
                    IList<IDataRow> children = new List<IDataRow>();
                    if (isLoadFromEntitySelect)
                        children = GetDirectChildren(node.EntityKeyData, allSelectEntityKeys, entityTable);

                    IList<IDataRow> allChildren = entityTable.GetChildRows(node.EntityKeyData);
                    string[] parentNodes = entityTable.GetParentsEntityKeyDataPath(node);

                    int errStatus = 0;
                    // The states are used only when there is exactly one per node; with 10 nodes
                    // and 9 states, every node gets 0, so a short list never puts a state on the
                    // wrong row.
                    if (errorStatusList.Count > 0 && errorStatusList.Count == allNodes.Count)
                        errStatus = (int)errorStatusList[i];

                    bool isMsdEntity;
                    // Also fills isMsdEntity and the node's server and root entity, which the sync
                    // checks below read.
                    EntityData currentEntity = SetCurrentEntity(node, i, allNodes.Count, allChildren.Count, out isMsdEntity);

                    string lastSyncTimeString = string.Empty;
                    bool allowMSDSync = false;
                    // Any exception from the multi-stage deploy calls leaves the node without sync
                    // rights. If QueryLastTime throws after allowMSDSync was already set true, the
                    // catch turns it back to false, and lastSyncTimeString stays empty.
                    try
                    {
                        // Sync is allowed only when multi-stage deploy is on, the node is a
                        // multi-stage entity and its server is a child server; the && chain stops
                        // at the first false.
                        allowMSDSync = MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy && isMsdEntity != false
                                    && MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsChildServer(currentEntity.Server);

                        // The last upward sync time is looked up for the node's root entity, not
                        // the node itself, within this task and period.
                        DateTime lastSyncTime = MSDManagerFactory.GetDataManageInstance().SynIncRecordManager.QueryLastTime(taskId, periodId, SynDirection.Up, SynchType.EntityDirectly, currentEntity.RootEntity);

                        // Uses 24-hour time, so a sync at 14:05 shows as 14:05:00 rather than
                        // 2:05.
                        lastSyncTimeString = lastSyncTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    catch (System.Exception ex)
                    {
                        allowMSDSync = false;
                    }

                    // The two constructor calls differ only in the child count they pass.
                    if (isLoadFromEntitySelect)
                        result.Add(new TreeNodeDataItem(node.EntityCss, node.EntityKeyData, parentNodes, node.RowCaption, children.Count, parentNodes.Length + 1, errStatus, allowMSDSync, lastSyncTimeString, currentEntity));
                    else
                        result.Add(new TreeNodeDataItem(node.EntityCss, node.EntityKeyData, parentNodes, node.RowCaption, allChildren.Count, parentNodes.Length + 1, errStatus, allowMSDSync, lastSyncTimeString, currentEntity));

                }
            }
            else
            {
                // Paging: size is the smaller of GenerateSize and the rows left from Index. With
                // 45 nodes and GenerateSize 20, Index 20 gives size 20 with 25 rows left, so
                // "IsLoadedAllNodes" is set false; Index 40 gives size 5 and the flag is not
                // touched. This file only ever writes false to that key. With Index at or past the
                // end, size is zero or negative and nothing is added.
                int Index = (int)Provider["Index"];
                int size = Math.Min(GenerateSize, allNodes.Count - Index);
                if (size == GenerateSize && size != allNodes.Count - Index)
                {
                    Provider["IsLoadedAllNodes"] = false; ;
                }

                // i is the absolute position in allNodes, so the state lookup and the Index stored
                // through SetCurrentEntity refer to the full list, not to the page.
                for (int i = Index; i < size + Index; i++)
                {
                    var node = allNodes.ElementAt(i);
                    IList<IDataRow> children = new List<IDataRow>();
                    if (isLoadFromEntitySelect)
                        children = GetDirectChildren(node.EntityKeyData, allSelectEntityKeys, entityTable);

                    IList<IDataRow> allChildren = entityTable.GetChildRows(node.EntityKeyData);
                    string[] parentNodes = entityTable.GetParentsEntityKeyDataPath(node);

                    int errStatus = 0;
                    if (errorStatusList.Count > 0 && errorStatusList.Count == allNodes.Count)
                        errStatus = (int)errorStatusList[i];

                    bool isMsdEntity;
                    EntityData currentEntity = SetCurrentEntity(node, i, allNodes.Count, allChildren.Count, out isMsdEntity);

                    string lastSyncTimeString = string.Empty;
                    bool allowMSDSync = false;
                    try
                    {
                        allowMSDSync = MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy && isMsdEntity != false
                                    && MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsChildServer(currentEntity.Server);

                        DateTime lastSyncTime = MSDManagerFactory.GetDataManageInstance().SynIncRecordManager.QueryLastTime(taskId, periodId, SynDirection.Up, SynchType.EntityDirectly, currentEntity.RootEntity);

                        lastSyncTimeString = lastSyncTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    catch (System.Exception ex)
                    {
                        allowMSDSync = false;
                    }

                    if (isLoadFromEntitySelect)
                        result.Add(new TreeNodeDataItem(node.EntityCss, node.EntityKeyData, parentNodes, node.RowCaption, children.Count, parentNodes.Length + 1, errStatus, allowMSDSync, lastSyncTimeString, currentEntity));
                    else
                        result.Add(new TreeNodeDataItem(node.EntityCss, node.EntityKeyData, parentNodes, node.RowCaption, allChildren.Count, parentNodes.Length + 1, errStatus, allowMSDSync, lastSyncTimeString, currentEntity));
                }
            }
        }

        /// <summary>
        /// Returns one data state per node, in allNodes order, only for the "DataInputEntityTree"
        /// model with a positive TaskId and at least one node. In every other case it returns an
        /// empty list, which makes the callers use state 0.
        /// </summary>
        private List<RolDataState> GetEntityStates(IList<IDataRow> allNodes)
        {
            if (Provider["ModelNameBase"] != null
                && Provider["ModelNameBase"].Equals("DataInputEntityTree")
                && Provider["TaskId"] != null && int.Parse(Provider["TaskId"].ToString()) > 0 && allNodes.Count > 0)
            {
                // Provider must hold TaskId as a boxed int for this cast to succeed.
                int taskId = (int)Provider["TaskId"];
                string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();
                string areaCode = Provider["AreaCode"].ToString();

                ICollection<string> entityKeyDatas = new List<string>();
                foreach (IDataRow row in allNodes)
                {
                    entityKeyDatas.Add(row.EntityKeyData);
                }

                List<RolDataState> errorStatusList = DataUploadManager.Instance.GetEntitiesState(taskId, periodId, areaCode, entityKeyDatas);

                return errorStatusList;
            }

            return new List<RolDataState>();
        }

        /// <summary>
        /// Builds a new EntityData for one row and writes the same values into the shared
        /// CurrentEntity, so each item keeps its own object while CurrentEntity tracks the latest
        /// node. count is the size of the list the row came from and index is its position there;
        /// FilterTreeNodes passes -1 as the child count. Path is set blank.
        /// </summary>
        private EntityData SetCurrentEntity(IDataRow row, int index, int count, int childCount, out bool isMsdEntity)
        {
            EntityData result = new EntityData();
            result.Count = CurrentEntity.Count = count;
            result.ChildrenCount = CurrentEntity.ChildrenCount = childCount;
            result.EntityId = CurrentEntity.EntityId = row.EntityKeyData;
            result.EntitySelectInfo = CurrentEntity.EntitySelectInfo = row.EntitySelectInfo;
            result.Path = CurrentEntity.Path = "";
            result.RowKeyData = CurrentEntity.RowKeyData = row.RowKeyData;
            result.TreePath = CurrentEntity.TreePath = row.ParentsEntityKeyDataPath;
            result.Index = CurrentEntity.Index = index;

            int server;
            string rootEntity;
            // The multi-stage check returns whether the row is such an entity and also reports its
            // server and root entity, which AddNodesToList reads for the sync checks.
            isMsdEntity = MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsMsdEntity(row.ParentsEntityKeyDataPath, row.EntityKeyData, out server, out rootEntity);
            result.Server = CurrentEntity.Server = server;
            result.RootEntity = CurrentEntity.RootEntity = rootEntity;
            return result;
        }

        #region Load nodes
        /// <summary>
        /// Loads the top level into "ChildNodes". Without an entity group (id missing or 0), the
        /// rows are the keys listed in "TreeRoots" when that list is non-empty, or else the table's
        /// root rows; with a group, they are the group's root entities. A missing or non-numeric
        /// TaskId returns before "ChildNodes" is written, leaving any earlier value in place.
        /// </summary>
        private void GetAllRoots()
        {
            List<TreeNodeDataItem> result = new List<TreeNodeDataItem>();

            if (Provider["EntityGroupId"] == null || int.Parse(Provider["EntityGroupId"].ToString()) == 0)
            {
                GetEntityViewId();
                string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

                int taskId = 0;
                if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
                {
                    return;
                }

                IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);

                IList<IDataRow> allNodes = new List<IDataRow>();
                List<string> roots = (List<string>)Provider["TreeRoots"];
                // entityTable1 refers to the same object as entityTable, so this using block
                // disposes the table that is queried inside it.
                using (IEntityTable entityTable1 = entityTable)
                {
                    if (roots != null && roots.Count > 0)
                    {
                        foreach (string entitykeydata in roots)
                        {
                            // Keys in "TreeRoots" that the table does not contain are skipped, so
                            // the result may hold fewer roots than were listed.
                            var tmp = entityTable.FindByEntityKey(entitykeydata);
                            if (tmp != null)
                            {
                                allNodes.Add(tmp);
                            }
                        }
                    }
                    else
                    {
                        allNodes = entityTable.GetRootRows();
                    }

                    if (allNodes != null && allNodes.Count > 0)
                    {
                        // false means child counts come from the table's full child rows.
                        AddNodesToList(taskId, periodId, result, allNodes, entityTable, false);
                    }
                }
            }
            else
            {
                // Group branch: the group definition, its member keys and its root rows are all
                // read for the current user. The entity table is still opened because the parent
                // paths come from it.
                int groupId = int.Parse(Provider["EntityGroupId"].ToString());
                int entityViewId = int.Parse(Provider["EntityViewId"].ToString());
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);

                IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityGroupQuery == null)
                {
                    return;
                }

                entityGroupQuery.Context = Context;
                entityGroupQuery.EntityView = entityViewDefine;

                EntityGroupDefine entityGroup = entityGroupQuery.QueryGroupByID(groupId, Nep.Context.GetRolContext(Context).UserID);

                IList<string> entityKeys = entityGroupQuery.QueryEntitysByGroupID(groupId, Context, entityViewDefine, Nep.Context.GetRolContext(Context).UserID);
                IList<IDataRow> allNodes = entityGroupQuery.QueryRootEntitysByGroup(entityKeys, entityGroup, Context, entityViewDefine, Nep.Context.GetRolContext(Context).UserID);

                string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

                int taskId = 0;
                if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
                {
                    return;
                }

                IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);
                using (entityTable)
                {
                    if (allNodes != null && allNodes.Count > 0)
                    {
                        AddNodesToList(taskId, periodId, result, allNodes, entityTable, entityKeys, entityGroup, entityGroupQuery, entityViewDefine);
                    }
                }
            }

            Provider["ChildNodes"] = result;
        }

        /// <summary>
        /// Uses the same paging, state and sync steps as the other overload, except that the child
        /// count is the number of the node's children that belong to the group, fetched per node
        /// from entityGroupQuery.
        /// </summary>
        private void AddNodesToList(int taskId, string periodId, List<TreeNodeDataItem> result, IList<IDataRow> allNodes, IEntityTable entityTable,
            IList<string> entityKeys, EntityGroupDefine entityGroup, IEntityGroupQuery entityGroupQuery, EntityViewDefine entityViewDefine)
        {
            // GenerateSize 0 loads every node; any other value loads one page starting at Provider
            // "Index".
            int GenerateSize = (int)Provider["GenerateSize"];

            List<RolDataState> errorStatusList = GetEntityStates(allNodes);

            if (GenerateSize == 0)
            {
                for (int i = 0; i < allNodes.Count; i++)
                {
                    var node = allNodes.ElementAt(i);

                    IList<IDataRow> children = entityGroupQuery.QueryChildEntitysInGroup(entityKeys, entityGroup, node.EntityKeyData, Context, entityViewDefine, Nep.Context.GetRolContext(Context).UserID);
                    string[] parentNodes = entityTable.GetParentsEntityKeyDataPath(node);

                    int errStatus = 0;
                    if (errorStatusList.Count > 0 && errorStatusList.Count == allNodes.Count)
                        errStatus = (int)errorStatusList[i];

                    bool isMsdEntity;
                    EntityData currentEntity = SetCurrentEntity(node, i, allNodes.Count, children.Count, out isMsdEntity);

                    string lastSyncTimeString = string.Empty;
                    bool allowMSDSync = false;
                    try
                    {
                        allowMSDSync = MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy && isMsdEntity != false
                                    && MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsChildServer(currentEntity.Server);

                        DateTime lastSyncTime = MSDManagerFactory.GetDataManageInstance().SynIncRecordManager.QueryLastTime(taskId, periodId, SynDirection.Up, SynchType.EntityDirectly, currentEntity.RootEntity);

                        lastSyncTimeString = lastSyncTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    catch (System.Exception ex)
                    {
                        allowMSDSync = false;
                    }

                    result.Add(new TreeNodeDataItem(node.EntityCss, node.EntityKeyData, parentNodes, node.RowCaption, children.Count, parentNodes.Length + 1, errStatus, allowMSDSync, lastSyncTimeString, currentEntity));
                }
            }
            else
            {
                int Index = (int)Provider["Index"];
                int size = Math.Min(GenerateSize, allNodes.Count - Index);
                if (size == GenerateSize && size != allNodes.Count - Index)
                {
                    Provider["IsLoadedAllNodes"] = false; ;
                }

                for (int i = Index; i < size + Index; i++)
                {
                    var node = allNodes.ElementAt(i);

                    IList<IDataRow> children = entityGroupQuery.QueryChildEntitysInGroup(entityKeys, entityGroup, node.EntityKeyData, Context, entityViewDefine, Nep.Context.GetRolContext(Context).UserID);
                    string[] parentNodes = entityTable.GetParentsEntityKeyDataPath(node);

                    int errStatus = 0;
                    if (errorStatusList.Count > 0 && errorStatusList.Count == allNodes.Count)
                        errStatus = (int)errorStatusList[i];

                    bool isMsdEntity;
                    EntityData currentEntity = SetCurrentEntity(node, i, allNodes.Count, children.Count, out isMsdEntity);

                    string lastSyncTimeString = string.Empty;
                    bool allowMSDSync = false;
                    try
                    {
                        allowMSDSync = MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy && isMsdEntity != false
                                    && MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsChildServer(currentEntity.Server);

                        DateTime lastSyncTime = MSDManagerFactory.GetDataManageInstance().SynIncRecordManager.QueryLastTime(taskId, periodId, SynDirection.Up, SynchType.EntityDirectly, currentEntity.RootEntity);

                        lastSyncTimeString = lastSyncTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    catch (System.Exception ex)
                    {
                        allowMSDSync = false;
                    }

                    result.Add(new TreeNodeDataItem(node.EntityCss, node.EntityKeyData, parentNodes, node.RowCaption, children.Count, parentNodes.Length + 1, errStatus, allowMSDSync, lastSyncTimeString, currentEntity));
                }
            }
        }

        /// <summary>
        /// Fills "EntityViewId" when it is missing, empty or not above 0, taking the first master
        /// entity view of the task whose table is not a period entity. The id is stored as a
        /// string, which the int.Parse(ToString()) calls elsewhere read back. It is "0" when the
        /// task has no definition or no such view.
        /// </summary>
        private void GetEntityViewId()
        {
            object viewId = Provider["EntityViewId"];
            // An existing positive id is left untouched, so a view chosen by the caller takes
            // priority over the task default.
            if (viewId == null || string.IsNullOrEmpty(viewId.ToString()) || int.Parse(Provider["EntityViewId"].ToString()) <= 0)
            {
                // The task id must be a boxed int in Provider for this cast.
                int taskId = (int)Provider["TaskId"];
                TaskDefine taskDefine = EntityUtil.QueryTaskDefine(Context, taskId);

                int _EntityViewID = 0;
                if (taskDefine != null)
                {
                    foreach (int id in taskDefine.MasterEntitiesID)
                    {
                        var divd = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(id);
                        if (!((IDataAssist)DefaultDataAccessProvider.NewSimpleAccess(Context)).IsPeriodEntity(divd.TableID))
                        {
                            _EntityViewID = id;
                            break;
                        }
                    }
                }
                Provider["EntityViewId"] = _EntityViewID.ToString();
            }
        }

        /// <summary>
        /// 加载顶级实体
        /// </summary>
        private void GetAllRootsByEntitySelect()
        {
            // Top-level nodes when only selected entities are shown: GetDirectChildren with an
            // empty parent keeps each selected entity that has no selected ancestor. Unlike
            // GetAllRoots, this writes "ChildNodes" even when no root qualifies, as an empty list.
            GetEntityViewId();
            string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

            int taskId = 0;
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
            {
                return;
            }

            IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);
            // The list must be present, since GetAllChildren reads its Count.
            List<string> allSelectIds = (List<string>)Provider["SelectedEntityKeyDatas"];
            using (entityTable)
            {
                IList<IDataRow> allRoots = GetDirectChildren(string.Empty, allSelectIds, entityTable);

                List<TreeNodeDataItem> result = new List<TreeNodeDataItem>();
                if (allRoots != null && allRoots.Count > 0)
                {
                    AddNodesToList(taskId, periodId, result, allRoots, entityTable, true);
                }

                Provider["ChildNodes"] = result;
            }
        }
        #endregion

        #region Get Children Nodes
        /// <summary>
        /// Loads the children of "CurrentNode" into "ChildNodes": from the table's child rows when
        /// there is no entity group, and from the group's members under that node when there is
        /// one.
        /// </summary>
        private void GetChildNodes()
        {
            List<TreeNodeDataItem> result = new List<TreeNodeDataItem>();
            if (Provider["EntityGroupId"] == null || int.Parse(Provider["EntityGroupId"].ToString()) == 0)
            {
                GetEntityViewId();
                string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

                int taskId = 0;
                if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
                {
                    return;
                }

                IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);
                using (entityTable)
                {
                    // The Provider value is passed to GetChildRows as an object, without the
                    // ToString used in the group branch.
                    IList<IDataRow> children = entityTable.GetChildRows(Provider["CurrentNode"]);

                    if (children != null && children.Count > 0)
                    {
                        AddNodesToList(taskId, periodId, result, children, entityTable, false);
                    }
                }
            }
            else
            {
                // The group branch calls ToString on CurrentNode, so the value must be present
                // there.
                string currentNode = Provider["CurrentNode"].ToString();
                int groupId = int.Parse(Provider["EntityGroupId"].ToString());
                int entityViewId = int.Parse(Provider["EntityViewId"].ToString());
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);

                IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                if (entityGroupQuery == null)
                {
                    return;
                }

                entityGroupQuery.Context = Context;
                entityGroupQuery.EntityView = entityViewDefine;

                EntityGroupDefine entityGroup = entityGroupQuery.QueryGroupByID(groupId, Nep.Context.GetRolContext(Context).UserID);

                IList<string> entityKeys = entityGroupQuery.QueryEntitysByGroupID(groupId, Context, entityViewDefine, Nep.Context.GetRolContext(Context).UserID);
                IList<IDataRow> children = entityGroupQuery.QueryChildEntitysInGroup(entityKeys, entityGroup, currentNode, Context, entityViewDefine, Nep.Context.GetRolContext(Context).UserID);

                string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

                int taskId = 0;
                if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
                {
                    return;
                }

                IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);
                using (entityTable)
                {
                    if (children != null && children.Count > 0)
                    {
                        AddNodesToList(taskId, periodId, result, children, entityTable, entityKeys, entityGroup, entityGroupQuery, entityViewDefine);
                    }
                }
            }

            Provider["ChildNodes"] = result;
        }

        /// <summary>
        /// 加载子节点
        /// </summary>
        private void GetChildNodesByEntitySelect()
        {
            // Children of "CurrentNode" when only selected entities are shown: the nearest
            // selected descendants of that node at any depth, skipping unselected levels in
            // between.
            GetEntityViewId();
            string currentNode = Provider["CurrentNode"].ToString();
            List<string> allSelectIds = (List<string>)Provider["SelectedEntityKeyDatas"];

            string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

            int taskId = 0;
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
            {
                return;
            }

            IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);
            using (entityTable)
            {
                IList<IDataRow> children = GetDirectChildren(currentNode, allSelectIds, entityTable);

                List<TreeNodeDataItem> result = new List<TreeNodeDataItem>();
                if (children != null && children.Count > 0)
                {
                    AddNodesToList(taskId, periodId, result, children, entityTable, true);
                }

                Provider["ChildNodes"] = result;
            }
        }
        #endregion

        #region Filter Tree Nodes
        /// <summary>
        /// Pages a keyword search over the view into "FilterResult" and puts the page count into
        /// "FilterPageCount". The items carry a child count of -1, state 0 and no sync details.
        /// </summary>
        private void FilterTreeNodes()
        {
            GetEntityViewId();
            string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

            int taskId = 0;
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
            {
                return;
            }

            IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);
            // The keywords are trimmed before searching; a missing "KeyWords" value throws on
            // ToString.
            IList<IDataRow> searchRows = entityTable.SearchRows(Provider["KeyWords"].ToString().Trim());

            List<TreeNodeDataItem> result = new List<TreeNodeDataItem>();
            //搜索结果分页
            int index = (int)Provider["FilterIndex"];
            // For example, 0 hits give 0 pages and 41 hits give 3.
            Provider["FilterPageCount"] = (int)Math.Ceiling(searchRows.Count / (FilterPerPageCount + 0.0));//向上取整
            // "FilterIndex" counts from 1: with 45 hits, index 3 starts at 40 and shows 5 rows. A
            // start below 0 or beyond the hit count falls back to the first page. A start exactly
            // at the count, such as index 3 with 40 hits, gives an empty page.
            int startIndex = (index - 1) * FilterPerPageCount;
            if (startIndex < 0 || startIndex > searchRows.Count)
            {
                startIndex = 0;
            }
            using (entityTable)
            {
                int size = Math.Min(FilterPerPageCount, searchRows.Count - startIndex);
                for (int i = startIndex; i < startIndex + size; i++)
                {
                    IDataRow row = searchRows.ElementAt(i);
                    bool isMsdEntity;
                    // The position i in the whole hit list is stored as the Index, not the
                    // position within the page.
                    EntityData parsedData = SetCurrentEntity(row, i, searchRows.Count, -1, out isMsdEntity);
                    result.Add(new TreeNodeDataItem(row.EntityCss, row.EntityKeyData, row.ParentsEntityKeyDataPath, row.RowCaption, -1, row.ParentsEntityKeyDataPath.Length + 1, 0, parsedData));
                }
            }
            Provider["FilterResult"] = result;
        }

        /// <summary>
        /// Loads one level of the tree down to a searched node: the roots when "CurrentNode" is
        /// empty, otherwise the children of that node. Every sibling before the node named in
        /// "FilterNodeName" is added, followed by that node and the rest of its GenerateSize block.
        /// When the name is not found, the first loop adds every sibling and the flag is left
        /// untouched. These items carry no sync details.
        /// </summary>
        private void GetFilterNodePath()
        {
            GetEntityViewId();
            int GenerateSize = (int)Provider["GenerateSize"];

            string currentNode = Provider["CurrentNode"].ToString();
            string filterNodeName = Provider["FilterNodeName"].ToString();

            string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

            int taskId = 0;
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
            {
                return;
            }

            IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);
            List<TreeNodeDataItem> result = new List<TreeNodeDataItem>();

            using (entityTable)
            {
                if (string.IsNullOrEmpty(currentNode))//加载顶级节点
                {
                    IList<IDataRow> roots = entityTable.GetRootRows();

                    List<RolDataState> errorStatusList = GetEntityStates(roots);

                    int i;
                    for (i = 0; i < roots.Count; i++)
                    {
                        // The match is on the entity key, not the caption; the loop stops before
                        // adding the match so that the block loop below adds it.
                        if (roots.ElementAt(i).EntityKeyData == filterNodeName)
                        {
                            break;
                        }
                        IDataRow row = roots.ElementAt(i);
                        IList<IDataRow> childRows = entityTable.GetChildRows(row.EntityKeyData);

                        int errStatus = 0;
                        if (errorStatusList.Count > 0 && roots.Count == errorStatusList.Count)
                            errStatus = (int)errorStatusList[i];

                        bool isMsdEntity;
                        EntityData currentEntity = SetCurrentEntity(row, i, roots.Count, childRows.Count, out isMsdEntity);
                        result.Add(new TreeNodeDataItem(row.EntityCss, row.EntityKeyData, row.ParentsEntityKeyDataPath, row.RowCaption, childRows.Count, row.ParentsEntityKeyDataPath.Length + 1, errStatus, currentEntity));
                    }

                    // After the nodes before the searched one, this extends the list to the end of
                    // its GenerateSize block so the target and its page-mates appear together.
                    // Example: GenerateSize 20, target at index 27 gives endIndex ((27 / 20) + 1)
                    // * 20 = 40, loading indexes 27 to 39. A GenerateSize of 0 throws on the
                    // division, so this action needs a positive size.
                    if (i < roots.Count)//再加载设定数量的子节点
                    {
                        // Integer division rounds i down to a whole block before adding one
                        // block, so the target is always included in the loaded set.
                        int endIndex = (i / GenerateSize + 1) * GenerateSize;
                        // i continues from the matched position, so the matched node is the first
                        // row this loop adds.
                        for (; i < endIndex && i < roots.Count; i++)
                        {
                            IDataRow row = roots.ElementAt(i);
                            IList<IDataRow> childRows = entityTable.GetChildRows(row.EntityKeyData);

                            int errStatus = 0;
                            if (errorStatusList.Count > 0 && roots.Count == errorStatusList.Count)
                                errStatus = (int)errorStatusList[i];

                            bool isMsdEntity;
                            EntityData currentEntity = SetCurrentEntity(row, i, roots.Count, childRows.Count, out isMsdEntity);
                            result.Add(new TreeNodeDataItem(row.EntityCss, row.EntityKeyData, row.ParentsEntityKeyDataPath, row.RowCaption, childRows.Count, row.ParentsEntityKeyDataPath.Length + 1, errStatus, currentEntity));
                        }
                    }
                    // Marks the level as partly loaded when the block ends before the last
                    // sibling: with 45 roots, the target at 27 and blocks of 20, loading stops at
                    // 40 and the flag is set false.
                    if (i != roots.Count)
                    {
                        Provider["IsLoadedAllNodes"] = false;
                    }
                }
                else//加载子节点
                {
                    // Same steps as the root branch, applied to the children of CurrentNode.
                    IList<IDataRow> allNodes = entityTable.GetChildRows(currentNode);

                    List<RolDataState> errorStatusList = GetEntityStates(allNodes);

                    int i;
                    for (i = 0; i < allNodes.Count; i++)
                    {
                        if (allNodes.ElementAt(i).EntityKeyData == filterNodeName)
                        {
                            break;
                        }
                        IDataRow node = allNodes.ElementAt(i);
                        IList<IDataRow> children = entityTable.GetChildRows(node.EntityKeyData);

                        int errStatus = 0;
                        if (errorStatusList.Count > 0 && allNodes.Count == errorStatusList.Count)
                            errStatus = (int)errorStatusList[i];

                        bool isMsdEntity;
                        EntityData currentEntity = SetCurrentEntity(node, i, allNodes.Count, children.Count, out isMsdEntity);
                        result.Add(new TreeNodeDataItem(node.EntityCss, node.EntityKeyData, node.ParentsEntityKeyDataPath, node.RowCaption, children.Count, node.ParentsEntityKeyDataPath.Length + 1, errStatus, currentEntity));
                    }     
                    if (i < allNodes.Count)//再加载设定数量的子节点
                    {
                        int endIndex = (i / GenerateSize + 1) * GenerateSize;
                        for (; i < endIndex && i < allNodes.Count; i++)
                        {
                            IDataRow node = allNodes.ElementAt(i);
                            IList<IDataRow> children = entityTable.GetChildRows(node.EntityKeyData);

                            int errStatus = 0;
                            if (errorStatusList.Count > 0 && allNodes.Count == errorStatusList.Count)
                                errStatus = (int)errorStatusList[i];

                            bool isMsdEntity;
                            EntityData currentEntity = SetCurrentEntity(node, i, allNodes.Count, children.Count, out isMsdEntity);
                            result.Add(new TreeNodeDataItem(node.EntityCss, node.EntityKeyData, node.ParentsEntityKeyDataPath, node.RowCaption, children.Count, node.ParentsEntityKeyDataPath.Length + 1, errStatus, currentEntity));
                        }
                    }
                    if (i != allNodes.Count)
                    {
                        Provider["IsLoadedAllNodes"] = false;
                    }
                }
            }           
            
            // "ChildNodes" is written after the table is disposed, and is not written at all when
            // TaskId is missing.
            Provider["ChildNodes"] = result;
        }
        #endregion

        /// <summary>
        /// Saves the requested view as the current user's profile choice for that view's table,
        /// then sends "EntityViewChanged" with the id. A missing, empty or non-numeric id does
        /// nothing.
        /// </summary>
        private void ChangeEntityView()
        {
            int entityViewId;
            if (Provider["EntityViewId"] != null &&
                    !string.IsNullOrEmpty(Provider["EntityViewId"].ToString()) &&
                        int.TryParse(Provider["EntityViewId"].ToString(), out entityViewId))
            {
                EntityViewProfile.SetProfileEntityView(EntityUtil.GetEntityViewDefine(entityViewId).TableID, entityViewId, Nep.Context.GetRolContext(Context).UserID);

                SendMessage("EntityViewChanged", entityViewId);
            }
        }

        /// <summary>
        /// 获得需要展开的节点
        /// </summary>
        private void GetExpandNodes()
        {
            // Returns, as one flat list, the children of every ancestor of the node in
            // "ExpandNodeKey", along with the ancestor keys as "ExpandNodesPath", so each level
            // down to that node can be opened. Neither key is written when the node key or TaskId
            // is missing or the node is not in the table.
            List<TreeNodeDataItem> expandNodes = new List<TreeNodeDataItem>();
            if (Provider["ExpandNodeKey"] == null)
                return;
            string nodeKey = Provider["ExpandNodeKey"].ToString();
            List<IDataRow> allData = new List<IDataRow>();
            GetEntityViewId();
            string periodId = Provider["PeriodId"] == null ? string.Empty : Provider["PeriodId"].ToString();

            int taskId = 0;
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId))
            {
                return;
            }

            IEntityTable entityTable = GetEntityTable(int.Parse(Provider["EntityViewId"].ToString()), taskId, periodId);
            IDataRow row = entityTable.FindByEntityKey(nodeKey);
            if (row == null)
                return;
            string[] path = row.ParentsEntityKeyDataPath;
            // Children are appended level by level in path order, so indexes and paging in
            // AddNodesToList count across the whole combined list, not per level.
            for (int i = 0, size = path.Length; i < size; i++)
            {
                string entityKey = path[i];
                IList<IDataRow> child = entityTable.GetChildRows(entityKey);
                allData.AddRange(child);
            }
            // false means child counts are full child row counts, as in normal tree loading.
            AddNodesToList(taskId, periodId, expandNodes, allData, entityTable, false);
            Provider["ChildNodes"] = expandNodes;
            Provider["ExpandNodesPath"] = path.ToList();
        }

        /// <summary>
        /// Runs the handler for the requested name; each handler reads its inputs from Provider and
        /// writes its results there, and an unknown name does nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "LoadRoot"://加载顶级实体
                    GetAllRoots();
                    break;
                
                case "LoadRootByEntitySelect":
                    GetAllRootsByEntitySelect();
                    break;

                case "LoadChildNodes":
                    GetChildNodes();
                    break;

                case "LoadChildNodesByEntitySelect":
                    GetChildNodesByEntitySelect();
                    break;

                case "Filter"://过滤节点
                    FilterTreeNodes();
                    break;
                
                case "GetFilterNodePath":
                    GetFilterNodePath();
                    break;
                

                case "GetAllEntityViews"://获取实体视图信息
                    GetAllEntityViews();
                    break;
                case "ChangeEntityView":
                    ChangeEntityView();
                    break;
                case "GetExpandedNodes":
                    GetExpandNodes();
                    break;
                
            }
        }
    }
}
