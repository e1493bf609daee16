using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表单的固定区域数据：区域号到固定区域数据的表。
    /// </summary>
    [Serializable]
    public class FormDataFixed : JsonObject
    {
        public FormDataFixed()
        {
        }

        public FormDataFixed(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>
        /// IDs of the fixed regions held here (a copy, so regions can be changed while going
        /// through it).
        /// </summary>
        public ICollection<String> Areas
        {
            get { return new List<String>(Keys); }
        }

        /// <summary>区域的数据，不存在时建立</summary>
        public new FormDataFixedRegion this[String regionId]
        {
            get { return FormDataView.Child(this, regionId, d => new FormDataFixedRegion(d)); }
            set { base[regionId] = value; }
        }
    }
}
