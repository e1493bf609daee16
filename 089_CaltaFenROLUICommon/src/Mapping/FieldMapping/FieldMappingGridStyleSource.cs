/*
 * Grid data source for the field-mapping table: it reads the selected form's layout, regions and
 * data links from the runtime view controller and puts the mapped field code held by
 * FieldMappingData into each bound cell. Loading decodes the grid from the form's binary layout
 * and opens bound cells for input when the tab is editable. It then builds FormData region by
 * region: each link's numeric field id is resolved to a field definition, and then to a mapped
 * code through FieldMappingArgConst.GetFieldCode. Saving makes the same walk in reverse and passes
 * each cell's value to SetFieldCode. The constructor indexes the form's data links by position,
 * and the form definition, grid data and region list are cached on first use, so one instance
 * stays tied to the form that was selected when those caches were filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.grid;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.UI.Common.Mapping.FieldMapping
{
    /// <summary>
    /// 指标映射Grid数据源
    /// 为什么要对Grid进行部分修改：1，需要对不同tabIndex显示数据不同。2，因为数据是从数据库获得的，不是从服务端获得。
    /// 使用的grid版本没有对单元格进行判断的接口（如果hashmap的key为空判断相应第i行第j列的结果），故无法使用grid服务器端合并功能
    /// 故改掉grid.js
    /// 注意：gridData.getCell获得数据非当前单元格数据而是原始数据，故使用gridData.getCellEx，但未进行测试，甚至很可能返回空。
    /// </summary>
    public class FieldMappingGridStyleSource : IGridDataSource, ITDAttributeAdapter
    {
        /// <summary>
        /// 表单定义
        /// </summary>
        private FormDefine _formDefine;
        /// <summary>
        /// 表格数据
        /// </summary>
        private GridData _gridData;
        /// <summary>
        /// 数据区域
        /// </summary>
        private IList<DataRegionDefine> _dataRegions;

        /// <summary>
        /// 所属域
        /// </summary>
        protected ModelDomain _domain;

        /// <summary>
        /// 运行时试图控制器
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// 数据定义运行时控制器
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// 构造对象并缓冲所有的数据区域。
        /// </summary>
        /// <param name="domain"></param>
        public FieldMappingGridStyleSource(ModelDomain domain)
        {
            // _domain must be set before GetFormId is called below, since the form id is read from
            // this domain.
            _domain = domain;
            // The map is filled only once, here; links added to the form afterwards are not seen
            // by this instance.
            _rowNumDataLinkDic = new Dictionary<string, DataLinkDefine>();
            IList<DataLinkDefine> allDataLinksInForm = this._runTimeViewController.GetAllLinksInForm(this.GetFormId());
            foreach (var dl in allDataLinksInForm)
            {
                // The key is PosX_PosY, and GetDataLink builds col_row, so PosX is the column and
                // PosY the row. A link at PosX 3, PosY 5 is stored as "3_5" and found by
                // GetDataLink(5, 3). When two links share a position, only the last one is kept.
                this._rowNumDataLinkDic[dl.PosX + "_" + dl.PosY] = dl;
            }
        }
        /// <summary>
        /// 由第i行第j列查DataLinkDefine
        /// </summary>
        private Dictionary<string, DataLinkDefine> _rowNumDataLinkDic;

        /// <summary>
        /// 获取一个单元格（rowNum，colNum位置）的数据区域的ID
        /// </summary>
        /// <param name="rowNum">行数</param>
        /// <param name="colNum">列数</param>
        /// <returns>数据区域的ID</returns>
        public string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            // Row 0 and column 0 return null here; GetFloadRegionId covers the positions where
            // exactly one of them is 0.
            if (rowNum > 0 && colNum > 0)
            {
                // Simple regions come first in DataRegions but match neither branch; they are
                // found only through the data link fallback below.
                foreach (var region in this.DataRegions)
                {
                    if (region.RegionKind == DataRegionKind.DATA_REGION_COL_LIST ||
                        region.RegionKind == DataRegionKind.DATA_REGION_ROW_LIST)
                    {
                        // Row and column list regions match on the row range alone, while a row
                        // header region matches on the column range alone; the first match in list
                        // order wins.
                        if (rowNum >= region.RegionTop && rowNum <= region.RegionBottom)
                        {
                            return region.ID.ToString();
                        }
                    }
                    else if (region.RegionKind == DataRegionKind.DATA_REGION_ROW_HEADER &&
                        colNum >= region.RegionLeft && colNum <= region.RegionRight)
                    {
                        return region.ID.ToString();
                    }
                }
                // For cells in simple regions the region comes from the link's DataRegionID; a
                // cell with no link gives null.
                DataLinkDefine link = GetDataLink(rowNum, colNum);
                if (link != null)
                {
                    return link.DataRegionID + "";
                }
            }
            return null;
        }

        /// <summary>
        /// 获取一个单元格（rowNum，colNum位置）对应的数据连接的ID
        /// </summary>
        /// <param name="rowNum">行数</param>
        /// <param name="colNum">列数</param>
        /// <returns>数据连接ID</returns>
        public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
        {
            DataLinkDefine dataLink = GetDataLink(rowNum, colNum);
            // Gives an empty string, not null, when no link sits at the position.
            return dataLink == null ? string.Empty : dataLink.ID + "";
        }

        /// <summary>
        /// 获得表单定义
        /// </summary>
        /// <returns></returns>
        public int GetFormId()
        {
            // Read from the domain on every call, not cached.
            return FieldMappingArgConst.GetFormId(_domain);
        }

        /// <summary>
        /// 由于需要改造动态调试界面，让动态调试界面能够查看指标映射信息，而又不修改，因此添加此方法
        /// 但是没有使用到，指标映射中没有使用动态调试界面
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <param name="attrName"></param>
        public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            if (rowNum > 0 && colNum > 0)
            {
                DataLinkDefine dataLink = this.GetDataLink(rowNum, colNum);
                if (dataLink != null)
                {
                    // "iM" reports editability as "1" or "0", and "roc" gives the opposite; for
                    // example, on tab 2 "iM" is "1" and "roc" is "0". Any other name, and any
                    // unbound or header cell, gives an empty string.
                    if (attrName == "iM")
                    {
                        return FieldMappingArgConst.GetCanEdit(_domain);
                    }
                    else if (attrName == "roc")
                    {
                        return FieldMappingArgConst.GetCanEdit(_domain) == "1" ? "0": "1";//服务端读取值请与客户端相反
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 错误方法
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <param name="attrName"></param>
        /// <param name="attrValue"></param>
        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
            // Attribute values are derived from the tab, so writing them is not supported.
            throw new NotSupportedException();
        }
        /// <summary>
        /// 取得DataLink
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <returns></returns>
        protected DataLinkDefine GetDataLink(int rowNum, int colNum)
        {
            string key = colNum + "_" + rowNum;//格式为col_row
            DataLinkDefine rsDefine = null;
            // A null entry stored under the key is treated the same as a missing key.
            if (_rowNumDataLinkDic.TryGetValue(key, out rsDefine) && rsDefine != null)
            {
                return rsDefine;
            }
            return null;
        }

        /// <summary>
        /// 获取浮动数据区域的ID
        /// 有指标映射时不可能调用，因为指标映射表格非浮动形式
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <returns></returns>
        public virtual string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            // Only header positions pass, where exactly one of row and column is 0; && binds
            // tighter than ||, so this reads as two separate cases. For example (row 4, col 0) and
            // (row 0, col 2) are checked, while (0, 0) and (4, 2) return null.
            if (colNum == 0 && rowNum != 0 || rowNum == 0 && colNum != 0)
            {
                // Needs a loaded form definition; regions are then matched with the same rules as
                // in GetRegionId.
                if (this.FormDefine != null && this.DataRegions != null)
                {
                    foreach (var region in this.DataRegions)
                    {
                        // 判断region是否浮动行DataRegionDefine（RegionKind != DATA_REGION_SIMPLE）
                        // 判断位置是否在区域内
                        // 如果满足返回DataRegionDefine中的ID（ID为从数据库获得的真实id，非假id）
                        if (region.RegionKind == DataRegionKind.DATA_REGION_COL_LIST || region.RegionKind == DataRegionKind.DATA_REGION_ROW_LIST)
                        {
                            if (rowNum >= region.RegionTop && rowNum <= region.RegionBottom)
                            {
                                return region.ID.ToString();
                            }
                        }
                        else if (region.RegionKind == DataRegionKind.DATA_REGION_ROW_HEADER &&
                                    colNum >= region.RegionLeft && colNum <= region.RegionRight)
                        {
                            return region.ID.ToString();
                        }
                    }
                }
            }
            return null;
        }
        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            // Always null: this source never reports a region kind.
            return null;
        }

        /// <summary>
        /// 取得表单定义
        /// </summary>
        private FormDefine FormDefine
        {
            get
            {
                // A null result is not cached, so the query repeats on the next access.
                if (_formDefine == null)
                {
                    _formDefine = _runTimeViewController.QueryFormById(this.GetFormId());
                }
                return _formDefine;
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        public virtual GridData LoadGridData()
        {
            //如果格式为空
            if (_gridData == null && this.FormDefine != null &&
                this.FormDefine.BinaryData != null && this.FormDefine.BinaryData.Length > 0)
            {
                // Decoded only once; later calls return this same object, so the cell rights set
                // below stay as they were on the first load.
                _gridData = GridData.bytesToGrid(this.FormDefine.BinaryData);
                //是否编辑
                if (FieldMappingArgConst.IsCanEdit(_domain))//tab0看效果不可编辑，后面的可编辑
                {
                    // Every position with a data link, including row 0 and column 0, is opened for
                    // input, modification and writing; unbound cells keep the rights from the
                    // stored layout.
                    int rowCount = _gridData.RowCount;
                    int colCount = _gridData.ColCount;
                    for (int rowNum = 0; rowNum < rowCount; rowNum++)
                    {
                        for (int colNum = 0; colNum < colCount; colNum++)
                        {
                            DataLinkDefine dataLink = GetDataLink(rowNum, colNum);
                            if (dataLink != null)
                            {
                                GridCell cell = _gridData.getCellEx(colNum, rowNum);
                                cell.CanInput = true;
                                cell.CanModify = true;
                                cell.CanWrite = true;
                                _gridData.setCell(colNum, rowNum, cell);
                            }
                        }
                    }
                }
            }
            return _gridData;
        }
        /// <summary>
        /// 是否千分位
        /// </summary>
        public bool IsPermillage
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        public string[] AttributeNames
        {
            get
            {
                // A new array is built on each call, so a caller that changes it does not affect
                // other callers.
                return new string[] { "dF", "iM", "vM", "rOC"};
            }
        }

        /// <summary>
        /// 从数据访问层获取当前表单下面所有的数据区域集合，这个集合中有FormUtilService中的构造，所以需设置一次。
        /// </summary>
        private IList<DataRegionDefine> DataRegions
        {
            get
            {
                if (_dataRegions == null)
                {
                    // Simple regions are placed first and all other kinds after them, each group
                    // keeping its original order; for example [list A, simple B, header C] becomes
                    // [B, A, C].
                    _dataRegions = new List<DataRegionDefine>();
                    IList<DataRegionDefine> regions = this._runTimeViewController.GetAllRegionsInForm(this.GetFormId());
                    foreach (var region in regions)
                    {
                        if (region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                        {
                            _dataRegions.Add(region);
                        }
                    }

                    foreach (var region in regions)
                    {
                        // Contains keeps regions already added in the first pass from appearing
                        // twice.
                        if (!_dataRegions.Contains(region))
                        {
                            _dataRegions.Add(region);
                        }
                    }
                }
                // Built once per instance and not refreshed if the selected form changes.
                return _dataRegions;
            }
        }
        /// <summary>
        /// 保存表单
        /// </summary>
        /// <param name="formData"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public virtual bool SaveFormData(FormData formData, int formId)
        {
            // A null formData is rejected before any lookup.
            if (formData == null)
            {
                throw new ArgumentNullException("formData");
            }
            List<DataRegionDefine> dataRegionDefineList = new List<DataRegionDefine>();
            // Regions are queried fresh for the given form id instead of using the cached
            // DataRegions, and they are ordered the same way, simple regions first.
            IList<DataRegionDefine> regions = this._runTimeViewController.GetAllRegionsInForm(formId);
            foreach (var region in regions)
            {
                if (region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                {
                    dataRegionDefineList.Add(region);
                }
            }

            foreach (var region in regions)
            {
                if (!dataRegionDefineList.Contains(region))
                {
                    dataRegionDefineList.Add(region);
                }
            }
            // A form with no regions counts as a successful save.
            if (dataRegionDefineList == null || dataRegionDefineList.Count < 1)
            {
                return true;
            }
            else
            {
                //运行时表单控制器
                var runTimeFormController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // The form code and task id are fetched once and shared by every SetFieldCode call
                // below.
                FormDefine formDefine = runTimeFormController.QueryFormById(formId);
                int taskId = FieldMappingArgConst.GetTaskId(_domain);
                // 根据表单定义编写循环调赋值调用设置赋值值
                foreach (var d in dataRegionDefineList)
                {
                    if (d != null)
                    {
                        //Grid所有涉及到的DataLinkDefine
                        IList<DataLinkDefine> dataLinkDefList = this._runTimeViewController.GetAllLinksInRegion(d.ID);
                        if (d.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                        {
                            // Fixed values are found by region id and then by data link id, the
                            // same keys RegionQuery uses when loading.
                            FormDataFixed fixedData = (FormDataFixed)formData.Fixed;
                            FormDataFixedRegion region = (FormDataFixedRegion)fixedData[d.ID.ToString()];
                            foreach (var dataLink in dataLinkDefList)
                            {
                                var cell = region[dataLink.ID.ToString()];
                                int fieldId = 0;
                                // A LinkExpression that is not an integer leaves fieldId at 0, so
                                // that link is skipped; only links whose expression is a field id
                                // are saved.
                                int.TryParse(dataLink.LinkExpression, out fieldId);
                                //指标绑定的正常值
                                if (fieldId != 0)
                                {
                                    var fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                                    if (fieldDefine != null)
                                    {
                                        // The cell's current value becomes the mapped code for
                                        // this field code, form code, owner table and task.
                                        FieldMappingArgConst.SetFieldCode(_domain, fieldDefine.Code, formDefine.Code, cell.Value, fieldDefine.OwnerTableID, taskId);
                                    }
                                }
                            }
                        }
                        else//浮动行，浮动列，没有使用此功能，未经过仔细检查
                        {
                            FormDataFload floadData = (FormDataFload)formData.Fload;
                            FormDataFloadRegion floadRegion = (FormDataFloadRegion)floadData[d.ID.ToString()];
                            // Each stored float row is walked, using the region id as the key into
                            // formData.Fload.
                            int count = floadRegion.Count;
                            for (int i = 0; i < count; i++)
                            {
                                var row = (FormDataFloadRegionData)floadRegion[i];
                                foreach (var dataLink in dataLinkDefList)
                                {
                                    // A RowsInFloatRegion of 0 or less is treated as 1.
                                    int rows = 1;
                                    if (d.RowsInFloatRegion > 0)
                                    {
                                        rows = d.RowsInFloatRegion;
                                    }
                                    for (int rowIndex = 0; rowIndex < rows; rowIndex++)
                                    {
                                        var cell = row[dataLink.ID.ToString()];
                                        int fieldId = 0;
                                        int.TryParse(dataLink.LinkExpression, out fieldId);
                                        //指标绑定的正常值
                                        if (fieldId != 0)
                                        {
                                            var fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                                            if (fieldDefine != null)
                                            {
                                                FieldMappingArgConst.SetFieldCode(_domain, fieldDefine.Code, formDefine.Code, cell.Value, fieldDefine.OwnerTableID, taskId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Returns true once every region has been walked; failures reach the caller as
                // exceptions instead.
                return true;
            }
        }
        /// <summary>
        /// 加载表格数据
        /// </summary>
        /// <returns></returns>
        public virtual FormData LoadFormData()
        {
            FormData formData = new FormData();
            IList<DataRegionDefine> dataRegionDefinelist = this.DataRegions;
            // A form with no regions yields null rather than an empty FormData.
            if (dataRegionDefinelist == null || dataRegionDefinelist.Count < 1)
            {
                return null;
            }
            else
            {
                FormData data;
                foreach (var d in dataRegionDefinelist)
                {
                    // Each region is queried into its own FormData, and only its entry keyed by
                    // the region id is copied into the result.
                    data = GetRegData(d);
                    if (data.Fixed.Count != 0 || data.Fload.Count != 0)
                    {
                        // Every non-simple kind counts as floating here, so those regions copy
                        // their Fload entry while simple regions copy their Fixed entry.
                        if (IsFloadRow(d) || IsFloadColumn(d))
                        {
                            // Dictionary.Add throws ArgumentException if two regions in the list
                            // share an id.
                            if (data.Fload.Count > 0)
                            {
                                ((Dictionary<string, object>)formData.Fload).Add(d.ID.ToString(), data.Fload[d.ID.ToString()]);
                            }
                        }
                        else
                        {
                            if (data.Fixed.Count > 0)
                            {
                                ((Dictionary<string, object>)formData.Fixed).Add(d.ID.ToString(), data.Fixed[d.ID.ToString()]);
                            }
                        }
                        // Definitions and Tags entries are carried over only when the region query
                        // produced them.
                        if (data.Definitions.Count > 0)
                        {
                            ((Dictionary<string, object>)formData.Definitions).Add(d.ID.ToString(), data.Definitions[d.ID.ToString()]);
                        }
                        if (data.Tags.Count > 0)
                        {
                            ((Dictionary<string, object>)formData.Tags).Add(d.ID.ToString(), data.Tags[d.ID.ToString()]);
                        }
                    }
                }
                return formData;
            }
        }
        /// <summary>
        /// 判断是否为浮动行
        /// </summary>
        /// <param name="dataRegionDefine"></param>
        /// <returns></returns>
        private bool IsFloadRow(DataRegionDefine dataRegionDefine)
        {
            if (dataRegionDefine != null && dataRegionDefine.RegionKind != DataRegionKind.DATA_REGION_SIMPLE)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否为浮动列
        /// </summary>
        /// <param name="dataRegionDefine"></param>
        /// <returns></returns>
        private bool IsFloadColumn(DataRegionDefine dataRegionDefine)
        {
            if (dataRegionDefine != null && dataRegionDefine.RegionKind == DataRegionKind.DATA_REGION_ROW_HEADER)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取表单数据
        /// </summary>
        /// <param name="dataRegionDefine"></param>
        /// <returns></returns>
        private FormData GetRegData(DataRegionDefine dataRegionDefine)
        {
            FormData formData = new FormData();
            IList<DataLinkDefine> dataLinkDefList = _runTimeViewController.GetAllLinksInRegion(dataRegionDefine.ID);
            // A region without links returns a FormData in which no region was queried.
            if (dataLinkDefList == null || dataLinkDefList.Count < 1)
            {
                return formData;
            }
            RegionQuery(formData, dataRegionDefine, dataLinkDefList);
            return formData;
        }
        /// <summary>
        /// 获取表格数据
        /// </summary>
        /// <param name="formData"></param>
        /// <param name="dataRegionDefine"></param>
        /// <param name="dataLinkDefList"></param>
        private void RegionQuery(FormData formData, DataRegionDefine dataRegionDefine, IList<DataLinkDefine> dataLinkDefList)
        {
            if (dataRegionDefine == null)
            {
                return;
            }
            // The task id is fetched once per region, before any cell is filled.
            int taskId = FieldMappingArgConst.GetTaskId(_domain);
            if (dataRegionDefine.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
            {
                FormDataFixed fixedData = (FormDataFixed)formData.Fixed;
                FormDataFixedRegion region = (FormDataFixedRegion)fixedData[dataRegionDefine.ID.ToString()];
                foreach (var dataLink in dataLinkDefList)
                {
                    var cell = region[dataLink.ID.ToString()];
                    int fieldId = 0;
                    // A non-numeric LinkExpression leaves 0, which, like an unknown field,
                    // produces an empty cell.
                    int.TryParse(dataLink.LinkExpression, out fieldId);
                    //指标绑定的正常值
                    if (fieldId == 0)
                    {
                        cell.Value = string.Empty;
                    }
                    else
                    {
                        var field = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                        if (field == null)
                        {
                            cell.Value = string.Empty;
                        }
                        else
                        {
                            // On tab 0 this is the field's own code; on other tabs it is the
                            // mapped code from FieldMappingData.
                            cell.Value = FieldMappingArgConst.GetFieldCode(_domain, field.Code, this.FormDefine.Code, field.OwnerTableID, taskId);
                        }
                    }
                }
            }
            else//浮动行，浮动列，没有使用此功能，未经过仔细检查
            {
                FormDataFload floadData = (FormDataFload)formData.Fload;
                FormDataFloadRegion floadRegion = (FormDataFloadRegion)floadData[dataRegionDefine.ID.ToString()];
                //如果是浮动区域，只加载浮动区域一行,并从默认行开始加载
                FormDataFloadRegionData floadRegionData = new FormDataFloadRegionData();
                floadRegionData.State = 0;
                foreach (var dataLink in dataLinkDefList)
                {
                    int rows = 1;
                    // A RowsInFloatRegion of 0 or less counts as 1.
                    if (dataRegionDefine.RowsInFloatRegion > 0)
                    {
                        rows = dataRegionDefine.RowsInFloatRegion;
                    }

                    for (int i = 0; i < rows; i++)
                    {
                        var cell = floadRegionData[dataLink.ID.ToString()];
                        int fieldId = 0;
                        int.TryParse(dataLink.LinkExpression, out fieldId);
                        //指标绑定的正常值
                        string value = string.Empty;
                        if (fieldId != 0)
                        {
                            var field = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                            // Follows the same rules as the fixed branch: no field id or an
                            // unknown field gives an empty value.
                            value = field == null ? string.Empty: FieldMappingArgConst.GetFieldCode(_domain, field.Code, this.FormDefine.Code, field.OwnerTableID, taskId);
                        }

                        cell.Value = value;
                    }
                }
                // The filled row is appended to the region taken from formData.Fload.
                floadRegion.Add(floadRegionData);
            }
        }

        /// <summary>
        /// 指标映射表格异常
        /// </summary>
        private class FieldMappingGridStyleException : ApplicationException
        {
            /// <summary>
            /// Passes both the message and the inner exception through to ApplicationException.
            /// </summary>
            public FieldMappingGridStyleException(string msg, Exception innerException)
                : base(msg, innerException)
            {
            }

            public FieldMappingGridStyleException(string msg)
                : base(msg)
            {
            }
        }
    }
}
