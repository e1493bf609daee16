/*
 * Looks up a region's cell definitions by data link, each wrapped in a CellProperty, through
 * FormDataView.Child.
 */
using System;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 一个区域的单元格定义（按数据链接），是表单定义中区域对象（FormDataFixedRegion）的视图：
    /// 取得的 CellProperty 写回区域对象中，之后的读写都落在同一个单元格定义上。
    /// </summary>
    public class CellPropertys
    {
        private readonly FormDataFixedRegion _region;

        public CellPropertys(FormDataFixedRegion region)
        {
            _region = region;
        }

        /// <summary>数据链接的单元格定义，不存在时建立</summary>
        public CellProperty this[String dataLink]
        {
            get { return FormDataView.Child(_region, dataLink, d => new CellProperty(d)); }
        }

        public static explicit operator CellPropertys(FormDataFixedRegion region)
        {
            // A null region gives null instead of a view that would fail on first use.
            return region == null ? null : new CellPropertys(region);
        }
    }
}
