/*
 * Serves a tree that contains only the entities the user selected, as stored in Domain.UserState
 * under "EntitySelectData". Each request runs the entity query again and disposes the table when
 * done, so nothing is cached between calls. Selected entities are nested under their nearest
 * selected ancestor. GetAllChildren collects the selected rows that have the parent in their
 * ancestor path. HasSubLevelChild then drops those with another selected entity between them and
 * that parent, and GetDirectChildren returns what is left. Pages are fixed at 20 items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.EntityTree.Common;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class EntityTree_SelectEntitysDSModel : TreeDataSet, IWebDataSet, IResultScriptModel
    {
        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
            Register<MSGResetEntityTree>(OnResetEntityTree);
        }

        private void OnResetEntityTree(object sender, MSGResetEntityTree data)
        {   
            // Only a name match triggers a reload; there are no cached fields here to clear.
            if (Name == data.BindDS)
            {
                ReloadEx();
            }
        }

        

       
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            var objs = new List<ResultData>();
            const int step = 20;
            // Stays false when the user state or the view definition is missing, so ON_SUCCESS is
            // not sent in those cases.
            bool allLoaded = false;

            if (Domain.UserState.ContainsKey("EntitySelectData"))
            {
                var entitySelectData = (EntitySelectData)Domain.UserState["EntitySelectData"];                  

                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entitySelectData.EntityViewId);
                if (entityViewDefine != null)
                {                  
                   
                    // QueryVersionDate is stored in DateTime binary form and converted back here.
                    IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, DateTime.FromBinary(entitySelectData.QueryVersionDate));
                    query.DataAreaCode = entitySelectData.AreaCode;
                    query.AuthorityOperations = entitySelectData.AuthorityOperations;
                    // Every item is built inside the using block, before the table is disposed.
                    using (IEntityTable entityTable = query.ExecuteReader(Context))
                    {
                        List<IDataRow> childRows = GetDirectChildren(ParentId, entitySelectData.SelectEntitys, entityTable);
                        EntityTreeItemBuilder _treeItemBuilder = new EntityTreeItemBuilder(entitySelectData.TaskId, entitySelectData.PeriodId, entitySelectData.AreaCode, entityViewDefine, entityTable);
                        int index = Provider.Index;
                        // Example: 45 direct children, index 40 gives min(20, 5) = 5, and
                        // allLoaded is true. An index past the end gives equal negative values, so
                        // nothing is sent but allLoaded is still true.
                        int realCount = Math.Min(step, childRows.Count - index);    //防止Provider.Index>entityTable.GetRootRows().Count报错                   
                        allLoaded = realCount == childRows.Count - index;
                        for (int i = index; i < realCount + index; i++)
                        {
                            string key = childRows[i].EntityKeyData;
                            var item = entityTable.FindByEntityKey(key);
                            // count is the number of selected direct children, which decides the
                            // expander; childrenCount is every child in the table, shown after the
                            // slash in the tooltip.
                            int count = GetDirectChildren(item.EntityKeyData, entitySelectData.SelectEntitys, entityTable).Count;
                            int childrenCount = entityTable.GetChildRows(item.EntityKeyData).Count;//取所有子节点
                            objs.Add(_treeItemBuilder.CreateWebTreeItem(item, count, childrenCount, i, childRows.Count));
                        }
                    }
                }
            }
            if (allLoaded)
            {
                objs.Add(DataItem.ON_SUCCESS);
            }
            return objs;
        }

        /// <summary>
        /// Returns the key of the first top-level selected entity in selection order, or null when
        /// there is no user state, no view or no selected row in the table.
        /// </summary>
        public string GetFirstKey()
        {
            if (Domain.UserState.ContainsKey("EntitySelectData"))
            {
                var entitySelectData = (EntitySelectData)Domain.UserState["EntitySelectData"];               
                EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entitySelectData.EntityViewId);
                if (entityViewDefine != null)
                {
                    IEntityQuery query = EntityUtil.NewEntityQuery(Context, entityViewDefine, DateTime.FromBinary(entitySelectData.QueryVersionDate));
                    query.DataAreaCode = entitySelectData.AreaCode;
                    query.AuthorityOperations = entitySelectData.AuthorityOperations;
                    using (IEntityTable entityTable = query.ExecuteReader(Context))
                    {
                        List<IDataRow> childRows = GetDirectChildren(null, entitySelectData.SelectEntitys, entityTable);
                        if (childRows.Count > 0)
                        {
                            return childRows[0].EntityKeyData;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Example: A, B and C are selected, B's ancestor path is [A], and C's is [A, B].
        /// GetAllChildren(A) yields B and C. C has B between itself and A, so it is dropped, and
        /// the result is [B]. With an empty parent, every selected entity with no selected ancestor
        /// is returned.
        /// </summary>
        internal static List<IDataRow> GetDirectChildren(string pEntityKeyData, ArrayList selectedEntityIds, IEntityTable entityTable)
        {
            List<IDataRow> directChildren = new List<IDataRow>();
            List<IDataRow> allChildren = GetAllChildren(pEntityKeyData, selectedEntityIds, entityTable);
            foreach (IDataRow child in allChildren)
            {
                if (!HasSubLevelChild(child, pEntityKeyData, selectedEntityIds, entityTable))
                {
                    directChildren.Add(child);
                }
            }
            return directChildren;
        }

        /// <summary>
        /// Keeps the selection order. Selected keys that are not in the table are skipped. An empty
        /// parent key matches every found row, and no row is matched as its own child.
        /// </summary>
        internal static List<IDataRow> GetAllChildren(string pEntityKeyData, ArrayList selectedEntityIds, IEntityTable entityTable)
        {
            List<IDataRow> children = new List<IDataRow>();
            for (int i = 0; i < selectedEntityIds.Count; i++)
            {
                IDataRow dataRow = entityTable.FindByEntityKey(selectedEntityIds[i]);
                if (dataRow != null)
                {
                    string[] parents = dataRow.ParentsEntityKeyDataPath;                    
                    if (string.IsNullOrEmpty(pEntityKeyData) || parents.Contains(pEntityKeyData))
                    {
                        children.Add(dataRow);
                    }
                }
            }
            return children;
        }

        /// <summary>
        /// Looks at the ancestors listed after curParentEntityKeyData in the path. When that key is
        /// absent, IndexOf gives -1, so the whole path is scanned from 0. It returns true as soon
        /// as any of those ancestors is itself selected.
        /// </summary>
        internal static bool HasSubLevelChild(IDataRow selectDataRow, string curParentEntityKeyData, ArrayList allSelectEntityIds, IEntityTable entityTable)
        {
            List<string> parents = selectDataRow.ParentsEntityKeyDataPath.ToList();     
            int startIndex = parents.IndexOf(curParentEntityKeyData) + 1;
            for (int i = startIndex; i < parents.Count; i++)
            {
                for (int j = 0; j < allSelectEntityIds.Count; j++)
                {
                    if ((string)allSelectEntityIds[j] == parents[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
