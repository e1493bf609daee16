/*
 * Holds the two helpers that all the form-data views share: Child for lazily typed sub-objects and
 * AsString for text values.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表单数据各部分共用的取值办法：把键下的 JSON 对象换成带类型的视图（不存在时建立），
    /// 并写回原对象，使之后的读写都落在同一个视图上。
    /// </summary>
    internal static class FormDataView
    {
        internal static T Child<T>(IDictionary<String, Object> owner, String key, Func<IDictionary<String, Object>, T> wrap)
            where T : class, IDictionary<String, Object>, new()
        {
            Object value;
            // TryGetValue leaves value null for a missing key, so a missing key and a null value
            // both lead to a new empty view.
            owner.TryGetValue(key, out value);
            T view = value as T;
            if (view == null)
            {
                IDictionary<String, Object> values = value as IDictionary<String, Object>;
                // A stored non-dictionary value, such as a number, is overwritten by the empty
                // view.
                view = values == null ? new T() : wrap(values);
                owner[key] = view;
            }
            return view;
        }

        internal static string AsString(Object value)
        {
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
