using System.Drawing;
using AxJQGridViewControl;
using JQGridViewControl;

namespace CaltaFen.ROL.Client.Query
{
    /// <summary>
    /// 查询表格的公共设置
    /// </summary>
    public static class QueryGridEditor
    {
        /// <summary>
        /// 设置表格的横竖线框样式和颜色
        /// </summary>
        /// <param name="gridView">表格</param>
        /// <param name="edgeStyle">线框样式</param>
        /// <param name="color">线框颜色（0xRRGGBB 形式的 OLE 颜色）</param>
        public static void SetGridBorderStyle(AxJQGridView gridView, TxCellEdgeStyle edgeStyle, int color)
        {
            Color edgeColor = ColorTranslator.FromOle(color);
            gridView.HorzEdge = edgeStyle;
            gridView.VertEdge = edgeStyle;
            gridView.HorzEdgeColor = edgeColor;
            gridView.VertEdgeColor = edgeColor;
        }
    }
}
