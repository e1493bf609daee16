/*
 * Typed view of one region's layout: the form it belongs to, its kind, its four bounds and a
 * DataLinks table created on first read. The int properties go through AsInt, so a null value
 * reads 0 and a stored string is parsed independent of culture; setters store the int as given.
 * DataLinks has no setter, so it can only be changed through the object it returns.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表单的一个数据区域：所在表单（FormID）、区域类别（RegionKind）、区域的上下左右边界
    /// 和区域的数据链接格式（DataLinks，链接号到 DataLinkFormat），是其 JSON 对象的带类型视图。
    /// </summary>
    [Serializable]
    public class FormDataRegion : JsonObject
    {
        public const string FormIDName = "FormID";
        public const string RegionKindName = "RegionKind";
        public const string RegionTopName = "RegionTop";
        public const string RegionBottomName = "RegionBottom";
        public const string RegionLeftName = "RegionLeft";
        public const string RegionRightName = "RegionRight";
        public const string DataLinksName = "DataLinks";

        public FormDataRegion()
        {
        }

        public FormDataRegion(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>区域所在的表单号</summary>
        public string FormID
        {
            get { return FormDataView.AsString(base[FormIDName]); }
            set { base[FormIDName] = value; }
        }

        /// <summary>区域类别的值</summary>
        public int RegionKind
        {
            get { return AsInt(RegionKindName); }
            set { base[RegionKindName] = value; }
        }

        /// <summary>
        /// Bounds are not checked against each other; null bounds read 0 for all four.
        /// </summary>
        public int RegionTop
        {
            get { return AsInt(RegionTopName); }
            set { base[RegionTopName] = value; }
        }

        public int RegionBottom
        {
            get { return AsInt(RegionBottomName); }
            set { base[RegionBottomName] = value; }
        }

        public int RegionLeft
        {
            get { return AsInt(RegionLeftName); }
            set { base[RegionLeftName] = value; }
        }

        public int RegionRight
        {
            get { return AsInt(RegionRightName); }
            set { base[RegionRightName] = value; }
        }

        /// <summary>区域的数据链接格式，以链接号为键，取时不存在则建立</summary>
        public JsonObject DataLinks
        {
            get { return FormDataView.Child(this, DataLinksName, d => new JsonObject(d)); }
        }

        private int AsInt(string name)
        {
            object value = base[name];
            // With the invariant culture, "12" parses to 12 whatever the server's culture; a
            // non-numeric string throws FormatException.
            return value == null ? 0 : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
