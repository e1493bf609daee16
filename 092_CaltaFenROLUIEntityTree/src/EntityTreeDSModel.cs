/*
 * Serves the child items of a web entity tree one page at a time, for either a plain entity view
 * or an entity group. A reset message can store the query settings in Provider.Tag as an
 * EntityTreeData. It can also hand over a ready view definition and table, and then it reloads the
 * data set. The EntityViewDefine, EntityTable and TreeItemBuilder properties are built lazily from
 * that Tag and cached in fields until the next reset replaces them. GetScriptObjects picks a
 * branch from the group id, ParentId and root-node settings. It emits items starting at
 * Provider.Index and appends ON_SUCCESS only when the last sibling has been sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.EntityTree.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class EntityTreeDSModel : TreeDataSet, IWebDataSet,IResultScriptModel
    {
        /// <summary>
        /// Cached view definition. It is built from Provider.Tag on first use, or replaced by a
        /// reset message.
        /// </summary>
        private EntityViewDefine _entityViewdefine;
        /// <summary>
        /// Cached entity table with its full tree built. A reset message may replace it directly.
        /// </summary>
        private IEntityTable _entityTable;
        /// <summary>
        /// Cached item builder. A reset sets it to null, so the next access rebuilds it against the
        /// new view and table.
        /// </summary>
        private EntityTreeItemBuilder _treeItemBuilder;
        // 强制视图切换的键标识，随 MSGResetEntityTree 传来
        private string ForceViewKey { get; set; }

        public EntityTreeDSModel(string name, Model.Model.ScopeCode scope) : base(name, scope)
        {
            
        }
        /// <summary>
        /// 获取树节点下级
        /// </summary>
        /// <param name="entityTable"></param>
        /// <param name="mParentId"></param>
        /// <returns></returns>
        protected ICollection<IDataRow> GetEntityRows(IEntityTable entityTable, string mParentId)
        {
            // "$root_0AZ$" is the key EntityTreeItemBuilder gives the virtual root node. Expanding
            // that node therefore lists the same root rows as an empty parent does.
            if (!string.IsNullOrEmpty(mParentId) && !mParentId.Equals("$root_0AZ$"))
            {
                return entityTable.GetChildRows(mParentId);
            }
            else
            {
                return entityTable.GetRootRows();
            }
        }

        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
            Register<MSGResetEntityTree>(OnResetEntityTree);
        }

        private void OnResetEntityTree(object sender, MSGResetEntityTree data)
        {
            // The two checks below are independent. One message can both rewrite the Tag and
            // trigger the reload when both names match.
            if (data.ModelNameBase +"DS" == Name)
            {
                // The lazy properties cast Provider.Tag to EntityTreeData, so the Tag must hold
                // this type before they are first read.
                Provider.Tag = new EntityTreeData
                    {
                        EntityGroupId = data.EntityGroupId,
                        EntityViewId = data.EntityViewId,
                        HasRootNode = data.HasRootNode,
                        RootKeys = data.RootKeys,
                        TaskId = data.TaskId,
                        PeriodId = data.PeriodId,
                        AreaCode = data.AreaCode,
                        RowFilter = data.RowFilter,
                        QueryVersionDate = data.QueryVersionDate,
                        AuthorityOperations = data.AuthorityOperations
                    };
            }
            if (Name == data.BindDS)
            {
                // The view and table are taken from the message as they are. Only if the message
                // carries null will the lazy getters query them again from the Tag.
                _entityViewdefine = data.EntityViewDefine;
                _entityTable = data.EntityTable;
                _treeItemBuilder = null;
                ForceViewKey = data.ForceViewKey;

                // Reloads with the message's selected keys once the caches have been swapped, so
                // the new page is built from the new view and table.
                ReloadEx(data.SelectedKeys);
            }
        }

        private EntityViewDefine EntityViewDefine
        {
            get
            {
                if (_entityViewdefine == null)
                {
                    var entityTreeData = (EntityTreeData)Provider.Tag;
                    _entityViewdefine = EntityUtil.GetEntityViewDefine(entityTreeData.EntityViewId);
                }
                return _entityViewdefine;
            }
        }

        private IEntityTable EntityTable
        {
            get
            {
                // Builds the query from the Tag. Without a PeriodId it uses the version-date
                // overload and then sets RowFilter and TaskId on the query. With a PeriodId it
                // passes both to the period overload. The area code and authority operations are
                // set in both cases. If no view definition is found, nothing is built and null is
                // returned.
                if (_entityTable == null)
                {
                    var entityTreeData = (EntityTreeData)Provider.Tag;
                    var entityViewDefine = EntityViewDefine;
                    if (entityViewDefine != null)
                    {
                        IEntityQuery query=null;
                        if (string.IsNullOrEmpty(entityTreeData.PeriodId))
                        {
                            query = EntityUtil.NewEntityQuery(Context, entityViewDefine, entityTreeData.GetQueryVersionDate());
                            query.RowFilter = entityTreeData.RowFilter;
                            query.DefaultTaskId = entityTreeData.TaskId;
                        }
                        else
                        {
                            query = EntityUtil.NewEntityQuery(Context, entityViewDefine, entityTreeData.PeriodId, entityTreeData.RowFilter, entityTreeData.TaskId);
                        }
                        query.DataAreaCode = entityTreeData.AreaCode;
                        query.AuthorityOperations = entityTreeData.AuthorityOperations;
                        _entityTable = query.ExecuteReader(Context);
                        // Builds the full tree before caching, so the later GetRootRows,
                        // GetChildRows and parent-path lookups all run against this one table.
                        _entityTable.BuildFullTree();
                    }
                }
                return _entityTable;
            }
        }

        private EntityTreeItemBuilder TreeItemBuilder
        {
            get
            {
                if (_treeItemBuilder == null)
                {
                    var entityTreeData = (EntityTreeData)Provider.Tag;
                    // Reading EntityTable here runs the entity query if it has not run yet.
                    _treeItemBuilder = new EntityTreeItemBuilder(entityTreeData.TaskId, entityTreeData.PeriodId, entityTreeData.AreaCode, EntityViewDefine, EntityTable);
                }
                return _treeItemBuilder;
            }
        }     

       

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            var objs = new List<ResultData>();

            if (Provider.Tag is EntityTreeData)
            {
                var entityTreeData = (EntityTreeData)Provider.Tag;
                // Page size taken from the system option; it also sets the minimum number of
                // siblings sent per request.
                int step = EntityTreeSystemOption.GenerateSize;

                // Looked up again by id instead of through the cached property. It is used here
                // only for the null check and for the group query.
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityTreeData.EntityViewId);
                if (entityViewDefine != null)
                {                   
                    // Group id 0 selects the plain view and a positive id selects an entity group.
                    // A negative id matches neither branch and returns an empty list without
                    // ON_SUCCESS.
                    if (entityTreeData.EntityGroupId == 0)
                    {                       
                        if (string.IsNullOrEmpty(ParentId) && entityTreeData.HasRootNode)
                        {
                            // A single virtual root item, at index 0 of 1, whose child count is
                            // the number of root rows; its children are requested later with
                            // ParentId set to the root key.
                            int count = GetEntityRows(EntityTable, null).Count; ;
                            objs.Add(TreeItemBuilder.CreateWebTreeItem(null, count, count, 0, 1));
                            objs.Add(DataItem.ON_SUCCESS);                      
                        }
                        else if (string.IsNullOrEmpty(ParentId) && entityTreeData.RootKeys != null && entityTreeData.RootKeys.Length > 0)
                        {
                            int index = Provider.Index;                     
                            // Example: 45 root keys, step 20, Provider.Index 40 gives min(5, 20) =
                            // 5. Items 40 to 44 are sent, and 40 + 5 = 45 adds ON_SUCCESS. An
                            // index past the end gives a negative count, so no items and no
                            // ON_SUCCESS are sent.
                            int realCount = System.Math.Min((entityTreeData.RootKeys.Length - index), step);     //防止Provider.Index>entityTable.GetRootRows().Count报错                   
                            //初始化填报等状态
                            TreeItemBuilder.InitUpdateStates(entityTreeData.RootKeys.ToList());
                            //提高响应速度，取DataRow而不是RowView
                            for (int i = index; i < realCount + index; i++)
                            {
                                // Keys that are missing from the table are skipped, but i still
                                // advances. This keeps each item's index equal to its key's
                                // position in RootKeys.
                                var item = EntityTable.FindByEntityKey(entityTreeData.RootKeys[i]);
                                if (item != null)
                                {
                                    int count = GetEntityRows(EntityTable, item.EntityKeyData).Count;
                                    objs.Add(TreeItemBuilder.CreateWebTreeItem(item, count, count, i, entityTreeData.RootKeys.Length));
                                }
                            }
                            if (index + realCount == entityTreeData.RootKeys.Length)
                            {
                                objs.Add(DataItem.ON_SUCCESS);
                            }
                        }
                        else
                        {                         
                            ICollection<IDataRow> entitys = GetEntityRows(EntityTable, ParentId);

                            //初始化填报等状态
                            TreeItemBuilder.InitUpdateStates(entitys);

                            // The page is normally every remaining sibling, but it is cut to step
                            // when more than step remain.
                            int index = Provider.Index;
                            int realCount = entitys.Count - index;
                            if (realCount > step)
                            {
                                int forceViewIndex = IndexOfEntity(ForceViewKey, entitys);
                                // The page is stretched so the forced-view entity arrives in this
                                // response. Example: 100 children, step 20, index 0 and the forced
                                // key at position 57 give max(20, 58) = 58 items. A missing key
                                // (-1), or one before index, leaves the page at step.
                                realCount = System.Math.Max(step, forceViewIndex - index + 1);
                            }
                            for (int i = index; i < realCount + index; i++)
                            {
                                var item = entitys.ElementAt(i);
                                // The same count is passed as both child counts, so the tooltip
                                // shows one number rather than a fraction.
                                int count = GetEntityRows(EntityTable, item.EntityKeyData).Count;
                                objs.Add(TreeItemBuilder.CreateWebTreeItem(item, count, count, i, entitys.Count));                                
                            }
                            if (index + realCount == entitys.Count)
                            {
                                objs.Add(DataItem.ON_SUCCESS);
                            }
                        }
                    }
                    else if (entityTreeData.EntityGroupId > 0)
                    {
                        if (string.IsNullOrEmpty(ParentId) && entityTreeData.HasRootNode)
                        {
                            //当默认表没有默认级次时
                            int count = GetEntityRows(EntityTable, null).Count;
                            objs.Add(TreeItemBuilder.CreateWebTreeItem(null, count, count, 0, 1));
                            objs.Add(DataItem.ON_SUCCESS);
                        }
                        else
                        {
                            IEntityGroupQuery entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                            if (entityGroupQuery == null)
                            {
                                // Without a group query implementation, the empty list is returned
                                // without ON_SUCCESS.
                                return objs;
                            }
                            entityGroupQuery.Context = Context;
                            entityGroupQuery.EntityView = entityViewDefine;
                            entityGroupQuery.DefaultTaskId = entityTreeData.TaskId;
                            entityGroupQuery.FilterRowByAuthority = true;
                            entityGroupQuery.PeriodData = entityTreeData.PeriodId;
                            EntityGroupDefine entityGroup = entityGroupQuery.QueryGroupByID(entityTreeData.EntityGroupId, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                            // The flat list of entity keys in the group for the current user; the
                            // root and child queries below use it to restrict the tree to the
                            // group.
                            IList<string> entityGroupKeyNoLevel = entityGroupQuery.QueryEntitysByGroupID(entityTreeData.EntityGroupId, Context, entityViewDefine, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                            IList<IDataRow> entityGroupEntity = new List<IDataRow>();
                            // ParentId.Equals is reached only when ParentId is non-empty, because
                            // an empty ParentId either takes the branch above or makes the first
                            // test true.
                            if ((string.IsNullOrEmpty(ParentId) && !entityTreeData.HasRootNode) || ParentId.Equals("$root_0AZ$"))
                            {
                                entityGroupEntity = entityGroupQuery.QueryRootEntitysByGroup(entityGroupKeyNoLevel, entityGroup, Context, entityViewDefine, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                            }
                            else
                            {
                                entityGroupEntity = entityGroupQuery.QueryChildEntitysInGroup(entityGroupKeyNoLevel, entityGroup, ParentId, Context, entityViewDefine, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                            }
                            if (entityGroupEntity == null || entityGroupEntity.Count == 0)
                            {
                                // No group members at this level, so loading completes at once.
                                objs.Add(DataItem.ON_SUCCESS);                               
                            }
                            else
                            {
                                //初始化填报等状态
                                TreeItemBuilder.InitUpdateStates(entityGroupEntity);

                                int index = Provider.Index;                              
                                int realCount = entityGroupEntity.Count - index;
                                if (realCount > step)
                                {
                                    int forceViewIndex = IndexOfEntity(ForceViewKey, entityGroupEntity);
                                    realCount = System.Math.Max(step, forceViewIndex - index + 1);
                                }
                                for (int i = index; i < realCount + index; i++)
                                {
                                    var item = entityGroupEntity.ElementAt(i);
                                    // Null rows are skipped, but i still advances, so indexes
                                    // match positions in the group list.
                                    if (item != null)
                                    {
                                        // The child count comes from the full entity table, so it
                                        // can include children outside the group.
                                        int count = GetEntityRows(EntityTable, item.EntityKeyData).Count;
                                        objs.Add(TreeItemBuilder.CreateWebTreeItem(item, count, count, i, entityGroupEntity.Count));
                                        
                                    }
                                }
                                if (index + realCount == entityGroupEntity.Count)
                                {
                                    objs.Add(DataItem.ON_SUCCESS);
                                }
                            }
                        }
                    }
                }
            }
            return objs;
        }

        /// <summary>
        /// Linear search by entity key. It returns -1 for an empty key or no match, which makes the
        /// Math.Max callers fall back to step.
        /// </summary>
        private int IndexOfEntity(string entityKey, ICollection<IDataRow> entitys)
        {
            if (string.IsNullOrEmpty(entityKey))
            {
                return -1;
            }
            for (int i = 0; i < entitys.Count; i++)
            {
                if (entitys.ElementAt(i).EntityKeyData == entityKey)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
