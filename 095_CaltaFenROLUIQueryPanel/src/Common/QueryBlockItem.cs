/*
 * Holds the layout, display, paging, print and query-definition settings of one serializable
 * query-panel block. The constructor sets the defaults, and the CellProps and RelationOptions
 * sub-objects are created on first read, so their getters never return null. Clone copies every
 * writable property by reflection, then gives the copy its own title array, drag array and
 * relation options. The lookup helpers scan QueryDrags in array order and return the first match
 * or null. HasHotZB also asks Workspace.QueryWorkspace for the select items of each field drag.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel;
using System.Reflection;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Statistical;

namespace CaltaFen.ROL.UI.QueryPanel.Common
{
    /// <summary>
    /// 显示块属性
    /// </summary>
    [Serializable]
    public class QueryBlockItem
    {
        /// <summary>
        /// Sets the defaults a new block starts with: stretched horizontally, top-aligned, an empty
        /// JsonObject as Tag, conditions shown together with the table, a Distance of 10 and Png
        /// field titles; every other property keeps its type default.
        /// </summary>
        public QueryBlockItem()
        {
            HorzAlign = QueryHorzAlign.Stretch;
            VertAlign = QueryVertAlign.Top;
            Tag = new JsonObject();
            ConditionShow = QueryConditionShowType.ShowAndTable;
            Distance = 10;
            FieldTitleShowType = FieldTitleShowType.Png;
        }

        public bool SamePeriodIncrease
        { get; set; }

        public bool PreviousPeriodIncrease
        { get; set; }

        public StatiscalSurvey Topics { get; set; }
       

        public Dictionary<string, StatiscalBase> TopicRules { get; set; }
        /// <summary>
        /// 块ID
        /// </summary>
        public int BlockId { get; set; }
        public int ModalId { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string BlockTitle { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string BlockName { get; set; }
        /// <summary>
        /// 条件
        /// </summary>
        public string BlockCondition { get; set; }
        /// <summary>
        /// 横坐标(界面水平方向位置)
        /// </summary>
        public int PosX { get; set; }
        /// <summary>
        /// 纵坐标(界面垂直方向位置)
        /// </summary>
        public int PosY { get; set; }
        public byte[] BinaryData { get; set; }

        public int Width { get; set; }
        public int Height { get; set; }
        public bool AutoMake { get; set; }

        public QueryHorzAlign HorzAlign { get; set; }
        public int HorzIndent { get; set; }
        public QueryVertAlign VertAlign { get; set; }

        public int OwnerId { get; set; }
        public string BlockType { get; set; }

        /// <summary>
        /// 用存放存放:可能用于查询时的方向逻辑拼接（如果  ，那么）；提示信息；
        /// </summary>
        public object Tag { get; set; }

        public string Caption { get; set; }

        public QueryTitleDefine[] QueryTitles { get; set; }

        public QueryDragDefine[] QueryDrags { get; set; }

        public bool DataChange { get; set; }

        public QueryConditionShowType ConditionShow { get; set; }

        public bool AutoRow { get; set; }

        public int Distance { get; set; }

        /// <summary>
        /// 打印数据
        /// </summary>
        public string PrintData { get; set; }
        /// <summary>
        /// 打印标签
        /// </summary>
        public string PrintLabels { get; set; }

        /// <summary>
        /// 自定义模版
        /// </summary>
        public bool IsCustTemplate { get; set; }

        public bool IsShowPage { get; set; }

        /// <summary>
        /// 是否是临时modefile,如果是，么则在加载的时候不加载,切只能由后台头始化
        /// </summary>
        public bool IsTemp
        {
            get;
            set;
        }

        public string Guid
        {
            get;
            set;
        }
        /// <summary>
        /// 页码每行记录数
        /// </summary>
        public int PageRowCount { get; set; }
        /// <summary>
        /// 排序标志
        /// </summary>
        public string SortFlag { get; set; }
        /// <summary>
        /// 前端展现每页显示行数
        /// </summary>
        public int ViewRowCount { get; set; }

        /// <summary>
        /// 显示空白项
        /// </summary>
        public bool ShowZero { get; set; }

        /// <summary>
        /// 显示表,在之前是不显示表格的是在列表时显示汇总行的；
        /// </summary>
        public bool ShowList { get; set; }
        /// <summary>
        /// 显示合计行
        /// </summary>
        public bool ShowSum { get; set; }
        /// <summary>
        /// 汇总行范围
        /// </summary>
        public string SumRange { get; set; }

        private CellPropList _CellProps = null;
        /// <summary>
        /// 表格单元格属性
        /// </summary>
        public CellPropList CellProps
        {
            get
            {
                // Lazy creation means a block whose CellProps was never assigned, or was set to
                // null, still hands callers a usable empty list.
                if (_CellProps == null)
                {
                    _CellProps = new CellPropList();
                }
                return _CellProps;
            }
            set
            {
                _CellProps = value;
            }
        }

        public bool HasHotZB
        {
            get
            {
                // QueryDrags must be assigned before this property is read, because a null array
                // throws here; Clone and the Find helpers are the only shown code that turns a
                // null array into an empty one.
                for (int i = 0; i < this.QueryDrags.Length; i++)
                {
                    QueryDragDefine drag = this.QueryDrags[i];
                    if (drag.DragType == QueryDragType.Field && drag.HasSelectItem)
                    {
                        // Select items are looked up in the shared query workspace by this block's
                        // id and the drag's id, and a null result simply skips that drag.
                        QuerySelectItem[] items = Workspace.QueryWorkspace.QuerySelectItems(this.BlockId, drag.Id);
                        if (items != null)
                        {
                            for (int x = 0; x < items.Length; x++)
                            {
                                if (items[x].IsHotZB)
                                {
                                    // Stops at the first hot item found; the result is false only
                                    // when no select item of any field drag that has items is
                                    // marked hot.
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        public BlockRelationType RelationType { get; set; }

        private RelationOptions _RelationOptions = null;

        /// <summary>
        /// 合并关联属性
        /// </summary>
        public RelationOptions RelationOptions
        {
            get
            {
                // Same lazy pattern as CellProps, so Clone can always call RelationOptions.Clone()
                // without a null check.
                if (_RelationOptions == null) _RelationOptions = new RelationOptions();
                return _RelationOptions;
            }
            set
            {
                _RelationOptions = value;
            }
        }

        public bool IsDialogView { get; set; }

        /// <summary>
        /// 合并方向
        /// </summary>
        public string MergeDirection { get; set; }

        /// <summary>
        /// 克隆
        /// </summary>
        public QueryBlockItem Clone()
        {
            QueryBlockItem block = new QueryBlockItem();

            // GetProperties lists the public properties; the read-only HasHotZB is skipped by the
            // CanWrite test below, so its workspace lookup never runs during cloning.
            PropertyInfo[] infoList = typeof(QueryBlockItem).GetProperties();

            foreach (PropertyInfo info in infoList)
            {
                if (info.CanWrite)
                {
                    // This pass copies references, so Topics, TopicRules, BinaryData, Tag and
                    // CellProps end up shared between the original and the copy. Reading CellProps
                    // and RelationOptions through their getters also creates them on the original
                    // if they were still null.
                    info.SetValue(block, info.GetValue(this, null), null);
                }
            }

            // The arrays copied by reference above are replaced here, and a null source array
            // becomes an empty one, so the copy never has null QueryTitles.
            if (this.QueryTitles == null)
            {
                block.QueryTitles = new QueryTitleDefine[0];
            }
            else
            {
                // A new array is filled with each element's own Clone(), so replacing an entry in
                // one block's array does not change the other block's array.
                block.QueryTitles = new QueryTitleDefine[this.QueryTitles.Length];
                for (int i = 0; i < this.QueryTitles.Length; i++)
                {
                    block.QueryTitles[i] = this.QueryTitles[i].Clone();
                }
            }

            // Same treatment as the titles, so a clone always has a non-null QueryDrags array and
            // HasHotZB and the Find helpers can be used on it.
            if (this.QueryDrags == null)
            {
                block.QueryDrags = new QueryDragDefine[0];
            }
            else
            {
                block.QueryDrags = new QueryDragDefine[this.QueryDrags.Length];
                for (int i = 0; i < this.QueryDrags.Length; i++)
                {
                    block.QueryDrags[i] = this.QueryDrags[i].Clone();
                }
            }
            // Overwrites the RelationOptions reference shared by the reflection pass with a
            // separate clone.
            block.RelationOptions = this.RelationOptions.Clone();
            return block;
        }

        /// <summary>
        /// Matches by table, not by exact view. The view is resolved to its table, all views on
        /// that table are collected, and the first drag in QueryDrags order whose ViewId is any of
        /// them is returned. For example, if views 5 and 7 both belong to one table, asking for
        /// view 5 returns a drag whose ViewId is 7.
        /// </summary>
        public QueryDragDefine FindQueryDragByViewId(int viewId)
        {
            CaltaFen.ROL.Definitions.EntityViewDefine viewDef = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetEntityViewDefine(viewId);
            List<CaltaFen.ROL.Definitions.EntityViewDefine> viewDefs = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetEntityViewDefinesByTableId(viewDef.TableID);
            foreach (QueryDragDefine drag in this.QueryDrags)
            {
                foreach (CaltaFen.ROL.Definitions.EntityViewDefine ivdef in viewDefs)
                {
                    if (drag.ViewId == ivdef.ID)
                    {
                        return drag;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first drag whose Id equals dragId, or null. QueryDrags must not be null.
        /// </summary>
        public QueryDragDefine FindQueryDragById(int dragId)
        {
            foreach (QueryDragDefine drag in this.QueryDrags)
            {
                if (drag.Id == dragId)
                {
                    return drag;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns only the first Field drag in array order, so if a block holds several, the later
        /// ones are never reached through this helper.
        /// </summary>
        public QueryDragDefine FindFieldDrag()
        {
            foreach (QueryDragDefine drag in this.QueryDrags)
            {
                if (drag.DragType == QueryDragType.Field)
                {
                    return drag;
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match scan as FindFieldDrag, for the GridFieldRow type.
        /// </summary>
        public QueryDragDefine FindGridFieldRowDrag()
        {
            foreach (QueryDragDefine drag in this.QueryDrags)
            {
                if (drag.DragType == QueryDragType.GridFieldRow)
                {
                    return drag;
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match scan, for the GridFieldCol type.
        /// </summary>
        public QueryDragDefine FindGridFieldColDrag()
        {
            foreach (QueryDragDefine drag in this.QueryDrags)
            {
                if (drag.DragType == QueryDragType.GridFieldCol)
                {
                    return drag;
                }
            }
            return null;
        }

        public FieldTitleShowType FieldTitleShowType { get; set; }
    }
}
