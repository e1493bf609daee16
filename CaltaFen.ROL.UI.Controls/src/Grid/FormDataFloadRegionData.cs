/*
 * Typed view of one floating-region row. Four reserved keys hold row metadata, and every other key
 * is a data link whose value is a cell. Metadata getters read loosely, so null gives 0 or null.
 * The string indexer and ExtentInfo create and store their child view on first read through
 * FormDataView.Child. DataLinks filters out the reserved keys to list only the cells.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 浮动区域的一行：行键（Key）、行状态（State，StateCode 的值）、行序号（Index）、扩展信息（ExtentInfo），
    /// 其余的键是数据链接号，对应单元格。
    /// </summary>
    [Serializable]
    public class FormDataFloadRegionData : JsonObject
    {
        public const string KeyName = "Key";
        public const string StateName = "State";
        public const string ExtentInfoName = "ExtentInfo";
        public const string IndexName = "Index";

        /// <summary>行状态；同一状态在各处有几个名字</summary>
        public enum StateCode
        {
            /// <summary>
            /// Aliases share a value, so Enum.Parse with "Added" or "New" both give SC_INSERTED
            /// (1). ToString on a shared value may return any of its names, so compare values, not
            /// names.
            /// </summary>
            SC_NORMAL = 0,
            None = SC_NORMAL,
            NoChange = SC_NORMAL,
            Origin = SC_NORMAL,
            UnMotified = SC_NORMAL,
            SC_INSERTED = 1,
            Add = SC_INSERTED,
            Added = SC_INSERTED,
            Insert = SC_INSERTED,
            Inserted = SC_INSERTED,
            New = SC_INSERTED,
            SC_MODIFIED = 2,
            Modify = SC_MODIFIED,
            Modified = SC_MODIFIED,
            Modifiedey = SC_MODIFIED,
            Update = SC_MODIFIED,
            Updated = SC_MODIFIED,
            SC_DELETED = 3,
            Delete = SC_DELETED,
            Deleted = SC_DELETED,
            ToDelete = SC_DELETED,
            SC_TOTAL = 4,
            ForceUpdate = 5,
        }

        public FormDataFloadRegionData()
        {
        }

        public FormDataFloadRegionData(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>行键</summary>
        public string Key
        {
            get { return FormDataView.AsString(base[KeyName]); }
            set { base[KeyName] = value; }
        }

        /// <summary>行状态（StateCode 的值）</summary>
        public int State
        {
            get
            {
                object value = base[StateName];
                // State is a plain int and is not checked against StateCode; a row with a null
                // state reads 0, the same as SC_NORMAL.
                return value == null ? 0 : Convert.ToInt32(value);
            }
            set { base[StateName] = value; }
        }

        /// <summary>行在区域中的序号</summary>
        public int Index
        {
            get
            {
                object value = base[IndexName];
                // A null Index also reads 0, so here it cannot be told apart from the first row's
                // index.
                return value == null ? 0 : Convert.ToInt32(value);
            }
            set { base[IndexName] = value; }
        }

        /// <summary>行的扩展信息，取时不存在则建立</summary>
        public Dictionary<String, Object> ExtentInfo
        {
            get { return FormDataView.Child(this, ExtentInfoName, d => new JsonObject(d)); }
            set { base[ExtentInfoName] = value; }
        }

        /// <summary>数据链接的单元格，不存在时建立</summary>
        public new FormDataCell this[String dataLink]
        {
            get { return FormDataView.Child(this, dataLink, d => new FormDataCell(d)); }
            set { base[dataLink] = value; }
        }

        /// <summary>行中的数据链接号（行键、状态、序号、扩展信息之外的键）</summary>
        public ICollection<String> DataLinks
        {
            get
            {
                List<String> links = new List<String>();
                foreach (String key in Keys)
                {
                    // For keys Key, State, A1 and B2 this returns A1 and B2; a data link named
                    // like a reserved key is left out too.
                    if (key != KeyName && key != StateName && key != IndexName && key != ExtentInfoName)
                    {
                        links.Add(key);
                    }
                }
                return links;
            }
        }
    }
}
