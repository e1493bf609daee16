/*
 * Serializable record describing one sortable field: its code, title, field type, sort type and a
 * restrict value, all kept as strings.
 */
using System;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.UI.Common.SortFieldSetting
{
    [Serializable]
    public class SortFieldInfo
    {
        public string RestrictValue { get; set; }

        public string FieldCode { get; set; }

        public string FieldTitle { get; set; }

        public string FieldType { get; set; }

        public string SortType { get; set; }
    }
}
