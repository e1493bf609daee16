/*
 * Adapts formula mapping data to a grid control: it builds the displayed grid, answers per-cell
 * region, link id and attribute queries, and copies cell values between the grid's form data and
 * the mapping data. SetArgument supplies the page model and the mapping data, and the load and
 * save methods check both first. Data row n of the current page appears on grid row n + 2, row 1
 * holds column titles, and cells are keyed "row_col" inside fixed region "00". The row count comes
 * from FormulaMappingDataManager and is cached until SetArgument resets it or LoadGridData
 * refreshes it.
 */
using System;
namespace CaltaFen.ROL.UI.Common.Mapping.FormulaMapping
{
    using System;

    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Controls.Grid;
    using CaltaFen.ROL.UI.Model;

    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
    /// <summary>
    /// Acts both as the grid's data source and as its cell attribute adapter, so the region, link
    /// id and attribute callbacks below must agree with the row and column layout LoadGridData
    /// produces.
    /// </summary>
    public class FormulaMappingGridSource : com.miletra.grid.IGridDataSource, com.miletra.grid.ITDAttributeAdapter
    {
        /// <summary>
        /// Page model whose Domain is passed to FormulaArgConst and FormulaMappingConst to obtain
        /// the scheme id, form code and task id.
        /// </summary>
        private CaltaFen.ROL.UI.Model.Common.Model _gridModel;
        /// <summary>
        /// Mapping data read on load and written on save; its ColCount sets how many grid columns
        /// are filled.
        /// </summary>
        private CaltaFen.ROL.UI.Common.Mapping.EntityMapping.FormulaMappingData _mappingData;

        /// <summary>
        /// Shortcut to the shared formula mapping constants instance, used for page size, task id
        /// and column titles.
        /// </summary>
        private CaltaFen.ROL.UI.Common.Mapping.EntityMapping.BaseMappingConst FormulaMappingConst
        {
            get
            {
                return CaltaFen.ROL.UI.Common.Mapping.EntityMapping.BaseMappingConst.FormulaMappingConst;
            }
        }


        public FormulaMappingGridSource(CaltaFen.ROL.UI.Model.Common.Model gridModel
            , CaltaFen.ROL.UI.Common.Mapping.EntityMapping.FormulaMappingData formulaData)
        {
            // Delegates to SetArgument so construction and later reuse share one initialization
            // path.
            SetArgument(gridModel, formulaData);
        }
        public void SetArgument(Model.Common.Model gridModel, FormulaMappingData formulaMappingData)
        {
            _gridModel = gridModel;
            _mappingData = formulaMappingData;
            // Resetting the cached row count to -1 forces RowCount to recompute it from the new
            // data on its next read; without this a reused instance would report the previous
            // data's row count.
            _rowCount = -1;
        }

        /// <summary>
        /// 检查参数是否都已设置
        /// </summary>
        private void CheckArgument()
        {
            // Called first by the load and save methods and by RowCount; throws when either
            // argument is still unset, naming the missing field.
            if (null == _gridModel)
            {
                throw new System.NullReferenceException("_gridModel");
            }
            if (null == _mappingData)
            {
                throw new NullReferenceException("_mappingData");
            }
            
        }
        #region IGridDataSource 成员

        public int GetPageCount()
        {
            //返回当前运行环境的页最大行数

            return FormulaMappingConst.GetPageCount();
        }

        /// <summary>
        /// 返回表格模型唯一标识
        /// </summary>
        public virtual int GetFormId()
        {
            // Casting the 64-bit ToBinary value to int keeps only its low 32 bits in an unchecked
            // context, so the result is a time-based number that normally differs from one call to
            // the next.
            return (int)(DateTime.Now.ToBinary());
        }
        /// <summary>
        /// 保存表格模型
        /// </summary>
        public bool SaveFormData(FormData formData, string formCode, int schemeId)
        {
            // formCode and schemeId come from the caller rather than from the page model, so a
            // form can be saved under a scheme or form that is no longer selected.
            CheckArgument();

            //如果表格数据为空，请先于客户端StoreData
            if (null == formData)
            {
                throw new System.ArgumentException("表格数据为空，请先于客户端StoreData");
            }

            //固定格子值
            FormDataFixed fixedData = (FormDataFixed)formData.Fixed;

            // Cells in fixed region "00" are keyed "row_col", the same keys GetDataLinkId hands to
            // the grid.
            FormDataFixedRegion regionFixedCells = (FormDataFixedRegion)fixedData["00"];//固定格子区域内0层格子

            int pageCount = FormulaMappingConst.GetPageCount();

            // The row count is recomputed for the given scheme and form instead of using the
            // RowCount cache, which reflects the page model's current selection.
            int rowCount = FormulaMappingDataManager.RowNum(_mappingData, schemeId, formCode, pageCount);

            // Grid rows start at 2 because row 1 holds titles, so grid row i maps to data row
            // index i - 2; with rowCount 3 this reads grid rows 2, 3 and 4 into indexes 0, 1 and
            // 2.
            for (int i = 2; i <= rowCount + 1; i++)
            {
                // Only columns 2 and 3 are read back: column 2 becomes the key expression and
                // column 3 the value expression, so cells "2_2" and "2_3" form the pair stored at
                // index 0.
                string rowButtonKey = i + "_2";
                string leftKeyExpression = regionFixedCells[rowButtonKey].Value;

                rowButtonKey = i + "_3";
                string rightValueExpression = regionFixedCells[rowButtonKey].Value;

                KeyValue newMapping = new KeyValue(leftKeyExpression,rightValueExpression);
                FormulaMappingDataManager.SetRowValues(_mappingData, schemeId, formCode, pageCount, i - 2, newMapping);
            }

            // Returns true whenever no exception was thrown along the way.
            return true;
        }

        /// <summary>
        /// 加载表格模型
        /// </summary>
        public FormData LoadFormData()
        {
            // Builds a fresh FormData and fills every data cell from the mapping data, using the
            // scheme and form currently selected in the page model.
            CheckArgument();

            FormData formData = new FormData();

            FormDataFixed fixedData = (FormDataFixed)formData.Fixed;

            FormDataFixedRegion regionFixedCells = (FormDataFixedRegion)fixedData["00"];//固定格子区域内0层格子

            int schemeId = FormulaArgConst.GetSchemeId(_gridModel.Domain);
                string formCode = FormulaArgConst.GetFormCode(_gridModel.Domain);
            
                int pageCount = FormulaMappingConst.GetPageCount();


                int rowCount = FormulaMappingDataManager.RowNum(_mappingData, schemeId, formCode, pageCount);

                int colCount = _mappingData.ColCount;

                int taskId = FormulaMappingConst.GetTaskId(_gridModel.Domain);
                FormulaMappingConst.FormDefineInfo formDefineInfo = null;
                // Form codes recognized by Is0FormDefineInfo use a shared FormDefineInfo instance;
                // any other code is looked up as a form definition of the current task and wrapped
                // with its ID and Code.
                if (CaltaFen.ROL.UI.Common.Mapping.EntityMapping.FormulaMappingConst.FormDefineInfo.Is0FormDefineInfo(formCode) == false)
                {

                    CaltaFen.ROL.Definitions.FormDefine gridDefine = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormByCodeInTask(taskId,
                        formCode);


                    formDefineInfo = new FormulaMappingConst.FormDefineInfo(gridDefine.ID, gridDefine.Code);
                }
                else
                {
                    formDefineInfo = CaltaFen.ROL.UI.Common.Mapping.EntityMapping.FormulaMappingConst.FormDefineInfo.Get0FormDefineInfoInstance();
                }


                string dataLinkId = string.Empty;


                if (null != _mappingData)
                {
                    // Each cell "row_col" receives the value at data row rowNum - 2 and column
                    // colNum - 1, so cell "3_2" reads row index 1, column index 1.
                    for (int rowNum = 2; rowNum <= rowCount + 1; rowNum++)
                    {
                        for (int colNum = 1; colNum <= colCount; colNum++)
                        {
                            dataLinkId = rowNum + "_" + colNum;
                            FormDataCell formCell = regionFixedCells[dataLinkId];

                            formCell.Value = FormulaMappingDataManager.GetCellValue(_mappingData,
                                                                                   schemeId,
                                                                                   formDefineInfo,
                                                                                   pageCount,
                                                                                   rowNum - 2,
                                                                                   colNum - 1);
                        }
                    }
                }

                return formData;
        }

        #endregion

        #region ITDAttributeAdapter 成员

        public string GetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName)
        {
            // For "iM", column 3 of any row above 0, title row 1 included, returns "1"; every
            // other attribute name or cell yields an empty string.
            if ("iM" == attrName)
            {
                if (rowNum > 0 && colNum == 3) return "1"; //任意行第3列背景显示
            }
            return string.Empty;
        }
        public void SetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
            // Attribute writes coming from the grid are ignored.
            return;
        }

        #endregion

        #region ITDBasicAdapter 成员

        /// <summary>
        /// Cached row count of the current page; -1 means it has not been computed yet.
        /// </summary>
        private int _rowCount = -1;


        private int RowCount
        {
            get
            {
                // Computed lazily on first read; if RowNum itself returns -1 the value stays -1
                // and an exception is thrown, so the next read tries again.
                if (_rowCount == -1)
                {
                    CheckArgument();

                    int schemeId = FormulaArgConst.GetSchemeId(_gridModel.Domain);
                    string formCode = FormulaArgConst.GetFormCode(_gridModel.Domain);

                    int pageCount = FormulaMappingConst.GetPageCount();

                    _rowCount = FormulaMappingDataManager.RowNum(_mappingData, schemeId, formCode, pageCount);

                    if (_rowCount == -1)
                    {
                        throw new System.ArgumentException("行数为-1");
                    }

                    return _rowCount;
                }

                return _rowCount;
            }
        }

        public string GetRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Cells in data rows 2 to RowCount + 1 and columns 1 to ColCount belong to fixed
            // region "00"; the title row and anything outside the data return null.
            if (rowNum > 1
                && rowNum <= RowCount + 1
                && colNum > 0
                && colNum <= _mappingData.ColCount)
                return "00";

            return null;
        }

        public string GetDataLinkId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Uses the same bounds as GetRegionId; row 4, column 2 gives "4_2", and out-of-range
            // cells give an empty string rather than null.
            if (rowNum > 1
                && rowNum <= RowCount + 1
                && colNum > 0
                && colNum <= _mappingData.ColCount)
                return rowNum + "_" + colNum;
            else
                return string.Empty;
        }

        public string GetFloadRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            return string.Empty;
        }

        public string GetRegionKind(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            return default(string);
        }
        #endregion

        #region ITDBasicAdapter 成员


        /// <summary>
        /// Load表格模型
        /// </summary>
        public com.miletra.grid.GridData LoadGridData()
        {
            // Builds the grid shown to the user: a title row followed by one row per mapping entry
            // on the current page.
            CheckArgument();

            int schemeId = FormulaArgConst.GetSchemeId(_gridModel.Domain);
            string formCode = FormulaArgConst.GetFormCode(_gridModel.Domain);
            int taskId = FormulaMappingConst.GetTaskId(_gridModel.Domain);

            FormulaMappingConst.FormDefineInfo formDefine = null;
            if (CaltaFen.ROL.UI.Common.Mapping.EntityMapping.FormulaMappingConst.FormDefineInfo.Is0FormDefineInfo(formCode) == false)
            {

                CaltaFen.ROL.Definitions.FormDefine gridDefine
                    = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormByCodeInTask(taskId,formCode);


                formDefine = new FormulaMappingConst.FormDefineInfo(gridDefine.ID, gridDefine.Code);
            }
            else
            {
                formDefine = CaltaFen.ROL.UI.Common.Mapping.EntityMapping.FormulaMappingConst.FormDefineInfo.Get0FormDefineInfoInstance();
            }

            int pageCount = FormulaMappingConst.GetPageCount();
            // Writing the cache directly lets RowCount below return the fresh count without
            // recomputing; it still throws if RowNum gave -1.
            _rowCount = FormulaMappingDataManager.RowNum(_mappingData, schemeId, formCode, pageCount);
            int colCount = _mappingData.ColCount;

            // rowCountTemp is the last grid row number: three data rows occupy grid rows 2 to 4,
            // so it is 4, and both constructor arguments are one above the highest column and row
            // numbers the loops use.
            int rowCountTemp = RowCount + 1;

            com.miletra.grid.GridData gridData = new com.miletra.grid.GridData(colCount + 1, rowCountTemp + 1);

            gridData.LockTopRow = 2;
            gridData.setColWidths(1, 500);
            gridData.setColWidths(2, 100);
            gridData.setColWidths(3, 100);

            // Only columns 1 to 3 get title cells, each locked against editing and selection,
            // centered, and titled from GridTitle at index ColNum - 1.
            com.miletra.grid.GridCell cell1 = gridData.getCellEx(1, 1);
            com.miletra.grid.GridCell cell2 = gridData.getCellEx(2, 1);
            com.miletra.grid.GridCell cell3 = gridData.getCellEx(3, 1);

            string[] gridTitle = FormulaMappingConst.GridTitle;
            // The title array must cover every column; a missing or shorter array stops grid
            // building with an exception.
            if (gridTitle == null || gridTitle.Length < colCount)
            {
                throw new System.ApplicationException("标题获取错误！无法生成GridData");
            }



            cell1.CanModify = false;
            cell1.CanSelect = false;
            cell1.CanInput = false;
            cell1.CanWrite = false;
            cell1.HorzAlign = (int)com.miletra.grid.TextAlignments.Center;
            cell1.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell1.ShowText = gridTitle[cell1.ColNum - 1];

            cell2.CanModify = false;
            cell2.CanSelect = false;
            cell2.CanInput = false;
            cell2.CanWrite = false;
            cell2.HorzAlign = (int)com.miletra.grid.TextAlignments.Center;
            cell2.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell2.ShowText = gridTitle[cell2.ColNum - 1];

            cell3.CanModify = false;
            cell3.CanSelect = false;
            cell3.CanInput = false;
            cell3.CanWrite = false;
            cell3.HorzAlign = (int)com.miletra.grid.TextAlignments.Center;
            cell3.BackColor = BaseMappingConst.GetColor("ButtonFace");
            cell3.ShowText = gridTitle[cell3.ColNum - 1];


            gridData.setCell(1, 1, cell1);
            gridData.setCell(2, 1, cell2);
            gridData.setCell(3, 1, cell3);




            for (int rowNum = 2; rowNum < rowCountTemp + 1; rowNum++)
            {
                
                for (int colNum = 1; colNum <= colCount; colNum++)
                {
                    com.miletra.grid.GridCell cell = gridData.getCellEx(colNum, rowNum);

                    // Editability is decided per column by FormulaArgConst.CanEdit with a
                    // zero-based index and applies to modifying, input and writing alike; every
                    // cell stays readable and is typed as text.
                    bool canEdit = FormulaArgConst.CanEdit(colNum - 1);
                    cell.CanModify = canEdit;
                    cell.CanRead = true;
                    cell.CanInput = canEdit;
                    cell.CanWrite = canEdit;
                    cell.DataType = (int)com.miletra.grid.CellType.Char;
                    // Every column except the last shows the mapping value at data row rowNum - 2
                    // and column colNum - 1.
                    if (colNum != colCount)
                    {
                        cell.ShowText = FormulaMappingDataManager.GetCellValue(_mappingData,
                                                                               schemeId,
                                                                               formDefine,
                                                                               pageCount,
                                                                               rowNum - 2,
                                                                               colNum - 1);
                    }
                    else
                    {
                        //最后一列 是删除列 数值为空
                        cell.ShowText = String.Empty;
                    }
                    gridData.setCell(colNum, rowNum, cell);
                }
                
            }




            return gridData;
        }



        public bool IsPermillage
        {
            get;
            set;
        }

        /// <summary>
        /// Attribute names the grid may query; GetAttrValue supplies a value only for "iM".
        /// </summary>
        private string[] _attributeNames = new string[] { "dF","iM","vM" };
        public string[] AttributeNames
        {
            get
            {
                return this._attributeNames;
            }
        }
        #endregion
    }
}
