/*
 * Holds the models behind the filter-setting page. FilterSettingFrmModel does nothing on load or
 * command. FilterSettingGridModel builds a small grid with a locked header row and column, and
 * loads three heading cells plus one floating row. GridExpend tells the grid which region and data
 * link ID each cell belongs to, using row × 5 + column for link IDs. Loading and attribute writes
 * through GridExpend are not supported and throw.
 */
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Controls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.ModelEnum;
using CaltaFen.ROL.UI2;
using System;
using System.Collections.Generic;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 表单的ViewModel
    /// </summary>
    public class FilterSettingFrmProvider : WebFromProvider, IFilterSettingFrmProvider
    {

        /// <summary>
        /// 输入的文本
        /// </summary>
        public string InputValue { get; set; }

        public int RegionId { get; set; }

        public string FieldType { get; set; }

        public int TaskId { get; set; }

        /// <summary>
        /// Maps a field name to an integer per entry; the models shown here never read or write it.
        /// </summary>
        public Dictionary<string, int> SortField { get; set; }
    }

    /// <summary>
    /// OnLoad and Command are both empty, so this form model holds provider values without acting
    /// on them.
    /// </summary>
    [Model]
    public class FilterSettingFrmModel : WebForm<IFilterSettingFrmProvider>
    {
        public FilterSettingFrmModel(string name, ScopeCode scope)
            : base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
        }

        public override void Command() { }
    }

    [Model]
    public class FilterSettingGridModel : GridForm
    {
        public const string ModelName = "FilterSetting";
        protected com.miletra.grid.GridData gridData;
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(HttpContext context)
        {
            // The base load runs first. On the first request GridExpend is installed as the data
            // source before LoadForm(1) and LoadData are called.
            base.OnLoad(context);
            if (!IsPostBack)
            {
                this.GridDataSource = new GridExpend();
                this.LoadForm(1);
                this.LoadData();
            }
        }

        /// <summary>
        /// 加载表格设定数据。
        /// </summary>
        /// <returns>表格的设定数据。</returns>
        public override com.miletra.grid.GridData LoadGridData()
        {

            // LockTopCol and LockTopRow of 1 lock row 0 and column 0 as headers. Column widths end
            // up 30, 150 and 230 for columns 0, 1 and 2.
            this.gridData = new com.miletra.grid.GridData(4, 3);
            this.gridData.setColWidths(0, 30);
            this.gridData.setRowHeights(0, 20);
            this.gridData.LockTopCol = 1;
            this.gridData.LockTopRow = 1;
            for (int c = 1; c < 3; c++)
            {
                if (c == 2)
                {
                    this.gridData.setColWidths(c, 230);
                }
                else if (c == 1)
                {
                    this.gridData.setColWidths(c, 150);
                }
                else
                {
                    this.gridData.setColWidths(c, 50);
                }
                // Only rows 1 to 3 of columns 1 and 2 are styled; row 0 and column 0 keep the
                // defaults.
                for (int r = 1; r < 4; r++)
                {
                    com.miletra.grid.GridCell cell = this.gridData.getCell(r, c);
                    // Column 1 cells are editable but not typed into, and get the system control
                    // background with grey borders.
                    if (c <= 1)
                    {
                        cell.CanModify = true;
                        cell.CanInput = false;
                        cell.HorzAlign = 3;
                        cell.BackColor = -16777201; //SystemColors.Control的颜色值
                        cell.setLEdgeColor(0x808080);    //左边框的颜色值
                        cell.REdgeColor = 0x808080;  //右边框的颜色值
                        cell.setTEdgeColor(0x808080);    //上边框的颜色值
                        cell.BEdgeColor = 0x808080;
                    }
                    if (c == 2)
                    {
                        cell.CanModify = true;
                        cell.CanInput = false;
                        cell.HorzAlign = 3;
                    }
                    // Every styled cell gets this font colour, and setCell is called after each
                    // cell is changed.
                    cell.FontColor = 0x3f;
                    this.gridData.setCell(cell);
                }
            }

            return this.gridData;
        }

        /// <summary>
        /// 保存表格数据。
        /// </summary>
        /// <param name="formData">待保存的表单数据。</param>
        /// <returns>是否保存成功。</returns>
        protected override bool SaveFormData(FormData formData)
        {
            // Region "2" is looked up when present, but nothing is written, and the method always
            // reports success.
            FormDataFload fload = (FormDataFload)formData.Fload;
            if (fload.HasRegion(2.ToString()))
            {
                FormDataFloadRegion region = (FormDataFloadRegion)fload[2.ToString()];
            }
            return true;
        }

        /// <summary>
        /// 加载表格数据。
        /// </summary>
        /// <returns>表格的数据。</returns>
        protected override FormData LoadFormData()
        {
            // The three headings go into fixed region "1" at link IDs 6, 7 and 8. Those IDs follow
            // GridExpend's row × 5 + column rule for row 1.
            string[] headNames = new string[3];
            headNames[0] = "名称";
            headNames[1] = "公式";
            headNames[2] = "编辑公式";
            FormData formData = new FormData();
            FormDataFixed fixedData = (FormDataFixed)formData.Fixed;
            FormDataFixedRegion region1 = (FormDataFixedRegion)fixedData["1"];
            region1[6.ToString()].Value = headNames[0];
            region1[7.ToString()].Value = headNames[1];
            region1[8.ToString()].Value = headNames[2];
            FormDataFload fload = (FormDataFload)formData.Fload;
            FormDataFloadRegion region2 = (FormDataFloadRegion)fload["2"];
            // Adds one floating row to region "2" with values "1", "2" and "Fx" at link IDs 11 to
            // 13, with State 1 and an empty Key.
            FormDataFloadRegionData data = new FormDataFloadRegionData();
            data[11.ToString()].Value = "1";
            data[12.ToString()].Value = "2";
            data[13.ToString()].Value = "Fx";
            data.State = 1;
            data.Key = "";
            region2.Add(data);
            return formData;
        }

        /// <summary>
        /// Maps a field type to a display label. Char, NChar, BigInt, Asset, Text and any unlisted
        /// type give an empty string; for example, Int and Numeric both give the numeric label.
        /// </summary>
        private string FieldTypeConverter(Definitions.FieldType type)
        {
            string dataType = "";
            switch (type)
            {
                case Definitions.FieldType.NVarChar:
                case Definitions.FieldType.VarChar:
                    dataType = "字符";
                    break;
                case Definitions.FieldType.Char:
                case Definitions.FieldType.NChar:
                    break;
                case Definitions.FieldType.Int:
                case Definitions.FieldType.Numeric:
                case Definitions.FieldType.SmallInt:
                    dataType = "数值";
                    break;
                case Definitions.FieldType.BigInt:
                    break;
                case Definitions.FieldType.SmallDateTime:
                case Definitions.FieldType.DateTime:
                    dataType = "日期";
                    break;
                case Definitions.FieldType.Asset:
                    break;
                case Definitions.FieldType.Text:
                    break;
                case Definitions.FieldType.VarBinary:
                case Definitions.FieldType.Blob:
                    dataType = "二进制";
                    break;
                default:
                    break;
            }
            return dataType;

        }

        /// <summary>
        /// 设置页面模型的初值
        /// </summary>
        /// <param name="provider"></param>
        private void InitFrmProvider(IFilterSettingFrmProvider provider)
        {
        }
    }
    /// <summary>
    /// Grid callbacks that place cells into regions. Row 1 belongs to fixed region "1", later rows
    /// to region "2", and column 0 of those later rows marks the floating region.
    /// </summary>
    class GridExpend : com.miletra.grid.IGridDataSource, com.miletra.grid.ITDAttributeAdapter
    {
        private bool _isPermillage;
        public string GetRegionKind(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        public bool IsPermillage
        {
            get
            {
                return this._isPermillage;
            }
            set
            {
                this._isPermillage = value;
            }
        }

        public string GetRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Row 0 belongs to no region and returns null.
            if (rowNum == 1)
            {
                return 1.ToString();
            }
            else if (rowNum > 1)
            {
                return 2.ToString();
            }
            return null;
        }

        public string GetDataLinkId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Both branches give row × 5 + column. For example, row 2, column 1 gives "11",
            // matching the floating data in LoadFormData, and row 0 gives just the column number.
            if (rowNum <= 1)
            {
                return (rowNum * 5 + colNum).ToString();
            }
            else if (rowNum > 1)
            {
                return (rowNum * 5 + colNum).ToString();
            }
            return null;
        }

        public string GetFloadRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Only column 0 of rows 2 and beyond reports floating region "2"; every other cell
            // returns null.
            if (rowNum > 1 && colNum == 0)
            {
                return 2.ToString();
            }
            return null;
        }


        public string[] AttributeNames
        {
            // "iM" is the only attribute this adapter reports.
            get { return new string[] { "iM" }; }
        }

        public com.miletra.grid.GridData LoadGridData()
        {
            throw new NotSupportedException();
        }

        public string GetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName)
        {
            // "iM" is "1" for cells in row 1 or later and column 0 to 2; any other cell or
            // attribute name gives null.
            if (rowNum >= 1 && colNum < 3)
            {
                if (attrName == "iM")
                {
                    return 1.ToString();
                }
            }
            return null;
        }

        public void SetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
            throw new NotSupportedException();
        }
    }
}
