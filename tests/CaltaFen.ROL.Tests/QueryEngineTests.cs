/*
 * Exercises the query block model and its storage. Transpose rewrites a QueryBlockItem's head
 * counts, merge rectangles and drag layouts in place. ItemToBlock and BlockToItem carry block
 * settings held in the item's Tag, and foreign types in them are refused with
 * SerializationException. Select items written to a hand-made SQLite table, one through the DAO
 * and one through raw SQL, are read back by drag id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.QueryImpl.DAO;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.Model.Types;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Query panel (095): transposing a query block swaps its rows and columns in place.
    /// Query storage (082): the select items of a drag are read back from their table; a block's
    /// settings, stored as its BinaryData, are read back by JsonData and by the panel's BlockToItem,
    /// and settings that hold a type from outside them are refused.
    /// </summary>
    public class QueryEngineTests
    {
        [Fact]
        public void TransposeSwapsHeadCountsMergesAndRowColDrags()
        {
            QueryBlockItem item = new QueryBlockItem();
            item.CellProps.Headinfo.HeadRowCount = 2;
            item.CellProps.Headinfo.HeadColCount = 3;
            // Insert counts move across axes: InsertBeforeRowCount 1 becomes InsertBeforeColCount
            // 1, and InsertAfterColCount 4 becomes InsertAfterRowCount 4, leaving the original
            // sides at 0.
            item.CellProps.Headinfo.InsertBeforeRowCount = 1;
            item.CellProps.Headinfo.InsertAfterColCount = 4;
            // Transposing swaps each edge pair: Left 1 and Top 2 become Left 2 and Top 1, and
            // Right 3 and Bottom 5 become Right 5 and Bottom 3.
            QueryMergeCells merge = new QueryMergeCells { Left = 1, Top = 2, Right = 3, Bottom = 5 };
            // The cell's Col and Row swap to 2 and 1, and its Name is cleared to null.
            merge.Add(new QueryMergeCell { Col = 1, Row = 2, Name = "A2" });
            item.CellProps.MergeCells.Add(merge);
            // Row and column drags trade layouts; the condition drag keeps lyt_Condition.
            item.QueryDrags = new[]
            {
                new QueryDragDefine { Id = 1, LayoutType = QueryLayoutType.lyt_Row },
                new QueryDragDefine { Id = 2, LayoutType = QueryLayoutType.lyt_Col },
                new QueryDragDefine { Id = 3, LayoutType = QueryLayoutType.lyt_Condition }
            };

            QueryBlockItem result = QueryBlockModelManager.Transpose(item);

            // Transpose mutates and returns the same item, so callers holding the original see the
            // change.
            Assert.Same(item, result);
            Assert.Equal(3, item.CellProps.Headinfo.HeadRowCount);
            Assert.Equal(2, item.CellProps.Headinfo.HeadColCount);
            Assert.Equal(0, item.CellProps.Headinfo.InsertBeforeRowCount);
            Assert.Equal(1, item.CellProps.Headinfo.InsertBeforeColCount);
            Assert.Equal(4, item.CellProps.Headinfo.InsertAfterRowCount);
            Assert.Equal(0, item.CellProps.Headinfo.InsertAfterColCount);
            Assert.Equal(new[] { 2, 1, 5, 3 }, new[] { merge.Left, merge.Top, merge.Right, merge.Bottom });
            Assert.Equal(2, merge.Cells[0].Col);
            Assert.Equal(1, merge.Cells[0].Row);
            Assert.Null(merge.Cells[0].Name);
            Assert.Equal(QueryLayoutType.lyt_Col, item.QueryDrags[0].LayoutType);
            Assert.Equal(QueryLayoutType.lyt_Row, item.QueryDrags[1].LayoutType);
            Assert.Equal(QueryLayoutType.lyt_Condition, item.QueryDrags[2].LayoutType);
        }

        [Fact]
        public void BlockSettingsReadBackFromBinaryDataAndOtherTypesAreRefused()
        {
            var item = new QueryBlockItem { TopicRules = new Dictionary<string, StatiscalBase> { { "T1", new Choice() } } };
            ((JsonObject)item.Tag)["ColWidths"] = JsonObject.Parse("{\"0\": 80.5, \"1\": [1, \"a\", true]}");
            var block = (QueryBlock)QueryBlockItemService.ItemToBlock(item);

            Assert.Equal(80, block.GetColWidth(0));
            // Topic rules reappear in the rebuilt Tag under QueryBlockItemService.Survey and keep
            // their concrete Choice type.
            Assert.IsType<Choice>(((Dictionary<string, StatiscalBase>)((JsonObject)block.BlockToItem().Tag)[QueryBlockItemService.Survey])["T1"]);

            // ItemToBlock accepts a Tag holding a System.Version; the refusal comes only when
            // JsonData or BlockToItem reads the settings.
            var other = (QueryBlock)QueryBlockItemService.ItemToBlock(new QueryBlockItem { Tag = new JsonObject { { "Version", new Version(1, 2) } } });
            Assert.Throws<SerializationException>(() => other.JsonData);
            Assert.Throws<SerializationException>(() => other.BlockToItem());
        }

        [Fact]
        public void SelectItems_WithAFractionalUnitFactorAndNoRowOrColumnNumber_AreReadBack()
        {
            RolContextTests.EnsureStarted();
            IList<QuerySelectItem> items = null;
            SendersProfilesPluginsAndParticipantTests.InSqliteSession(ctx =>
            {
                // Table built by hand so QuerySelectItemDAO has the columns it reads inside the
                // SQLite session.
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_QuerySelectItem (qsi_id INTEGER, qsi_title TEXT, qsi_order TEXT, qsi_code TEXT, qsi_dragid INTEGER, qsi_DotNum INTEGER, qsi_TaskId INTEGER, qsi_FieldType INTEGER, qsi_GatherType INTEGER, qsi_ROWNUM INTEGER, qsi_COLNUM INTEGER, qsi_PREWARM TEXT, qsi_GUID TEXT, qsi_HotZb INTEGER, QSI_HOTRELATEDBLOCK TEXT, QSI_SHOWCODEIMP INTEGER, QSI_SOURCETAG BLOB, qsi_JECS REAL)");
                new QuerySelectItemDAO().InsertQuerySelectItem(new QuerySelectItem { ID = 1, Title = "in thousands", Code = "101", DragId = 7, TaskId = 3, JECS = 0.001 });
                // This row leaves qsi_ROWNUM and qsi_COLNUM null; they are read back as 0.
                ctx.Dao.ExecuteNonQuery("insert into SYS_QuerySelectItem (qsi_id, qsi_title, qsi_order, qsi_code, qsi_dragid, qsi_DotNum, qsi_TaskId, qsi_FieldType, qsi_GatherType, qsi_JECS) values (2, 'plain', 'b', '102', 7, 2, 3, 0, 0, 1)");
                items = new QuerySelectItemDAO().QuerySelectItemBydragId(7);
            });
            Assert.Equal(2, items.Count);
            // The DAO-written row comes first, and its fractional unit factor survives to six
            // decimal places.
            Assert.Equal(0.001, items[0].JECS, 6);
            Assert.Equal(0, items[1].RowNum);
            Assert.Equal(0, items[1].ColNum);
        }
    }
}
