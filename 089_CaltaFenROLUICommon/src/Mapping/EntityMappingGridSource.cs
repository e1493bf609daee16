/*
 * Connects a mapping data source to the grid control. It builds the grid layout and headers,
 * copies cell text into and out of form data, and tells the grid which form cell each grid cell is
 * bound to. Grid rows and columns count from 1 and row 1 holds the headers, so grid cell (r, c)
 * with r ≥ 2 is data row r-2, column c-1 of the current page and form cell "r_c" in region "00".
 * SaveFormData sends the edited key and value columns back through SetValue and shows any warnings
 * through the mapping constants' alert.
 */
using System;
using System.Collections.Generic;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Common.Mapping
{
    /// <summary>
    /// LoadGridData, GetRegionId and GetDataLinkId read _mappingData without a null check, and
    /// SaveFormData uses the grid model's context and domain, so both must be set before the grid
    /// uses this source.
    /// </summary>
    public class EntityMappingGridSource : IMappingGridDataSource, IGridDataSource, ITDAttributeAdapter
    {
        #region 成员

        protected IMappingDataGeneral _mappingData;
        protected MappingTableGridModel _gridModel;
        /// <summary>
        /// Attribute names reported to the grid through AttributeNames; GetAttrValue gives a value
        /// only for "iM".
        /// </summary>
        private string[] _attributeNames = new string[] { "dF", "iM", "vM" };

        #endregion//成员

        #region 构造

        public EntityMappingGridSource()
        {
        }

        public EntityMappingGridSource(MappingTableGridModel gridModel, IMappingDataGeneral entityData)
        {
            this._gridModel = gridModel;
            this._mappingData = entityData;
        }

        #endregion//构造

        #region 方法

        public virtual void SetMappingData(IMappingDataGeneral mappingData)
        {
            this._mappingData = mappingData;
        }

        public void SetModel(MappingTableGridModel gridModel)
        {
            this._gridModel = gridModel;
        }
        /// <summary>
        /// Subclasses override this to use another mapping's constants for the page size and the
        /// save alert; GetTableTitle does not go through it.
        /// </summary>
        protected virtual BaseMappingConst BaseMapConst { get { return BaseMappingConst.EntityMappingConst; } }
        #endregion

        #region IGridDataSource 成员

        public virtual FormData LoadFormData()
        {
            FormData formData = new FormData();
            FormDataFixed fixedData = (FormDataFixed)formData.Fixed;

            FormDataFixedRegion region = (FormDataFixedRegion)fixedData["00"];

            string strId = string.Empty;

            if (_mappingData != null)
            {
                // Example: with RowNum 2 and ColNum 3, rows 2 and 3 and columns 1 to 3 are filled,
                // so "2_1" gets GetCellValue(0, 0) and "3_3" gets GetCellValue(1, 2).
                for (int r = 2; r <= _mappingData.RowNum + 1; r++)
                {
                    for (int c = 1; c <= _mappingData.ColNum; c++)
                    {
                        strId = r + "_" + c;
                        FormDataCell cell = region[strId];
                        cell.Value = _mappingData.GetCellValue(r - 2, c - 1);
                    }
                }
            }

            return formData;
        }

        public virtual bool SaveFormData(FormData formData)
        {
            if (_mappingData == null)
                throw new ApplicationException("初始化表格出错，没有传入数据源，无法进行数据保存");

            FormDataFixed fixedData = (FormDataFixed)formData.Fixed;
            FormDataFixedRegion region = (FormDataFixedRegion)fixedData["00"];

            List<KeyValue> values = new List<KeyValue>();
            // Only columns 2 and 3 (key and value) are read back; the title column is display
            // only.
            for (int r = 2; r <= _mappingData.RowNum + 1; r++)
            {
                string strId = r + "_" + 2;
                string key = region[strId].Value;
                strId = r + "_" + 3;
                string value = region[strId].Value;
                values.Add(new KeyValue(key, value));
            }

            // isNew false makes the pairs update the current page's rows in place; SetValue
            // returns true in every case, so success is judged by LogInfo.
            _mappingData.SetValue(values, this._gridModel.Context, false);
            if (!string.IsNullOrEmpty(_mappingData.LogInfo))//弹出提示消息
            {
                // Returning false after the alert tells the caller that the save was not fully
                // applied, even though the rows that succeeded stay changed.
                BaseMapConst.AlertMessage(_mappingData.LogInfo, this._gridModel.Domain);
                return false;
            }
            return true;
        }

        #region IMappingGridDataSource 成员

        public int GetCurrentPage()
        {
            throw new NotImplementedException();
        }

        public int GetPageCount()
        {
            return BaseMapConst.GetPageCount();
        }

        public virtual int GetFormId()
        {
            // The id comes from the current time's 64-bit binary form cast to int.
            return (int)DateTime.Now.ToBinary();
        }

        #endregion

        #endregion//IGridDataSource 成员

        #region ITDAttributeAdapter 成员

        public virtual string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            if (attrName == "iM") //是否是比例
            {
                // For "iM", column 3 of every row after row 0 gets "1"; all other attributes and
                // cells get an empty string.
                if (rowNum > 0 && colNum == 3)
                    return "1";
            }
            return string.Empty;
        }

        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
        }

        public bool IsPermillage
        {
            get; set;
        }

        public virtual string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            // These are the same bounds as the cells written by LoadFormData, so only the current
            // page's data cells belong to region "00"; headers and cells outside get null.
            if (rowNum > 1 && rowNum <= _mappingData.RowNum + 1 && colNum > 0 && colNum <= _mappingData.ColNum)
                return "00";
            return null;
        }

        public virtual string GetDataLinkId(GridData gridData, int rowNum, int colNum)
        {
            // The link id matches the form cell id "row_col" used by LoadFormData and
            // SaveFormData, which ties each grid cell to its form value.
            if (rowNum > 1 && rowNum <= _mappingData.RowNum + 1 && colNum > 0 && colNum <= _mappingData.ColNum)
                return rowNum + "_" + colNum;
            return string.Empty;
        }

        public virtual string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            return string.Empty;
        }

        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        public string[] AttributeNames
        {
            get { return this._attributeNames; }
        }

        #endregion

        protected virtual string[] GetTableTitle()
        {
            // Titles come straight from the entity mapping constants and not from BaseMapConst, so
            // a subclass with other titles overrides this method.
            return BaseMappingConst.EntityMappingConst.GridTitle;
        }

        public virtual GridData LoadGridData()
        {
            int colNum = _mappingData.ColNum;
            // One row more than the page's data rows, to hold the header row.
            int rowNum = _mappingData.RowNum + 1;

            GridData gridData = new GridData(colNum + 1, rowNum + 1);   //grid有序号
            gridData.LockTopRow = 2;     //两行标题
            gridData.setColWidths(1, 500);  //设置列宽
            gridData.setColWidths(2, 150);
            gridData.setColWidths(3, 150);

            //两种row, 第一种,表头 第二种,正常数据行
            //c1_1,c1_2,c1_3 第一行
            //c2_1,c2_2,c2_3 c2_4 第二行到结束

            GridCell cell1 = gridData.getCellEx(1, 1);
            GridCell cell2 = gridData.getCellEx(2, 1);
            GridCell cell3 = gridData.getCellEx(3, 1);

            string[] titles = GetTableTitle();
            // Each header cell reads titles[column - 1], so there must be at least one title per
            // column.
            if (titles == null || titles.Length < colNum)
                throw new ApplicationException("标题获取错误！无法生成GridData");

            cell1.CanModify = false;   //标题设为不可修改
            cell1.CanSelect = false;
            cell1.CanInput = false;
            cell1.CanWrite = false;
            cell1.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell1.HorzAlign = (int)TextAlignments.Center;  //居中
            cell1.ShowText = titles[cell1.ColNum - 1];

            cell2.CanModify = false;   //标题设为不可修改
            cell2.CanSelect = false;
            cell2.CanInput = false;
            cell2.CanWrite = false;
            cell2.HorzAlign = (int)TextAlignments.Center;  //居中
            cell2.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell2.ShowText = titles[cell2.ColNum - 1];

            cell3.CanModify = false;
            cell3.CanSelect = false;
            cell3.CanInput = false;
            cell3.CanWrite = false;
            cell3.HorzAlign = (int)TextAlignments.Center;  //居中
            cell3.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell3.ShowText = titles[cell3.ColNum - 1];

            gridData.setCell(1, 1, cell1);
            gridData.setCell(2, 1, cell2);
            gridData.setCell(3, 1, cell3);

            // Data rows run from grid row 2 up to RowNum + 1, the same range GetRegionId accepts;
            // each cell's editability follows CanEdit for its zero-based column.
            for (int row = 2; row < rowNum + 1; row++)
            {
                for (int col = 1; col <= colNum; col++)
                {
                    GridCell cell = gridData.getCellEx(col, row);
                    bool canEdit = _mappingData.CanEdit(col - 1);
                    cell.CanModify = canEdit;
                    cell.CanRead = true;
                    cell.CanInput = canEdit;
                    cell.CanWrite = canEdit;
                    cell.DataType = (int)CellType.Number;

                    // The last column's text is left blank here, so its content comes only from
                    // LoadFormData, which writes every column.
                    if (col != colNum)
                        cell.ShowText = _mappingData.GetCellValue(row - 2, col - 1);
                    else
                        cell.ShowText = string.Empty; //最后一列隐藏

                    gridData.setCell(col, row, cell);
                }
            }

            return gridData;
        }

    }
}
