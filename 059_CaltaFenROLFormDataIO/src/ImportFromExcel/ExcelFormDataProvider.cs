using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using com.miletra.grid;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    /// <summary>
    /// One form's data read from an Excel sheet laid out the way the form's grid is exported
    /// (GridData2Excel): grid column c and row r, counted from 1, are sheet column c-1 and row r-1.
    /// Regions of kind DATA_REGION_SIMPLE are fixed; every other region is a float list, as
    /// SaveFormDataBAT treats them, whose band of template rows stands once per record, so the
    /// rows below it move down. The records of a float list end where the form's template rows
    /// after the band fit the sheet again (data cells act as wildcards), or, with nothing after
    /// the band, at the sheet's last used row. Gather rows are the records the export colours as
    /// total rows (DataInputConst.ExportStyle_TotalRow).
    /// </summary>
    public class ExcelFormDataProvider : IFormDataProvider
    {
        private readonly IContext _context;
        private ISheet _sheet;
        private ExcelFitHelper _helper;
        private readonly string _fileName;
        private readonly IDataDefinitionsRuntimeController _dataCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        private readonly Dictionary<int, FieldDefine> _fields = new Dictionary<int, FieldDefine>();
        // First sheet row, band height and the record indexes (all, and without gather rows) of each float list.
        private readonly Dictionary<int, int> _floatStart = new Dictionary<int, int>();
        private readonly Dictionary<int, List<int>> _records = new Dictionary<int, List<int>>();
        private readonly Dictionary<int, List<int>> _detailRecords = new Dictionary<int, List<int>>();
        // Rows added below each float list, by the grid row of its last template row.
        private readonly List<KeyValuePair<int, int>> _shifts = new List<KeyValuePair<int, int>>();
        // The export's total-row fill colours as RRGGBB (DataInputConst.ExportStyle_TotalRow).
        private static readonly HashSet<string> TotalColours = new HashSet<string>(DataInputConst.ExportStyle_TotalRow.Values
            .Select(s => s.Substring(s.IndexOf('#') + 1, 6).ToUpperInvariant()));

        public ExcelFormDataProvider(int taskId, string period, string dataAreaCode, string entityKeyData, NameValueSet masterKeys,
            FormDefine formDefine, ISheet sheet, IContext context, string fileName)
        {
            TaskId = taskId;
            DataAreaCode = dataAreaCode;
            MasterKeys = masterKeys;
            FormDefine = formDefine;
            _sheet = sheet;
            _context = context;
            _fileName = fileName;
            _helper = new ExcelFitHelper(sheet);

            IRunTimeViewController viewCtl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            DataRegions = viewCtl.GetAllRegionsInForm(formDefine.ID);
            DataRecs = new DataRecList();
            foreach (DataRegionDefine region in DataRegions)
            {
                DataRecs.Add(new DataRec { OriginalItem = region, DataLinks = viewCtl.GetAllLinksInRegion(region.ID) });
            }
            Layout(entityKeyData);
        }

        public NameValueSet MasterKeys { get; private set; }

        public FormDefine FormDefine { get; private set; }

        public IList<DataRegionDefine> DataRegions { get; private set; }

        public DataRecList DataRecs { get; private set; }

        public string DataAreaCode { get; private set; }

        public int TaskId { get; private set; }

        public ExcelValue GetValueAsString(DataRegionDefine regionDefine, DataLinkDefine dataLinkDefine)
        {
            return ReadCell(dataLinkDefine.PosY - 1 + ShiftAbove(dataLinkDefine.PosY), dataLinkDefine);
        }

        public bool IsReadOnly(DataRegionDefine regionDefine, DataLinkDefine dataLinkDefine)
        {
            if (dataLinkDefine.EditMode == DataLinkEditMode.Disable)
                return true;
            FieldDefine field = GetField(dataLinkDefine);
            return field != null && !DataAuthority.CanWriteField(_context, field);
        }

        /// <summary>
        /// A region is read-only when none of its links can be written.
        /// </summary>
        public bool IsDataRegionReadOnly(DataRegionDefine regionDefine)
        {
            DataRec rec = DataRecs.GetByRegionId(regionDefine.ID);
            return rec == null || rec.DataLinks.All(link => IsReadOnly(regionDefine, link));
        }

        public int GetFloatRowCount(DataRegionDefine regionDefine, bool filterGatherRow)
        {
            return Records(regionDefine, filterGatherRow).Count;
        }

        public ExcelValue GetFloatValueAsString(DataRegionDefine regionDefine, int rowIndex, DataLinkDefine dataLinkDefine, bool filterGatherRow)
        {
            int record = Records(regionDefine, filterGatherRow)[rowIndex];
            int bandTop = _floatStart[regionDefine.ID] + record * BandHeight(regionDefine);
            return ReadCell(bandTop + dataLinkDefine.PosY - regionDefine.RegionTop, dataLinkDefine);
        }

        public void Dispose()
        {
            _sheet = null;
            _helper = null;
            _fields.Clear();
        }

        private static bool IsFloat(DataRegionDefine region)
        {
            return region.RegionKind != DataRegionKind.DATA_REGION_SIMPLE;
        }

        private static int BandHeight(DataRegionDefine region)
        {
            return region.RegionBottom - region.RegionTop + 1;
        }

        private int ShiftAbove(int gridRow)
        {
            return _shifts.Where(s => s.Key < gridRow).Sum(s => s.Value);
        }

        private List<int> Records(DataRegionDefine region, bool filterGatherRow)
        {
            return (filterGatherRow ? _detailRecords : _records)[region.ID];
        }

        /// <summary>
        /// Finds where each float list ends in the sheet, top to bottom, and sets the actual
        /// bounds of every DataRec (0-based sheet rows and columns).
        /// </summary>
        private void Layout(string entityKeyData)
        {
            var linkCells = new HashSet<long>(DataRecs.SelectMany(r => r.DataLinks).Select(l => CellKey(l.PosX, l.PosY)));
            var floats = DataRegions.Where(IsFloat).OrderBy(r => r.RegionTop).ToList();
            // The form's grid is only needed to find where float lists end.
            GridData template = floats.Count > 0 ? GridData.bytesToGrid(FormDefine.BinaryData) : null;
            for (int i = 0; i < floats.Count; i++)
            {
                DataRegionDefine region = floats[i];
                int height = BandHeight(region);
                int start = region.RegionTop - 1 + ShiftAbove(region.RegionTop);
                int lastRow = i + 1 < floats.Count ? floats[i + 1].RegionTop - 1 : template.RowCount - 1;
                string[][] after = TemplateRows(template, region.RegionBottom + 1, lastRow, linkCells);
                int end;
                if (_helper.IsAllEmpty(after))
                {
                    end = Math.Max(start, _helper.RowCount);
                }
                else
                {
                    end = _helper.FitRowNum(start, 0, after);
                    if (end < 0)
                    {
                        throw new ImportExportException(string.Format(
                            "文件【{0}】单位【{1}】表单【{2}】：浮动区域【{3}】之后的内容与Excel不符，第{4}行第{5}列应为“{6}”，实为“{7}”",
                            _fileName, entityKeyData, FormDefine.Code, region.Title, _helper.UnFitRowNum + 1, _helper.UnFitColNum + 1,
                            _helper.UnFitValue, _helper.UnFitExcelValue));
                    }
                }
                int count = (end - start + height - 1) / height;
                _floatStart[region.ID] = start;
                _records[region.ID] = Enumerable.Range(0, count).ToList();
                _detailRecords[region.ID] = _records[region.ID].Where(r => !IsGatherRecord(start + r * height, height)).ToList();
                _shifts.Add(new KeyValuePair<int, int>(region.RegionBottom, (count - 1) * height));
            }

            foreach (DataRec rec in DataRecs)
            {
                DataRegionDefine region = rec.OriginalItem;
                rec.RegionLeft = region.RegionLeft - 1;
                rec.RegionRight = region.RegionRight - 1;
                rec.RegionTop = IsFloat(region) ? _floatStart[region.ID] : region.RegionTop - 1 + ShiftAbove(region.RegionTop);
                rec.RegionBottom = IsFloat(region)
                    ? rec.RegionTop + _records[region.ID].Count * BandHeight(region) - 1
                    : region.RegionBottom - 1 + ShiftAbove(region.RegionBottom);
            }
        }

        private static long CellKey(int col, int row)
        {
            return ((long)row << 32) | (uint)col;
        }

        /// <summary>
        /// The template texts of grid rows first..last, from column 1, as sheet cells from column
        /// 0; data-link cells are left empty, so they match any value.
        /// </summary>
        private static string[][] TemplateRows(GridData template, int first, int last, HashSet<long> linkCells)
        {
            var rows = new List<string[]>();
            for (int row = first; row <= last; row++)
            {
                var values = new string[Math.Max(0, template.ColCount - 1)];
                for (int col = 1; col < template.ColCount; col++)
                {
                    if (!linkCells.Contains(CellKey(col, row)))
                        values[col - 1] = template.getCellData(col, row);
                }
                rows.Add(values);
            }
            return rows.ToArray();
        }

        /// <summary>
        /// True when a cell of the record's band is filled with one of the export's total-row colours.
        /// </summary>
        private bool IsGatherRecord(int bandTop, int height)
        {
            for (int rowNum = bandTop; rowNum < bandTop + height; rowNum++)
            {
                IRow row = _sheet.GetRow(rowNum);
                if (row == null)
                    continue;
                foreach (ICell cell in row.Cells)
                {
                    IColor colour = cell.CellStyle == null ? null : cell.CellStyle.FillForegroundColorColor;
                    byte[] rgb = colour == null ? null : colour.RGB;
                    if (rgb != null && rgb.Length >= 3 && TotalColours.Contains(string.Format("{0:X2}{1:X2}{2:X2}", rgb[0], rgb[1], rgb[2])))
                        return true;
                }
            }
            return false;
        }

        private ExcelValue ReadCell(int rowNum, DataLinkDefine link)
        {
            int colNum = link.PosX - 1;
            return new ExcelValue(_helper.GetValue(rowNum, colNum, GetField(link)), rowNum + 1, colNum + 1);
        }

        private FieldDefine GetField(DataLinkDefine link)
        {
            int fieldId;
            if (!int.TryParse(link.LinkExpression, out fieldId) || fieldId <= 0)
                return null;
            FieldDefine field;
            if (!_fields.TryGetValue(fieldId, out field))
            {
                field = _dataCtl.QueryFieldDefine(fieldId);
                _fields[fieldId] = field;
            }
            return field;
        }
    }
}
