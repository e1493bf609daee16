/*
 * Builds the grid of chosen statistic field expressions. FieldChooseGridTable configures a
 * GridControl with the FieldChooseTable model and FieldChooseTableProvider types, plus a domain
 * kept in view state. On first load, FieldChooseTable sets GridTestSource as data source, stamps a
 * random form ID on the provider and loads form and data. The AllClear command empties the initial
 * selection and reloads. LoadGridData shapes a grid with a two-column header row, and
 * GridTestSource maps row 2 to the FiledChoose floating region, with data links for its columns 1
 * and 2.
 */
using System;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using Math = System.Math;
using Guid = System.Guid;
using HttpContext = System.Web.HttpContext;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 用于统计字段的Grid展示
    /// </summary>
    [UsingModels(typeof(FieldChooseTable))]
    public class FieldChooseGridTable : ModelUserControl
    {
        protected GridControl FieldChooseGridTables;

        /// <summary>
        /// 各方分析区域
        /// </summary>
        public string Domain
        {
            // Kept in view state so the value FieldChooseCtrl sets on the first request survives
            // postbacks, when that page does not set it again.
            get { return (string)ViewState["Domain"]; }
            set { ViewState["Domain"] = value; }
        }

        /// <summary>
        /// Runs on every load, so the grid gets its model, provider and domain on postbacks as
        /// well.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            FieldChooseGridTables.ModelName = "FiledChooseGrid";
            FieldChooseGridTables.ModelType = TypeUtil.GetTypeName(typeof(FieldChooseTable));
            FieldChooseGridTables.ProviderType = TypeUtil.GetTypeName(typeof(FieldChooseTableProvider));
            FieldChooseGridTables.Domains = Domain;
            //此处为客户端检查点定义的名称
            FieldChooseGridTables.ClientModelDefine = "FieldChooseGridTableClient";
        }
    }

    /// <summary>
    /// Holds per-request state shared by FieldChooseTable and the client: the initially selected
    /// keys and the form ID.
    /// </summary>
    public class FieldChooseTableProvider : GridProvider, IFieldChooseTableProvider
    {
        /// <summary>
        /// 选中的Key
        /// </summary>
        public string[] InitSelect { get; set; }

        /// <summary>
        /// 此属性用于传递给客户端检查点
        /// </summary>
        public int GridFormId { get; set; }
    }

    [Model]
    public class FieldChooseTable : GridForm<IFieldChooseTableProvider>
    {
        public override void OnLoad(HttpContext context)
        {
            // Registered on every load, postbacks included, so the message is handled whenever it
            // arrives.
            Register<MsgInitSelectToGrid>(OnInitGrid);

            base.OnLoad(context);

            if (!IsPostBack)
            {
                GridDataSource = new GridTestSource();
                // Math.Abs of a new Guid's hash gives a non-negative random ID, for example -123
                // becomes 123; it goes to LoadForm and, through the provider, to the client.
                var gridFormId = Math.Abs(Guid.NewGuid().GetHashCode());
                Provider.GridFormId = gridFormId;
                LoadForm(gridFormId);
                LoadData();
            }
        }

        /// <summary>
        /// 初始化编辑下拉列表
        /// </summary>
        protected void OnInitGrid(object sender, MsgInitSelectToGrid msg)
        {
            // Replaces the whole selection with the message's array.
            Provider.InitSelect = msg.SelectInitInfo;
        }

        /// <summary>
        /// 命令
        /// </summary>
        public override void Command()
        {
            base.Command();

            // Base command handling runs first. Only AllClear is handled here, and its CommandArgs
            // must convert to an int, used as the form ID to reload.
            if (Provider.CommandName == "AllClear")
            {
                // Cleared before reloading, so the grid returns with nothing chosen.
                Provider.InitSelect = new string[] { };
                LoadForm(Convert.ToInt32(Provider.CommandArgs));
                LoadData();
            }
        }



        public override com.miletra.grid.GridData LoadGridData()
        {
            //加载表头名称
            var columnsName = new[] { "表达式", "说明" };

            // The indices below start at 1: columns 1 and 2 get widths and header text, and row 1
            // is the header.
            var gridData = new com.miletra.grid.GridData { ColCount = 3, RowCount = 3 };
            //设定列宽
            gridData.setColWidths(1, 150);
            gridData.setColWidths(2, 250);
            //设定首行不可见
            gridData.ScrollTopRow = 1;
            //加载表头
            for (var i = 1; i <= 2; i++)
            {
                // For i = 1 and 2 it takes cell (i, 1), makes it read-only and shows columnsName[i
                // - 1], so column 1 reads 表达式 and column 2 reads 说明.
                var gridCell = gridData.getCellEx(i, 1);
                gridCell.CanInput = false;
                gridCell.CanRead = true;
                gridCell.CanModify = false;
                gridCell.CanWrite = false;
                gridCell.DataType = 1;
                gridCell.ShowText = columnsName[i - 1];
                gridData.setCell(i, 1, gridCell);
            }
            return gridData;
        }

        /// <summary>
        /// 装载FormData
        /// </summary>
        protected override FormData LoadFormData()
        {
            var fd = new FormData();
            FormDataFload tmpFd = (FormDataFload)fd.Fload;

            var region = (FormDataFloadRegion)tmpFd["FiledChoose"];

            return fd;
        }
    }

    /// <summary>
    /// Fixed layout adapter for the grid. Row 2 is the only row with a region, floating region and
    /// data links, and only column 1 of rows after the first gets an attribute value.
    /// </summary>
    public class GridTestSource : com.miletra.grid.IGridDataSource, com.miletra.grid.ITDAttributeAdapter
    {
        public bool IsPermillage { get; set; }

        public string GetRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            if (rowNum.Equals(2))
            {
                return "FiledChoose";
            }
            return null;
        }

        public string GetDataLinkId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Column 1 maps to link "1" and column 2 to "2"; column 3 and beyond, or any other
            // row, gets null.
            if (!rowNum.Equals(2))
            {
                return null;
            }
            if (colNum < 3)
            {
                return colNum.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return null;
        }

        public string GetFloadRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            if (rowNum == 2)
            {
                return "FiledChoose";
            }
            return null;
        }

        public string GetRegionKind(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        public com.miletra.grid.GridData LoadGridData()
        {
            throw new NotSupportedException();
        }

        private readonly string[] _attributeNames = new string[] {"fIdentity",
	"fFS",
	"dF",
	"iM",
	"vM",
	"iMT",
	"tM"};

        public string[] AttributeNames
        {
            get { return _attributeNames; }
        }

        public string GetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName)
        {
            // In column 1 of rows after the first, iM is "0". Every other listed name, tM
            // included, ends as null, as do all other cells.
            if (rowNum > 1 && colNum.Equals(1))
            {
                switch (attrName)
                {
                    case "fIdentity":
                        return null;
                    case "fFS":
                        return null;
                    case "dF":
                        return null;
                    case "iM":
                        return "0";
                    case "vM":
                        return null;
                    case "iMT":
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Attribute writes are discarded.
        /// </summary>
        public void SetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {

        }
    }
}
