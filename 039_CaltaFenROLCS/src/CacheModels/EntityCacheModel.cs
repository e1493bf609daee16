/*
 * Answers entity-tree requests by action name, reading inputs from Provider and writing results
 * back to it. The two state actions go straight to DataUploadManager for the requested keys. Every
 * other action first runs QueryTable to get the entity table for the current view, period (or
 * version date) and data area. It then picks rows by root, children, descendants, filter, path or
 * key and turns them into TreeNodeDataItem lists through ToItems. Only the formula action passes
 * the filter into the query itself; the filter action searches the unfiltered table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.CS.Cache.EntityCache;
using CaltaFen.ROL.CS.CacheModels.Common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.EntityTree;
using TreeNodeDataItem = CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem;
using Const = CaltaFen.ROL.CS.CacheModels.Common.ModelConst.EntityCacheProviderConst;

namespace CaltaFen.ROL.CS.CacheModels
{
    /// <summary>
    /// 实体缓存的服务端模型（028 EntityCacheCtrl 的 ModelNEntityCache）：按任务、视图、时期（没有时期时按版本时点）
    /// 和数据区查出实体表，给出节点的下级、全部下级、路径、过滤与公式查询的结果，以及节点的数据状态。
    /// 请求的节点键在 EntityKeys（GetItemsByPath 时为节点路径，以 ';' 分隔），路径在 EntityPath。
    /// </summary>
    public class EntityCacheModel : CaltaFen.ROL.UI.Core.Model
    {
        public override void Action(string name)
        {
            // A missing EntityKeys value becomes an empty array; the branches that read keys[0]
            // expect at least one key.
            string[] keys = (string[])Provider[Const.EntityKeys] ?? new string[0];
            string filter = (string)Provider[Const.Filter];
            if (name == ModelConst.EntityCacheModel.ActionQueryEntityStates)
            {
                Provider[Const.ResultEntityStates] = States(keys).Select(s => (int)s).ToList();
                return;
            }
            if (name == ModelConst.EntityCacheModel.ActionQueryEntityStateItems)
            {
                Provider[Const.StateItems] = States(keys).Select(s => new StateItem { State = (int)s }).ToList();
                return;
            }
            // For the formula action the filter becomes the query's row filter, so GetAllRows
            // below returns only matching rows.
            IEntityTable table = QueryTable(name == ModelConst.EntityCacheModel.ActionQueryItemByFormula ? filter : null);
            switch (name)
            {
                case ModelConst.EntityCacheModel.ActionGetChild:
                    // An empty first key asks for the root rows; otherwise it asks for the direct
                    // children of that key.
                    Provider[Const.ResultEntityItems] = ToItems(table, String.IsNullOrEmpty(keys[0]) ? table.GetRootRows() : table.GetChildRows(keys[0]));
                    break;
                case ModelConst.EntityCacheModel.ActionGetAllChild:
                    Provider[Const.ResultEntityItems] = ToItems(table, table.GetAllChildRows(keys[0]));
                    break;
                case ModelConst.EntityCacheModel.ActionGetAllChildEx:
                    // Produces one result list per key, in the order of keys.
                    Provider[Const.ResultEntityItemsEx] = keys.Select(k => ToItems(table, table.GetAllChildRows(k))).ToList();
                    break;
                case ModelConst.EntityCacheModel.ActionQueryItemByFilter:
                    Provider[Const.ResultEntityItems] = ToItems(table, table.SearchRows(filter));
                    break;
                case ModelConst.EntityCacheModel.ActionQueryItemByFormula:
                    Provider[Const.ResultEntityItems] = ToItems(table, table.GetAllRows());
                    break;
                case ModelConst.EntityCacheModel.ActionGetPathByEntityKey:
                    IDataRow row = table.FindByEntityKey(keys[0]);
                    // The path is the ancestor keys followed by the row's own key; an unknown key
                    // gives null.
                    Provider[Const.EntityPath] = row == null ? null : row.ParentsEntityKeyDataPath.Concat(new[] { row.EntityKeyData }).ToArray();
                    break;
                case ModelConst.EntityCacheModel.ActionQueryEntityByPath:
                    Provider[Const.ResultEntityItems] = ToItems(table, Find(table, (string[])Provider[Const.EntityPath]));
                    break;
                case ModelConst.EntityCacheModel.ActionQueryEntityByEntityKeys:
                    Provider[Const.ResultEntityItems] = ToItems(table, Find(table, keys));
                    break;
                case ModelConst.EntityCacheModel.ActionGetItemsByPath:
                    // Each entry is a ';'-separated path and only its last segment is looked up.
                    // For example, "A;A01;A0101" finds A0101.
                    Provider[Const.ResultEntityItems] = ToItems(table, Find(table, keys.Select(p => p.Split(';').Last()).ToArray()));
                    break;
                case ModelConst.EntityCacheModel.ActionQueryExpandedNodes:
                    IDataRow expanded = table.FindByEntityKey((string)Provider[Const.ExpandKey]);
                    if (expanded != null)
                    {
                        // Returns the children of every ancestor of the node plus the ancestor
                        // path itself, so each level down to the node's parent can be filled in;
                        // nothing is written if the key is not found.
                        Provider[Const.ResultEntityItems] = ToItems(table, expanded.ParentsEntityKeyDataPath.SelectMany(k => table.GetChildRows(k)).ToList());
                        Provider[Const.ExpandNodesPath] = expanded.ParentsEntityKeyDataPath.ToList();
                    }
                    break;
            }
        }

        private IEntityTable QueryTable(string rowFilter)
        {
            var view = EntityUtil.GetEntityViewDefine(Convert.ToInt32(Provider[Const.EntityViewId]));
            string period = (string)Provider[Const.PeriodStr];
            // With a period, the filter and task go into the query constructor. Without one, the
            // query is built for the version date and the filter is set afterwards.
            IEntityQuery query = String.IsNullOrEmpty(period)
                ? EntityUtil.NewEntityQuery(Context, view, Convert.ToDateTime(Provider[Const.QueryVerDate]))
                : EntityUtil.NewEntityQuery(Context, view, period, rowFilter, Convert.ToInt32(Provider[Const.TaskId]));
            if (String.IsNullOrEmpty(period))
            {
                query.RowFilter = rowFilter;
            }
            // A null data area becomes an empty code.
            query.DataAreaCode = (string)Provider[Const.DataAreaCode] ?? "";
            return query.ExecuteReader(Context);
        }

        private static IList<IDataRow> Find(IEntityTable table, IEnumerable<string> keys)
        {
            // Unknown keys are dropped, so the result can be shorter than keys; a null key list
            // gives an empty result.
            return (keys ?? new string[0]).Select(k => table.FindByEntityKey(k)).Where(r => r != null).ToList();
        }

        private static List<TreeNodeDataItem> ToItems(IEntityTable table, IEnumerable<IDataRow> rows)
        {
            return rows.Select(r =>
            {
                string[] parents = table.GetParentsEntityKeyDataPath(r);
                // Each item carries its child count and a level equal to its ancestor count plus
                // one. For example, a root row is level 1 and a row with two ancestors is level 3.
                return new TreeNodeDataItem(r.EntityCss, r.EntityKeyData, parents, r.RowCaption, table.GetChildRows(r.EntityKeyData).Count, parents.Length + 1, 0, null);
            }).ToList();
        }

        private List<RolDataState> States(string[] keys)
        {
            // State lookups use the task, period and data area from Provider, but not the entity
            // view.
            return DataUploadManager.Instance.GetEntitiesState(Convert.ToInt32(Provider[Const.TaskId]), (string)Provider[Const.PeriodStr],
                (string)Provider[Const.DataAreaCode], keys);
        }
    }
}
