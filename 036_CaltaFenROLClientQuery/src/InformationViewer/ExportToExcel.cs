/*
 * Writes multi-line text to a single-column .xls file with NPOI. ExportExcel builds a new workbook
 * in the shared static field, sets its document properties and creates the base cell styles, then
 * calls AppendSheet. AppendSheet turns each line of the text into one coloured row and saves the
 * workbook to the given path. The static workbook and styles are replaced on every export, so
 * AppendSheet and CreateColourStyle rely on ExportExcel having run first.
 */
namespace CaltaFen.ROL.Client.Query.InformationViewer
{
    using System;    //导入必需的命名控件
    using NPOI.HSSF.UserModel;    /* NPOI为第三方公共组件,可免费下载,用于不安装Excel也可创建Excel */
    using NPOI.HPSF;
    using NPOI.SS.UserModel;
    using NPOI.HSSF.Util;
    using System.IO;   
    
    /// <summary>
    /// 导出到Excel公共操作
    /// </summary>
    public static class ExportToExcel
    {
        /// <summary>
        /// Shared by every method here; each ExportExcel call replaces it before CreateColourStyle
        /// or AppendSheet use it.
        /// </summary>
        static HSSFWorkbook _workbook;   //导出Excel文档对象
        //style样式    headerStyle第一行样式
        static ICellStyle headerStyle;    //导出Excel文档头样式
        //data数据样式
        static ICellStyle dataStyle;      //导出Excel文档数据样式
        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="excelData"></param>
        public static void ExportExcel(string excelData, string fileName)
        {
                _workbook = new HSSFWorkbook();
                //创建文档对象,后缀名为.xls的是Excel2003        //不可以用此方法（new HSSFWorkbook();）导出xlsx格式文件
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                //创建属性集并附属到HSSFWorkbook
                dsi.Company = "示例公司";
                ((NPOI.POIDocument)_workbook).DocumentSummaryInformation = dsi;
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                //扩展属性
                si.Subject = "审核结果导出";
                ((NPOI.POIDocument)_workbook).SummaryInformation = si;

                IFont font = _workbook.CreateFont();
                //设置字体颜色01
                font.Color = HSSFColor.Black.Index;
                //设置字体大小
                font.FontHeightInPoints = 12;
                font.Boldweight = 2;
                headerStyle = _workbook.CreateCellStyle();
                headerStyle.SetFont(font);
                /* 第一行数据为标题行,采用居中格式 */
                //设置水平居中
                headerStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                //第二行以下数据，常规格式
                //设置字体和字体大小    
                IFont bfont = _workbook.CreateFont();
                //设置字体颜色01
                bfont.Color = HSSFColor.Black.Index;
                //设置字体大小
                bfont.FontHeightInPoints = 12;
                //设置为“宋体”
                bfont.FontName = "宋体";
                //设置字体数据格式
                dataStyle = _workbook.CreateCellStyle();
                dataStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                dataStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                dataStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                dataStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                dataStyle.WrapText = true;
                dataStyle.SetFont(bfont);
            // AppendSheet both fills the only sheet and writes the file, so the export is complete
            // when this returns.
            AppendSheet(excelData, fileName);
        }
        /// <summary>
        /// 向Sheet加载数据
        /// </summary>
        /// <param name="excelData"></param>
        /// <summary>
        /// A wrapping cell style whose font has the given colour.
        /// </summary>
        private static ICellStyle CreateColourStyle(short colour)
        {
            // Only the colour and wrapping are set, so size and typeface stay at the defaults of a
            // newly created font.
            IFont font = _workbook.CreateFont();
            font.Color = colour;
            ICellStyle style = _workbook.CreateCellStyle();
            style.WrapText = true;
            style.SetFont(font);
            return style;
        }

        private static void AppendSheet( string excelData,string fileName)
        {
            string sheetName = "审核结果查看";
            ISheet sheet = _workbook.CreateSheet(sheetName);

            //设置对应列的宽度
            sheet.SetColumnWidth(0, 23552);

            // Splitting only on '\n' leaves any '\r' from CRLF text at the end of each row's
            // value, and a trailing newline or empty input still produces one empty row.
            string[] rows =  excelData.Split('\n');
            int i = 0;

            // One font and style per colour, made once for the sheet: .xls allows about 4000 cell
            // styles, so a style per row would fail on long text.
            ICellStyle yellowStyle = CreateColourStyle(HSSFColor.DarkYellow.Index);
            ICellStyle brownStyle = CreateColourStyle(HSSFColor.Brown.Index);
            ICellStyle blueStyle = CreateColourStyle(HSSFColor.Blue.Index);
            ICellStyle blueGreyStyle = CreateColourStyle(HSSFColor.BlueGrey.Index);
                
            foreach(string row in rows)
            {
                // i serves as both the zero-based row index and the line counter, so line k of the
                // text lands in sheet row k.
                IRow datarow = sheet.CreateRow(i);
                ICell celldata1 = datarow.CreateCell(0);

                //设置表格样式
                celldata1.CellStyle = dataStyle;
                //向Excel表格赋值
                celldata1.SetCellValue(row);
                //异常黄色
                if (row.Contains("Ｘ"))
                {
                    celldata1.CellStyle = yellowStyle;
                }//警告棕色
                else if (row.Contains("？"))
                {
                    celldata1.CellStyle = brownStyle;
                }//执行公式蓝色
                else if (i > 8)
                {
                    celldata1.CellStyle = blueStyle;
                }
                else
                {
                    celldata1.CellStyle = blueGreyStyle;
                }
                i++;
            }
            #region
         
            // The workbook is serialised to memory first and then saved in one call;
            // File.WriteAllBytes creates fileName or overwrites it.
            using (MemoryStream ms3 = new MemoryStream())
            {
                _workbook.Write(ms3);
                File.WriteAllBytes(fileName, ms3.ToArray());
            }
            #endregion
        }
    }
}
