/*
 * Maps region IDs to floating regions, each a list of rows. The indexer converts whatever list is
 * stored under an ID into a FormDataFloadRegion and stores that back, so later reads and row edits
 * go to the same object. A missing or non-list value gives a new empty region that replaces it.
 * HasRegion tests for an ID without that side effect.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表单的浮动区域数据：区域号到浮动区域（行的数组）的表。
    /// </summary>
    [Serializable]
    public class FormDataFload : JsonObject
    {
        /// <summary>新增行的状态值</summary>
        public const int FormFloadDataStateNameAdd = (int)FormDataFloadRegionData.StateCode.SC_INSERTED;
        /// <summary>修改行的状态值</summary>
        public const int FormFloadDataStateNameUpdate = (int)FormDataFloadRegionData.StateCode.SC_MODIFIED;
        /// <summary>删除行的状态值</summary>
        public const int FormFloadDataStateNameDelete = (int)FormDataFloadRegionData.StateCode.SC_DELETED;

        public FormDataFload()
        {
        }

        public FormDataFload(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>区域的行，不存在时建立</summary>
        public new FormDataFloadRegion this[String regionId]
        {
            get
            {
                FormDataFloadRegion region = base[regionId] as FormDataFloadRegion;
                if (region == null)
                {
                    // A plain list is handed to the FormDataFloadRegion constructor; its rows are
                    // then wrapped one at a time when read through that region's indexer.
                    IEnumerable<Object> rows = base[regionId] as IEnumerable<Object>;
                    region = rows == null ? new FormDataFloadRegion() : new FormDataFloadRegion(rows);
                    base[regionId] = region;
                }
                return region;
            }
            set { base[regionId] = value; }
        }

        /// <summary>
        /// IDs of the regions that have records here (a copy, so regions can be changed while
        /// going through it).
        /// </summary>
        public ICollection<String> Regions
        {
            get { return new List<String>(Keys); }
        }

        /// <summary>是否有这个区域的数据（不建立区域）</summary>
        public bool HasRegion(String regionId)
        {
            return ContainsKey(regionId);
        }
    }
}
