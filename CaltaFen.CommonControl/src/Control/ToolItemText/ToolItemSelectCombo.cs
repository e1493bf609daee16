/*
 * Item for a toolbar drop-down, built from a dictionary by explicit cast and displayed by its
 * Title. Missing keys leave the matching member null or false; the dictionary itself must not be
 * null.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.CommonControl.Control.ToolItemText
{
    /// <summary>
    /// 工具栏下拉选择项（ToolItemSelect）中的一项。服务端以 "Code"、"Title"、"Value"、"Selected"
    /// 为键的 Dictionary 给出下拉框的数据源（如金额单位列表），每个 Dictionary 显式转换为一项；
    /// 下拉框中显示 Title。
    /// </summary>
    public class ToolItemSelectCombo
    {
        /// <summary>
        /// 代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 标题（显示的文字）
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Selected { get; set; }

        public static explicit operator ToolItemSelectCombo(Dictionary<string, object> source)
        {
            object code, title, value, selected;
            // TryGetValue sets the out value to null for an absent key, so absent keys fall
            // through to the null checks below.
            source.TryGetValue("Code", out code);
            source.TryGetValue("Title", out title);
            source.TryGetValue("Value", out value);
            source.TryGetValue("Selected", out selected);
            // Value keeps the raw object. Selected accepts whatever Convert.ToBoolean does, such
            // as true or "True", and throws for values it can't convert.
            return new ToolItemSelectCombo
            {
                Code = code == null ? null : code.ToString(),
                Title = title == null ? null : title.ToString(),
                Value = value,
                Selected = selected != null && Convert.ToBoolean(selected)
            };
        }

        public override string ToString()
        {
            // The combo box displays an item's ToString, so this makes Title the visible text.
            return Title;
        }
    }
}
