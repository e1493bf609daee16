/*
 * Builds the tree of query-modal groups and query modals for a panel, one level per call, filtered
 * by the panel's function type taken from Provider.Tag. With no ParentId it yields a single
 * expandable root. For a real parent id it lists the child groups. If there are any, it adds a "my
 * queries" leaf and the shared modals for the matching share type. If there are none, it lists the
 * group's own modals, keeping only the first modal per task id. Module parameters for a default
 * task id and task groups are read lazily from the current module and cached per instance.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.Query.DataAccess.Cache;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Linq;
using System;
using Portal.API;
using Portal;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.UI.QueryPanel.Base
{
    /// <summary>
    /// 分组和查询模型的树数据集
    /// </summary>
    [Model]
    public class GroupAndModalDS : TreeDataSet
    {
        /// <summary>
        /// Null or empty ParentId gives -1, meaning top level; otherwise the first two characters
        /// are dropped and the rest is parsed, e.g. "xy15" gives 15.
        /// </summary>
        int RealParentId
        {
            get
            {
                if (string.IsNullOrEmpty(this.ParentId))
                    return -1;
                else
                    return int.Parse(this.ParentId.Substring(2));
            }
        }

        /// <summary>
        /// Provider.Tag must hold a boxed int; a null tag gives -1, which matches no specific share
        /// type below.
        /// </summary>
        int FunType
        {
            get
            {
                if (this.Provider.Tag == null)
                    return -1;
                else
                    return (int)this.Provider.Tag;
            }
        }

        /// <summary>
        /// Fetched once on first access of ModuleParas and reused for the life of this instance.
        /// </summary>
        private List<ModulePara> _moduleParas;
        public List<ModulePara> ModuleParas
        {
            get
            {
                if (_moduleParas == null)
                {
                    _moduleParas =
                        global::Portal.API.Module.GetCurrentModuleParas();
                }
                return _moduleParas;
            }
        }

        /// <summary>
        /// Uses the first parameter whose name is exactly "TaskId" (case-sensitive); -1 when none
        /// exists or its value does not parse as an integer.
        /// </summary>
        public int ModuleDefaultTaskId
        {
            get
            {
                int id = -1;
                var find = ModuleParas.Where(s => { return s.name.Equals("TaskId"); });
                if (find.Count() > 0)
                {
                    var modulePara = find.ToList()[0];
                    int result = -1;
                    if (int.TryParse(modulePara.value, out result))
                    {
                        id = result;
                    }
                }
                return id;
            }
        }

        /// <summary>
        /// Returns the raw value of the first "TaskGroup" parameter, or an empty string when none
        /// exists.
        /// </summary>
        public string ModuleDefaultTaskGroups
        {
            get
            {
                string groups = "";
                var find = ModuleParas.Where(s => { return s.name.Equals("TaskGroup"); });
                if (find.Count() > 0)
                {
                    var modulePara = find.ToList()[0];
                    groups = modulePara.value;
                }
                return groups;
            }
        }

        public override IEnumerable<ResultData> GetScriptObjects()
        { 
            //生成根结点
            if (this.RealParentId ==-1)//最外层
            {
                var root = new TreeItem();
                root.Key = "0#";
                root.HasChildren = true;
                root.Title = "所有结点";
                root.ImgClassName = "entitymanage_treeitem_folder";
                root.ToolTip = "所有结点";
                yield return root;
            }
            else
            {
                //显示分组内容
                var c = QueryCacheFactory.GetAuthQueryController(this.Context);

                // Child groups are requested for the same function type the panel was given.
                var groups = c.GetChildQueryModalGroups(this.RealParentId, this.FunType);
                // Decides the display mode: a node with subgroups shows groups plus shared modals,
                // and a node without them shows its own modals.
                bool hasGroups = false;

                foreach (var group in groups)
                {
                    hasGroups = true;
                    var groupTreeItem = new TreeItem();
                    groupTreeItem.Key = group.GenTreeId();
                    groupTreeItem.HasChildren = true;
                    groupTreeItem.Title = group.Title;
                    groupTreeItem.ImgClassName = "entitymanage_treeitem_folder";
                    groupTreeItem.ToolTip = group.Title;
                    // Value tags the node kind: the Group enum value for groups, -1 for the "my
                    // queries" leaf, 0 for modal leaves.
                    groupTreeItem.Value = (int)QueryModalTreeType.Group;
                    yield return groupTreeItem;
                }

                if (hasGroups)
                {
                    // The "my queries" leaf reuses the root key "0#" but is not expandable.
                    var wMod = new TreeItem();
                    wMod.Key = "0#";
                    wMod.Title = "我的查询";
                    wMod.ImgClassName = "entitymanage_treeitem_define";
                    wMod.ToolTip = "我的查询";
                    wMod.HasChildren = false;
                    wMod.Value = -1;
                    yield return wMod;
                    // FunType 3 maps to Xls, 4 to Bi, 5 to XlsWeb, and any other value, including
                    // -1, to Web.
                    var shareType = this.FunType == 3 ? QueryShareType.Xls :
                        this.FunType == 4 ? QueryShareType.Bi :
                        this.FunType == 5 ? QueryShareType.XlsWeb :
                        QueryShareType.Web;
                    foreach (var modDefine in c.QueryShareModal(shareType))
                    {
                        var modalTreeItem = new TreeItem();
                        // Modal keys append "0" to the generated tree id, as in the own-modals
                        // branch.
                        modalTreeItem.Key = modDefine.GenTreeId() + "0";
                        modalTreeItem.HasChildren = false;
                        modalTreeItem.ExtData = modDefine.ResKey;
                        modalTreeItem.Title = modDefine.Title;
                        modalTreeItem.ImgClassName = "entitymanage_treeitem_define";
                        modalTreeItem.ToolTip = modDefine.Title;
                        modalTreeItem.Value = 0;
                        yield return modalTreeItem;
                    }
                }
                else //显示模型内容（查询方案和关联报表）
                {
                    // Tracks task ids already shown; only the keys matter, the stored "Key" value
                    // is never read.
                    var taskIdDict = new Dictionary<int, string>();
   
                    foreach (var modalDefine in c.GetQueryModalByGroupID(this.RealParentId, this.FunType))
                    {
                        // Only modals whose own FunType equals the panel's function type are kept,
                        // on top of the FunType passed to the query.
                        if (this.FunType == ((int)modalDefine.FunType))
                        {
                            // Only the first task id of the modal's query service is used for
                            // deduplication and for the page parameter.
                            int taskId = c.FindOneQueryService(modalDefine.ID).TaskIds[0];
                            if (taskIdDict.ContainsKey(taskId))
                            {
                                // E.g. modals A then B both on task 7: A is emitted and recorded,
                                // and B is skipped here.
                                continue;
                            }
                            else
                            {
                                taskIdDict.Add(taskId, "Key");
                            }
                         
                            var modalTreeItem = new TreeItem();
                            modalTreeItem.Key = modalDefine.GenTreeId() + "0";
                            modalTreeItem.HasChildren = false;
                            modalTreeItem.Title = modalDefine.Title;
                            modalTreeItem.ImgClassName = "entitymanage_treeitem_define";
                            modalTreeItem.ToolTip = modalDefine.Title;
                            modalTreeItem.Value = 0;

                            // The page parameter carries the modal id, title, type and task id in
                            // ExtData2, while ExtData fixes the view type as HTML.
                            var param = new PageParam(modalDefine.ID);
                            param.Name = modalDefine.Title;
                            param.Type = (int)modalDefine.FunType;
                            param.TaskId = taskId;

                            modalTreeItem.ExtData = ViewType.HTML.ToString();
                            modalTreeItem.ExtData2 = param;
                            modalTreeItem.Attrs = new Dictionary<string, object>();
                            // The modal's ResKey is exposed under the attribute name "key1".
                            modalTreeItem.Attrs.Add("key1", modalDefine.ResKey);

                            yield return modalTreeItem;
                     
                                
                        }
                    }
                }

            }
            // Success marker closes the item stream in every branch.
            yield return DataItem.ON_SUCCESS;
        }
    }


}
