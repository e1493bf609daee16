using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Xsl;
using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.grid;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The data-entry form with the XSLT form style (091 FormEditorBase.LoadForm with UseXsltFormStyle):
    /// the form's grid becomes an .xslt style file (GridHtmlConvertor.ToXsltString, XsltStr,
    /// FormStyleProvider.WriteXsltFormStyle), which the browser applies to the form-data XML of
    /// FormXLSTerviceHandler (root/Fixed/Reg/Lid, root/Fload/Reg/Row/Lid).
    /// </summary>
    public class XsltFormStyleTests
    {
        /// <summary>Cells of the form: data link and region by (col,row); row regions by row.</summary>
        private class FormSource : IGridDataSource
        {
            public readonly Dictionary<string, string[]> Links = new Dictionary<string, string[]>();
            public readonly Dictionary<int, string> RowRegions = new Dictionary<int, string>();
            public string[] AttributeNames { get { return new string[0]; } }
            public bool IsPermillage { get; set; }
            public GridData LoadGridData() { return null; }
            public string GetRegionKind(GridData gridData, int rowNum, int colNum) { return null; }
            public string GetRegionId(GridData gridData, int rowNum, int colNum) { return Link(rowNum, colNum, 1); }
            public string GetDataLinkId(GridData gridData, int rowNum, int colNum) { return Link(rowNum, colNum, 0); }
            public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
            {
                string region;
                return colNum == 0 && RowRegions.TryGetValue(rowNum, out region) ? region : null;
            }
            private string Link(int row, int col, int part)
            {
                string[] link;
                return Links.TryGetValue(col + "_" + row, out link) ? link[part] : null;
            }
        }

        private const string Data =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?><root><IsPaste>0</IsPaste>"
            + "<Fixed><Reg Key=\"1\"><Lid Key=\"11\" OrigValue=\"a\" Value=\"a\" EditAble=\"0\">Alpha</Lid></Reg>"
            + "<Reg Key=\"3\"><Lid Key=\"31\" OrigValue=\"9\" Value=\"9\">Nine</Lid></Reg></Fixed>"
            + "<Fload><Reg Key=\"2\">"
            + "<Row Key=\"k1\"><Lid Key=\"21\" OrigValue=\"x1\" Value=\"x1\">X1</Lid><Lid Key=\"22\" OrigValue=\"y1\" Value=\"y1\">Y1</Lid></Row>"
            + "<Row Key=\"k2\"><Lid Key=\"21\" OrigValue=\"x2\" Value=\"x2\">X2</Lid><Lid Key=\"22\" OrigValue=\"y2\" Value=\"y2\" BackColor=\"#FF0000\">Y2</Lid></Row>"
            + "</Reg></Fload><Regions><Region Key=\"1\" RegionKind=\"0\"></Region></Regions></root>";

        [Fact]
        public void XsltFormStyleFillsTheGridWithTheFormData()
        {
            // 3 columns x 4 rows: a title row, a fixed cell (region 1), a floating row (region 2,
            // two links) and a row region that the data has no floating rows for (region 3).
            GridData grid = new GridData(3, 4);
            grid.setCellData(0, 0, "项目");
            grid.setCellData(0, 1, "名称");
            grid.setCellData(0, 2, "明细");
            grid.setCellData(1, 2, "design text");
            var source = new FormSource();
            source.Links["1_1"] = new[] { "11", "1" };
            source.Links["1_2"] = new[] { "21", "2" };
            source.Links["2_2"] = new[] { "22", "2" };
            source.Links["1_3"] = new[] { "31", "3" };
            source.RowRegions[2] = "2";
            source.RowRegions[3] = "3";

            var convertor = new GridHtmlConvertor(GridHtmlConvertor.ModeCode.Server) { GridData = grid, DataSource = source };
            var style = new FormStyle("12", convertor.ToXsltString());
            var xslt = new StringWriter();
            FormStyleProvider.WriteXsltFormStyle(null, style, "blue", xslt, convertor.XsltStr);

            // the plain XSLT processor: loads the style sheet without compiling it
#pragma warning disable 618
            var transform = new XslTransform();
#pragma warning restore 618
            transform.Load(new System.Xml.XPath.XPathDocument(new StringReader(xslt.ToString())));
            var html = new StringWriter();
            transform.Transform(new System.Xml.XPath.XPathDocument(new StringReader(Data)), null, html);
            string page = html.ToString();

            Assert.Contains("formId='12'", page.Replace("\"", "'"));
            Assert.Matches("<td[^>]*reg=\"1\"[^>]*lid=\"11\"[^>]*origValue=\"a\"[^>]*editable=\"0\"[^>]*>Alpha</td>", page);
            // one table row per floating row, with its key, in order; the design text is replaced
            var rows = Regex.Matches(page, "<tr rowkey=\"(k\\d)\"[^>]*>.*?</tr>", RegexOptions.Singleline);
            Assert.Equal(2, rows.Count);
            Assert.Equal("k1", rows[0].Groups[1].Value);
            Assert.Contains(">X1<", rows[0].Value);
            Assert.Contains(">Y1<", rows[0].Value);
            Assert.Contains(">X2<", rows[1].Value);
            Assert.Contains("bgcolor=\"#FF0000\"", rows[1].Value);
            Assert.DoesNotContain("design text", page);
            // region 3 has no floating rows in the data: its row is shown once, with its fixed value
            Assert.Matches(new Regex("<tr rowkey=\"\"[^>]*>.*?>Nine</td>", RegexOptions.Singleline), page);
            Assert.Contains(">名称<", page);
        }
    }
}
