/*
 * Holds a relation condition as dimension codes mapped to the selected record's values, and
 * compares two conditions by content through SameAs.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 关联条件：关联区块当前选中的行列给本区块的查询条件。
    /// DimValues 为参与关联的维度（拖放项的代码）与选中单元格所在记录在该维度上的值。
    /// </summary>
    [Serializable]
    public class RelationObject
    {
        public RelationObject()
        {
            // Starts with an empty dictionary so SameAs can read Count without a null check.
            DimValues = new Dictionary<string, string>();
        }

        public Dictionary<string, string> DimValues { get; set; }

        /// <summary>
        /// 两个关联条件的维度与值都相同
        /// </summary>
        public bool SameAs(RelationObject other)
        {
            // Different counts fail early. With equal counts, finding every key of this condition
            // in the other with an equal value means both hold exactly the same pairs.
            if (other == null || other.DimValues.Count != DimValues.Count)
            {
                return false;
            }
            foreach (KeyValuePair<string, string> pair in DimValues)
            {
                string value;
                if (!other.DimValues.TryGetValue(pair.Key, out value) || value != pair.Value)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
