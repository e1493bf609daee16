using System;
using System.Collections.Generic;
using AxJQGridViewControl;
using CaltaFen.JavaLib.src.grid.convertor;
using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.grid;
using JQGridViewControl;

namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// Edits form data in the ActiveX grid. Load sets the form layout into the grid, spreads the
    /// records of each floating region over copies of the region's first record (downward for
    /// RecDir 1, across for RecDir 2, moving the regions below or to the right) and writes the
    /// values of the data links into their cells. Edits in the grid are written back into the form
    /// data. Subclasses say where each data link lies in the layout and how its cells are edited.
    /// </summary>
    public abstract class InputGridEditor
    {
        protected AxJQGridView _gridView;
        private FormData _formData;
        private string _style;
        private bool _loading;
        private bool _dataWritable = true;
        private IRegionInfo[] _regionInfos = new IRegionInfo[0];
        private readonly List<RegionExtInfo> _regions = new List<RegionExtInfo>();
        // Colours a cell had before SetCellColor changed them: font, back, back style.
        private readonly Dictionary<long, object[]> _oldColors = new Dictionary<long, object[]>();

        public event AfterLoadFormStyle AfterLoadFormStyle;

        public event AfterDataChange AfterDataChange;

        public event AfterSelectCell AfterSelectCell;

        protected InputGridEditor(AxJQGridView gridView)
        {
            _gridView = gridView;
            _gridView.AfterDataChange += GridView_AfterDataChange;
            _gridView.AfterSelectCell += GridView_AfterSelectCell;
            _gridView.OnGetCellEditor += GridView_OnGetCellEditor;
        }

        #region 子类提供
        /// <summary>
        /// The data regions of the form's layout.
        /// </summary>
        protected abstract IRegionInfo[] GetRegionInfos();

        protected abstract CellPos GetLinkPos(string linkId);

        /// <summary>
        /// Layout position of a data link of a region (in the first record of a floating region).
        /// </summary>
        protected abstract CellPos GetLinkPos(string regionId, string linkId);

        /// <summary>
        /// The data link at a layout position, or null.
        /// </summary>
        public abstract string GetLinkId(LinkPos linkPos);

        public abstract EditMode GetEditModeByLinkId(string linkId);

        protected abstract string GetRegionIdByLinkPos(LinkPos linkPos);

        /// <summary>
        /// The editor (picker) for a data link's cell, or null for the grid's own text editing.
        /// </summary>
        protected abstract object GetCellEditor(string regionId, string linkId, FormDataCell formDataCell, CellPos cellPos);

        /// <summary>
        /// The text a multi-select cell shows for its stored value; false when the link is not
        /// multi-select.
        /// </summary>
        protected abstract bool GetMutlSelEdtorText(string regionId, string linkId, string cellData, out string newCellValue);

        /// <summary>
        /// Sets the input settings of the cell of a data link at its layout position.
        /// </summary>
        protected abstract void SetCellStyle(string regionId, string linkId, int row, int col);
        #endregion

        public AxJQGridView GridView
        {
            get { return _gridView; }
        }

        public FormData FormData
        {
            get { return _formData; }
        }

        /// <summary>
        /// Fetches the records of floating regions that the loaded form data does not carry.
        /// </summary>
        public DelegateBackGroundDataProvider BackGroundDataProvder { get; set; }

        public bool DataModified { get; set; }

        /// <summary>
        /// When false, edits are undone, and records can be neither inserted nor deleted.
        /// </summary>
        public bool DataWritable
        {
            get { return _dataWritable; }
            set { _dataWritable = value; }
        }

        public bool Editing
        {
            get { return _gridView.Editing; }
            set { _gridView.Editing = value; }
        }

        public int CurRow
        {
            get { return _gridView.CurRow; }
        }

        public int CurCol
        {
            get { return _gridView.CurCol; }
        }

        /// <summary>
        /// Where the cursor goes after Enter.
        /// </summary>
        public EnterDirection EnterDirection
        {
            get
            {
                switch (_gridView.NextDirection)
                {
                    case TxNextDirection.dirDown:
                        return EnterDirection.TopToBottom;
                    case TxNextDirection.dirLeft:
                        return EnterDirection.RightToLeft;
                    case TxNextDirection.dirUp:
                        return EnterDirection.BottomToTop;
                    default:
                        return EnterDirection.LeftToRight;
                }
            }
            set
            {
                switch (value)
                {
                    case EnterDirection.TopToBottom:
                        _gridView.NextDirection = TxNextDirection.dirDown;
                        break;
                    case EnterDirection.RightToLeft:
                        _gridView.NextDirection = TxNextDirection.dirLeft;
                        break;
                    case EnterDirection.BottomToTop:
                        _gridView.NextDirection = TxNextDirection.dirUp;
                        break;
                    default:
                        _gridView.NextDirection = TxNextDirection.dirRight;
                        break;
                }
            }
        }

        /// <summary>
        /// True when the current cell lies in a floating region whose records go across.
        /// </summary>
        public bool IsColFloat
        {
            get
            {
                RegionExtInfo region = FindRegion(CurRow, CurCol);
                return region != null && region.IsFloat && region.RecDir == 2;
            }
        }

        /// <summary>
        /// The data link of the current cell, or null.
        /// </summary>
        public string CurrLinkId
        {
            get
            {
                IRecInfo info = GetRecInfo(CurRow, CurCol);
                return info == null ? null : GetLinkId(GetLinkPos(info, CurCol, CurRow, false));
            }
        }

        public void BeginGridUpdate()
        {
            _gridView.BeginUpdate();
        }

        public void EndGridUpdate()
        {
            _gridView.EndUpdate();
        }

        #region 装载
        /// <summary>
        /// Shows form data in the layout given as the grid's web text.
        /// </summary>
        public void Load(FormData formData, string style)
        {
            _formData = formData;
            _style = style;
            _loading = true;
            try
            {
                _oldColors.Clear();
                _gridView.SetWebGrid(style);
                if (AfterLoadFormStyle != null)
                {
                    AfterLoadFormStyle(this);
                }
                _regionInfos = GetRegionInfos() ?? new IRegionInfo[0];
                _regions.Clear();
                foreach (IRegionInfo info in _regionInfos)
                {
                    RegionExtInfo region = new RegionExtInfo(info);
                    _regions.Add(region);
                    SetRegionStyle(region);
                    if (info.IsFloat)
                    {
                        FillRecords(region);
                    }
                    else
                    {
                        region.RecCount = 1;
                    }
                }
                SpreadRecords();
                foreach (RegionExtInfo region in _regions)
                {
                    WriteRegion(region);
                }
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// Shows the loaded form data again, e.g. after records were inserted or deleted.
        /// </summary>
        private void Reload()
        {
            int row = CurRow;
            int col = CurCol;
            BeginGridUpdate();
            try
            {
                Load(_formData, _style);
                SetCurPos(row, col);
            }
            finally
            {
                EndGridUpdate();
            }
        }

        private void SetRegionStyle(RegionExtInfo region)
        {
            IRegionInfo info = region.Region;
            for (int row = info.Top; row <= info.Bottom; row++)
            {
                for (int col = info.Left; col <= info.Right; col++)
                {
                    string linkId = GetLinkId(new LinkPos { Col = col, Row = row });
                    if (!string.IsNullOrEmpty(linkId))
                    {
                        SetCellStyle(info.Id, linkId, row, col);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the records of a floating region from the form data, asking the background
        /// provider for them when the form data has none for the region.
        /// </summary>
        private void FillRecords(RegionExtInfo region)
        {
            FormDataFloadRegion data = null;
            if (_formData.HasFload && _formData.Fload.HasRegion(region.Id))
            {
                data = _formData.Fload[region.Id];
            }
            else if (BackGroundDataProvder != null)
            {
                int regionId;
                if (int.TryParse(region.Id, out regionId))
                {
                    RegionDataLoadInfo loadInfo = new RegionDataLoadInfo(region.Region.PageSize);
                    loadInfo.FormId = region.Region.FormId;
                    loadInfo.RegionId = regionId;
                    bool canceled;
                    data = BackGroundDataProvder(loadInfo, false, out canceled);
                    if (canceled)
                    {
                        data = null;
                    }
                    if (data != null)
                    {
                        _formData.Fload[region.Id] = data;
                    }
                }
            }
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    FormDataFloadRegionData rec = data[i];
                    if (rec.State != (int)FormDataFloadRegionData.StateCode.SC_DELETED)
                    {
                        region.Records.Add(rec);
                    }
                }
            }
            region.RecCount = Math.Max(Math.Max(region.Records.Count, region.Region.RecLeastCount), 1);
        }

        /// <summary>
        /// Adds the rows (columns) of the records beyond the first of every floating region,
        /// copying the first record's cell settings, and moves the regions below (to the right).
        /// Regions are spread from the last to the first, so positions of regions above stay valid.
        /// </summary>
        private void SpreadRecords()
        {
            for (int i = _regions.Count - 1; i >= 0; i--)
            {
                RegionExtInfo region = _regions[i];
                int extra = region.ExtraCount;
                if (!region.IsFloat || extra <= 0)
                {
                    continue;
                }
                IRegionInfo info = region.Region;
                JQGridData data = _gridView.GridData;
                for (int n = 0; n < extra; n++)
                {
                    int src;
                    if (info.RecDir == 1)
                    {
                        data.InsertRow(info.Bottom + 1 + n);
                        src = info.Top + n % region.RecSpan;
                        for (int col = info.Left; col <= info.Right; col++)
                        {
                            CopyCellSetting(data.GetCell(col, src), data.GetCell(col, info.Bottom + 1 + n));
                        }
                    }
                    else
                    {
                        data.InsertCol(info.Right + 1 + n);
                        src = info.Left + n % region.RecSpan;
                        for (int row = info.Top; row <= info.Bottom; row++)
                        {
                            CopyCellSetting(data.GetCell(src, row), data.GetCell(info.Right + 1 + n, row));
                        }
                    }
                }
                foreach (RegionExtInfo other in _regions)
                {
                    if (info.RecDir == 1 && other.Region.Top > info.Bottom)
                    {
                        other.RowShift += extra;
                    }
                    else if (info.RecDir == 2 && other.Region.Left > info.Right)
                    {
                        other.ColShift += extra;
                    }
                }
            }
        }

        private static void CopyCellSetting(JQGridCell from, JQGridCell to)
        {
            to.DataType = from.DataType;
            to.CanModify = from.CanModify;
            to.FontColor = from.FontColor;
            to.BackColor = from.BackColor;
            to.HorzAlign = from.HorzAlign;
            to.VertAlign = from.VertAlign;
        }

        private void WriteRegion(RegionExtInfo region)
        {
            if (!region.IsFloat)
            {
                if (_formData.HasFixed && _formData.Fixed.ContainsKey(region.Id))
                {
                    FormDataFixedRegion data = _formData.Fixed[region.Id];
                    foreach (string linkId in data.DataLinks)
                    {
                        WriteCell(region, 0, linkId, data[linkId]);
                    }
                }
                return;
            }
            for (int i = 0; i < region.Records.Count; i++)
            {
                FormDataFloadRegionData rec = region.Records[i];
                foreach (string linkId in rec.DataLinks)
                {
                    WriteCell(region, i, linkId, rec[linkId]);
                }
            }
        }

        private void WriteCell(RegionExtInfo region, int recIndex, string linkId, FormDataCell cell)
        {
            CellPos pos = GetLinkPos(region.Id, linkId);
            if (pos == null)
            {
                return;
            }
            string text = cell.Value;
            string multiText;
            if (GetMutlSelEdtorText(region.Id, linkId, text, out multiText))
            {
                text = multiText;
            }
            int col = pos.Col + region.ColShift + (region.RecDir == 2 ? recIndex * region.RecSpan : 0);
            int row = pos.Row + region.RowShift + (region.RecDir == 1 ? recIndex * region.RecSpan : 0);
            _gridView.GridData.GetCell(col, row).CellData = text;
        }
        #endregion

        #region 单元格与记录
        private RegionExtInfo FindRegion(int row, int col)
        {
            foreach (RegionExtInfo region in _regions)
            {
                if (region.Contains(row, col))
                {
                    return region;
                }
            }
            return null;
        }

        public RegionExtInfo GetRegionInfo(string regionId)
        {
            foreach (RegionExtInfo region in _regions)
            {
                if (region.Id == regionId)
                {
                    return region;
                }
            }
            return null;
        }

        protected IRegionInfo[] InternalGetAllRegions()
        {
            return _regionInfos;
        }

        /// <summary>
        /// The region, record and layout position behind a grid cell; null outside every region.
        /// </summary>
        public IRecInfo GetRecInfo(int row, int col)
        {
            RegionExtInfo region = FindRegion(row, col);
            if (region == null || _formData == null)
            {
                return null;
            }
            RecInfo info = new RecInfo();
            info.RegionId = region.Id;
            int dr = row - region.Top;
            int dc = col - region.Left;
            int linkRow = region.Region.Top + (region.IsFloat && region.RecDir == 1 ? dr % region.RecSpan : dr);
            int linkCol = region.Region.Left + (region.IsFloat && region.RecDir == 2 ? dc % region.RecSpan : dc);
            info.LinkRow = linkRow == row ? 0 : linkRow;
            info.LinkCol = linkCol == col ? 0 : linkCol;
            if (!region.IsFloat)
            {
                info.IsFixed = true;
                info.RegionData = _formData.Fixed[region.Id];
                return info;
            }
            info.IsLoading = region.IsLoading;
            info.RecIndex = region.RecDir == 1 ? dr / region.RecSpan : (region.RecDir == 2 ? dc / region.RecSpan : 0);
            info.RegionData = info.RecIndex < region.Records.Count ? region.Records[info.RecIndex] : null;
            return info;
        }

        /// <summary>
        /// Layout position of the data link a cell shows: the record's link position, or the cell
        /// itself where that is 0.
        /// </summary>
        public LinkPos GetLinkPos(IRecInfo info, int col, int row, bool expandIfMerged)
        {
            if (expandIfMerged)
            {
                GridField field = _gridView.GetCellRect(col, row, true);
                col = field.Left;
                row = field.Top;
                info = GetRecInfo(row, col);
            }
            return new LinkPos
            {
                Col = info == null || info.LinkCol == 0 ? col : info.LinkCol,
                Row = info == null || info.LinkRow == 0 ? row : info.LinkRow
            };
        }

        protected FormDataCell InternalGetFormDataCell(IRecInfo recInfo, string linkId)
        {
            if (recInfo == null || recInfo.RegionData == null || string.IsNullOrEmpty(linkId))
            {
                return null;
            }
            FormDataFixedRegion fixedData = recInfo.RegionData as FormDataFixedRegion;
            if (fixedData != null)
            {
                return fixedData.Has(linkId) ? fixedData[linkId] : null;
            }
            FormDataFloadRegionData rec = recInfo.RegionData as FormDataFloadRegionData;
            return rec != null && rec.ContainsKey(linkId) ? rec[linkId] : null;
        }

        public void SetCurPos(int row, int col)
        {
            _gridView.CurCol = col;
            _gridView.CurRow = row;
            _gridView.ScrollInView(col, row);
        }

        public void GoToRegion(string regionId)
        {
            RegionExtInfo region = GetRegionInfo(regionId);
            if (region != null)
            {
                SetCurPos(region.Top, region.Left);
            }
        }

        /// <summary>
        /// Locks the rows above and the columns left of the given cell; (1, 1) unlocks.
        /// </summary>
        public void Lock(int row, int col)
        {
            _gridView.LockHead(col - 1, row - 1);
        }
        #endregion

        #region 选择
        /// <summary>
        /// The cells of all selected fields, or the current cell when nothing is selected.
        /// </summary>
        public JQGridCell[] GetSelectCells()
        {
            List<JQGridCell> cells = new List<JQGridCell>();
            int count = _gridView.GetSelectedFieldCount();
            for (int i = 0; i < count; i++)
            {
                GridField field = _gridView.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    for (int col = field.Left; col <= field.Right; col++)
                    {
                        cells.Add(_gridView.GridData.GetCell(col, row));
                    }
                }
            }
            if (cells.Count == 0 && _gridView.HasCurrent())
            {
                cells.Add(_gridView.GridData.GetCell(CurCol, CurRow));
            }
            return cells.ToArray();
        }

        public string[] GetSelectedData()
        {
            List<string> result = new List<string>();
            foreach (JQGridCell cell in GetSelectCells())
            {
                result.Add(cell.CellData);
            }
            return result.ToArray();
        }

        /// <summary>
        /// For each selected row, the nearest text left of the row's region (or of the cell).
        /// </summary>
        public string[] GetSelectedRowTitles()
        {
            List<string> result = new List<string>();
            List<int> rows = new List<int>();
            foreach (JQGridCell cell in GetSelectCells())
            {
                if (rows.Contains(cell.RowNum))
                {
                    continue;
                }
                rows.Add(cell.RowNum);
                RegionExtInfo region = FindRegion(cell.RowNum, cell.ColNum);
                string title = null;
                for (int col = (region == null ? cell.ColNum : region.Left) - 1; col >= 1 && string.IsNullOrEmpty(title); col--)
                {
                    title = _gridView.GridData.GetCell(col, cell.RowNum).CellData;
                }
                result.Add(title);
            }
            return result.ToArray();
        }

        /// <summary>
        /// For each selected column, the nearest text above the column's region (or the cell).
        /// </summary>
        public string[] GetSelectedColTitles()
        {
            List<string> result = new List<string>();
            List<int> cols = new List<int>();
            foreach (JQGridCell cell in GetSelectCells())
            {
                if (cols.Contains(cell.ColNum))
                {
                    continue;
                }
                cols.Add(cell.ColNum);
                RegionExtInfo region = FindRegion(cell.RowNum, cell.ColNum);
                string title = null;
                for (int row = (region == null ? cell.RowNum : region.Top) - 1; row >= 1 && string.IsNullOrEmpty(title); row--)
                {
                    title = _gridView.GridData.GetCell(cell.ColNum, row).CellData;
                }
                result.Add(title);
            }
            return result.ToArray();
        }

        /// <summary>
        /// The floating records the selection touches, each once.
        /// </summary>
        public FormDataFloadRegionData[] GetSelectedFloadDatas()
        {
            List<FormDataFloadRegionData> result = new List<FormDataFloadRegionData>();
            foreach (JQGridCell cell in GetSelectCells())
            {
                IRecInfo info = GetRecInfo(cell.RowNum, cell.ColNum);
                FormDataFloadRegionData rec = info == null ? null : info.RegionData as FormDataFloadRegionData;
                if (rec != null && !result.Contains(rec))
                {
                    result.Add(rec);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// True when the selected cells lie in exactly one region, which is given back.
        /// </summary>
        public bool IsOnlySelectedOneRegion(out string regionId)
        {
            regionId = null;
            foreach (JQGridCell cell in GetSelectCells())
            {
                RegionExtInfo region = FindRegion(cell.RowNum, cell.ColNum);
                if (region == null)
                {
                    continue;
                }
                if (regionId == null)
                {
                    regionId = region.Id;
                }
                else if (regionId != region.Id)
                {
                    return false;
                }
            }
            return regionId != null;
        }
        #endregion

        #region 记录
        /// <summary>
        /// Inserts count new records before or after the record of the cell; the cell must lie in
        /// a floating region. Returns the records inserted.
        /// </summary>
        public int InsertRec(int row, int col, int count, bool before)
        {
            RegionExtInfo region = FindRegion(row, col);
            if (region == null || !region.IsFloat || !_dataWritable || count <= 0)
            {
                return 0;
            }
            RecInfo info = (RecInfo)GetRecInfo(row, col);
            int index = Math.Min(before ? info.RecIndex : info.RecIndex + 1, region.Records.Count);
            FormDataFloadRegion data = _formData.Fload[region.Id];
            // Place the new records in the form data before the shown record they go before.
            int dataIndex = index < region.Records.Count ? data.IndexOf(region.Records[index]) : data.Count;
            for (int i = 0; i < count; i++)
            {
                FormDataFloadRegionData rec = new FormDataFloadRegionData();
                rec.State = (int)FormDataFloadRegionData.StateCode.SC_INSERTED;
                data.Insert(dataIndex + i, rec);
            }
            DataModified = true;
            Reload();
            return count;
        }

        public int InsertRec(int count, bool before)
        {
            return InsertRec(CurRow, CurCol, count, before);
        }

        /// <summary>
        /// Deletes the floating records the selection touches: new records leave the form data,
        /// loaded ones are marked deleted so that saving removes them. Returns the records deleted.
        /// </summary>
        public int DelSelectRec()
        {
            if (!_dataWritable)
            {
                return 0;
            }
            int count = 0;
            foreach (JQGridCell cell in GetSelectCells())
            {
                IRecInfo info = GetRecInfo(cell.RowNum, cell.ColNum);
                FormDataFloadRegionData rec = info == null ? null : info.RegionData as FormDataFloadRegionData;
                if (rec == null || rec.State == (int)FormDataFloadRegionData.StateCode.SC_DELETED)
                {
                    continue;
                }
                if (rec.State == (int)FormDataFloadRegionData.StateCode.SC_INSERTED)
                {
                    _formData.Fload[info.RegionId].Remove(rec);
                }
                rec.State = (int)FormDataFloadRegionData.StateCode.SC_DELETED;
                count++;
            }
            if (count > 0)
            {
                DataModified = true;
                Reload();
            }
            return count;
        }
        #endregion

        #region 颜色
        /// <summary>
        /// Colours a cell (html colours; empty keeps the colour) and moves to it when focus is set.
        /// ClearColor gives the cell its colours back.
        /// </summary>
        public void SetCellColor(JQGridCell cell, string fontColor, string backColor, bool focus)
        {
            long key = ((long)cell.ColNum << 32) | (uint)cell.RowNum;
            if (!_oldColors.ContainsKey(key))
            {
                _oldColors.Add(key, new object[] { cell.FontColor, cell.BackColor, cell.BackStyle });
            }
            if (!string.IsNullOrEmpty(fontColor))
            {
                cell.FontColor = GridColorConverter.HtmlColorToUint(fontColor);
            }
            if (!string.IsNullOrEmpty(backColor))
            {
                cell.BackColor = GridColorConverter.HtmlColorToUint(backColor);
                cell.BackStyle = TxCellBGStyle.tx_BKST_SOLID;
            }
            if (focus)
            {
                SetCurPos(cell.RowNum, cell.ColNum);
            }
        }

        /// <summary>
        /// Colours the cell of a data link of a region; in a floating region the record with the
        /// row key (the first record when the key is empty). Without a link, every cell of the
        /// record (or of the fixed region) is coloured. False when the place is not shown.
        /// </summary>
        public bool SetColorCommon(string regionId, string linkId, string rowKey, string fontColor, string backColor, bool focus)
        {
            RegionExtInfo region = GetRegionInfo(regionId);
            if (region == null)
            {
                return false;
            }
            int index = 0;
            if (region.IsFloat && !string.IsNullOrEmpty(rowKey))
            {
                index = region.Records.FindIndex(r => r.Key == rowKey);
                if (index < 0)
                {
                    return false;
                }
            }
            int rowOffset = region.RowShift + (region.RecDir == 1 ? index * region.RecSpan : 0);
            int colOffset = region.ColShift + (region.RecDir == 2 ? index * region.RecSpan : 0);
            if (!string.IsNullOrEmpty(linkId))
            {
                CellPos pos = GetLinkPos(regionId, linkId);
                if (pos == null)
                {
                    return false;
                }
                SetCellColor(_gridView.GridData.GetCell(pos.Col + colOffset, pos.Row + rowOffset), fontColor, backColor, focus);
                return true;
            }
            IRegionInfo info = region.Region;
            int bottom = region.IsFloat && region.RecDir == 1 ? info.Top + region.RecSpan - 1 : info.Bottom;
            int right = region.IsFloat && region.RecDir == 2 ? info.Left + region.RecSpan - 1 : info.Right;
            for (int row = info.Top; row <= bottom; row++)
            {
                for (int col = info.Left; col <= right; col++)
                {
                    SetCellColor(_gridView.GridData.GetCell(col + colOffset, row + rowOffset), fontColor, backColor, false);
                }
            }
            if (focus)
            {
                SetCurPos(info.Top + rowOffset, info.Left + colOffset);
            }
            return true;
        }

        /// <summary>
        /// Gives every cell coloured by SetCellColor its former colours back.
        /// </summary>
        public void ClearColor()
        {
            foreach (KeyValuePair<long, object[]> item in _oldColors)
            {
                JQGridCell cell = _gridView.GridData.GetCell((int)(item.Key >> 32), (int)(item.Key & 0xFFFFFFFF));
                cell.FontColor = (uint)item.Value[0];
                cell.BackColor = (uint)item.Value[1];
                cell.BackStyle = (TxCellBGStyle)item.Value[2];
            }
            _oldColors.Clear();
        }
        #endregion

        #region 表格事件
        /// <summary>
        /// Writes an edited cell back into the form data: a cell of a record place not yet
        /// holding a record adds the records up to it. Edits are undone when data is not writable.
        /// </summary>
        private void GridView_AfterDataChange(object sender, IJQGridViewEvents_AfterDataChangeEvent e)
        {
            if (_loading || _formData == null)
            {
                return;
            }
            RecInfo info = GetRecInfo(e.row, e.col) as RecInfo;
            if (info == null)
            {
                return;
            }
            string linkId = GetLinkId(GetLinkPos(info, e.col, e.row, false));
            if (string.IsNullOrEmpty(linkId))
            {
                return;
            }
            JQGridCell gridCell = _gridView.GridData.GetCell(e.col, e.row);
            FormDataCell cell;
            if (!_dataWritable)
            {
                cell = InternalGetFormDataCell(info, linkId);
                _loading = true;
                try
                {
                    gridCell.CellData = cell == null ? null : cell.Value;
                }
                finally
                {
                    _loading = false;
                }
                return;
            }
            if (info.IsFixed)
            {
                cell = ((FormDataFixedRegion)info.RegionData)[linkId];
            }
            else
            {
                RegionExtInfo region = GetRegionInfo(info.RegionId);
                FormDataFloadRegionData rec = (FormDataFloadRegionData)info.RegionData;
                if (rec == null)
                {
                    FormDataFloadRegion data = _formData.Fload[info.RegionId];
                    while (region.Records.Count <= info.RecIndex)
                    {
                        rec = new FormDataFloadRegionData();
                        rec.State = (int)FormDataFloadRegionData.StateCode.SC_INSERTED;
                        data.Add(rec);
                        region.Records.Add(rec);
                    }
                }
                if (rec.State == (int)FormDataFloadRegionData.StateCode.SC_NORMAL)
                {
                    rec.State = (int)FormDataFloadRegionData.StateCode.SC_MODIFIED;
                }
                cell = rec[linkId];
            }
            cell.Value = gridCell.CellData;
            cell.Modified = true;
            DataModified = true;
            if (AfterDataChange != null)
            {
                AfterDataChange(this, EventArgs.Empty);
            }
        }

        private void GridView_AfterSelectCell(object sender, IJQGridViewEvents_AfterSelectCellEvent e)
        {
            if (AfterSelectCell != null)
            {
                AfterSelectCell(this, new SelectCellEventArg(e.rowNum, e.colNum));
            }
        }

        /// <summary>
        /// Answers the grid with the editor the subclass supplies for the cell of a data link;
        /// null leaves the grid's own editing.
        /// </summary>
        private object GridView_OnGetCellEditor(object sender, IJQGridViewEvents_OnGetCellEditorEvent e)
        {
            IRecInfo info = GetRecInfo(e.row, e.col);
            if (info == null)
            {
                return null;
            }
            string linkId = GetLinkId(GetLinkPos(info, e.col, e.row, false));
            if (string.IsNullOrEmpty(linkId))
            {
                return null;
            }
            return GetCellEditor(info.RegionId, linkId, InternalGetFormDataCell(info, linkId), new CellPos { Col = e.col, Row = e.row });
        }
        #endregion
    }
}
