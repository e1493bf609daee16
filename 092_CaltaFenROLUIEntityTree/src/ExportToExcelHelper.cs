/*
 * Builds an .xls workbook in memory with NPOI from field definitions and data rows, then streams
 * it to the browser or returns its bytes. The constructor sets the document properties and creates
 * the two cell styles that every cell shares. AppendSheet writes header and data rows, splitting
 * them over several sheets of at most MaxRowCount rows, and adds dropdown validation to fields
 * that refer to other entity tables. For those fields, why_getAllReferRows reads the referenced
 * table's rows, which are written to a lookup sheet named after the referenced field's code and
 * exposed through a workbook name. Send and GetExcelData serialise the workbook as it stands when
 * they are called, so they come after AppendSheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.File;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep;

using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 导出实体列表到Excel文件（使用NPOI.dll）
    /// <para>var excelHelper = new ExportToExcelHelper(_context, tableDefine);</para>
    /// <para>excelHelper.AppendSheet(fields, datarows);</para>
    /// <para>excelHelper.Send();</para>
    /// </summary>
    public class ExportToExcelHelper
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tableDefine"></param>
        public ExportToExcelHelper(IContext context, TableDefine tableDefine)
        {
            _context = context;
            _tableDefine = tableDefine;
            // HSSFWorkbook produces the binary .xls format, which allows 65536 rows per sheet;
            // that limit is why the validation range further down ends at row index 65535.
            _workbook = new HSSFWorkbook();
            var dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            dsi.Company = "示例公司";
            _workbook.DocumentSummaryInformation = dsi;
            var si = PropertySetFactory.CreateSummaryInformation();
            si.Subject = "实体导出文件";
            _workbook.SummaryInformation = si;

            //实体文件格式化
            IFont titleFont = _workbook.CreateFont();
            titleFont.Color = HSSFColor.Black.Index;
            titleFont.FontHeightInPoints = 12;
            titleFont.Boldweight = 2;
            // Header cells share one bold, centred style that is built once here rather than once
            // per cell.
            headerStyle = _workbook.CreateCellStyle();
            headerStyle.SetFont(titleFont);
            headerStyle.Alignment = HorizontalAlignment.Center;

            IFont font = _workbook.CreateFont();
            font.Color = HSSFColor.Black.Index;
            font.FontHeightInPoints = 12;
            font.FontName = "宋体";
            dataStyle = _workbook.CreateCellStyle();
            dataStyle.SetFont(font);
            // Builtin format "@" is Excel's Text format, so columns with this style keep what
            // users type into them as text instead of converting it to numbers or dates.
            dataStyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("@");
        }

        private IContext _context;
        private TableDefine _tableDefine;
        private HSSFWorkbook _workbook;
        private ICellStyle headerStyle;
        private ICellStyle dataStyle;
        /// <summary>
        /// Number of data rows per sheet; AppendSheet starts a new sheet after this many rows,
        /// which keeps each sheet under the .xls row limit.
        /// </summary>
        private int MaxRowCount = 20000;

        /// <summary>
        /// Returns the zero-based position of the field whose ID equals fieldId, or -1 when none
        /// matches; ElementAt makes each step a positional lookup on the collection.
        /// </summary>
        private int _getIndex(int fieldId, ICollection<FieldDefine> fields)
        {
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields.ElementAt(i).ID == fieldId)
                {
                    return i;
                }
            }
            return -1;
        }

        ////获取所有关联实体数据
        private void why_getAllReferRows(FieldDefine whyfieldDefine, out IList<IDataRow> whyAllRows)
        {
            // Stays null unless the field refers to a field owned by another table, so callers
            // treat null as "no lookup list".
            whyAllRows = null;
            if (whyfieldDefine.ReferField > 0)
            {
                var fdef = EntityUtil.GetFieldDefine(whyfieldDefine.ReferField);
                // A reference into the exported table itself is never loaded, so self-referencing
                // fields get neither a lookup sheet nor a dropdown.
                if (fdef != null && fdef.OwnerTableID != _tableDefine.ID)
                {
                    var viewdefine = EntityUtil.GetDefaultView(fdef.OwnerTableID);

                    // The query uses the referenced table's default view with
                    // TableDefine.DateVersionForAll as its version date; the using block disposes
                    // the reader once all rows have been copied out.
                    var query = EntityUtil.NewEntityQuery(_context, viewdefine,
                                                              TableDefine.DateVersionForAll);
                    var table = query.ExecuteReader(_context);
                    using (table)
                    {
                        whyAllRows = table.GetAllRows();
                    }
                }
            }
        }

        /// <summary>
        /// 计算列序号，转换为列名称
        /// </summary>
        public string BuildColumnName(int colIndex, string pColumnName)
        {
            // Converts a zero-based column index to Excel letters, prepending one letter per call;
            // pColumnName carries the letters built so far and starts empty. For 27: 27 % 26 = 1
            // gives "B", then 27 / 26 - 1 = 0 recurses and gives "AB". For 701: 701 % 26 = 25
            // gives "Z", then 25 recurses and gives "ZZ".
            string columnName = ((char)(65 + colIndex % 26)) + pColumnName;
            colIndex = colIndex / 26 - 1;
            if (colIndex >= 0)
            {
                return BuildColumnName(colIndex, columnName);
            }
            return columnName;
        }

        /// <summary>
        /// 追加工作表
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="datarows"></param>
        public void AppendSheet(ICollection<FieldDefine> fields, IList<IDataRow> datarows)
        {
            //第一个sheet表格存放的是实体代码数据
            var sheetName = (_tableDefine.TableName == "DW" ? "单位" : "封面代码");
            // One sheet per block of MaxRowCount rows, named sheetName, sheetName1, sheetName2 and
            // so on. With 45000 rows, 45000 / 20000 = 2 gives three sheets holding rows 0–19999,
            // 20000–39999 and 40000–44999. An exact multiple such as 40000 also gives a third
            // sheet, which holds only the header row.
            for (var i = 0; i <= datarows.Count/MaxRowCount; i++)
            {
                ISheet sheet = i == 0 ? _workbook.CreateSheet(sheetName) : _workbook.CreateSheet(sheetName + i);

                //表头行
//新版本表头加入代码
                IRow headerRow = sheet.CreateRow(0);
                headerRow.CreateCell(0).SetCellValue("ddd");
                for (var j = 0; j < fields.Count; j++)
                {
                    var fieldDefine = fields.ElementAt(j);
                    // Each column defaults to the text-formatted data style, so cells that users
                    // type below the exported rows are text too.
                    sheet.SetDefaultColumnStyle(j, dataStyle);
                    ICell cell = headerRow.CreateCell(j); //第0行，第j列 , 生成excel文件时从第1行开始
                    // Headers are written as "Code|Title", the same pipe-separated form used for
                    // referenced values and for the lookup entries.
                    cell.SetCellValue(fieldDefine.Code + "|" + fieldDefine.Title);
                    cell.CellStyle = headerStyle;
                    // Math.Min caps the sum at 5, so the width is at most 5 × 256 × 5 = 6400
                    // units, which is 25 characters, because NPOI column widths are counted in
                    // 1/256 of a character.
                    sheet.SetColumnWidth(j, Math.Min(fieldDefine.Size + fieldDefine.Title.Length, 5)*256*5);
                }

                //表体记录行
                for (int rowIndex = i*MaxRowCount;
                     rowIndex < ((MaxRowCount*(i + 1) <= datarows.Count) ? (i + 1)*MaxRowCount : datarows.Count);
                     rowIndex++)
                {
                    var rulesrc = datarows.ElementAt(rowIndex);
                    // Sheet-local row index: global row 20000 on sheet 1 becomes 20000 + 1 − 20000
                    // = 1, the first row under the header.
                    IRow row = sheet.CreateRow(rowIndex + 1 - i*MaxRowCount); //从第1行开始
                    for (var j = 0; j < fields.Count; j++) //生成第rowNo + 1行数据
                    {
                        var fieldDefine = fields.ElementAt(j);
                        ICell cell = row.CreateCell(j);
                        var value = rulesrc.GetAsString(fields.ElementAt(j));
                        IList<IDataRow> allRows;
                        // The lookup runs for every cell. When the field refers to another table,
                        // a stored key is shown as "key|caption", which matches column C of the
                        // lookup sheet, so the cell value is one of the dropdown entries.
                        why_getAllReferRows(fieldDefine, out allRows);
                        if (allRows != null)
                        {
                            foreach (var entityDataRow in allRows)
                            {
                                if (entityDataRow.EntityKeyData == value)
                                {
                                    value = entityDataRow.EntityKeyData + "|" + entityDataRow.RowCaption;
                                }
                            }
                        }

                        cell.CellStyle = dataStyle;

                        // Text, enum, date and time values are all written as strings; only bool
                        // and number fields become typed cells, and any other field type gets a
                        // styled but empty cell.
                        if (fieldDefine.Type == FieldType.TEXT || fieldDefine.Type == FieldType.ENUM)
                        {
                            cell.SetCellValue(value);
                        }
                        else if (fieldDefine.Type == FieldType.DATE || fieldDefine.Type == FieldType.TIME)
                        {
                            cell.SetCellValue(value);
                        }
                        else if (fieldDefine.Type == FieldType.BOOL)
                        {//inputbox in excel  doesn't compatible for chiness
                            // The Chinese yes/no words are mapped to values that bool.Parse
                            // accepts. A null value becomes false, while any other text makes
                            // bool.Parse throw FormatException and stops the export.
                            if (@value == "是")
                            {
                                @value = "true";
                            }
                            if (@value == "否")
                            {
                                @value = "false";
                            }
                            cell.SetCellValue(bool.Parse(@value ?? "false"));
                        }
                        else if (fieldDefine.Type == FieldType.INT || fieldDefine.Type == FieldType.MONEY ||
                                 fieldDefine.Type == FieldType.FLOAT)
                        {
                            // A null value becomes 0; an empty or non-numeric string makes
                            // double.Parse throw FormatException.
                            cell.SetCellValue(double.Parse(@value ?? "0"));
                        }
                    }
                }
            }
            //关联字段有值，但赋值过程中设置一个name命名的Excel2003 单元格无法设置数据验证
           
            //创建相关实体的下拉列表
            for (var i = 0; i < fields.Count; i++)
            {
                var fieldDefine = fields.ElementAt(i);
                // Only fields with a ReferField get a dropdown list.
                if (fieldDefine.ReferField <= 0) continue;

                var fdef = EntityUtil.GetFieldDefine(fieldDefine.ReferField);
                // Same-table references are skipped here when all data fits on one sheet. In every
                // other case why_getAllReferRows returns null for them, so they never reach the
                // list creation below.
                if (fdef == null || (fdef.OwnerTableID == _tableDefine.ID && datarows.Count <= MaxRowCount)) continue;
                IList<IDataRow> allRows;
                why_getAllReferRows(fieldDefine, out allRows);
                if (allRows == null) continue;
                var sk = fdef.Code;
                IName nameReferCell = null;
                //生成第二个sheet表格用来存放相关实体的下拉数据，如果已存在则不重复创建
                if (_workbook.GetSheet(sk) == null)
                {
                    // The lookup sheet is named after the referenced field's code and is built
                    // only once per workbook, so several fields referring to the same field share
                    // it. Column A holds the key, B the caption and C the combined "key|caption"
                    // entry.
                    ISheet fkSheet = _workbook.CreateSheet(sk);
                    for (int rowIndex = 0; rowIndex < allRows.Count; rowIndex++)
                    {
                        var rulesrc = allRows[rowIndex];
                        IRow row = fkSheet.CreateRow(rowIndex); //从第1行开始
                        row.CreateCell(0).SetCellValue(rulesrc.EntityKeyData);
                        row.CreateCell(1).SetCellValue(rulesrc.RowCaption);
                        row.CreateCell(2).SetCellValue(rulesrc.EntityKeyData + "|" + rulesrc.RowCaption);
                    }
                    nameReferCell = _workbook.CreateName();
                    // The name covers column C from row 1 to the last lookup row; for example, a
                    // sheet with 30 rows gives <code>!$C$1:$C$30. The list constraint below points
                    // at this workbook name rather than at a direct cross-sheet range.
                    nameReferCell.RefersToFormula = sk + "!" + "$C$" + (1) + ":$C$" + (allRows.Count);
                    nameReferCell.NameName = "r_" + fdef.Code + "_r";
                }
                else
                {
                    // When the sheet already exists, the name created together with it is found by
                    // the same "r_<code>_r" pattern.
                    nameReferCell = _workbook.GetNameAt(_workbook.GetNameIndex("r_" + fdef.Code + "_r"));
                }

                // Validation covers rows 1 to 65535 of column i, meaning every row under the
                // header up to the end of an .xls sheet, so rows that users add also get the
                // dropdown.
                var addressList = new CellRangeAddressList(1, 65535, i, i);
                var dvHelper = DVConstraint.CreateFormulaListConstraint(nameReferCell.NameName);
                var dataValidate = new HSSFDataValidation(addressList, dvHelper);
                // The same validation object is added to each data sheet, using the same page
                // count and sheet names as the writing loop above.
                for (var pageIndex = 0; pageIndex <= datarows.Count/MaxRowCount; pageIndex++)
                {
                    var xs = _workbook.GetSheet(pageIndex == 0 ? sheetName : sheetName + pageIndex);
                    xs.AddValidationData(dataValidate);
                }
            }
        }

        /// <summary>
        /// 发送结果
        /// </summary>
        public void Send()
        {
            // The download name comes from the table title, or from the fixed default when the
            // title is null, and gets ".xls" unless it already ends with it. A title that is
            // exactly ".xls" still gets the suffix, because of the length check.
            var downFileName = _tableDefine.Title ?? "实体";
            if (downFileName.Length <= 4 || downFileName.Substring(downFileName.Length - 4) != ".xls")
            {
                downFileName += ".xls";
            }
            //解决不同浏览器导出excel乱码的问题
            string browserVersion = HttpContext.Current.Request.Headers["User-Agent"] ?? "";
            // Only user agents containing "MSIE" get the name URL-encoded as UTF-8; other browsers
            // receive it unencoded in the header.
            if (browserVersion.Contains("MSIE")) //IE浏览器的话，进行url编码
                downFileName = HttpUtility.UrlEncode(downFileName, System.Text.Encoding.UTF8);
            var ms = new System.IO.MemoryStream();
            // The whole workbook is written to memory first, so its byte length is known for the
            // Content-Length header.
            _workbook.Write(ms);

            // Buffering is switched on and pending output cleared only when buffering was off; an
            // already buffered response keeps whatever it already holds.
            if (HttpContext.Current.Response.Buffer == false)
            {
                HttpContext.Current.Response.Buffer = true;
                HttpContext.Current.Response.Clear();
            }
            HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
            HttpContext.Current.Response.AddHeader("Content-Disposition",  //将文件浏览转化为文件下载
                                      string.Format("attachment;filename={0}", downFileName));
            //浏览器请求的输出文件的文件名 
            HttpContext.Current.Response.AddHeader("Content-Length", ms.Length.ToString());
            // Flushing sends the headers before BinaryWrite adds the workbook bytes to the body.
            HttpContext.Current.Response.Flush();
            HttpContext.Current.Response.BinaryWrite(ms.ToArray());
        }

        /// <summary>
        /// 获取Excel数据
        /// </summary>
        public byte[] GetExcelData()
        {
            // Produces the same workbook bytes as Send without touching the HTTP response, so the
            // caller decides what to do with the file.
            var ms = new System.IO.MemoryStream();
            _workbook.Write(ms);
            // ToArray returns exactly ms.Length bytes, unlike GetBuffer, which returns the whole
            // internal array and can be longer than the written data.
            return ms.ToArray();
        }
    }
}
