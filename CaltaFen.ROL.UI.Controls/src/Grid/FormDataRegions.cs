/*
 * Maps region IDs to FormDataRegion views. Unlike the other indexers here, a lookup never creates
 * a missing entry. It returns null for a missing or non-dictionary value, so callers must check
 * the result.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表单的区域数据：区域号到区域（FormDataRegion）的表。
    /// </summary>
    [Serializable]
    public class FormDataRegions : JsonObject
    {
        public FormDataRegions()
        {
        }

        public FormDataRegions(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>区域号下的区域，不存在时为 null</summary>
        public new FormDataRegion this[String regionId]
        {
            get { return getFormDataRegion(regionId); }
            set { base[regionId] = value; }
        }

        /// <summary>区域号下的区域；存的是未带类型的对象时换成 FormDataRegion 并写回</summary>
        public FormDataRegion getFormDataRegion(String regionId)
        {
            object value = base[regionId];
            FormDataRegion region = value as FormDataRegion;
            if (region == null)
            {
                // A stored plain dictionary is wrapped and written back, so the next lookup
                // returns this same FormDataRegion; otherwise null is returned and the entry is
                // left untouched.
                IDictionary<String, Object> values = value as IDictionary<String, Object>;
                if (values == null)
                    return null;
                region = new FormDataRegion(values);
                base[regionId] = region;
            }
            return region;
        }
    }
}
