/*
 * Builds the node lists for a tree of query templates and their groups, reading every input from
 * Provider and writing the result back to Provider["ChildNodes"]. Action dispatches a request name
 * to GetAllQueryRoots for the top level or to GetQueryChildNodes for the children of the node
 * named in Provider["CurrentNode"]. Both fetch a controller from QueryCacheFactory using Context,
 * filter every query by FunType, and use IsGroupTree to decide whether templates are listed beside
 * groups. getGroupPath walks parent links to give each node the IDs of its ancestor groups.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Core;
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query.DataAccess.Cache;
namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    /// <summary>
    /// Provider and Context are not declared here and come from the Model base, so callers must
    /// fill Provider before invoking Action.
    /// </summary>
    public class QueryTempletTreeModel : Model
    {
        /// <summary>
        /// Unboxed with a direct cast, so Provider["FunType"] must hold a boxed int or the read
        /// throws; the value filters every controller query below.
        /// </summary>
        public int FunType
        {
            get { return (int)Provider["FunType"]; }
        }
        /// <summary>
        /// Names other than the two listed fall through and do nothing, leaving
        /// Provider["ChildNodes"] unchanged.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetAllQueryRoots":
                    GetAllQueryRoots();
                    break;
                case "GetQueryChildNodes":
                    GetQueryChildNodes();
                    break;
            }
        }
        private void GetAllQueryRoots()
        {
            List<TreeNodeDataItem> treeData = new List<TreeNodeDataItem>();
            IRunTimeQueryController queryController = QueryCacheFactory.GetAuthQueryController(Context);
            List<QueryModalGroup> queryModalGroup = queryController.GetRootQueryModalGroups(FunType);
            // True builds a groups-only tree; false also adds template leaves, which changes how
            // child counts are computed.
            bool isGroupTree = (bool)Provider["IsGroupTree"];
            //如果不是分组树形式展示，需要把所有的元素都显示出来
            if (isGroupTree)
            {
                if (queryModalGroup != null && queryModalGroup.Count > 0)
                {
                    foreach (var item in queryModalGroup)
                    {
                        List<string> path = getGroupPath(queryController, item.ID);
                        List<QueryModalGroup> listGroup = queryController.GetChildQueryModalGroups(item.ID, FunType);
                        // In groups-only mode the count covers subgroups alone, so a group holding
                        // only templates is reported with zero children.
                        treeData.Add(new TreeNodeDataItem("TempletGroup", item.ID.ToString(), path.ToArray(), item.Title, listGroup.Count));
                    }
                }
            }
            else
            {
                if (queryModalGroup != null && queryModalGroup.Count > 0)
                {
                    foreach (var item in queryModalGroup)
                    {
                        List<string> path = getGroupPath(queryController, item.ID);
                        List<QueryModalDefine> list = queryController.GetQueryModalByGroupID(item.ID, FunType);
                        List<QueryModalGroup> listGroup = queryController.GetChildQueryModalGroups(item.ID, FunType);
                        // In the mixed mode the count adds templates and subgroups, e.g. 2
                        // templates and 1 subgroup give 3.
                        treeData.Add(new TreeNodeDataItem("TempletGroup", item.ID.ToString(), path.ToArray(), item.Title, list.Count + listGroup.Count));
                    }
                }
                //获取根级的查询模板
                List<QueryModalDefine> rootQueryModal = queryController.GetRootQueryModals(FunType);
                if (rootQueryModal != null && rootQueryModal.Count > 0)
                {
                    foreach (QueryModalDefine query in rootQueryModal)
                    {
                        List<string> path = getGroupPath(queryController, query.GroupId);
                        // getGroupPath returns only ancestors, so the template's own group is
                        // appended here; with group 5 under group 3 the path becomes ["3","5"],
                        // while GroupId 0 adds nothing.
                        if (query.GroupId != 0)
                        {
                            path.Add(query.GroupId.ToString());
                        }
                        // Templates are leaves and always report zero children.
                        treeData.Add(new TreeNodeDataItem("TempletDefine", query.ID.ToString(), path.ToArray(), query.Title, 0));
                    }
                }
            }
            // Replaces any earlier list rather than appending to it.
            Provider["ChildNodes"] = treeData;
        }
        private void GetQueryChildNodes()
        {
            // The current node's key is the group ID string written when the node was built;
            // Convert.ToInt32 throws if it is not numeric.
            string groupId = Provider["CurrentNode"].ToString();
            List<TreeNodeDataItem> treeData = new List<TreeNodeDataItem>();
            IRunTimeQueryController queryController = QueryCacheFactory.GetAuthQueryController(Context);
            List<QueryModalGroup> queryModalGroup = queryController.GetChildQueryModalGroups(Convert.ToInt32(groupId), FunType);
            bool isGroupTree = (bool)Provider["IsGroupTree"];
            //如果不是分组树形式展示，需要把所有的元素都显示出来
            if (isGroupTree)
            {
                if (queryModalGroup != null && queryModalGroup.Count > 0)
                {
                    foreach (var item in queryModalGroup)
                    {
                        List<string> path = getGroupPath(queryController, item.ID);
                        List<QueryModalGroup> listGroup = queryController.GetChildQueryModalGroups(item.ID, FunType);
                        treeData.Add(new TreeNodeDataItem("TempletGroup", item.ID.ToString(), path.ToArray(), item.Title, listGroup.Count));
                    }
                }
            }
            else
            {
                if (queryModalGroup != null && queryModalGroup.Count > 0)
                {
                    foreach (var item in queryModalGroup)
                    {
                        List<string> path = getGroupPath(queryController, item.ID);
                        List<QueryModalDefine> list = queryController.GetQueryModalByGroupID(item.ID, FunType);
                        List<QueryModalGroup> listGroup = queryController.GetChildQueryModalGroups(item.ID, FunType);
                        treeData.Add(new TreeNodeDataItem("TempletGroup", item.ID.ToString(), path.ToArray(), item.Title, list.Count + listGroup.Count));
                    }
                }
                //获取分组下面的查询模板
                List<QueryModalDefine> queryModal = queryController.GetQueryModalByGroupID(Convert.ToInt32(groupId), FunType);
                if (queryModal != null && queryModal.Count > 0)
                {
                    foreach (QueryModalDefine query in queryModal)
                    {
                        List<string> path = getGroupPath(queryController, query.GroupId);
                        if (query.GroupId != 0)
                        {
                            path.Add(query.GroupId.ToString());
                        }
                        treeData.Add(new TreeNodeDataItem("TempletDefine", query.ID.ToString(), path.ToArray(), query.Title, 0));
                    }
                }
            }
            Provider["ChildNodes"] = treeData;
        }
        /// <summary>
        /// 获取查询分组的层级路径
        /// </summary>
        /// <param name="control"></param>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static List<string> getGroupPath(IRunTimeQueryController control, int groupId)
        {
            //先获取父级分组
            QueryModalGroup group = GetParentQueryGroup(control, groupId);
            if (group == null)
                return new List<string>();
            // Recursing on the parent first puts the root-most ID at the front: for group 5 under
            // 3 under a top-level group, getGroupPath(5) finds parent 3, getGroupPath(3) finds no
            // parent and returns empty, then "3" is added, giving ["3"].
            List<string> list = getGroupPath(control, group.ID);
            list.Add(group.ID.ToString());
            return list;
        }
        /// <summary>
        /// 获取查询分组的父级分组
        /// </summary>
        /// <param name="control"></param>
        /// <param name="groupId"></param>
        /// <returns></returns>
        private static QueryModalGroup GetParentQueryGroup(IRunTimeQueryController control, int groupId)
        {
            // Null is returned when the group is missing, has ParentID 0 or less, or its parent
            // cannot be found, and that null ends the recursion in getGroupPath.
            QueryModalGroup group = control.FindModalGroupById(groupId);
            if (group != null && group.ParentID > 0)
            {
                QueryModalGroup parentGroup = control.FindModalGroupById(group.ParentID);
                if (parentGroup != null)
                {
                    return parentGroup;
                }
            }
            return null;
        }
    }
}
