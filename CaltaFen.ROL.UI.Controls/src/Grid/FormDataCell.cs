/*
 * Typed view of one grid cell. Text fields are read through FormDataView.AsString and written back
 * as given. Modified is read with Convert.ToBoolean. Attributes is created on first read by
 * FormDataView.Child. The explicit string conversion returns the cell's value, so (string)cell
 * reads the same as cell.Value but also accepts a null cell.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表单数据的一个单元格：值（Value）、显示文本（Title）、原值（OrigValue）、样式（Style）、
    /// 是否改过（Modified）和附加属性（Attributes），
    /// 是其 JSON 对象的带类型视图。转换为 string 得到单元格的值。
    /// </summary>
    [Serializable]
    public class FormDataCell : JsonObject
    {
        public const string ValueName = "Value";
        public const string TitleName = "Title";
        public const string AttributesName = "Attributes";
        public const string OrigValueName = "OrigValue";
        public const string StyleName = "Style";
        public const string ModifiedName = "Modified";

        public FormDataCell()
        {
        }

        /// <summary>以给定单元格对象的内容建立视图</summary>
        public FormDataCell(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>单元格的值</summary>
        public string Value
        {
            get { return FormDataView.AsString(base[ValueName]); }
            set { base[ValueName] = value; }
        }

        /// <summary>单元格的显示文本</summary>
        public string Title
        {
            get { return FormDataView.AsString(base[TitleName]); }
            set { base[TitleName] = value; }
        }

        /// <summary>单元格载入时的原值</summary>
        public string OrigValue
        {
            // Nothing here keeps OrigValue and Modified in step with Value; setting Value leaves
            // both unchanged.
            get { return FormDataView.AsString(base[OrigValueName]); }
            set { base[OrigValueName] = value; }
        }

        /// <summary>单元格的样式文本</summary>
        public string Style
        {
            get { return FormDataView.AsString(base[StyleName]); }
            set { base[StyleName] = value; }
        }

        /// <summary>单元格的值是否被改过</summary>
        public bool Modified
        {
            get
            {
                object value = base[ModifiedName];
                // A null value reads as false; a stored numeric 1 reads as true.
                return value != null && Convert.ToBoolean(value);
            }
            set { base[ModifiedName] = value; }
        }

        /// <summary>单元格的附加属性，取时不存在则建立</summary>
        public JsonObject Attributes
        {
            get { return FormDataView.Child(this, AttributesName, d => new JsonObject(d)); }
            set { base[AttributesName] = value; }
        }

        /// <summary>单元格的值</summary>
        public static explicit operator string(FormDataCell cell)
        {
            // A null cell gives null instead of throwing, so a lookup result can be cast directly.
            return cell == null ? null : cell.Value;
        }
    }
}
