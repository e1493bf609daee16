/*
 * Builds a one-sheet .xls workbook with NPOI from newline-separated text and writes it to the
 * given path. ExportExcel creates the workbook, sets its summary properties and the shared header
 * and data styles in static fields, then calls AppendSheet. AppendSheet puts each line in its own
 * row of column A, colours it by content or position, and saves the file. Because of these static
 * fields, ExportExcel is the required entry point: the other methods use the workbook it creates.
 */
using System;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using System.IO;
using System.Windows.Forms;


namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    /// <summary>
    /// 调用NPOI导出Excel
    /// </summary>
    public static class ExportToExcel
    {
        /// <summary>
        /// This field is replaced on each ExportExcel call, and CreateColourStyle and AppendSheet
        /// depend on it being set first.
        /// </summary>
        private static HSSFWorkbook _workbook;
        private static ICellStyle headerStyle;
        private static ICellStyle dataStyle;

        public static void ExportExcel(string excelData, string fileName)
        {
            _workbook = new HSSFWorkbook();
            // 文件属性-公司
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            dsi.Company = "示例公司";
            _workbook.DocumentSummaryInformation = dsi;
            // 文件属性-主题
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            si.Subject = "审核结果导出";
            _workbook.SummaryInformation = si;

            IFont font = _workbook.CreateFont();
            font.Color = HSSFColor.Black.Index;
            font.FontHeightInPoints = 12;
            font.Boldweight = 2;
            headerStyle = _workbook.CreateCellStyle();
            headerStyle.SetFont(font);
            headerStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;

            IFont dataFont = _workbook.CreateFont();
            dataFont.Color = HSSFColor.Black.Index;
            dataFont.FontHeightInPoints = 12;
            dataFont.FontName = "宋体";
            dataStyle = _workbook.CreateCellStyle();
            dataStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            dataStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            dataStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            dataStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            dataStyle.WrapText = true;
            dataStyle.SetFont(dataFont);

            #region 创建复核结果Sheet

            AppendSheet(excelData, fileName);

            #endregion 创建复核结果Sheet
        }

        /// <summary>
        /// A wrapping cell style whose font has the given colour.
        /// </summary>
        private static ICellStyle CreateColourStyle(short colour)
        {
            IFont font = _workbook.CreateFont();
            font.Color = colour;
            ICellStyle style = _workbook.CreateCellStyle();
            style.WrapText = true;
            style.SetFont(font);
            return style;
        }

        private static void AppendSheet(string excelData, string fileName)
        {
            string sheetName = "审核结果查看";
            var sheet = _workbook.CreateSheet(sheetName);
            // Width is given in 1/256 of a character, so 256 * 92 = 23552 units, roughly 92
            // characters.
            sheet.SetColumnWidth(0, 256 * 92);//设置第一列列宽92个字符
            // Each line becomes one row; a trailing newline yields a final empty row, and with
            // CRLF input the '\r' stays at the end of each cell's text.
            var messages = excelData.Split('\n');
            var n = 0;
            // One font and style per colour, made once for the sheet: the .xls format caps the
            // number of cell styles, so a style per row would fail on very long inputs.
            ICellStyle yellowStyle = CreateColourStyle(HSSFColor.DarkYellow.Index);
            ICellStyle brownStyle = CreateColourStyle(HSSFColor.Brown.Index);
            ICellStyle blueStyle = CreateColourStyle(HSSFColor.Blue.Index);
            ICellStyle blueGreyStyle = CreateColourStyle(HSSFColor.BlueGrey.Index);
            foreach (var item in messages)
            {
                var row = sheet.CreateRow(n);
                var celldata = row.CreateCell(0);//创建每一行的单元格
                celldata.CellStyle = dataStyle;
                celldata.SetCellValue(item);
                if (item.Contains("Ｘ"))
                {
                    celldata.CellStyle = yellowStyle;
                }
                else if (item.Contains("？"))
                {
                    celldata.CellStyle = brownStyle;
                }
                else if (n > 8)
                {
                    celldata.CellStyle = blueStyle;
                }
                else
                {
                    celldata.CellStyle = blueGreyStyle;
                }
                n++;
            }

            {
                // The whole workbook is serialised to memory and then written in one call, which
                // creates the file or replaces an existing one.
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                _workbook.Write(ms);
                System.IO.File.WriteAllBytes(fileName, ms.ToArray());
            }
        }
    }
}
