/*
 * A typed view over a JsonObject dictionary. Each property reads its fixed key through Get, which
 * passes the value to FormDataView.AsString, and writes its value straight through the base
 * indexer under that key. All values, including row and column numbers, are strings.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表单定义（FormData.Definitions）中一个数据链接单元格的定义：所在行号（RowNum）、列号（ColNum）、
    /// 表代码（TableCode）、字段代码（Code）和标题（Title），是其 JSON 对象的带类型视图。
    /// </summary>
    [Serializable]
    public class CellProperty : JsonObject
    {
        /// <summary>
        /// These names are the keys in the cell's JSON object, so renaming one changes which entry
        /// is read and written.
        /// </summary>
        public const string RowNumName = "RowNum";
        public const string ColNumName = "ColNum";
        public const string TableCodeName = "TableCode";
        public const string CodeName = "Code";
        public const string TitleName = "Title";

        public CellProperty()
        {
        }

        /// <summary>以给定单元格对象的内容建立视图</summary>
        public CellProperty(IDictionary<String, Object> values)
            : base(values)
        {
        }

        public string RowNum
        {
            get { return Get(RowNumName); }
            set { base[RowNumName] = value; }
        }

        public string ColNum
        {
            get { return Get(ColNumName); }
            set { base[ColNumName] = value; }
        }

        public string TableCode
        {
            get { return Get(TableCodeName); }
            set { base[TableCodeName] = value; }
        }

        public string Code
        {
            get { return Get(CodeName); }
            set { base[CodeName] = value; }
        }

        public string Title
        {
            get { return Get(TitleName); }
            set { base[TitleName] = value; }
        }

        private string Get(string name)
        {
            Object value;
            // The return value is ignored; a missing key leaves value null, which is passed to
            // AsString.
            TryGetValue(name, out value);
            return FormDataView.AsString(value);
        }
    }
}
