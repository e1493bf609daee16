/*
 * Prints an array of strings one per line in a 10-point font within the page margins, wrapping
 * long lines and going on to new pages. The PrintPage handler keeps its place across pages in two
 * captured variables: the index of the next line and the unprinted rest of a line split by a page
 * break. BeginPrint resets them, so each print run starts at the first line. With showPrintDialog
 * the user picks the printer first and may cancel.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.StrPrinter
{
    /// <summary>
    /// 打印文本行：每个字符串占一行（过长的行在纸宽处折行），满页后换页。
    /// </summary>
    public static class StringPrinter
    {
        /// <summary>
        /// 打印文本行
        /// </summary>
        /// <param name="lines">要打印的行</param>
        /// <param name="showPrintDialog">为 true 时先显示打印对话框，用户取消则不打印</param>
        public static void PrintStrings(string[] lines, bool showPrintDialog)
        {
            if (lines == null || lines.Length == 0)
            {
                return;
            }
            using (PrintDocument document = new PrintDocument())
            using (Font font = new Font("宋体", 10F))
            {
                document.DocumentName = "打印";
                // next and rest live outside the handlers so that each PrintPage call resumes
                // where the last page stopped.
                int next = 0;
                string rest = null;
                document.BeginPrint += (s, e) =>
                {
                    next = 0;
                    rest = null;
                };
                document.PrintPage += (s, e) =>
                {
                    RectangleF area = e.MarginBounds;
                    float y = area.Top;
                    float lineHeight = font.GetHeight(e.Graphics);
                    // LineLimit makes MeasureString count only whole rows that fit, so a row that
                    // fits only in part is left for the next page.
                    StringFormat format = new StringFormat(StringFormatFlags.LineLimit);
                    while (next < lines.Length || rest != null)
                    {
                        // The leftover of a split line comes first; a null entry prints as an
                        // empty line.
                        string text = rest ?? (lines[next] ?? string.Empty);
                        if (text.Length == 0)
                        {
                            // An empty string would measure zero characters and end the page, so a
                            // space keeps a blank line taking its row.
                            text = " ";
                        }
                        SizeF room = new SizeF(area.Width, area.Bottom - y);
                        // With less than one row of height left the page ends, and the same line
                        // starts the next page.
                        if (room.Height < lineHeight)
                        {
                            break;
                        }
                        int chars, rows;
                        // chars is how many characters fit in the room left and rows how many rows
                        // they take: a line needing 3 rows with room for 2 gives the characters of
                        // those 2 rows and rows 2.
                        e.Graphics.MeasureString(text, font, room, format, out chars, out rows);
                        // Nothing fits in the room left, so the page ends and the line waits for
                        // the next one.
                        if (chars == 0)
                        {
                            break;
                        }
                        e.Graphics.DrawString(text.Substring(0, chars), font, Brushes.Black, new RectangleF(area.Left, y, area.Width, rows * lineHeight), format);
                        y += rows * lineHeight;
                        // Part of the line didn't fit; its rest starts the next page.
                        if (chars < text.Length)
                        {
                            rest = text.Substring(chars);
                            break;
                        }
                        rest = null;
                        next++;
                    }
                    // More pages follow while lines or a leftover part remain.
                    e.HasMorePages = next < lines.Length || rest != null;
                };

                if (showPrintDialog)
                {
                    // The printer and settings chosen in the dialog go to the document before
                    // Print.
                    using (PrintDialog dialog = new PrintDialog { Document = document, UseEXDialog = true })
                    {
                        // Cancel or closing the dialog prints nothing.
                        if (dialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }
                document.Print();
            }
        }
    }
}
