/*
 * Renders a grid to a PDF with iTextSharp. ExportPdf chooses the page orientation from the visible
 * column widths and builds the data table once with CreateTable. It then writes an optional title,
 * the upper labels, the data table and the lower labels, in that order, into a file it overwrites.
 * CreateTable maps visible rows and columns, never row or column 0, to PDF cells, and emits each
 * merged area once with spans counted over visible rows and columns only. The FirstVisible and
 * CountVisible helpers all use inclusive ranges.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.miletra.grid;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace CaltaFen.ROL.GridToPdf
{
    /// <summary>
    /// 把表格导出为 PDF：第 0 行、第 0 列（表头）不导出，隐藏的行列不导出，
    /// 合并区域按可见行列跨行跨列，列宽按表格列宽的比例铺满页面。
    /// 相对的 pdfPath 以程序目录为根。
    /// </summary>
    public class GridToPdf : IGridToPdf
    {
        /// <summary>
        /// 表单的浮动方式。isFloat枚举 0：表头 1：浮点 2：固定
        /// </summary>
        public enum isFloat
        {
            notFormMod = 0,
            floatFormMod = 1,
            fixFormMod = 2,
            FloagRow = 3,
            向前浮动 = 4,
            下移底端 = 5,
            /// <summary>
            /// NoFloat and 不浮动 have the same value as notFormMod, and Floag the same as
            /// floatFormMod, so they compare equal in the header-row check.
            /// </summary>
            NoFloat = notFormMod,
            不浮动 = notFormMod,
            Floag = floatFormMod,
        }

        /// <summary>
        /// 导出参数
        /// </summary>
        public class PdfParameter
        {
            /// <summary>
            /// 表头结束的行（GetFormTitlePos）；0：不显示标题
            /// </summary>
            public int nTitle { get; set; }

            /// <summary>
            /// 表单标题
            /// </summary>
            public string formDefineTitle { get; set; }

            /// <summary>
            /// Only values other than notFormMod and fixFormMod, and their aliases, make the data
            /// table repeat its title rows on every page.
            /// </summary>
            public isFloat isFloat { get; set; }
        }

        /// <summary>
        /// A single converter instance formats the title and every table cell.
        /// </summary>
        private readonly GridCellToPdf _cellToPdf = new GridCellToPdf();

        public void ExportPdf(GridData gridData, string pdfPath, string fileName, bool isExpPrintLabel)
        {
            // The default PdfParameter has nTitle 0 and isFloat notFormMod, so there is no title
            // and no repeated header rows.
            ExportPdf(gridData, pdfPath, fileName, new PdfParameter(), isExpPrintLabel, null);
        }

        public void ExportPdf(GridData gridData, string pdfPath, string fileName, PdfParameter pdfParameter)
        {
            // The same export, without label tables.
            ExportPdf(gridData, pdfPath, fileName, pdfParameter, false, null);
        }

        /// <summary>
        /// 打印标签表格（ExportManager.SetLabelGrid）第 0 列为位置标记不打印，标为 "dw" 的行起为表格下方的标签，
        /// 其上（第 0 行除外）为表格上方的标签。没有数据表格时不生成文件。
        /// </summary>
        public void ExportPdf(GridData gridData, string pdfPath, string fileName, PdfParameter pdfParameter, bool isExpPrintLabel, GridData labelGrid)
        {
            if (gridData == null)
                return;
            // A null pdfPath writes into the program directory. A rooted pdfPath replaces the base
            // directory, because Path.Combine returns a rooted second argument unchanged.
            string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pdfPath ?? string.Empty);
            Directory.CreateDirectory(directory);

            int labelDown = -1;
            // ColCount must exceed 1 because column 0 only holds position markers.
            bool hasLabels = isExpPrintLabel && labelGrid != null && labelGrid.ColCount > 1;
            if (hasLabels)
            {
                labelDown = labelGrid.RowCount;
                // Row 0 is skipped, and without a "dw" row labelDown stays at RowCount, so every
                // label goes above the table. Example: six label rows with "dw" in row 4 put rows
                // 1–3 above the table and rows 4–5 below it.
                for (int row = 1; row < labelGrid.RowCount; row++)
                {
                    if (labelGrid.getCellData(0, row) == "dw")
                    {
                        labelDown = row;
                        break;
                    }
                }
            }

            // The table is built before the file is opened so its width can choose the
            // orientation. It is null when there are no visible cells.
            PdfPTable table = CreateTable(gridData, 1, gridData.RowCount, true);
            Rectangle pageSize = PageSize.A4;
            // A4 is 595 points wide; less two 36-point margins that leaves 523, so visible widths
            // above about 697 switch to landscape. The same 0.75 factor scales row heights.
            if (table != null && TotalWidth(gridData) * 0.75f > pageSize.Width - 72f)
                pageSize = pageSize.Rotate();
            // Header rows count only the visible rows among 1 to nTitle, clamped to the last row.
            // For example, nTitle 3 with row 2 hidden repeats 2 rows.
            if (table != null && pdfParameter != null && pdfParameter.isFloat != isFloat.notFormMod
                && pdfParameter.isFloat != isFloat.fixFormMod && pdfParameter.nTitle > 0)
            {
                // 浮动表单的表头行在每页重复
                table.HeaderRows = CountVisibleRows(gridData, 1, Math.Min(pdfParameter.nTitle, gridData.RowCount - 1));
            }

            // FileMode.Create replaces an existing file of the same name. The using block closes
            // the stream even if writing throws.
            using (FileStream stream = new FileStream(Path.Combine(directory, fileName), FileMode.Create))
            {
                Document document = new Document(pageSize, 36f, 36f, 36f, 36f);
                // The writer is attached before Open, and all content is added between Open and
                // Close.
                PdfWriter.GetInstance(document, stream);
                document.Open();
                // A title needs both a nonzero nTitle and non-empty text.
                if (pdfParameter != null && pdfParameter.nTitle != 0 && !String.IsNullOrEmpty(pdfParameter.formDefineTitle))
                    document.Add(CreateTitle(pdfParameter.formDefineTitle));
                if (hasLabels)
                    AddTable(document, CreateTable(labelGrid, 1, labelDown, false));
                AddTable(document, table);
                if (hasLabels)
                    AddTable(document, CreateTable(labelGrid, labelDown, labelGrid.RowCount, false));
                // Gives the document some content when the grid has no visible cells.
                if (table == null)
                    document.Add(new Paragraph(" "));
                document.Close();
            }
        }

        private static void AddTable(Document document, PdfPTable table)
        {
            if (table != null)
                document.Add(table);
        }

        private PdfPTable CreateTitle(string title)
        {
            // A GridCell is built only so the title can reuse the converter's font and alignment
            // handling.
            GridCell titleCell = new GridCell();
            titleCell.CellData = title;
            titleCell.FontBold = true;
            titleCell.FontSize = 16;
            titleCell.HorzAlign = (int)ALIGN.A_CENTER;
            // A single full-width column with 8 points of space after it separates the title from
            // the next table.
            PdfPTable table = new PdfPTable(1);
            table.WidthPercentage = 100f;
            table.SpacingAfter = 8f;
            PdfPCell cell = new PdfPCell();
            _cellToPdf.GridCellToPdfCell(titleCell, cell, false);
            table.AddCell(cell);
            return table;
        }

        /// <summary>
        /// 行 firstRow 到 endRow（不含）、第 1 列起的可见单元格组成的表格；没有可见单元格时为 null。
        /// </summary>
        private PdfPTable CreateTable(GridData grid, int firstRow, int endRow, bool hasBorder)
        {
            // Column 0 is never exported. This list fixes the PDF column order.
            List<int> cols = new List<int>();
            for (int col = 1; col < grid.ColCount; col++)
            {
                if (grid.getColVisible(col))
                    cols.Add(col);
            }
            // endRow is exclusive, hence endRow - 1 for the inclusive counter.
            if (cols.Count == 0 || CountVisibleRows(grid, firstRow, endRow - 1) == 0)
                return null;

            float[] widths = new float[cols.Count];
            for (int i = 0; i < cols.Count; i++)
                widths[i] = Math.Max(grid.getColWidths(cols[i]), 1);
            PdfPTable table = new PdfPTable(widths);
            table.WidthPercentage = 100f;

            for (int row = firstRow; row < endRow; row++)
            {
                if (!grid.getRowVisible(row))
                    continue;
                foreach (int col in cols)
                {
                    // field is the area expandCell returns for this cell; its left, top, right and
                    // bottom bound the span.
                    CellField field = grid.expandCell(col, row);
                    // Clamping keeps spans inside the grid and inside this row range, so a merge
                    // that crosses labelDown is cut at the end of its part.
                    int right = Math.Min(field.right, grid.ColCount - 1);
                    int bottom = Math.Min(field.bottom, endRow - 1);
                    // 合并区域在其第一个可见的行列上输出一次
                    if (col != FirstVisibleCol(grid, field.left, right) || row != FirstVisibleRow(grid, Math.Max(field.top, firstRow), bottom))
                        continue;
                    PdfPCell cell = new PdfPCell();
                    // Content and format always come from the area's top-left cell, even when that
                    // cell is hidden.
                    _cellToPdf.GridCellToPdfCell(grid.getCell(field.left, field.top), cell, hasBorder);
                    // Example: an area over columns 2–5 with column 3 hidden gets a Colspan of 3.
                    cell.Colspan = CountVisibleCols(grid, col, right);
                    cell.Rowspan = CountVisibleRows(grid, row, bottom);
                    // Uses the height of the first visible row only, scaled by 0.75 like the
                    // widths.
                    cell.MinimumHeight = grid.getRowHeights(row) * 0.75f;
                    table.AddCell(cell);
                }
            }
            return table;
        }

        private static int TotalWidth(GridData grid)
        {
            int width = 0;
            for (int col = 1; col < grid.ColCount; col++)
            {
                if (grid.getColVisible(col))
                    width += grid.getColWidths(col);
            }
            return width;
        }

        /// <summary>
        /// Starts at 1 to skip the header column. It returns -1 when nothing is visible, which
        /// matches no column, so that cell is skipped.
        /// </summary>
        private static int FirstVisibleCol(GridData grid, int left, int right)
        {
            for (int col = Math.Max(left, 1); col <= right; col++)
            {
                if (grid.getColVisible(col))
                    return col;
            }
            return -1;
        }

        /// <summary>
        /// Starts at 1 to skip the header row. It returns -1 when nothing is visible, so that cell
        /// is skipped.
        /// </summary>
        private static int FirstVisibleRow(GridData grid, int top, int bottom)
        {
            for (int row = Math.Max(top, 1); row <= bottom; row++)
            {
                if (grid.getRowVisible(row))
                    return row;
            }
            return -1;
        }

        /// <summary>
        /// Inclusive at both ends. Returns 0 when right is less than left.
        /// </summary>
        private static int CountVisibleCols(GridData grid, int left, int right)
        {
            int count = 0;
            for (int col = left; col <= right; col++)
            {
                if (grid.getColVisible(col))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Inclusive at both ends. Returns 0 when bottom is less than top, for example for an empty
        /// row range.
        /// </summary>
        private static int CountVisibleRows(GridData grid, int top, int bottom)
        {
            int count = 0;
            for (int row = top; row <= bottom; row++)
            {
                if (grid.getRowVisible(row))
                    count++;
            }
            return count;
        }
    }
}
