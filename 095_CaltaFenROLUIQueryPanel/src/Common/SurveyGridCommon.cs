/*
 * Rewrites a query result grid so survey topic items get multi-level headers. FixGridDataForSurvey
 * walks the drags on the header axis: column drags when the page direction is Row, row drags
 * otherwise. For each topic drag it takes header cell trees and their depth from CollectHeadCells,
 * inserts the extra header rows or columns, and lays out merged titles through
 * RecursiveInRowDirect or RecursiveInColDirect, which also turn percent cells into formatted text
 * through ApplyPercentFormat. Unless the block is max detail, it then builds a dimension list and
 * passes the grid to MatrixTrunc. UpdateGridCellWidth widens header columns to fit measured text,
 * and IsSurveyTaskDefine and IsSurveyQueryBlock are separate checks.
 */
using System.Collections.Generic;
using System.Drawing;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.Survey.Topic;

namespace CaltaFen.ROL.UI.QueryPanel.Common
{
    /// <summary>
    /// Holds only static methods; they share no state except the GridData passed to them.
    /// </summary>
    public class SurveyGridCommon
    {
        /// <summary>
        /// Works in two phases: first it expands and merges topic headers along the header axis,
        /// then it truncates the grid through MatrixTrunc. When isAnalyzeDoc is true and exactly
        /// one topic header list was laid out, one header row or column is deleted, and the
        /// truncation uses one less header level and skips the top-level cell count dimension.
        /// </summary>
        public static void FixGridDataForSurvey(bool isAnalyzeDoc, QueryAccess queryAccess, GridData gridData, IContext context)
        {
            IQueryBlock block = queryAccess.Block;
            // Starts at 1 and gains one for each non-topic drag met while topicCount is still
            // zero, so it points past the leading non-topic drags when the final delete runs.
            int deleteIndex = 1;
            // Counts the topic head cell lists laid out across all drags, not the drags
            // themselves.
            int topicCount = 0;

            if (queryAccess.PageDirect == PageDirect.Row)
            {
                // Row-level header columns fill 1..RowLevelCount, so topic header cells begin just
                // after them.
                int startCol = queryAccess.RowLevelCount + 1;
                int row = 1;
                bool isMaxDetail = block.IsMaxDetail(context);
                List<QueryDragDefine> drags = block.GetColDrags();
                // Product of the item counts of the drags already passed; each earlier drag
                // repeats this drag's header block that many times. Example: earlier drags with 2
                // and 3 items give 6 repeats.
                int repeatCount = 1;
                for (int dragIndex = 0; dragIndex < drags.Count; dragIndex++)
                {
                    QueryDragDefine drag = drags[dragIndex];
                    int headHeight = 0;
                    try
                    {
                        if (drag.DragType != QueryDragType.Topic)
                        {
                            repeatCount *= drag.SelectItems.Length;
                            if (topicCount == 0)
                            {
                                deleteIndex++;
                            }
                            continue;
                        }

                        // Returns the head cell trees for the drag's select items and raises
                        // headHeight to the deepest tree.
                        List<List<HeadCellInfo>> headCellsList = CollectHeadCells(block, drag, context, isMaxDetail, ref headHeight);
                        // Zero depth means no topic item produced cells; the drag still multiplies
                        // repeatCount so later drags repeat correctly.
                        if (headHeight == 0)
                        {
                            repeatCount *= drag.SelectItems.Length;
                            continue;
                        }

                        // The drag already owns one header row, so only headHeight - 1 rows are
                        // inserted. Example: depth 3 inserts 2 rows at row.
                        gridData.insertRow(row, headHeight - 1);
                        // Unmerges the new header rows across the data columns so the merges below
                        // start from single cells.
                        gridData.unMergeCells(startCol, row, gridData.ColCount - 1, row + headHeight - 2);
                        // The top-left corner block is unmerged and merged again so it also covers
                        // the added rows. Example: RowLevelCount 2, ColLevelCount 1 and depth 3
                        // give a corner of columns 1..2 and rows 1..3.
                        gridData.unMergeCells(1, 1, queryAccess.RowLevelCount, queryAccess.ColLevelCount + headHeight - 1);
                        gridData.mergeCells(1, 1, queryAccess.RowLevelCount, queryAccess.ColLevelCount + headHeight - 1);
                        // Only when the block starts at the first row are the inserted rows styled
                        // as centred silver header cells.
                        if (row == 1)
                        {
                            for (int col = 1; col < gridData.ColCount; col++)
                            {
                                for (int offset = 0; offset < headHeight - 1; offset++)
                                {
                                    GridCell cell = gridData.getCellEx(col, row + offset);
                                    cell.DataType = 1;
                                    cell.FontColor = 0;
                                    cell.SilverHead = true;
                                    cell.HorzAlign = (int)TextAlignments.Center;
                                    gridData.setCell(cell);
                                }
                            }
                        }

                        // Width in leaf columns of one select item's block, taken from the first
                        // node of this drag's level and used for every item.
                        int childCount = queryAccess.Cols.GetLevel(dragIndex).GetAllChildCount(queryAccess.Cols.GetLevel(dragIndex).GetNode(0));
                        int currentCol = startCol;
                        // Column distance between repeats of the same block. Example: 24 leaf
                        // columns and repeatCount 2 give span 12.
                        int span = queryAccess.Cols.LeafCount / repeatCount;
                        foreach (List<HeadCellInfo> headCells in headCellsList)
                        {
                            // A null list marks a non-topic item: its label is moved to the top
                            // and merged over the full header height in every repeat.
                            if (headCells == null)
                            {
                                for (int repeat = 0; repeat < repeatCount; repeat++)
                                {
                                    int repeatCol = currentCol + span * repeat;
                                    // After insertRow the original label sits in the last row of
                                    // the block, so it is read from there before merging.
                                    string text = gridData.getCellData(repeatCol, row + headHeight - 1);
                                    gridData.mergeCells(repeatCol, row, repeatCol + childCount - 1, row + headHeight - 1);
                                    gridData.setCellData(repeatCol, row, text);
                                }
                                currentCol += childCount;
                            }
                            else
                            {
                                topicCount++;
                                // The recursion returns the summed XSpan of the top-level cells,
                                // so the column advances by that many item blocks.
                                currentCol += RecursiveInRowDirect(queryAccess, currentCol, row, childCount, headHeight, gridData, headCells, repeatCount, span) * childCount;
                            }
                        }
                        // Multiplied only after layout, so a drag's own items do not repeat its
                        // own header.
                        repeatCount *= drag.SelectItems.Length;
                    }
                    finally
                    {
                        // The finally block runs on every continue as well, so each drag advances
                        // the row by the header rows it fills. A drag with no header rows still
                        // moves down one row.
                        row = row + (headHeight == 0 ? 1 : headHeight);
                    }
                }
                // Only an analyze document with exactly one topic header list loses the row at
                // deleteIndex.
                if (topicCount == 1 && isAnalyzeDoc)
                {
                    gridData.deleteRow(deleteIndex, 1);
                }
            }
            else
            {
                // Mirror of the row branch with rows and columns swapped: header columns are
                // inserted left of the data, and titles merge across rows.
                int col = 1;
                int startRow = queryAccess.ColLevelCount + 1;
                bool isMaxDetail = block.IsMaxDetail(context);
                List<QueryDragDefine> drags = block.GetRowDrags();
                int repeatCount = 1;
                for (int dragIndex = 0; dragIndex < drags.Count; dragIndex++)
                {
                    QueryDragDefine drag = drags[dragIndex];
                    int headWidth = 0;
                    try
                    {
                        if (drag.DragType != QueryDragType.Topic)
                        {
                            repeatCount *= drag.SelectItems.Length;
                            if (topicCount == 0)
                            {
                                deleteIndex++;
                            }
                            continue;
                        }

                        List<List<HeadCellInfo>> headCellsList = CollectHeadCells(block, drag, context, isMaxDetail, ref headWidth);
                        if (headWidth == 0)
                        {
                            repeatCount *= drag.SelectItems.Length;
                            continue;
                        }

                        // Inserts headWidth - 1 columns, because the drag already owns one header
                        // column.
                        gridData.insertCol(col, headWidth - 1);
                        gridData.unMergeCells(col, startRow, col + headWidth - 2, gridData.RowCount - 1);
                        // Re-merges the corner block so it spans the widened header columns.
                        gridData.unMergeCells(1, 1, queryAccess.RowLevelCount + headWidth - 1, queryAccess.ColLevelCount);
                        gridData.mergeCells(1, 1, queryAccess.RowLevelCount + headWidth - 1, queryAccess.ColLevelCount);
                        // Styles the inserted columns as silver header cells; unlike the row
                        // branch, horizontal alignment is not changed.
                        if (col == 1)
                        {
                            for (int rowIndex = 1; rowIndex < gridData.RowCount; rowIndex++)
                            {
                                for (int offset = 0; offset < headWidth - 1; offset++)
                                {
                                    GridCell cell = gridData.getCellEx(col + offset, rowIndex);
                                    cell.DataType = 1;
                                    cell.FontColor = 0;
                                    cell.SilverHead = true;
                                    gridData.setCell(cell);
                                }
                            }
                        }

                        int childCount = queryAccess.Rows.GetLevel(dragIndex).GetAllChildCount(queryAccess.Rows.GetLevel(dragIndex).GetNode(0));
                        int currentRow = startRow;
                        int span = queryAccess.Rows.LeafCount / repeatCount;
                        foreach (List<HeadCellInfo> headCells in headCellsList)
                        {
                            if (headCells == null)
                            {
                                for (int repeat = 0; repeat < repeatCount; repeat++)
                                {
                                    int repeatRow = currentRow + span * repeat;
                                    // After insertCol the original label sits in the block's last
                                    // column, so it is read from there.
                                    string text = gridData.getCellData(col + headWidth - 1, repeatRow);
                                    gridData.mergeCells(col, repeatRow, col + headWidth - 1, repeatRow + childCount - 1);
                                    gridData.setCellData(col, repeatRow, text);
                                }
                                currentRow += childCount;
                            }
                            else
                            {
                                topicCount++;
                                currentRow += RecursiveInColDirect(queryAccess, col, currentRow, childCount, headWidth, gridData, headCells, repeatCount, span) * childCount;
                            }
                        }
                        repeatCount *= drag.SelectItems.Length;
                    }
                    finally
                    {
                        // As in the row branch, the finally block also runs on continue, so a drag
                        // without header columns still moves one column right.
                        col = col + (headWidth == 0 ? 1 : headWidth);
                    }
                }
                if (topicCount == 1 && isAnalyzeDoc)
                {
                    // Removes one header column at deleteIndex under the same condition as the row
                    // branch.
                    gridData.deleteCol(deleteIndex, 1);
                }
            }

            // Second phase: describes the header axis as a list of dimensions for MatrixTrunc.
            bool isRowDirect = queryAccess.PageDirect == PageDirect.Row;
            List<int> dimensions = new List<int>();
            List<int> matrixIndexes = new List<int>();
            int headDepth = 0;

            // A max-detail block keeps the full grid, so no truncation is done.
            bool maxDetail = block.IsMaxDetail(context);
            if (maxDetail)
            {
                return;
            }

            // Uses the same header-axis drags as the first phase.
            List<QueryDragDefine> truncDrags = isRowDirect ? block.GetColDrags() : block.GetRowDrags();
            for (int dragIndex = 0; dragIndex < truncDrags.Count; dragIndex++)
            {
                QueryDragDefine drag = truncDrags[dragIndex];
                if (drag.DragType != QueryDragType.Topic)
                {
                    // A non-topic drag adds one dimension equal to its item count.
                    dimensions.Add(drag.SelectItems.Length);
                    continue;
                }

                // A topic drag can only be truncated when it has a single item of TopicType 6; any
                // other case ends the method and leaves the laid-out grid as it is.
                if (drag.SelectItems.Length != 1)
                {
                    return;
                }
                QuerySelectItemOfTopic topicItem = drag.SelectItems[0] as QuerySelectItemOfTopic;
                if (topicItem == null || topicItem.TopicType != 6)
                {
                    return;
                }
                QuerySelectItem selectItem = topicItem;
                // A TaskId of zero falls back to the first task of the query.
                int taskId = selectItem.TaskId == 0 ? block.QueryInfo.TaskIds[0] : selectItem.TaskId;
                // headDepth is overwritten by each topic drag, so the last one decides the header
                // depth used below.
                List<HeadCellInfo> headCells = topicItem.GetHeadCells(taskId, context, maxDetail, null, out headDepth);
                // Adds the top-level cell count only outside analyze documents, then the child and
                // grandchild counts of the first cell, marking the child dimension as a matrix
                // index. Example: 2, 3 and 4 add [2, 3, 4] with the index of 3 recorded. The first
                // cell must have at least one child.
                if (!isAnalyzeDoc)
                {
                    dimensions.Add(headCells.Count);
                }
                dimensions.Add(headCells[0].Childs.Count);
                matrixIndexes.Add(dimensions.Count - 1);
                dimensions.Add(headCells[0].Childs[0].Childs.Count);
            }

            // Dimension order follows the order of the drags on the header axis.
            MatrixTrunc matrixTrunc = new MatrixTrunc(dimensions);
            if (isRowDirect)
            {
                // The header rows are ColLevelCount plus the topic depth, less one for analyze
                // documents; the data columns start after the row-level columns.
                matrixTrunc.TruncGridFromRow(gridData, 1, 1, queryAccess.ColLevelCount + headDepth - (isAnalyzeDoc ? 1 : 0), queryAccess.RowLevelCount + 1, matrixIndexes);
            }
            else
            {
                // Column-direction counterpart, with the header width taken from RowLevelCount and
                // the data starting after the column-level rows.
                matrixTrunc.TruncGridFromCol(gridData, 1, 1, queryAccess.RowLevelCount + headDepth - (isAnalyzeDoc ? 1 : 0), queryAccess.ColLevelCount + 1, matrixIndexes);
            }
        }

        /// <summary>
        /// Builds one entry per select item: null for a non-topic item, the item's head cells for a
        /// field topic, or head cells built with the block's topic rule. A non-field topic with no
        /// matching rule adds nothing. maxDepth is only raised, never reset.
        /// </summary>
        private static List<List<HeadCellInfo>> CollectHeadCells(IQueryBlock block, QueryDragDefine drag, IContext context, bool isMaxDetail, ref int maxDepth)
        {
            List<List<HeadCellInfo>> headCellsList = new List<List<HeadCellInfo>>();
            foreach (QuerySelectItem item in drag.SelectItems)
            {
                QuerySelectItemOfTopic topicItem = item as QuerySelectItemOfTopic;
                // The null placeholder keeps the list in step with the item order that the caller
                // uses for column positions.
                if (topicItem == null)
                {
                    headCellsList.Add(null);
                    continue;
                }

                int depth;
                // Field topics need no statistical rule; other topics need a rule keyed by the
                // item's Guid.
                if (topicItem.IsField)
                {
                    int taskId = item.TaskId == 0 ? block.QueryInfo.TaskIds[0] : item.TaskId;
                    headCellsList.Add(topicItem.GetHeadCells(taskId, context, isMaxDetail, null, out depth));
                    if (maxDepth < depth)
                    {
                        maxDepth = depth;
                    }
                }
                else
                {
                    // TopicRules may be null; that case is treated like a missing rule.
                    Dictionary<string, StatiscalBase> topicRules = block.TopicRules;
                    if (topicRules != null && topicRules.ContainsKey(item.Guid))
                    {
                        StatiscalBase rule = topicRules[item.Guid];
                        int taskId = item.TaskId == 0 ? block.QueryInfo.TaskIds[0] : item.TaskId;
                        headCellsList.Add(topicItem.GetHeadCells(taskId, context, isMaxDetail, rule, out depth));
                        if (maxDepth < depth)
                        {
                            maxDepth = depth;
                        }
                    }
                }
            }
            // The caller reads maxDepth through the ref argument, not from this list.
            return headCellsList;
        }

        /// <summary>
        /// Sets a four-decimal percent format without thousands marks, then stores the shown text
        /// back as data.
        /// </summary>
        private static void ApplyPercentFormat(GridData gridData, GridCell cell)
        {
            NumberCellPropertyIntf numberCell = cell.toNumberCell();
            numberCell.Decimal = 4;
            numberCell.IsPercent = true;
            numberCell.ThoundsMarks = false;
            // ShowText is read only after the number properties are set, and that text replaces
            // CellData with DataType 1.
            string showText = cell.ShowText;
            cell.DataType = 1;
            cell.CellData = showText;
            gridData.setCell(cell);
        }

        /// <summary>
        /// Places one level of head cells in column direction: PosY picks the header column and
        /// PosX the row block, scaled by allChildCount. Example: colOffset 1, rowOffset 5,
        /// allChildCount 2, PosX 2 and PosY 1 give column 1 and rows 7..8. Returns the summed XSpan
        /// of the top-level cells.
        /// </summary>
        private static int RecursiveInColDirect(QueryAccess queryAccess, int colOffset, int rowOffset, int allChildCount, int colTotalWidth, GridData gridData, List<HeadCellInfo> headInfos, int repeatCount, int span)
        {
            int count = 0;
            if (headInfos == null)
            {
                return count;
            }

            foreach (HeadCellInfo headInfo in headInfos)
            {
                // Positions are 1-based, which is why one is subtracted before adding the offsets.
                int startCol = colOffset + headInfo.PosY - 1;
                int startRow = rowOffset + (headInfo.PosX - 1) * allChildCount;
                int endCol = startCol + headInfo.YSpan - 1;
                int endRow = startRow + headInfo.XSpan * allChildCount - 1;

                // A one-level leaf formats its data cells and is stretched to fill the remaining
                // header width.
                if (headInfo.YSpan == 1 && headInfo.Childs.Count == 0)
                {
                    if (headInfo.ShowType == HeadCellEnum.Percent)
                    {
                        for (int repeat = 0; repeat < repeatCount; repeat++)
                        {
                            // Scans from column ColLevelCount + colTotalWidth - 2 to the end, over
                            // the leaf's allChildCount rows in every repeat.
                            for (int col = queryAccess.ColLevelCount + colTotalWidth - 2; col < gridData.ColCount; col++)
                            {
                                for (int child = 0; child < allChildCount; child++)
                                {
                                    int row = startRow + span * repeat + child;
                                    GridCell cell = gridData.getCell(col, row);
                                    if (cell != null)
                                    {
                                        ApplyPercentFormat(gridData, cell);
                                    }
                                }
                            }
                        }
                    }
                    else if (headInfo.ShowType == HeadCellEnum.PercentNumber)
                    {
                        for (int repeat = 0; repeat < repeatCount; repeat++)
                        {
                            for (int col = queryAccess.ColLevelCount + colTotalWidth - 2; col < gridData.ColCount; col++)
                            {
                                for (int child = 0; child < allChildCount; child++)
                                {
                                    int row = startRow + span * repeat + child;
                                    GridCell cell = gridData.getCell(col, row);
                                    double value;
                                    // PercentNumber cells hold whole percents: 45 becomes "0.45"
                                    // before the percent format is applied. Text that is not a
                                    // number is skipped.
                                    if (cell != null && double.TryParse(cell.CellData, out value))
                                    {
                                        cell.CellData = (value / 100d).ToString("0.####");
                                        gridData.setCell(cell);
                                        ApplyPercentFormat(gridData, cell);
                                    }
                                }
                            }
                        }
                    }

                    // A leaf shallower than the remaining width is merged out to it. Example:
                    // colTotalWidth 3 sets endCol to startCol + 2.
                    if (endCol - startCol < colTotalWidth - 1)
                    {
                        endCol = startCol + colTotalWidth - 1;
                    }
                }

                // Each repeat is the same block moved down by span rows; its title goes into the
                // merged top-left cell and is made read-only.
                for (int repeat = 0; repeat < repeatCount; repeat++)
                {
                    gridData.mergeCells(startCol, startRow + span * repeat, endCol, endRow + span * repeat);
                    GridCell titleCell = gridData.getCell(startCol, startRow + span * repeat);
                    if (titleCell != null)
                    {
                        titleCell.CellData = headInfo.Title;
                        titleCell.CanModify = false;
                        gridData.setCell(titleCell);
                    }
                }

                // Children get one less level of width; their counts are added, but only top-level
                // cells below decide the block width.
                count += RecursiveInColDirect(queryAccess, colOffset, rowOffset, allChildCount, colTotalWidth - 1, gridData, headInfo.Childs, repeatCount, span);
                // Only cells on the first level add their XSpan to the count.
                if (headInfo.PosY == 1)
                {
                    count += headInfo.XSpan;
                }
            }
            return count;
        }

        /// <summary>
        /// Row-direction mirror of RecursiveInColDirect: PosX picks the column block, scaled by
        /// allChildCount, and PosY picks the header row.
        /// </summary>
        private static int RecursiveInRowDirect(QueryAccess queryAccess, int colOffset, int rowOffset, int allChildCount, int rowTotalHeight, GridData gridData, List<HeadCellInfo> headInfos, int repeatCount, int span)
        {
            int count = 0;
            if (headInfos == null)
            {
                return count;
            }

            foreach (HeadCellInfo headInfo in headInfos)
            {
                int startCol = colOffset + (headInfo.PosX - 1) * allChildCount;
                int startRow = rowOffset + headInfo.PosY - 1;
                int endCol = startCol + headInfo.XSpan * allChildCount - 1;
                int endRow = startRow + headInfo.YSpan - 1;

                // Same leaf rule as the column version: format the data below and stretch down to
                // the remaining header height.
                if (headInfo.YSpan == 1 && headInfo.Childs.Count == 0)
                {
                    if (headInfo.ShowType == HeadCellEnum.Percent)
                    {
                        for (int repeat = 0; repeat < repeatCount; repeat++)
                        {
                            for (int row = queryAccess.RowLevelCount + rowTotalHeight - 2; row < gridData.RowCount; row++)
                            {
                                for (int child = 0; child < allChildCount; child++)
                                {
                                    int col = startCol + span * repeat + child;
                                    GridCell cell = gridData.getCell(col, row);
                                    if (cell != null)
                                    {
                                        decimal number;
                                        // In this direction Percent cells are formatted only when
                                        // their data parses as a decimal.
                                        if (decimal.TryParse(cell.CellData, out number))
                                        {
                                            ApplyPercentFormat(gridData, cell);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (headInfo.ShowType == HeadCellEnum.PercentNumber)
                    {
                        for (int repeat = 0; repeat < repeatCount; repeat++)
                        {
                            for (int row = queryAccess.RowLevelCount + rowTotalHeight - 2; row < gridData.RowCount; row++)
                            {
                                for (int child = 0; child < allChildCount; child++)
                                {
                                    int col = startCol + span * repeat + child;
                                    GridCell cell = gridData.getCell(col, row);
                                    double value;
                                    if (cell != null && double.TryParse(cell.CellData, out value))
                                    {
                                        cell.CellData = (value / 100d).ToString("0.####");
                                        ApplyPercentFormat(gridData, cell);
                                    }
                                }
                            }
                        }
                    }

                    // Stretches a shallow leaf so it reaches the last header row.
                    if (endRow - startRow < rowTotalHeight - 1)
                    {
                        endRow = startRow + rowTotalHeight - 1;
                    }
                }

                for (int repeat = 0; repeat < repeatCount; repeat++)
                {
                    gridData.mergeCells(startCol + span * repeat, startRow, endCol + span * repeat, endRow);
                    GridCell titleCell = gridData.getCell(startCol + span * repeat, startRow);
                    if (titleCell != null)
                    {
                        titleCell.CellData = headInfo.Title;
                        titleCell.CanModify = false;
                        gridData.setCell(titleCell);
                    }
                }

                // Recurses with one less header row; the result feeds the caller's column advance.
                count += RecursiveInRowDirect(queryAccess, colOffset, rowOffset, allChildCount, rowTotalHeight - 1, gridData, headInfo.Childs, repeatCount, span);
                if (headInfo.PosY == 1)
                {
                    count += headInfo.XSpan;
                }
            }
            return count;
        }

        /// <summary>
        /// Measures the text of the inserted header cells with QueryGridData and widens columns
        /// that are too narrow.
        /// </summary>
        public static void UpdateGridCellWidth(QueryAccess queryAccess, GridData gridData, IContext context)
        {
            QueryGridData queryGrid = new QueryGridData();
            if (queryAccess.PageDirect == PageDirect.Row)
            {
                // Rows beyond the leaf rows are counted as inserted header rows; zero or fewer
                // means nothing to adjust.
                int insertRowCount = gridData.RowCount - queryAccess.RowLeafCount;
                if (insertRowCount > 0)
                {
                    // Scans rows 1..insertRowCount - 1 and every column from 0.
                    for (int row = 1; row < insertRowCount; row++)
                    {
                        for (int col = 0; col < gridData.ColCount; col++)
                        {
                            GridCell cell = gridData.getCell(col, row);
                            if (cell == null)
                            {
                                continue;
                            }
                            FontStyle style = cell.FontBold ? FontStyle.Bold : FontStyle.Regular;
                            int textWidth = queryGrid.GetStringWidth(cell.FontName, cell.FontSize, style, cell.CellData);
                            if (textWidth > cell.Width)
                            {
                                // A single cell takes the measured width; a spanned cell spreads
                                // its shortfall over the cells in the row below. Example: width
                                // 90, text 150 and ColSpan 3 add 20 to each.
                                if (cell.ColSpan == 1 || cell.ColSpan == 0)
                                {
                                    cell.ColWidth = textWidth;
                                    gridData.setCell(cell);
                                }
                                else
                                {
                                    // Integer division drops any remainder of the shortfall.
                                    UpdateGridCellWidthInRowDirect(queryGrid, gridData, col, row + 1, cell.ColSpan, (textWidth - cell.Width) / cell.ColSpan, insertRowCount);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // In column direction only the inserted header columns are scanned.
                int insertColCount = gridData.ColCount - queryAccess.ColLeafCount;
                if (insertColCount > 0)
                {
                    for (int col = 1; col < insertColCount; col++)
                    {
                        for (int row = 0; row < gridData.RowCount; row++)
                        {
                            GridCell cell = gridData.getCell(col, row);
                            if (cell == null)
                            {
                                continue;
                            }
                            FontStyle style = cell.FontBold ? FontStyle.Bold : FontStyle.Regular;
                            int textWidth = queryGrid.GetStringWidth(cell.FontName, cell.FontSize, style, cell.CellData);
                            // Spanned cells are left alone here; only single cells are widened.
                            if (textWidth > cell.Width && (cell.ColSpan == 1 || cell.ColSpan == 0))
                            {
                                cell.ColWidth = textWidth;
                                gridData.setCell(cell);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds perWidth to up to colSpan cells from col in the given row, going deeper through
        /// spanned cells until the inserted header rows run out.
        /// </summary>
        private static void UpdateGridCellWidthInRowDirect(QueryGridData querygrid, GridData gridData, int col, int row, int colSpan, int perWidth, int insertRowCount)
        {
            // Stops below the last inserted header row.
            if (row > insertRowCount)
            {
                return;
            }
            // col is advanced as a local copy; the loop also stops at the grid edge.
            for (int count = 0; col < gridData.ColCount && count < colSpan; col++, count++)
            {
                GridCell cell = gridData.getCell(col, row);
                if (cell == null)
                {
                    continue;
                }
                if (cell.ColSpan == 1 || cell.ColSpan == 0)
                {
                    // A single cell takes its share on top of its current column width.
                    cell.ColWidth = perWidth + cell.ColWidth;
                    gridData.setCell(cell);
                }
                else
                {
                    // A spanned cell is measured again: if its text needs more than its share, the
                    // larger need is split among its own children.
                    FontStyle style = cell.FontBold ? FontStyle.Bold : FontStyle.Regular;
                    int textWidth = querygrid.GetStringWidth(cell.FontName, cell.FontSize, style, cell.CellData);
                    // Otherwise the inherited share is divided among its ColSpan children.
                    if (textWidth > cell.Width + perWidth)
                    {
                        UpdateGridCellWidthInRowDirect(querygrid, gridData, col, row + 1, cell.ColSpan, (textWidth - cell.Width) / cell.ColSpan, insertRowCount);
                    }
                    else
                    {
                        UpdateGridCellWidthInRowDirect(querygrid, gridData, col, row + 1, cell.ColSpan, perWidth / cell.ColSpan, insertRowCount);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the task exists and at least one of its forms is a survey form.
        /// </summary>
        public static bool IsSurveyTaskDefine(int taskId)
        {
            bool isSurvey = false;
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = controller.QueryTaskDefine(taskId);
            IList<FormDefine> formDefines = controller.QueryAllFormDefinesByTask(taskId);
            // An empty form list gives false without any loop.
            if (taskDefine != null && formDefines.Count > 0)
            {
                foreach (FormDefine formDefine in formDefines)
                {
                    if (formDefine.FormType == FormType.Survey)
                    {
                        isSurvey = true;
                        break;
                    }
                }
            }
            return isSurvey;
        }

        /// <summary>
        /// True as soon as any topic drag holds a QuerySelectItemOfTopic; a null block or a block
        /// without drags gives false.
        /// </summary>
        public static bool IsSurveyQueryBlock(IQueryBlock queryBlock, IContext context)
        {
            if (queryBlock == null || queryBlock.QueryDrags.Count <= 0)
            {
                return false;
            }
            foreach (QueryDragDefine drag in queryBlock.QueryDrags)
            {
                if (drag.DragType != QueryDragType.Topic)
                {
                    continue;
                }
                // Non-topic drags are skipped, so topic items are looked for only in topic drags.
                foreach (QuerySelectItem item in drag.SelectItems)
                {
                    if (item is QuerySelectItemOfTopic)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
