/*
 * Tests three data-entry client pieces with real grid objects and reflection: the comment window,
 * the form grid editor and the region background loader. The comment window test fills the
 * comments and form list, opens the second tab through its handler, then toggles synchronization
 * and reads the per-form comments back. The editor test loads a package with one region, three
 * links and fixed values into a 4 by 4 grid. It then checks cell text, locking and link lookup.
 * The loader test lists the queued pages twice, marking one as loaded in between.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The data-entry client's comment window (part 041 AnnotationForm), its grid on the grid's
    /// stand-in: one row per form with its saved comment, 同步所有 copies the first comment to
    /// every form, and the per-form comments are read back by form id. Part 041's form grid editor
    /// (FormGridEditor): shows a form's fixed data, locks read-only and calculated links, and finds
    /// a cell's link; its background loader of a region's further pages.
    /// </summary>
    public class CommentWindowAndFormEditorTests
    {
        private static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void CommentWindowCopiesTheFirstCommentToEveryForm()
        {
            using (var form = new AnnotationForm())
            {
                // The form makes its grid when the per-form tab is first opened, and fills it.
                form.Commets = new Dictionary<int, string> { { 7, "已核对" }, { 9, "待补充" } };
                // Only forms 7 and 9 have comments, while _lst names all three forms, so form 8
                // starts without one.
                form._lst = new Dictionary<int, string> { { 7, "资产负债表" }, { 8, "利润表" }, { 9, "现金流量表" } };
                Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
                // The handler is called directly after selecting the second tab. It builds and
                // fills the grid that the next line reads through the private field.
                Call(form, "tabControl1_SelectedIndexChanged", null, System.EventArgs.Empty);
                var grid = Field<AxJQGridView>(form, "axJQGridView");
                Assert.Equal("利润表", grid.GridData.GetCell(1, 3).CellData);
                // With synchronization off, only the forms that had a comment come back, keyed by
                // form id.
                Assert.Equal(new Dictionary<int, string> { { 7, "已核对" }, { 9, "待补充" } }, Call(form, "GetEachContext"));

                Field<CheckBox>(form, "chksynAll").Checked = true;
                // Turning synchronization on gives every form in _lst form 7's comment, including
                // form 8, which had none.
                Assert.Equal(new Dictionary<int, string> { { 7, "已核对" }, { 8, "已核对" }, { 9, "已核对" } }, Call(form, "GetEachContext"));
                Assert.False(grid.GridData.GetCell(2, 4).CanModify);
            }
        }
    
        [Fact]
        public void FormEditorShowsTheFixedDataAndLocksReadOnlyAndCalculatedLinks()
        {
            // CreateControl gives the grid its handle, and Reset sizes it to 4 by 4. GetWebGrid
            // captures the style string that is passed to Load below.
            var grid = new AxJQGridView();
            grid.CreateControl();
            grid.GridData.Reset(4, 4);
            string style = grid.GetWebGrid();

            // The region spans positions 1 to 3 each way. Links 11 and 12 sit at PosX 1 and 2 of
            // PosY 1, and link 13 at PosX 3 has an expression summing the other two.
            var pkg = new FormParaPackage
            {
                FormDefine = new FormDefine { ID = 5 },
                Regions = new Dictionary<int, DataRegionDefine>
                {
                    { 1, new DataRegionDefine { ID = 1, RegionKind = DataRegionKind.drkSimpleTable, RegionLeft = 1, RegionTop = 1, RegionRight = 3, RegionBottom = 3 } }
                },
                DataLinks = new Dictionary<int, DataLinkDefine>
                {
                    { 11, new DataLinkDefine { ID = 11, DataRegionID = 1, PosX = 1, PosY = 1 } },
                    { 12, new DataLinkDefine { ID = 12, DataRegionID = 1, PosX = 2, PosY = 1 } },
                    { 13, new DataLinkDefine { ID = 13, DataRegionID = 1, PosX = 3, PosY = 1, LinkExpression = "[11]+[12]" } }
                },
                Fields = new Dictionary<int, FieldDefine>(),
                Tables = new Dictionary<int, TableDefine>(),
                EnityViews = new Dictionary<int, int>()
            };
            // The fixed region is keyed by link id as a string, and the form data keys the region
            // by its id as a string.
            var fixedRegion = new FormDataFixedRegion();
            fixedRegion["11"].Value = "100";
            fixedRegion["12"].Value = "250";
            var data = new FormData();
            data.Fixed["1"] = fixedRegion;

            // The assertions below show link 12, listed in DataLinkEditable with true, ending up
            // not modifiable, while link 11, absent from it, stays modifiable.
            var editor = new FormGridEditor(grid)
            {
                ParaHelper = pkg,
                DataLinkEditable = new Dictionary<string, object> { { "12", true } },
                DataLinkFontColor = new Dictionary<string, object> { { "11", "#FF0000" } }
            };
            editor.Load(data, style);

            Assert.Equal("100", grid.GridData.GetCell(1, 1).CellData);
            Assert.Equal("250", grid.GridData.GetCell(2, 1).CellData);
            Assert.True(grid.GridData.GetCell(1, 1).CanModify);
            Assert.False(grid.GridData.GetCell(2, 1).CanModify);
            // Link 13 is not modifiable even though it is in neither dictionary; it is the link
            // that carries an expression.
            Assert.False(grid.GridData.GetCell(3, 1).CanModify);
            // Column 1, row 1 must map back to link 11, the link placed at PosX 1, PosY 1.
            Assert.Equal("11", editor.GetLinkId(new CaltaFen.ROL.Client.GridEditor.LinkPos { Col = 1, Row = 1 }));
        }

        [Fact]
        public void BackgroundLoaderQueuesOnlyThePagesNeitherShownNorLoaded()
        {
            // region 3 came with its first page of 100 of 250 records; the loader pages by 100 too
            var loaderType = typeof(FormGridEditorCtrl).Assembly.GetType("CaltaFen.ROL.CS.DataInput.FormEditor.DataRegionBackLoader");
            var loader = System.Activator.CreateInstance(loaderType, true);
            loaderType.GetProperty("RegionId").SetValue(loader, 3);
            // Region 3 is set up with 3 pages of 100 records for a total of 250.
            var setting = new FormDataFixed(new Dictionary<string, object>
            {
                { "3", new Dictionary<string, object> { { "PageCount", "3" }, { "PageSize", "100" }, { "RecCount", "250" } } }
            });
            MethodInfo all = loaderType.GetMethod("GetAllLoadInfo");
            var pages = (List<RegionDataLoadInfo>)all.Invoke(loader, new object[] { setting });
            // Page indexes here start at 0. Page 0 arrived with the region, so pages 1 and 2 are
            // queued.
            Assert.Equal(new[] { 1, 2 }, pages.ConvertAll(p => p.CurPageIdx));

            // Once page 1 is flagged as loaded, the next call drops it. This shows the loader
            // keeps the info objects it hands out between calls.
            pages[0].PagesLoaded = true;
            pages = (List<RegionDataLoadInfo>)all.Invoke(loader, new object[] { setting });
            Assert.Equal(new[] { 2 }, pages.ConvertAll(p => p.CurPageIdx));
        }
    }
}
