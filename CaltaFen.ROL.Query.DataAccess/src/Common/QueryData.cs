/*
 * Loads one page of a query block's results into a GridData. It also keeps, for the lookups that
 * follow, a definition for every data cell, the row keys of every record and the raw values.
 * LoadData runs the access's query and fills the grid and three lists together: one entry per
 * record in _rowKeys and _values, and one CellDefine per record and field in _cells. It then runs
 * a second query in FillEnumMeans for reference fields and passes row keys and captions to the
 * access. Every lookup reads those lists, so it reflects only the last LoadData; before one,
 * lookups return empty lists or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using com.miletra.grid;

namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 查询块一页的数据与其表格。表格第0行、第0列为表头固定区；第1行为指标标题，
    /// 自第2行起每行一条记录：第1列为记录的标题，其后每列一个指标（次序同 QueryAccess.GetFieldItems）。
    /// </summary>
    public class QueryData
    {
        /// <summary>
        /// 第一条记录所在的表格行
        /// </summary>
        public const int FirstDataRow = 2;

        /// <summary>
        /// 第一个指标所在的表格列
        /// </summary>
        public const int FirstDataCol = 2;

        /// <summary>
        /// The block's query conversion: it supplies the field items, the table column of each
        /// field, new queries and cell names.
        /// </summary>
        private readonly QueryAccess _access;

        /// <summary>
        /// Data area passed to GetDataQuery for both the main query and the caption query.
        /// </summary>
        private readonly string _dataArea;

        /// <summary>
        /// Rows per page; 0 or less sets no paging, reads every record and reports a single page.
        /// </summary>
        private readonly int _pageRowCount;

        /// <summary>
        /// Data cells of the last load in record-major order; for example 20 records and 3 fields
        /// give 60 entries.
        /// </summary>
        private readonly List<CellDefine> _cells = new List<CellDefine>();

        /// <summary>
        /// Row keys per record; index = grid row - FirstDataRow, so grid row 4 is entry 2.
        /// </summary>
        private readonly List<NameValueSet> _rowKeys = new List<NameValueSet>();

        /// <summary>
        /// Raw string values per record; each array is indexed by field position, in the order of
        /// GetFieldItems.
        /// </summary>
        private readonly List<string[]> _values = new List<string[]>();

        /// <summary>
        /// Page count read from the last main query, reused by GetQueryDataPageCount when its
        /// arguments match.
        /// </summary>
        private int _pageCount;

        /// <summary>
        /// Only stores the arguments; no query runs until LoadData.
        /// </summary>
        public QueryData(QueryAccess access, string dataArea, int pageRowCount, int pageIndex)
        {
            _access = access;
            _dataArea = dataArea;
            _pageRowCount = pageRowCount;
            CurPageIndex = pageIndex;
        }

        public QueryAccess Access
        {
            get { return _access; }
        }

        /// <summary>
        /// 可否编辑：为真时加载数据会标出可写回的单元格（GetEditedCells）并对其调用 SetCell
        /// </summary>
        public bool CanEdit { get; set; }

        /// <summary>
        /// Called with each writable cell's definition and its grid cell during LoadData, unless
        /// IsExportGrid is set.
        /// </summary>
        public DelegateSetCell SetCell { get; set; }

        /// <summary>
        /// 为导出而加载：只要数据，不设单元格的编辑样式
        /// </summary>
        public bool IsExportGrid { get; set; }

        /// <summary>
        /// 当前页（从0起）
        /// </summary>
        public int CurPageIndex { get; private set; }

        /// <summary>
        /// 查询到的记录总数
        /// </summary>
        public int QueryCount { get; private set; }

        /// <summary>
        /// Null until the first LoadData completes; it is assigned last, so a failed load leaves
        /// the previous grid in place.
        /// </summary>
        public GridData GridData { get; private set; }

        /// <summary>
        /// 执行块的查询，取第 pageIndex 页（每页行数为 0 时取全部），并据此做出表格与单元格定义
        /// </summary>
        public void LoadData(IContext context, int pageIndex)
        {
            // An empty field list throws before any query runs, which leaves the previous data
            // untouched.
            List<QuerySelectItem> fieldItems = _access.GetFieldItems();
            if (fieldItems.Count == 0)
            {
                throw new Exception("没有要查询的内容");
            }
            IDataQuery query = _access.GetDataQuery(_dataArea);
            // columns[c] is the table column of fieldItems[c]; the loop below assumes there are at
            // least as many columns as field items.
            List<int> columns = new List<int>(_access.FieldColumns);
            if (_pageRowCount > 0)
            {
                query.SetPagingInfo(_pageRowCount, pageIndex);
            }
            // The lists are cleared only after the query is built; a failure in ExecuteReader
            // after this point leaves them empty while GridData still holds the previous grid.
            CurPageIndex = pageIndex;
            _cells.Clear();
            _rowKeys.Clear();
            _values.Clear();

            // Starts with just the two header rows; RowCount is raised once the number of records
            // read is known.
            GridData grid = NewGrid(fieldItems, FirstDataRow);
            List<KeyValuePair<string, string>> records = new List<KeyValuePair<string, string>>();
            using (IReadonlyTable table = query.ExecuteReader(context))
            {
                // Takes the larger count, so QueryCount is never below the rows actually read:
                // TotalCount 57 with Count 20 gives 57, and TotalCount 0 with Count 20 gives 20.
                QueryCount = Math.Max(table.TotalCount, table.Count);
                _pageCount = table.PageCount;
                // For example, 20 records give 22 grid rows, rows 2 to 21.
                grid.RowCount = FirstDataRow + table.Count;
                for (int r = 0; r < table.Count; r++)
                {
                    IDataRow dataRow = table[r];
                    int gridRow = FirstDataRow + r;
                    // A record without row keys gets an empty set, so its dimension key and
                    // relation lookups still work.
                    NameValueSet keys = dataRow.RowKeys == null ? new NameValueSet() : dataRow.RowKeys.Clone();
                    // This string identifies the record in CellDefine.DimisionKey and in the
                    // records passed to SetRecords.
                    string dimisionKey = keys.ToString();
                    string[] values = new string[fieldItems.Count];
                    // The record caption goes in column FirstDataCol - 1 = 1; column 0 stays part
                    // of the fixed header.
                    grid.setCellData(FirstDataCol - 1, gridRow, dataRow.RowCaption);
                    for (int c = 0; c < fieldItems.Count; c++)
                    {
                        values[c] = dataRow.GetAsString(columns[c]);
                        grid.setCellData(FirstDataCol + c, gridRow, values[c]);
                        // EnumCode starts as the raw value; EnumMean is filled later only for
                        // reference fields. CanWrite needs both CanEdit and a writable field.
                        CellDefine cell = new CellDefine
                        {
                            Row = gridRow,
                            Col = FirstDataCol + c,
                            FieldDefine = table.FieldsInfo.GetFieldDefine(columns[c]),
                            DimisionKey = dimisionKey,
                            CanWrite = CanEdit && table.FieldsInfo.GetCanWrite(columns[c], false),
                            EnumCode = values[c],
                            IsPicture = table.FieldsInfo.GetDataType(columns[c]) == FieldType.ft_Picture
                        };
                        _cells.Add(cell);
                        // Export loads skip SetCell, so no edit styling is applied to the grid.
                        if (cell.CanWrite && SetCell != null && !IsExportGrid)
                        {
                            SetCell(cell, grid.getCell(cell.Col, cell.Row));
                        }
                    }
                    _rowKeys.Add(keys);
                    _values.Add(values);
                    records.Add(new KeyValuePair<string, string>(dimisionKey, dataRow.RowCaption));
                }
            }
            // Runs after the first reader is disposed, with the same page index, so its records
            // line up with this page by position.
            FillEnumMeans(context, pageIndex);
            // An unpaged load always reports one page, whatever the table says.
            grid.PageCount = _pageRowCount > 0 ? _pageCount : 1;
            // Records are passed in grid row order, one per record.
            _access.SetRecords(records);
            GridData = grid;
        }

        /// <summary>
        /// 块的表格：表头固定区与指标标题行，共 rowCount 行（QueryGridData 的静态表格也由此做出）
        /// </summary>
        internal static GridData NewGrid(List<QuerySelectItem> fieldItems, int rowCount)
        {
            // Column count is FirstDataCol plus the field count: 3 fields give 5 columns, with
            // titles in row 1, columns 2 to 4. LoadData passes 2 rows and QueryGridData passes 3.
            GridData grid = new GridData(FirstDataCol + fieldItems.Count, rowCount);
            for (int i = 0; i < fieldItems.Count; i++)
            {
                grid.setCellData(FirstDataCol + i, FirstDataRow - 1, fieldItems[i].Title);
            }
            return grid;
        }

        /// <summary>
        /// 引用字段（ReferField 为其实体视图）的单元格另查一次同一页，取代码对应的标题为 EnumMean
        /// </summary>
        private void FillEnumMeans(IContext context, int pageIndex)
        {
            // Reference cells are those whose field definition has ReferField > 0; if there are
            // none, no second query runs.
            List<CellDefine> referCells = _cells.Where(c => c.FieldDefine != null && c.FieldDefine.ReferField > 0).ToList();
            if (referCells.Count == 0)
            {
                return;
            }
            // Uses a new query over the same data area, so its rows are expected in the same order
            // as the main query's rows.
            IDataQuery query = _access.GetDataQuery(_dataArea);
            // Maps field position to the added caption column, so each field gets one lookup
            // column however many records it spans.
            Dictionary<int, int> captionColumns = new Dictionary<int, int>();
            foreach (CellDefine cell in referCells)
            {
                // Field position = col - FirstDataCol; for example col 4 is field 2.
                int fieldIndex = cell.Col - FirstDataCol;
                if (!captionColumns.ContainsKey(fieldIndex))
                {
                    captionColumns.Add(fieldIndex, query.AddCaptionLookupColumn(cell.FieldDefine, cell.FieldDefine.ReferField));
                }
            }
            if (_pageRowCount > 0)
            {
                query.SetPagingInfo(_pageRowCount, pageIndex);
            }
            using (IReadonlyTable table = query.ExecuteReader(context))
            {
                foreach (CellDefine cell in referCells)
                {
                    // Record index = row - FirstDataRow, so row 5 reads record 3; cells beyond the
                    // rows returned keep EnumMean unset.
                    int record = cell.Row - FirstDataRow;
                    if (record < table.Count)
                    {
                        cell.EnumMean = table[record].GetAsString(captionColumns[cell.Col - FirstDataCol]);
                    }
                }
            }
        }

        /// <summary>
        /// 按每页 pageRowCount 行，块的查询共有几页
        /// </summary>
        public int GetQueryDataPageCount(IContext context, string dataArea, IQueryBlock block, int pageRowCount)
        {
            // Unpaged means one page, with no query run.
            if (pageRowCount <= 0)
            {
                return 1;
            }
            // The cached count is reused only for the same block, area and page size, and only
            // after a load has completed.
            if (block == _access.Block && dataArea == _dataArea && pageRowCount == _pageRowCount && GridData != null)
            {
                return _pageCount;
            }
            // Otherwise a separate query reads page 0 just for its PageCount; no state of this
            // object changes.
            IDataQuery query = new QueryAccess(context, block).GetDataQuery(dataArea);
            query.SetPagingInfo(pageRowCount, 0);
            using (IReadonlyTable table = query.ExecuteReader(context))
            {
                return table.PageCount;
            }
        }

        /// <summary>
        /// 可写回的单元格
        /// </summary>
        public List<CellDefine> GetEditedCells()
        {
            return _cells.Where(c => c.CanWrite).ToList();
        }

        /// <summary>
        /// 显示图片指标的单元格
        /// </summary>
        public List<CellDefine> GetPicCells()
        {
            return _cells.Where(c => c.IsPicture).ToList();
        }

        /// <summary>
        /// (col, row) 处的数据单元格；表头或空白处为 null
        /// </summary>
        public CellDefine GetCellDefine(int col, int row)
        {
            // Linear scan over every data cell; header and caption cells have no entry, so they
            // yield null.
            return _cells.FirstOrDefault(c => c.Col == col && c.Row == row);
        }

        /// <summary>
        /// 表格 (col, row) 处单元格的名称，见 QueryAccess.GetName
        /// </summary>
        public string GetName(int col, int row)
        {
            return _access.GetName(col, row);
        }

        /// <summary>
        /// 第 rowIndex 条记录（从0起）第 colIndex 个指标的值
        /// </summary>
        public string GetValue(int colIndex, int rowIndex)
        {
            // Indices are record and field positions, not grid coordinates: grid cell (col 3, row
            // 4) is GetValue(1, 2). Anything out of range gives null.
            if (rowIndex < 0 || rowIndex >= _values.Count || colIndex < 0 || colIndex >= _values[rowIndex].Length)
            {
                return null;
            }
            return _values[rowIndex][colIndex];
        }

        /// <summary>
        /// 选中 (col, row) 时给关联块的条件：该行记录在参与关联的拖放项所指维度上的值
        /// </summary>
        public RelationObject GetRelationCondition(int col, int row, List<QueryDragDefine> usableDrags)
        {
            RelationObject relation = new RelationObject();
            // Only the row matters: every cell of a record yields the same condition, and header
            // rows give an empty one.
            int index = row - FirstDataRow;
            if (index < 0 || index >= _rowKeys.Count || usableDrags == null)
            {
                return relation;
            }
            NameValueSet keys = _rowKeys[index];
            foreach (QueryDragDefine drag in usableDrags)
            {
                // Drag codes match key names ignoring case; the key's own spelling goes into the
                // condition.
                string name = keys.Keys.FirstOrDefault(k => string.Equals(k, drag.Code, StringComparison.OrdinalIgnoreCase));
                // Null values are skipped, and a second drag with the same code does not add the
                // name again.
                if (name != null && keys[name] != null && !relation.DimValues.ContainsKey(name))
                {
                    relation.DimValues.Add(name, keys[name].ToString());
                }
            }
            return relation;
        }

        /// <summary>
        /// 选中的单元格由 (oldCol, oldRow) 移到 (col, row) 后，给关联块的条件是否变了
        /// </summary>
        public bool RelationChanged(int col, int row, int oldCol, int oldRow, List<QueryDragDefine> usableDrags)
        {
            return !GetRelationCondition(col, row, usableDrags).SameAs(GetRelationCondition(oldCol, oldRow, usableDrags));
        }
    }
}
