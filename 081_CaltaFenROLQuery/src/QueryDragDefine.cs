/*
 * Describes one drag item of a query block and implements IQueryDrag. Besides plain properties, it
 * offers Clone, which also copies its arrays and their items, and helpers that read its enum
 * levels. The helpers return all levels, only the visible ones, or the distinct field IDs when the
 * drag belongs to a given view. They treat a null EnumLevels as empty, so they never return null.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// One component dragged onto a query block (an entity, dictionary, field, caliber...), with
    /// its place in the layout (row, column or condition) and the items chosen from it.
    /// </summary>
    [Serializable]
    public class QueryDragDefine : IQueryDrag
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public string Order { get; set; }

        public int ViewId { get; set; }

        public QueryDragType DragType { get; set; }

        public QueryLayoutType LayoutType { get; set; }

        public int RefFieldId { get; set; }

        public string RefFields { get; set; }

        public int BlockId { get; set; }

        public int ModelId { get; set; }

        public bool EnumSplit { get; set; }

        public QueryPreposeType Prepose { get; set; }

        public QueryPostposeType postpose { get; set; }

        public string[] SelectList { get; set; }

        public string SelectCode { get; set; }

        public string SelectTitle { get; set; }

        public int ConditionLen { get; set; }

        public FieldGatherType[] FieldGatherList { get; set; }

        public bool ShowSum { get; set; }

        public DataLinkEnumStyle ShowCodeImp { get; set; }

        public bool ForwardSum { get; set; }

        public string DefaultValue { get; set; }

        public bool HideDrag { get; set; }

        public bool LockSelectItem { get; set; }

        public bool IsDigTemp { get; set; }

        /// <summary>
        /// 临时拖拽（不保存）
        /// </summary>
        public bool IsTemp { get; set; }

        public int DimItemCount { get; set; }

        public bool IsHidden { get; set; }

        public bool IsShowDialog { get; set; }

        public string FormularCondition { get; set; }

        public QuerySelectItem[] SelectItems { get; set; }

        public bool HasSelectItem { get; set; }

        public QueryLevelDefine[] EnumLevels { get; set; }

        /// <summary>
        /// 复制拖拽：选择项和级次也各自复制，改副本的ID不影响原拖拽
        /// </summary>
        public QueryDragDefine Clone()
        {
            // MemberwiseClone copies every property, so the arrays would still be shared with the
            // original until the steps below replace them.
            var drag = (QueryDragDefine)MemberwiseClone();
            if (SelectList != null)
            {
                // Strings cannot be changed in place, so copying the array itself is enough here.
                drag.SelectList = (string[])SelectList.Clone();
            }
            if (FieldGatherList != null)
            {
                // A new array, so replacing entries in the copy leaves the original's list alone.
                drag.FieldGatherList = (FieldGatherType[])FieldGatherList.Clone();
            }
            if (SelectItems != null)
            {
                // Each item is copied through its own Clone and null entries stay null, so the new
                // array keeps the same length and order.
                drag.SelectItems = Array.ConvertAll(SelectItems, item => item == null ? null : item.Clone());
            }
            if (EnumLevels != null)
            {
                // Levels are copied the same way, so changing a level's ID on the copy does not
                // reach the original.
                drag.EnumLevels = Array.ConvertAll(EnumLevels, level => level == null ? null : level.Clone());
            }
            return drag;
        }

        /// <summary>
        /// 本拖拽的级次集合
        /// </summary>
        public List<QueryLevelDefine> GetEnumLevelByDrag()
        {
            var levels = new List<QueryLevelDefine>();
            if (EnumLevels != null)
            {
                // A new list, so callers may add or remove entries without touching EnumLevels;
                // the level objects themselves are shared.
                levels.AddRange(EnumLevels);
            }
            return levels;
        }

        /// <summary>
        /// 本拖拽选中（可见）的级次
        /// </summary>
        public List<QueryLevelDefine> GetEnumLevelSelectedByDrag()
        {
            // Keeps the EnumLevels order and gives an empty list when there are no levels.
            return GetEnumLevelByDrag().FindAll(level => level.Visible);
        }

        /// <summary>
        /// 本拖拽属于该视图时，其级次所用的指标ID
        /// </summary>
        public List<int> GetEnumLevelFieldIdInView(int viewid)
        {
            var fieldIds = new List<int>();
            // A drag from another view contributes nothing and yields an empty list, not null.
            if (ViewId != viewid)
            {
                return fieldIds;
            }
            foreach (QueryLevelDefine level in GetEnumLevelByDrag())
            {
                // Several levels may share one field, so each FieldId is listed once in first-seen
                // order. For example, levels on fields 7, 7 and 9 give [7, 9].
                if (!fieldIds.Contains(level.FieldId))
                {
                    fieldIds.Add(level.FieldId);
                }
            }
            return fieldIds;
        }
    }
}
