/*
 * Copies one grid cell's look and text onto an iTextSharp PdfPCell. GridCellToPdfCell is the entry
 * point. It sets the background, wrapping and indent, then calls GetAlign for alignment and
 * GetBoderStyle for borders. It then builds a font with GetCellFont and adds the cell text as a
 * Phrase to the cell's column. Every grid colour is an Int32 that goes through InitColor. Negative
 * values are looked up as system colour indices in SystemColorMap, and all other values go
 * straight to BaseColor. Cells with vertical text get the "Identity-V" encoding, and all others
 * get "Identity-H".
 */
using System;
using System.Collections.Generic;
using com.miletra.grid;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Font = iTextSharp.text.Font;

namespace CaltaFen.ROL.GridToPdf
{
    public class GridCellToPdf
    {
        /// <summary>
        /// Maps a system colour index to a System.Drawing known-colour name, which InitColor passes
        /// to Color.FromName. Index 6 has no entry, so it takes the fallback colour in InitColor.
        /// </summary>
        private static readonly Dictionary<Int32, String> SystemColorMap = new Dictionary<Int32, String>()
        {
            {0, "ScrollBar"},
            {1, "Black"},
            {2, "ActiveCaption"},
            {3, "InactiveCaption"},
            {4, "Menu"},
            {5, "Window"},
            {7, "MenuText"},
            {8, "WindowText"},
            {9, "ActiveCaptionText"},
            {10, "InactiveBorder"},
            {11, "InactiveCaption"},
            {12, "AppWorkspace"},
            {13, "Highlight"},
            {14, "HighlightText"},
            {15, "ButtonFace"},
            {16, "ButtonShadow"},
            {17, "GrayText"},
            {18, "ButtonText"},
            {19, "InactiveCaption"},
            {20, "ButtonHighlight"},
            {21, "threeddarkshadow"},
            {22, "threedhighlight"},
            {23, "InfoText"},
            {24, "Info"}
        };

        /// <summary>
        /// //给字体赋值颜色
        /// </summary>
        /// <param name="sColor"></param>
        /// <returns></returns>
        private BaseColor InitColor(Int32 sColor)
        {
            // Negative values are system colour references. Adding 0x1000000 turns them into an
            // index. For example, -0x1000000 + 5 gives 5, which maps to "Window".
            if (sColor < 0)
            {
                Int32 transColor = sColor + 0x1000000;
                String color;
                if (SystemColorMap.TryGetValue(transColor, out color))
                {
                    System.Drawing.Color systemColor = System.Drawing.Color.FromName(color);
                    return new BaseColor(systemColor);
                }
                else
                {
                    // A negative value whose index is not in the map falls back to the value
                    // 0xFFFFFF.
                    return new BaseColor(0xFFFFFF);
                }
            }
            else
            {
                // A non-negative value is handed to BaseColor unchanged as a packed colour
                // integer.
                return new BaseColor(sColor);
            }
        }

        /// <summary>
        /// 设置单元格边框样式
        /// </summary>
        private void GetBoderStyle(GridCell data, PdfPCell cell, bool hasBorder)
        {
            if (hasBorder)
            {
                // All four sides get the same 0.1f width, but each side takes its own colour. Left
                // and top are read through getter methods, and right and bottom through
                // properties.
                cell.BorderWidthBottom = cell.BorderWidthLeft = cell.BorderWidthRight = cell.BorderWidthTop = 0.1f;
                cell.BorderColorLeft = InitColor(data.getLEdgeColor());
                cell.BorderColorRight = InitColor(data.REdgeColor);
                cell.BorderColorTop = InitColor(data.getTEdgeColor());
                cell.BorderColorBottom = InitColor(data.BEdgeColor);
            }
            else
            {
                // Setting Border to 0 turns off all four sides, so the edge colours are not read
                // at all.
                cell.Border = 0;
            }
        }
        //设置字体样式
        private Font GetCellFont(GridCell data,string typeOrientation)//typeOrientation  横向还是纵向"Identity-H"代表横,"Identity-V"为纵//data为GridCell对象
        {
            //Windows字体库路径
            string _FONT = Environment.GetEnvironmentVariable("windir") + @"\Fonts\simsun.ttc,1";
            // iNum starts with all four style bits set. After the masking below, only the bits the
            // cell actually asks for remain.
            int iNum = Font.BOLD | Font.ITALIC | Font.UNDERLINE | Font.STRIKETHRU;

            // Each flag is a separate bit and is added at most once, so the additions act like a
            // bitwise OR. For example, italic plus bold gives ITALIC|BOLD, and no flags gives 0.
            int fontStyle = 0;
            if (data.FontItalic)
            {
                fontStyle += Font.ITALIC;
            }
            if (data.FontBold)
            {
                fontStyle += Font.BOLD;
            }
            if (data.FontStrikeOut)
            {
                fontStyle += Font.STRIKETHRU;
            }
            if (data.FontUnderLine)
            {
                fontStyle += Font.UNDERLINE;
            }

            //js中对于font.style  先或 设置相应的值之后每个之间在做 与 的运算
            //如果所有样式都没有设定 那么 font.style =1 在js中和0的效果是相同的 但是在pdf中 1却代表了粗体 ，所以强制设置一下pdf中必须为0值
            iNum &= fontStyle;
                    
                //用自己的字符集
            BaseFont bf = BaseFont.CreateFont(_FONT,
            typeOrientation, BaseFont.NOT_EMBEDDED);
            // The font size is cast to float, and the font colour goes through the same InitColor
            // rules as borders and background. A new BaseFont is created on every call.
            Font programFont = new Font(bf, (float)data.FontSize, iNum, InitColor(data.FontColor));
            //"Identity-V"为纵向打印 "Identity-H" 为横向打印
            return programFont;
        }

        /// <summary>
        /// 设置单元格对齐方式
        /// </summary>
        /// <param name="data"></param>
        /// <param name="cell"></param>
        private static void GetAlign(GridCell data, PdfPCell cell)
        {
            //水平对齐方式：水平左对齐，水平右对齐，水平居中、水平居中跨列，水平两端对齐等
            int horAlgin = data.HorzAlign;
            // Only left, right and center are mapped, and every other value falls to the default
            // branch.
            switch (horAlgin)
            {
                case (int)ALIGN.A_LEFT:
                    cell.HorizontalAlignment = Element.ALIGN_LEFT;
                    break;
                case (int)ALIGN.A_RIGHT:
                    cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    break;
                case (int)ALIGN.A_CENTER:
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    break;
                default:
                    //只处理这三种情况  其他情况按照ALIGN.A_LEFT来处理
                    cell.HorizontalAlignment = Element.ALIGN_LEFT;
                    break;
            }
            //垂直对齐方式有：顶端垂直对齐、垂直居中、底端垂直对齐、垂直两端对齐等。
            switch (data.VertAlign)
            {
                // Both A_VDIST and A_VCENTER map to ALIGN_MIDDLE, as does any unknown value. Only
                // A_TOP and A_BOTTOM give a different result.
                case (int)ALIGN.A_TOP:
                    cell.VerticalAlignment = Element.ALIGN_TOP;
                    break;
                case (int)ALIGN.A_VDIST:
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    break;
                case (int)ALIGN.A_BOTTOM:
                    cell.VerticalAlignment = Element.ALIGN_BOTTOM;
                    break;
                case (int)ALIGN.A_VCENTER:
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    break;
                default:
                    //只处理这四种情况  其他情况按照垂直居中来处理
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    break;
            }
        }

        /// <summary>
        /// 获取单元格相应样式
        /// </summary>
        /// <param name="data"></param>
        /// <param name="cell"></param>
        public void GridCellToPdfCell(GridCell data, PdfPCell cell)
        {
            // Always draws borders. Call the overload below with hasBorder false to leave them
            // off.
            cell.BackgroundColor =InitColor( data.BackColor);
            cell.NoWrap = false;
            cell.Indent = data.Indent;
            GetAlign(data, cell);
            GetBoderStyle(data, cell, true);//导出带边框
            Font cellFont=GetCellFont(data, data.VertText?"Identity-V":"Identity-H");
            // A null CellData becomes an empty phrase, so the cell is still given the computed
            // font.
            cell.Column.AddText(new Phrase(data.CellData??"", cellFont));
        }

        /// <summary>
        /// Works the same as the overload above, except that the caller decides whether borders are
        /// drawn.
        /// </summary>
        public void GridCellToPdfCell(GridCell data, PdfPCell cell,bool hasBorder)
        {
            cell.BackgroundColor = InitColor(data.BackColor);
            cell.NoWrap = false;
            cell.Indent = data.Indent;
            GetAlign(data, cell);
            GetBoderStyle(data, cell, hasBorder);
            Font cellFont = GetCellFont(data, data.VertText ? "Identity-V" : "Identity-H");
            cell.Column.AddText(new Phrase(data.CellData ?? "", cellFont));
        }
    }
}
