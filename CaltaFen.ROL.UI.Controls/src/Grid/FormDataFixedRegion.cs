/*
 * Maps data-link keys to cells. The indexer wraps a stored dictionary as a FormDataCell and writes
 * it back. For an unknown key it creates and stores an empty cell, so use Has to test for a key
 * without adding it.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 固定区域的数据：数据链接号到单元格的表。
    /// </summary>
    [Serializable]
    public class FormDataFixedRegion : JsonObject
    {
        public FormDataFixedRegion()
        {
        }

        public FormDataFixedRegion(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>数据链接的单元格，不存在时建立</summary>
        public new FormDataCell this[String dataLink]
        {
            get { return FormDataView.Child(this, dataLink, d => new FormDataCell(d)); }
            set { base[dataLink] = value; }
        }

        /// <summary>区域中有该数据链接号（或“行_列”键）的单元格</summary>
        public bool Has(String dataLink)
        {
            return ContainsKey(dataLink);
        }

        /// <summary>区域中的数据链接号</summary>
        public ICollection<String> DataLinks
        {
            // A copy of the keys, so cells can be added while iterating it.
            get { return new List<String>(Keys); }
        }
    }
}
