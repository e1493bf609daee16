/*
 * Exports a small grid with a title and print labels to PDF through GridToPdf, then checks the
 * page's shown text in order. The exporter loads its font from under %windir%. The test therefore
 * points windir at a temporary folder holding a font collection that MakeCollection builds from a
 * TrueType file. ReadText turns the PDF back into text: it builds a glyph-to-character table from
 * every ToUnicode-style stream and decodes each Tj string with it. The finally block restores
 * windir and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using CaltaFen.ROL.GridToPdf;
using com.miletra.grid;
using iTextSharp.text.pdf;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class GridToPdfTests
    {
        // A 2x2 form (row 0 / col 0 are the grid's own headers) with a merged total row, its title
        // and a print-label grid as ExportManager.SetLabelGrid lays it out: the PDF holds the
        // labels above and below the cells, in order, and nothing of the grid's header row/col.
        [Fact]
        public void ExportPdfWritesTitleLabelsAndCells()
        {
            // A GUID gives each run its own folder, so repeated runs never share output.
            string dir = Path.Combine(Path.GetTempPath(), "gridtopdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string oldWindir = Environment.GetEnvironmentVariable("windir");
            try
            {
                // GridCellToPdf reads %windir%\Fonts\simsun.ttc,1: give it a two-font collection.
                string windir = Path.Combine(dir, "w");
                File.WriteAllBytes(windir + @"\Fonts\simsun.ttc", MakeCollection(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")));
                Environment.SetEnvironmentVariable("windir", windir);

                GridData grid = new GridData(3, 3);
                grid.setCellData(0, 0, "HDR");
                grid.setCellData(1, 1, "Name");
                grid.setCellData(2, 1, "Qty");
                grid.setCellData(1, 2, "Total 42");
                // Cells (1, 2) and (2, 2) merge, so "Total 42" spans both data columns. "HDR" sits
                // in the grid's own header cell and must not reach the PDF.
                grid.mergeCells(1, 2, 2, 2);
                grid.setColWidths(1, 200);

                // The label grid has 13 columns. Each insertRow adds a line whose column 0 holds
                // the marker "up" (above the cells) or "dw" (below) and whose text is merged
                // across columns 1 to 13.
                GridData labels = new GridData(13, 1);
                labels.insertRow(1, 1);
                labels.setCellData(0, 1, "up");
                labels.setCellData(1, 1, "Unit ACME");
                labels.mergeCells(1, 1, 13, 1);
                labels.insertRow(2, 1);
                labels.setCellData(0, 2, "dw");
                labels.setCellData(1, 2, "Printed by Bob");
                labels.mergeCells(1, 2, 13, 2);

                // nTitle = 1 with formDefineTitle makes the title the first string on the page.
                var param = new GridToPdf.GridToPdf.PdfParameter { nTitle = 1, formDefineTitle = "Monthly Report", isFloat = GridToPdf.GridToPdf.isFloat.Floag };
                new GridToPdf.GridToPdf().ExportPdf(grid, dir, "out.pdf", param, true, labels);

                string text = ReadText(Path.Combine(dir, "out.pdf"));
                // The expected order is the title, the upper label, the cells row by row, and then
                // the lower label.
                Assert.Equal("Monthly Report|Unit ACME|Name|Qty|Total 42|Printed by Bob", text);
            }
            finally
            {
                Environment.SetEnvironmentVariable("windir", oldWindir);
                Directory.Delete(dir, true);
            }
        }

        // The page's shown strings, '|' between them, glyphs mapped back through the ToUnicode maps.
        private static string ReadText(string file)
        {
            PdfReader reader = new PdfReader(file);
            var glyphs = new Dictionary<int, char>();
            // Object numbers start at 1. Every stream is decoded as ASCII and searched, so streams
            // that are not maps simply match nothing.
            for (int i = 1; i < reader.XrefSize; i++)
            {
                PrStream stream = reader.GetPdfObject(i) as PrStream;
                if (stream == null)
                    continue;
                string map = Encoding.ASCII.GetString(PdfReader.GetStreamBytes(stream));
                // Each match maps the first code of an entry to the character in its third group.
                // For example, <0003> <0003> <0041> maps glyph 3 to 'A'.
                foreach (Match m in Regex.Matches(map, "<([0-9a-fA-F]{4})> ?<[0-9a-fA-F]{4}> ?<([0-9a-fA-F]{4})>"))
                    glyphs[Convert.ToInt32(m.Groups[1].Value, 16)] = (char)Convert.ToInt32(m.Groups[2].Value, 16);
            }
            var parts = new List<string>();
            var parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(1)));
            var operands = new List<PdfObject>();
            // Parse fills operands with a command's operands followed by its operator, so the last
            // entry is the operator. Only Tj, which shows a string, is kept.
            while (parser.Parse(operands).Count > 0)
            {
                string op = operands[operands.Count - 1].ToString();
                if (op != "Tj")
                    continue;
                byte[] bytes = ((PdfString)operands[0]).GetOriginalBytes();
                var sb = new StringBuilder();
                // Each glyph code is two bytes, high byte first; bytes 00 03 give code 3. A code
                // absent from glyphs throws KeyNotFoundException.
                for (int b = 0; b + 1 < bytes.Length; b += 2)
                    sb.Append(glyphs[(bytes[b] << 8) | bytes[b + 1]]);
                parts.Add(sb.ToString());
            }
            reader.Close();
            return string.Join("|", parts);
        }

        // A TrueType collection holding the one font twice (so index 1 exists).
        private static byte[] MakeCollection(byte[] ttf)
        {
            // The collection header is 20 bytes: a tag, a version, a font count, and one offset
            // per font.
            const int header = 20;
            byte[] ttc = new byte[header + ttf.Length];
            Buffer.BlockCopy(ttf, 0, ttc, header, ttf.Length);
            WriteUInt(ttc, 0, 0x74746366); // 'ttcf'
            WriteUInt(ttc, 4, 0x00010000);
            // Two fonts are declared, and both offsets point at byte 20, where the single font
            // begins. Index 1 therefore exists and is the same font.
            WriteUInt(ttc, 8, 2);
            WriteUInt(ttc, 12, header);
            WriteUInt(ttc, 16, header);
            // The table count is the big-endian 16-bit value at bytes 4 and 5 of the font's offset
            // table.
            int tables = (ttf[4] << 8) | ttf[5];
            for (int t = 0; t < tables; t++)
            {
                // Table records start 12 bytes into the font and are 16 bytes each, with the
                // offset field 8 bytes into the record. Because the font moved 20 bytes, every
                // table offset grows by 20. Table 0's offset field sits at 20 + 12 + 8 = 40.
                int at = header + 12 + t * 16 + 8;
                WriteUInt(ttc, at, ReadUInt(ttc, at) + header);
            }
            return ttc;
        }

        private static int ReadUInt(byte[] b, int at)
        {
            // Reads four bytes, high byte first, as an int. Values above 0x7FFFFFFF come out
            // negative.
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        private static void WriteUInt(byte[] b, int at, int value)
        {
            // Writes the int high byte first, matching ReadUInt.
            b[at] = (byte)(value >> 24);
            b[at + 1] = (byte)(value >> 16);
            b[at + 2] = (byte)(value >> 8);
            b[at + 3] = (byte)value;
        }
    }
}
