/*
 * Holds a floating region's rows as a JSON array. On first read, the int indexer turns a stored
 * dictionary row into a FormDataFloadRegionData and writes it back, so edits through the returned
 * row persist in the array.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 浮动区域的数据：行的数组。
    /// </summary>
    [Serializable]
    public class FormDataFloadRegion : JsonArray
    {
        public FormDataFloadRegion()
        {
        }

        public FormDataFloadRegion(IEnumerable<Object> rows)
        {
            AddRange(rows);
        }

        /// <summary>第 index 行</summary>
        public new FormDataFloadRegionData this[int index]
        {
            get
            {
                FormDataFloadRegionData row = base[index] as FormDataFloadRegionData;
                if (row == null)
                {
                    IDictionary<String, Object> values = base[index] as IDictionary<String, Object>;
                    // A non-dictionary element is replaced by an empty row rather than rejected.
                    row = values == null ? new FormDataFloadRegionData() : new FormDataFloadRegionData(values);
                    base[index] = row;
                }
                return row;
            }
            set { base[index] = value; }
        }

        /// <summary>是否有第 index 行</summary>
        public bool Has(int index)
        {
            // With 3 rows, Has(2) is true and Has(3) or Has(-1) is false; test before indexing.
            return index >= 0 && index < Count;
        }
    }
}
