/*
 * Describes the layout and per-cell attributes of the entity management grid: a header row of
 * field titles and one input row below it, with one column per field after column 0. Columns
 * follow main fields, then other fields, the same order EntityManageGrid uses for its form data.
 * LoadGridData builds the cells and column widths. The IGridDataSource methods tie data cells to
 * region "00" and to field codes. GetAttrValue answers the names in AttributeNames, several of
 * which depend on the reference view found by getEntityViewDefine and cached per column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Library.Security;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI2;
using CaltaFen.JFCommon;
using CaltaFen.Nep.SDK;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.JavaLib;
using com.miletra.grid;
namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体管理Grid数据源
    /// </summary>
    public class EntityManageGridDataSource : IGridDataSource, ITDAttributeAdapter
    {
        internal EntityViewDefine EntityViewDefine { get; set; }

        internal int TableId { get; set; }

        internal ICollection<FieldDefine> FieldsInfo { get; set; }

        private List<FieldDefine> MainFieldDefines { get { return this.FieldDefineHelper.MainFields; } }

        private List<FieldDefine> OtherFieldDefines { get { return this.FieldDefineHelper.OtherFields; } }

        List<FieldDefine> _AllFieldDefines;

        /// <summary>
        /// Fetched from FieldDefineHelper on first use and kept afterwards, so FieldDefineHelper
        /// must be set before the first access.
        /// </summary>
        private List<FieldDefine> AllFieldDefines { get { if (_AllFieldDefines == null) _AllFieldDefines = this.FieldDefineHelper.AllFields; return _AllFieldDefines; } }

        internal FieldDefineHelper FieldDefineHelper { get; set; }

        internal TableDefine TableDefine { get; set; }

        internal IEntityTable EntityTable { get; set; }

        internal IList<IDataRow> EntityRows { get; set; }

        bool _isPermillage = false;

        /// <summary>
        /// 是否可以显示为千分比
        /// </summary>
        public bool IsPermillage
        {
            get { return _isPermillage; }
            set { _isPermillage = value; }
        }

        #region IGridDataSource 成员
        /// <summary>
        /// Rows below 2 and column 0 have no data link. Column c maps to field c - 1; with 2 main
        /// fields, column 4 gives OtherFieldDefines[1].Code.
        /// </summary>
        public string GetDataLinkId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            if (rowNum < 2 || colNum < 1) return null;
            int descCol = colNum - 1;
            var fd = descCol < MainFieldDefines.Count ? MainFieldDefines[descCol] : OtherFieldDefines[descCol - MainFieldDefines.Count];
            return fd.Code;
        }

        public string GetFloadRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Only the cell at row 2, column 0 anchors float region "00", the region LoadFormData
            // fills with one entry per entity row.
            if (rowNum == 2 && colNum == 0)
                return "00";
            return null;
        }

        public string GetRegionKind(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Every data cell (row 2 or later, column 1 or later) belongs to region "00".
            if (rowNum < 2 || colNum < 1)
                return null;
            return "00";
        }

        public string GetRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            if (rowNum < 2 || colNum < 1) return null;
            return "00";
        }
        #endregion

        #region ITDAttributeAdapter 成员
      
        /// <summary>
        /// The five names GetAttrValue answers; SetAttrValue accepts the same names without storing
        /// anything.
        /// </summary>
        private string[] __AttributeNames = new string[] {"dF","iM","vM","nC","oP"};
        public string[] AttributeNames
        {
            get
            {
                return __AttributeNames;
            }
        }

        public com.miletra.grid.GridData LoadGridData()
        {
            int vcolNum = MainFieldDefines.Count + OtherFieldDefines.Count;//列数
            com.miletra.grid.GridData gridData = new com.miletra.grid.GridData();
            gridData.RowCount = 3;
            gridData.ColCount = vcolNum + 1;

            gridData.LockTopRow = 2;
            // In the loop, rowNum carries the column index i + 1, as passed to setColWidths and
            // getEntityViewDefine. cellNum = 1 and df_dataRow = 2 give the header and input
            // positions.
            int rowNum = 1, cellNum = 1;
            int df_dataRow = 2;
            gridData.setRowHeights(0, 20);

            for (int i = 0; i < vcolNum; i++)
            {
                rowNum = i + 1;
                FieldDefine fd = i < MainFieldDefines.Count ? MainFieldDefines[i] : OtherFieldDefines[i - MainFieldDefines.Count];

                GridCell cell = gridData.getCellEx(rowNum, cellNum); //创建格子
                cell.FontColor = HtmlColor.Parse("#000000");
                cell.BackColor = HtmlColor.Parse("#ccff55");
                cell.HorzAlign = 3;
                cell.CanInput = false;
                cell.CanRead = true;
                cell.CanModify = false;
                cell.CanWrite = false;
                cell.ShowText = fd.Title ?? "";
                // Main-field titles get a different font color, overriding the black set above.
                if (i < MainFieldDefines.Count)
                    cell.FontColor = HtmlColor.Parse("#ffaa55");
                gridData.setCell(rowNum, cellNum, cell); //在表格中添加格子

                #region setColWidth
                // Width starts from the field's own calculation and becomes 150 for columns with a
                // reference view. It is raised to 15 per title character and capped at 300: a
                // 12-character title gives at least 180, while a 25-character title gives 375,
                // capped to 300.
                int width = GridDataConverter.CalculateColWidth(fd);
                EntityViewDefine evd = getEntityViewDefine(rowNum);
                if (evd != null)
                    width = 150;
                width = Math.Max(width, (fd.Title ?? "").Length * 15);
                gridData.setColWidths(rowNum, width > 300 ? 300 : width);
                #endregion

                // Writability comes from the field's position in EntityTable.FieldsInfo and
                // applies only to the input cell; the header cell is always read-only.
                bool canWrite = FieldDefineHelper.CanWrite(EntityTable.FieldsInfo, EntityTable.FieldsInfo.IndexOf(fd), false);

                cell = gridData.getCellEx(rowNum, df_dataRow);
                cell.FontColor = HtmlColor.Parse("#000000");
                cell.HorzAlign = 1;
                cell.CanInput = true;
                cell.CanRead = true;
                cell.CanModify = canWrite;
                cell.CanWrite = canWrite;
                // Date and DateTime get DataType 5, and Number, Amount and PercentValue get 2 with
                // HorzAlign 2. Boolean gets 4; other types keep the cell's default type and left
                // alignment.
                if (fd.Type == FieldType.Date || fd.Type == FieldType.DateTime)
                {
                    cell.DataType = 5;
                }
                else {
                    if (fd.Type == FieldType.Number || fd.Type == FieldType.Amount || fd.Type == FieldType.PercentValue)
                    {
                        cell.DataType = 2;
                        cell.HorzAlign = 2;
                    }
                    else
                    {
                        if (fd.Type == FieldType.Boolean)
                        {
                            cell.DataType = 4;
                        }
                    }
                }

                gridData.setCell(rowNum, df_dataRow, cell);

            }
            return gridData;
        }
        /// <summary>
        /// Cache keyed by column number. Null results are stored too, so a column without a view is
        /// not looked up again. The ContainsKey check keeps Add from hitting a duplicate key.
        /// </summary>
        Dictionary<int, EntityViewDefine> tempFindedViews = new Dictionary<int, EntityViewDefine>();
        internal EntityViewDefine getEntityViewDefine(int colNum)
        {
            EntityViewDefine evd = null;
            if (tempFindedViews.ContainsKey(colNum))
                return tempFindedViews[colNum];
            int descCol = colNum - 1;
            FieldDefine fd = descCol < MainFieldDefines.Count ? MainFieldDefines[descCol] : OtherFieldDefines[descCol - MainFieldDefines.Count];
            // Only fields with a ReferField can have a view; all others end at the cached null
            // below.
            if (fd.ReferField > 0)
            {
                FieldDefine rfd = EntityUtil.GetFieldDefine(fd.ReferField);
                // When the referenced field belongs to this same table, views are searched by
                // ParentPointerFieldID. The current view is preferred, then the first other match.
                if (TableId == rfd.OwnerTableID)
                {
                    List<EntityViewDefine> allEntityViews = EntityUtil.GetAllViewsByTableId(TableId);
                    List<EntityViewDefine> listFind = allEntityViews.FindAll(t => t.ParentPointerFieldID == fd.ID && t.ID == EntityViewDefine.ID);
                    if (listFind.Count() > 0)
                    {
                        tempFindedViews.Add(colNum, listFind.ElementAt(0));
                        return listFind.ElementAt(0);//同一视图
                    }
                    listFind = allEntityViews.FindAll(t => t.ParentPointerFieldID == fd.ID);
                    if (listFind.Count() > 0)
                    {
                        tempFindedViews.Add(colNum, listFind.ElementAt(0));
                        return listFind.ElementAt(0);//取第一个自定义的视图
                    }
                    // This fallback is returned without being cached, so later calls for the
                    // column repeat the search.
                    return EntityViewDefine;//返回当前视图
                }
                // A field referring to another table uses that field's default view. If there is
                // none, null is cached.
                evd = EntityUtil.GetDefaultViewByFieldDefine(fd.ReferField);
                if (evd != null)
                {
                    tempFindedViews.Add(colNum, evd);
                    return evd;
                }
            }
            tempFindedViews.Add(colNum, null);
            return null;
        }

        public string GetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName)
        {
            if (rowNum < 2 || colNum < 1)
                return null;
            // Applies only to data cells: dF gives the reference view's ID, or null when the
            // column has none.
            if (attrName == "dF")
            {
                EntityViewDefine evd = getEntityViewDefine(colNum);
                if (evd != null)
                    return evd.ID.ToString();
            }
            else
            {
                if (attrName == "iM")
                {
                    EntityViewDefine evd = getEntityViewDefine(colNum);
                    if (evd != null)
                    {
                        // The field is taken from AllFieldDefines at colNum - 1.
                        FieldDefine fd = AllFieldDefines[colNum - 1];
                        // The code depends on three flags. With AllowUndDeineCode and
                        // AllowMultSelect both true and AllowNotLeafNodeRefer false, the result is
                        // "25"; with all three false, it is "2".
                        if (fd.AllowUndDeineCode)
                        {
                            if (fd.AllowMultSelect && fd.AllowNotLeafNodeRefer) return "27";
                            if (fd.AllowMultSelect) return "25";
                            if (fd.AllowNotLeafNodeRefer) return "26";
                            return "3";
                        }
                        else
                        {
                            if (fd.AllowMultSelect && fd.AllowNotLeafNodeRefer) return "19";
                            if (fd.AllowMultSelect) return "17";
                            if (fd.AllowNotLeafNodeRefer) return "18";
                            return "2";
                        }
                    }
                }
                else
                {
                    if (attrName == "vM")
                    {
                        EntityViewDefine evd = getEntityViewDefine(colNum);
                        if (evd != null)
                            return "3";
                    }
                    else
                        if (attrName == "nC") return "1";
                        else
                        {
                            // oP is "0", and nC just above is "1", for every data cell regardless
                            // of field.
                            if (attrName == "oP") return "0";
                        }
                }

            }
            // Unknown names, and dF, iM or vM on columns without a view, give null.
            return null;
        }

        public void SetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
        }
        #endregion
    }
}
