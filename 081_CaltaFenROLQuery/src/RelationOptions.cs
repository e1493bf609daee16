/*
 * Holds the drag IDs and field item IDs that take part in a relation, and filters a block's drags
 * down to them. It also rewrites IDs after a block is copied and round-trips through text. Null
 * arrays are treated as empty throughout, because Replace, Clone and JoinIds turn null into an
 * empty array or empty text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 关联块的关联选项：参与关联的拖放项（Drags）与指标项（FieldItemIds）的ID。
    /// 以文本保存：两组ID以“|”分开，组内以“,”分开，例如“3,5|12”；ToString 与 FromString 互为逆操作。
    /// </summary>
    [Serializable]
    public class RelationOptions
    {
        private const char GroupSeparator = '|';

        private const char IdSeparator = ',';

        public RelationOptions()
        {
            // Both start empty, so a new instance lets every drag take part and no field item.
            Drags = new int[] { };
            FieldItemIds = new int[] { };
        }

        /// <summary>
        /// 参与关联的拖放项ID；为空时不限制
        /// </summary>
        public int[] Drags { get; set; }

        /// <summary>
        /// 参与关联的指标项ID
        /// </summary>
        public int[] FieldItemIds { get; set; }

        /// <summary>
        /// 指标项是否参与关联
        /// </summary>
        public bool ContainField(int fieldItemId)
        {
            // A null FieldItemIds counts as no field item taking part.
            return FieldItemIds != null && FieldItemIds.Contains(fieldItemId);
        }

        /// <summary>
        /// 区块的行、列拖放项中参与关联的那些；Drags 为空时全部参与
        /// </summary>
        public List<QueryDragDefine> GetUsableDrags(IQueryBlock block)
        {
            // Row drags come first, then column drags, and the filter below keeps that order.
            List<QueryDragDefine> drags = new List<QueryDragDefine>(block.GetRowDrags());
            drags.AddRange(block.GetColDrags());
            if (Drags == null || Drags.Length == 0)
            {
                return drags;
            }
            // IDs in Drags that match no drag of the block are simply ignored.
            return drags.Where(d => Drags.Contains(d.Id)).ToList();
        }

        /// <summary>
        /// 区块复制后拖放项换了ID：把旧ID换成新ID
        /// </summary>
        public void ReplaceDrag(int oldId, int newId)
        {
            Drags = Replace(Drags, oldId, newId);
        }

        /// <summary>
        /// 区块复制后指标项换了ID：把旧ID换成新ID
        /// </summary>
        public void ReplaceField(int oldId, int newId)
        {
            FieldItemIds = Replace(FieldItemIds, oldId, newId);
        }

        private static int[] Replace(int[] ids, int oldId, int newId)
        {
            // Every occurrence of oldId is replaced. When oldId is absent, the result has the same
            // content but is still a new array.
            return ids == null ? new int[] { } : ids.Select(id => id == oldId ? newId : id).ToArray();
        }

        public RelationOptions Clone()
        {
            // Fresh arrays, so editing the copy's IDs leaves the original unchanged.
            return new RelationOptions
            {
                Drags = Drags == null ? new int[] { } : (int[])Drags.Clone(),
                FieldItemIds = FieldItemIds == null ? new int[] { } : (int[])FieldItemIds.Clone()
            };
        }

        public override string ToString()
        {
            // For example, Drags {3,5} and FieldItemIds {12} give "3,5|12", and two empty groups
            // give "|".
            return JoinIds(Drags) + GroupSeparator + JoinIds(FieldItemIds);
        }

        /// <summary>
        /// 由 ToString 的文本还原；空文本得到空的选项
        /// </summary>
        public static RelationOptions FromString(string text)
        {
            RelationOptions options = new RelationOptions();
            // Null or empty text gives an instance with both groups empty.
            if (string.IsNullOrEmpty(text))
            {
                return options;
            }
            // Text without a bar is read as drags only, and FieldItemIds stays empty.
            string[] groups = text.Split(GroupSeparator);
            options.Drags = SplitIds(groups[0]);
            if (groups.Length > 1)
            {
                options.FieldItemIds = SplitIds(groups[1]);
            }
            return options;
        }

        private static string JoinIds(int[] ids)
        {
            return ids == null ? string.Empty : string.Join(IdSeparator.ToString(), ids.Select(id => id.ToString()).ToArray());
        }

        private static int[] SplitIds(string text)
        {
            // Empty entries are skipped, so an empty group gives an empty array; a non-numeric
            // entry makes int.Parse throw FormatException.
            return text.Split(new[] { IdSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }
    }
}
