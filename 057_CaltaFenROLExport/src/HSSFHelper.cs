/*
 * Static helpers that turn grid cell properties into NPOI settings for GridData2Excel.
 * JQCellType2HSSFCellType picks the Excel cell type and pulls the text to export, reading covered
 * merged cells from the block's top-left cell. GetNumricDataFormat builds number and currency
 * format strings. JQCellFont2HssfCellFont fills a fresh style and font with alignment, indent,
 * font attributes, wrap and shrink settings, asking the style manager for colors. The remaining
 * methods map border and alignment codes to NPOI enums, and none of them keep state.
 */
using System;
using System.Linq;
using Excel = NPOI.SS.UserModel;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// HSSF帮助类
    /// </summary>
    public class HSSFHelper
    {
        /// <summary>
        /// 数据转换，JQ的内部单元格类型转换为html中元素的类型，然后根据类型进行下一步操作
        /// 仅数据格式转换，因为值经过了转换，保证与WEB的一致性
        /// </summary>
        /// <param name="isMerge">是否已经合并，合并的话跳过的单元格无需输出数据，左上角的单元格输出数据，值的获取方式需要通过左上角单元格获取</param>
        /// <param name="gridData">整个jq表格对象（当合并的时候以左上角为索引获取cell对象来输出数据）</param>
        /// <param name="cell">要转换的Cell对象（用来判断类型）</param>
        /// <param name="cellData">可获得的value信息，有的需要额外信息包含，所以使用的引用类型的out参数</param>
        /// <returns></returns>
        public static Excel.CellType JQCellType2HSSFCellType(bool isMerge, com.miletra.grid.GridData gridData, com.miletra.grid.GridCell cell, out string cellData)
        {
            Excel.CellType hssfCellType;
            // DataType selects both the Excel cell type and where the text comes from. When
            // isMerge is true, the text is read from the block's top-left cell at CellLeft,
            // CellTop, so covered cells export the block's value.
            switch (cell.DataType)
            {
                case 6: // 附件列;
                case 7: // 超链接文本列;
                case 11:// 多语言列;
                    // Attachment, hyperlink text and multi-language columns never export content.
                    // Multi-line text (8) is exported as text, like the default case.
                    cellData = null;
                    // Blank with null data makes WriteGridData skip writing any value for these
                    // types.
                    hssfCellType = Excel.CellType.Blank;
                    break;
                case 9: // 超链接列;
                    // Hyperlink cells export the first entry of their link information as a
                    // string.
                    if (isMerge)
                    {
                        try
                        {
                            // Any exception while reading the link, such as an empty link list,
                            // falls back to the cell's plain text.
                            cellData = gridData.getCellEx(cell.CellLeft, cell.CellTop).getLinkInformation()[0];
                        }
                        catch
                        {
                            cellData = gridData.getCellEx(cell.CellLeft, cell.CellTop).CellData;
                        }
                    }
                    else
                    {
                        try
                        {
                            cellData = cell.getLinkInformation()[0];
                        }
                        catch
                        {
                            cellData = cell.CellData;
                        }
                    }

                    hssfCellType = Excel.CellType.String;
                    break;
                case 2: // 数值类型
                case 3: // 货币类型

                    if (isMerge)
                    {
                        // 默认status的处理 * 100%, 即获取的是未经处理的原始值（0.82）（gridData.getCell（index）确保获取的是全局的数据，否则容易出现空值）
                        cellData = gridData.getCellData(cell.CellLeft, cell.CellTop);
                    }
                    else
                    {
                        // 默认status的处理 * 100%, 即获取的是未经处理的原始值（0.82）
                        cellData = cell.CellData;
                    }

                    // Thousands separators are removed so the text can parse as a double later:
                    // "12,345.60" becomes "12345.60".
                    if (!string.IsNullOrEmpty(cellData))
                    {
                        // 去除千分符
                        cellData = cellData.Replace(",", "");
                    }

                    // Numeric is provisional here; the empty-text check at the end can still turn
                    // it into Blank.
                    hssfCellType = Excel.CellType.Numeric;
                    break;
                case 5: // 日期

                    if (isMerge)
                    {
                        // 默认status的处理 * 100%, 即获取的是未经处理的原始值（0.82）（gridData.getCell（index）确保获取的是全局的数据，否则容易出现空值）
                        cellData = gridData.getCellData(cell.CellLeft, cell.CellTop);
                    }
                    else
                    {
                        // 默认status的处理 * 100%, 即获取的是未经处理的原始值（0.82）
                        cellData = cell.CellData;
                    }

                    // Dates are typed Numeric because Excel stores dates as numbers. WriteGridData
                    // writes the cell's DateTime value and uses this text only to test for
                    // emptiness.
                    hssfCellType = Excel.CellType.Numeric;
                    break;
                default: //4 native 属性为：NATIVE_NONE，字符串和其它类型
                    // 可能返回的是cell本身实际存储的数据或者当前"status"状态对应的值

                    if (isMerge)
                    {
                        // 默认status的处理 * 100%, 即获取的是未经处理的原始值（0.82）（gridData.getCell（index）确保获取的是全局的数据，否则容易出现空值）
                        cellData = gridData.getCellData(cell.CellLeft, cell.CellTop);
                    }
                    else
                    {
                        // 默认status的处理 * 100%, 即获取的是未经处理的原始值（0.82）
                        cellData = cell.CellData;
                    }

                    hssfCellType = Excel.CellType.String;
                    break;
            }


            // Empty text overrides every case above, so any cell without content is created Blank
            // whatever its DataType.
            if (string.IsNullOrEmpty(cellData))
            {
                hssfCellType = Excel.CellType.Blank;
            }

            return hssfCellType;
        }

        /// <summary>
        /// 获取格式样式字符串
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public static string GetNumricDataFormat(com.miletra.grid.GridCell cell)
        {
            // 设置样式
            if (cell.DataType == 2) // 数值
            {       
                        // # 表示有数字则使用数字，否则无；0的作用是有小数点则显示小数点，无的话用0补齐
                // 设置样式
                var tmpCell = cell.toNumberCell();
                // Any DataType other than 2 falls to the currency branch, so callers should pass
                // only numeric or currency cells. The decimal count decides how many zeros follow
                // the point.
                int decimal_ = tmpCell.Decimal;
                if (tmpCell.ThoundsMark)
                {
                    if (decimal_ > 0)
                    {
                        // "#,##0." has 6 characters, so padding to 6 + decimal_ appends one zero
                        // per decimal: 2 decimals give "#,##0.00".
                        return "#,##0.".PadRight(6 + decimal_, '0');
                    }
                    else
                    {
                        return "#,##0";
                    }
                }
                else
                {
                    if (decimal_ > 0)
                    {
                        // Likewise "0." is padded to 2 + decimal_, so 3 decimals give "0.000".
                        return "0.".PadRight(2 + decimal_, '0');
                    }
                    else
                    {
                        return "0";
                    }
                }

                
            }
            else // 货币类
            {
                var tmpCell = cell.toCurrencyCell();
                int decimal_ = tmpCell.Decimal;
                // The sign comes from CURRENCY_UNIT_SIGNS by UnitIndex, and an index outside that
                // array throws. An empty sign yields the same patterns as plain numbers.
                string currencyFlag = com.miletra.grid.CurrencyCellProperty.CURRENCY_UNIT_SIGNS[tmpCell.UnitIndex];
                if (tmpCell.ThoundsMark)
                {
                    if (string.IsNullOrEmpty(currencyFlag))
                    {
                        if (decimal_ > 0)
                        {
                            return string.Format("#,##0.{0}", "".PadRight((int)decimal_, '0'));
                        }
                        else
                        {
                            return string.Format("#,##0");
                        }
                    }
                    else
                    {
                        if (decimal_ > 0)
                        {
                            // With a sign, the format has a positive and a negative section, each
                            // quoting the sign so it prints literally, with the minus placed after
                            // it. For sign S, 2 decimals and thousands marks the result is
                            // "S"#,##0.00;"S"-#,##0.00.
                            return string.Format("\"{0}\"#,##0.{1};\"{0}\"-#,##0.{1}", currencyFlag, "".PadRight((int)decimal_, '0'));
                        }
                        else
                        {
                            return string.Format("\"{0}\"#,##0;\"{0}\"-#,##0", currencyFlag);
                        }
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(currencyFlag))
                    {
                        if (decimal_ > 0)
                        {
                            return string.Format("0.{0}", "".PadRight((int)decimal_, '0'));
                        }
                        else
                        {
                            return string.Format("0");
                        }
                    }
                    else
                    {
                        if (decimal_ > 0)
                        {
                            // The same two-section shape without thousands marks: sign S with 1
                            // decimal gives "S"0.0;"S"-0.0.
                            return string.Format("\"{0}\"0.{1};\"{0}\"-0.{1}", currencyFlag, "".PadRight((int)decimal_, '0'));
                        }
                        else
                        {
                            return string.Format("\"{0}\"0;\"{0}\"-0", currencyFlag);
                        }
                    }
                }
            }
        }

        #region hssf样式转换methods

        /// <summary>
        /// 字体样式初始化操作，由于创建样式比较消耗时间，考虑到实用功能需要批量输出，所以需要调用方重复使用cellStyle和FontStyle
        /// </summary>
        /// <param name="hssfStyleMgr"></param>
        /// <param name="jqCell"></param>
        /// <param name="hssfCell"></param>
        /// <param name="hssfCellFont"></param>
        /// <param name="cellData"></param>
        internal static void JQCellFont2HssfCellFont(GridData2Excel.HSSFStyleMgr hssfStyleMgr, com.miletra.grid.GridCell jqCell, ref Excel.ICell hssfCell, ref Excel.IFont hssfCellFont, string cellData)
        {
            // 设置颜色等（文本内容）等（hssfCell默认的CellStyle是setFont(0)）
            if (jqCell.EmptyCell)
            {
                // 硬编码之于dash类型
                hssfCell.CellStyle.VerticalAlignment = Excel.VerticalAlignment.Center;
                // Empty cells, which WriteGridData fills with a dash, are centred both ways
                // whatever alignment the grid cell holds.
                hssfCell.CellStyle.Alignment = Excel.HorizontalAlignment.Center;
            }
            else
            {
                hssfCell.CellStyle.VerticalAlignment = HSSFHelper.JQValign2HssfValign(jqCell.VertAlign);
                // Horizontal code 0 defers to the data type: strings are centred, numbers and
                // currency are right-aligned, and everything else is left-aligned.
                if (jqCell.HorzAlign == 0)
                {
                    switch (jqCell.DataType)
                    {
                        case 4: // 字符串
                            hssfCell.CellStyle.Alignment = Excel.HorizontalAlignment.Center;
                            break;
                        case 2: // 数值
                        case 3: // 货币
                            hssfCell.CellStyle.Alignment = Excel.HorizontalAlignment.Right;
                            break;
                        default:
                            hssfCell.CellStyle.Alignment = Excel.HorizontalAlignment.Left;
                            break;
                    }
                }
                else
                {
                    // Non-zero codes map through JQHalign2HssfHalign, and unlisted codes end up
                    // centred.
                    hssfCell.CellStyle.Alignment = HSSFHelper.JQHalign2HssfHalign(jqCell.HorzAlign);

                    // Distributed alignment: NPOI 2.7 has no JustifyDistributed flag, so the distributed
                    // alignment itself spreads the text across the cell.
                    if (jqCell.HorzAlign == 4)
                    {
                        hssfCell.CellStyle.Alignment = Excel.HorizontalAlignment.Distributed;
                    }
                }
            }

            // 对齐
            // JQ中当文字对齐属性为 分散对齐 的情况，是不获取缩进使用的
            bool isAlignVarify = jqCell.HorzAlign == 4;
            // For distributed alignment, code 4, the indent is left at the style's value and
            // shrink-to-fit is skipped further down.
            if (!isAlignVarify) // xss里面不支持对齐属性下的字体缩进
            {
                // 缩进
                hssfCell.CellStyle.Indention = (short)jqCell.Indent;
            }

            // 设置字体相关
            hssfCellFont.FontName = jqCell.FontName;
            // The font was created for this style by WriteGridData, so its name and size here do
            // not affect other styles' fonts.
            hssfCellFont.FontHeightInPoints = (short)jqCell.FontSize;
            // The font color is set only when FontColor differs from one listed value; otherwise
            // the new font keeps its default color.
            if (jqCell.FontColor != -16777208) // 不是默认输出格式，自己找最接近的颜色，找不到的话使用最接近的颜色
            {
                // The cell's class decides the color form: an HSSF cell takes a palette index, and
                // any other cell takes an XSSF RGB color, which requires the font to be an
                // XSSFFont.
                if (hssfCell is NPOI.HSSF.UserModel.HSSFCell)
                {
                    // 设置颜色
                    hssfCellFont.Color = hssfStyleMgr.JQColor2HssfColorIndex((uint)jqCell.FontColor);
                }
                else
                {
                    ((NPOI.XSSF.UserModel.XSSFFont)hssfCellFont).SetColor(hssfStyleMgr.JQColor2XssfColor2007((uint)jqCell.FontColor));
                }
            }
            // 下划线
            if (jqCell.FontUnderLine)
            {
                // Underline is only switched on. A new font starts without one, so there is
                // nothing to clear.
                hssfCellFont.Underline = NPOI.SS.UserModel.FontUnderlineType.Single;
            }
            // 加粗
            hssfCellFont.Boldweight = (short)(jqCell.FontBold ? 700 : 400);
            // 斜体和删除线
            hssfCellFont.IsItalic = jqCell.getFontStyle(1);
            hssfCellFont.IsStrikeout = jqCell.getFontStyle(3);

            if (string.IsNullOrEmpty(cellData))
            {
                // Without text, wrapping follows WrapLine alone. With text, a carriage return also
                // turns wrapping on, so "a\r\nb" wraps while text broken only by \n does not.
                hssfCell.CellStyle.WrapText = jqCell.WrapLine;
            }
            else
            {
                // 自动换行设置，当内容有换行的时候设置换行
                hssfCell.CellStyle.WrapText = jqCell.WrapLine || cellData.Contains('\r');
            }


            // 自适应字体
            if (!hssfCell.CellStyle.WrapText && jqCell.FitFontSize && !isAlignVarify)
            {
                // Shrink-to-fit is set only when the cell does not wrap, FitFontSize is on and the
                // alignment is not distributed.
                hssfCell.CellStyle.ShrinkToFit = true;
            }
        }

        /// <summary>
        /// JQ的边框样式转换为Excel的边框样式
        /// </summary>
        /// <param name="edgeStyle"></param>
        /// <returns></returns>
        public static Excel.BorderStyle JQBorderStyle2HssfBorderStyle(int edgeStyle)
        {
            // Codes 0 and 2 and any unlisted value all give a thin line; only code 1 removes the
            // border.
            switch (edgeStyle)
            {
                case 0:
                    return NPOI.SS.UserModel.BorderStyle.Thin;
                case 10:
                    return NPOI.SS.UserModel.BorderStyle.Double;
                case 11:
                    return NPOI.SS.UserModel.BorderStyle.DashDotDot;
                case 12:
                    return NPOI.SS.UserModel.BorderStyle.Dashed;
                case 1:
                    return NPOI.SS.UserModel.BorderStyle.None;
                case 2:
                    return NPOI.SS.UserModel.BorderStyle.Thin;
                case 3:
                    return NPOI.SS.UserModel.BorderStyle.Dashed;
                case 5:
                    return NPOI.SS.UserModel.BorderStyle.DashDot;
                case 6:
                    return NPOI.SS.UserModel.BorderStyle.DashDotDot;
                case 4:
                    return NPOI.SS.UserModel.BorderStyle.Dotted;
                case 13:
                    return NPOI.SS.UserModel.BorderStyle.Thick;
                case 14:
                    return NPOI.SS.UserModel.BorderStyle.MediumDashDot;
                case 15:
                    return NPOI.SS.UserModel.BorderStyle.SlantedDashDot;
                case 7:
                    return NPOI.SS.UserModel.BorderStyle.Medium;
                case 8:
                    return NPOI.SS.UserModel.BorderStyle.MediumDashDotDot;
                case 9:
                    return NPOI.SS.UserModel.BorderStyle.MediumDashed;
                default:
                    return NPOI.SS.UserModel.BorderStyle.Thin;
            }
        }

        /// <summary>
        /// JQGrid中对齐属性转为hssf中的垂直对齐属性
        /// </summary>
        /// <param name="vertAlign"></param>
        /// <returns></returns>
        public static Excel.VerticalAlignment JQValign2HssfValign(int vertAlign)
        {
            // Codes 1 to 5 map to distinct vertical alignments, and 0 or any other value centres
            // vertically.
            switch (vertAlign)
            {
                case 1:
                    return NPOI.SS.UserModel.VerticalAlignment.Top;
                case 3:
                    return NPOI.SS.UserModel.VerticalAlignment.Center;
                case 2:
                    return NPOI.SS.UserModel.VerticalAlignment.Bottom;
                case 5:
                    return NPOI.SS.UserModel.VerticalAlignment.Justify;
                case 4:
                    return NPOI.SS.UserModel.VerticalAlignment.Distributed;
                default:
                    return NPOI.SS.UserModel.VerticalAlignment.Center;
            }
        }

        /// <summary>
        /// JQGrid中对齐属性转为NPOI中的水平对齐属性
        /// </summary>
        /// <param name="vertAlign"></param>
        /// <returns></returns>
        public static Excel.HorizontalAlignment JQHalign2HssfHalign(int vertAlign)
        {
            // The parameter carries the horizontal alignment code despite its name. The shown
            // caller reaches this only for non-zero codes, and unlisted ones are centred.
            switch (vertAlign)
            {
                case 1:
                    return NPOI.SS.UserModel.HorizontalAlignment.Left; 
                case 3:
                    return NPOI.SS.UserModel.HorizontalAlignment.Center;
                case 2:
                    return NPOI.SS.UserModel.HorizontalAlignment.Right;
                case 5: // 两端对齐
                    return NPOI.SS.UserModel.HorizontalAlignment.Justify;
                case 4: // 分散对齐
                    return NPOI.SS.UserModel.HorizontalAlignment.Distributed;
                default:
                    return NPOI.SS.UserModel.HorizontalAlignment.Center;
            }
        }
        #endregion
    }
}
