/*
 * Builds header-only grids for a block and measures text width. MakeStaicGrid shares
 * QueryData.NewGrid, so static and loaded grids have the same layout, and it keeps the block's
 * access in Access. GetStringWidth measures with a throwaway one-pixel bitmap on each call.
 */
using System.Drawing;
using CaltaFen.Nep;
using com.miletra.grid;

namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 不查数据的（静态）表格：只有查询块的表头，布局同 QueryData 的表格；以及表格文本的宽度计算。
    /// </summary>
    public class QueryGridData
    {
        /// <summary>
        /// 最近一次 MakeStaicGrid 的块的查询转换
        /// </summary>
        public QueryAccess Access { get; private set; }

        /// <summary>
        /// 块的静态表格：表头固定区、指标标题行，以及一行空的记录行
        /// </summary>
        public GridData MakeStaicGrid(IContext context, IQueryBlock block, int pageRowCount, int pageIndex)
        {
            // Replaced on every call, so Access always belongs to the last block made.
            Access = new QueryAccess(context, block);
            // Three rows: row 0 is the fixed header, row 1 holds the field titles, and row 2 is
            // one blank record row.
            GridData grid = QueryData.NewGrid(Access.GetFieldItems(), QueryData.FirstDataRow + 1);
            grid.PageCount = 1;
            return grid;
        }

        /// <summary>
        /// 静态表格的分页信息：{ 页数, 记录数 }，不查数据时为一页、没有记录
        /// </summary>
        public int[] GetStaticPageInfo(IContext context, IQueryBlock block, int pageRowCount)
        {
            // Fixed result: one page and zero records; no query runs.
            return new int[] { 1, 0 };
        }

        /// <summary>
        /// 文本以该字体显示的宽度（像素）
        /// </summary>
        public int GetStringWidth(string fontName, float fontSize, FontStyle style, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            // The bitmap only supplies a Graphics to measure with. An empty font name falls back
            // to the generic sans-serif family, and a size of 0 or less becomes 9.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (System.Drawing.Font font = new System.Drawing.Font(string.IsNullOrEmpty(fontName) ? FontFamily.GenericSansSerif.Name : fontName, fontSize <= 0 ? 9 : fontSize, style))
            {
                // The width is rounded up, so 52.3 pixels gives 53.
                return (int)System.Math.Ceiling(graphics.MeasureString(text, font).Width);
            }
        }
    }
}
