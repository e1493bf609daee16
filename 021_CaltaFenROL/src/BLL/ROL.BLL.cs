/*
 * Gives a grid control the layout and per-cell attributes of a data-input form. The constructor
 * loads the form definition and unpacks its stored grid bytes. Region, link and field definitions
 * are fetched from the runtime view controller on first use and cached for the life of the object.
 * Lookups map a row and column to a data link through a column-then-row key, to a region through
 * its row or column range, and to a field through a region-and-link key. GetAttrValue combines
 * these lookups to answer named cell attributes, and returns null for any case it does not handle.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL.FinalAccountsAudit;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 数据录入形态GridData初始化类
    /// </summary>
    public class GridDataDaoSource : com.miletra.grid.IGridDataSource, com.miletra.grid.ITDAttributeAdapter
    {
        /// <summary>
        /// This controller is created on the first read of SyncDao, while _runTimeViewControl is
        /// created when the object is built; both come from the same factory.
        /// </summary>
        private IRunTimeViewController m_SyncDao = null;
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Used by the constructor to load the form; all later lookups go through
        /// _runTimeViewControl instead.
        /// </summary>
        protected IRunTimeViewController SyncDao
        {
            get
            {
                if (m_SyncDao == null)
                {
                    m_SyncDao = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                }

                return this.m_SyncDao;
            }
        }

        /// <summary>
        /// Read by GetAttrValue to answer the ths attribute for numeric fields.
        /// </summary>
        private bool _isPermillage = false;

        /// <summary>
        /// Keyed by the link's PosX and PosY joined with an underscore. Lookups pass the column
        /// first, then the row.
        /// </summary>
        private Dictionary<string, DataLinkDefine> _dataLinks;

        private FormDefine _formDef;
        private com.miletra.grid.GridData _gridData;
        /// <summary>
        /// 数据区域集合
        /// </summary>
        private IList<DataRegionDefine> _dataRegions;
        /// <summary>
        /// Keyed by the region id and the field dictionary's int key joined with an underscore, and
        /// filled once across all regions.
        /// </summary>
        private Dictionary<string, FieldDefine> _fieldDefs;
        /// <summary>
        /// 是否是万分位表
        /// </summary>
        public bool IsPermillage
        {
            get { return _isPermillage; }
            set { _isPermillage = value; }
        }
        public FormDefine FormDef
        {
            get { return _formDef; }
        }

        public Dictionary<string, DataLinkDefine> DataLinks
        {
            get
            {
                if (_dataLinks == null)
                {
                    _dataLinks = new Dictionary<string, DataLinkDefine>();
                    // Built once from every link in the form. If two links share a position, the
                    // later one replaces the earlier one.
                    foreach (DataLinkDefine link in this._runTimeViewControl.GetAllLinksInForm(_formDef.ID))
                    {
                        _dataLinks[link.PosX + "_" + link.PosY] = link;
                    }
                }
                return _dataLinks;
            }
        }

        protected IList<DataRegionDefine> DataRegions
        {
            get
            {
                if (_dataRegions == null)
                {
                    // Loaded once. The order of this list decides which region wins when ranges
                    // overlap in the lookups below.
                    _dataRegions = _runTimeViewControl.GetAllRegionsInForm(_formDef.ID);
                }
                return _dataRegions;
            }
        }

        /// <summary>
        /// 所有字段信息
        /// </summary>
        public Dictionary<string, FieldDefine> FieldDefs
        {
            get
            {
                if (_fieldDefs == null)
                {
                    _fieldDefs = new Dictionary<string, FieldDefine>();
                    foreach (DataRegionDefine region in this.DataRegions)
                    {
                        // Region 7 with key 42 gives "7_42". GetAttrValue looks fields up by a
                        // link's region id and link id in the same form.
                        Dictionary<int, FieldDefine> definesInRegion = _runTimeViewControl.GetFieldsDictionaryByLinksInRegion(region.ID);
                        foreach (KeyValuePair<int, FieldDefine> fieldInRegion in definesInRegion)
                        {
                            _fieldDefs[region.ID.ToString() + "_" + fieldInRegion.Key.ToString()] = fieldInRegion.Value;
                        }
                    }
                }
                return _fieldDefs;
            }
        }

        public GridDataDaoSource(int formId)
        {
            // The grid is unpacked only when the stored bytes are non-empty. Otherwise _gridData
            // stays null and LoadGridData returns null.
            _formDef = this.SyncDao.QueryFormById(formId);
            if (_formDef.BinaryData != null && _formDef.BinaryData.Length > 0)
            {
                _gridData = com.miletra.grid.GridData.bytesToGrid(_formDef.BinaryData);
            }
        }

        #region IGridDataSource 成员

        /// <summary>
        /// 获取当前区域所属的数据链接
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <param name="gridData"></param>
        /// <param name="dataLinkId"></param>
        /// <returns>如果存在，返回true</returns>
        public bool GetDataLinkId(int rowNum, int colNum, com.miletra.grid.GridData gridData, out int dataLinkId, out int regionId)
        {
            // On a miss, both out values are set to 0 and the method returns false, so callers
            // must check the result before using the ids.
            DataLinkDefine dataLink = GetDataLink(rowNum, colNum);
            if (dataLink != null)
            {
                dataLinkId = dataLink.ID;
                regionId = dataLink.DataRegionID;
                return true;
            }
            dataLinkId = 0;
            regionId = 0;
            return false;
        }

        protected DataLinkDefine GetDataLink(int rowNum, int colNum)
        {
            // The key puts the column first: row 3, column 5 looks up "5_3", which matches the
            // PosX_PosY keys built in DataLinks.
            string key = colNum + "_" + rowNum;
            if (DataLinks.ContainsKey(key))
            {
                DataLinkDefine link = DataLinks[key];
                if (link != null)
                {
                    return link;
                }
            }
            return null;
        }


        /// <summary>
        /// 获取行类收集区域
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <param name="gridData"></param>
        /// <param name="regionId"></param>
        /// <returns></returns>
        public virtual bool GetFloadRegionId(int rowNum, int colNum, com.miletra.grid.GridData gridData, out int regionId)
        {
            // Only row-list and simple regions are checked, by a row range that includes both
            // ends. The first match in list order wins, and column-list regions are never returned
            // here.
            if (_formDef != null && this.DataRegions != null)
            {
                foreach (DataRegionDefine region in this.DataRegions)
                {
                    if ((region.RegionKind == DataRegionKind.DATA_REGION_ROW_LIST
                        || region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE))
                    {
                        if (rowNum >= region.RegionTop && rowNum <= region.RegionBottom)
                        {
                            regionId = region.ID;
                            return true;
                        }
                    }
                }
            }
         
            regionId = 0;
            return false;
        }

        public string GetRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Row and column must both be at least 1. Region ranges are tried first, and only when
            // none covers the cell does the cell's own link supply the region.
            if (rowNum > 0 && colNum > 0)
            {
                foreach (DataRegionDefine region in this.DataRegions)
                {
                    if (region.RegionKind == DataRegionKind.DATA_REGION_ROW_LIST
                        || region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                    {
                        // Both bounds are included: a region with top 3 and bottom 10 matches rows
                        // 3 through 10.
                        if (rowNum >= region.RegionTop && rowNum <= region.RegionBottom)
                        {
                            return region.ID.ToString();
                        }
                    }
                    else if (region.RegionKind == DataRegionKind.DATA_REGION_COLUMN_LIST)
                    {
                        if (colNum >= region.RegionLeft && colNum <= region.RegionRight)
                        {
                            return region.ID.ToString();
                        }
                    }
                }

                DataLinkDefine link = this.GetDataLink(rowNum, colNum);
                if (link != null)
                {
                    return link.DataRegionID.ToString();
                }
            }
            return null;
        }
        public string GetDataLinkId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Returns the link id as text, or null for positions that are not positive and for
            // cells without a link.
            if (rowNum > 0 && colNum > 0)
            {
                DataLinkDefine link = this.GetDataLink(rowNum, colNum);
                if (link != null)
                {
                    return link.ID.ToString();
                }
            }
            return null;
        }

        public string GetFloadRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Runs only when exactly one of row and column is zero; for example, row 4 with column
            // 0 passes this check and is matched against region ranges. Position (0,0) and
            // positions with neither coordinate zero give null.
            if (((colNum == 0) && (rowNum != 0)) || ((rowNum == 0) && (colNum != 0)))
            {
                if (_formDef != null && this.DataRegions != null)
                {
                    foreach (DataRegionDefine region in this.DataRegions)
                    {
                        if (region.RegionKind == DataRegionKind.DATA_REGION_ROW_LIST
                            || region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                        {
                            if (rowNum >= region.RegionTop && rowNum <= region.RegionBottom)
                            {
                                return region.ID.ToString();
                            }
                        }
                        else if (region.RegionKind == DataRegionKind.DATA_REGION_COLUMN_LIST)
                        {
                            if (colNum >= region.RegionLeft && colNum <= region.RegionRight)
                            {
                                return region.ID.ToString();
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取收集区域类型
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <returns></returns>
        public string GetRegionKind(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // The result is comma-separated. It starts with the kind's GetHashCode text, then
            // gives the top and bottom rows for row-list or simple regions, or the left and right
            // columns for column-list regions, then the region id. A row region covering rows 3 to
            // 10 with id 5 gives kind,3,10,5.
            if (rowNum > 0 && colNum > 0)
            {
                foreach (DataRegionDefine region in this.DataRegions)
                {
                    if (region.RegionKind == DataRegionKind.DATA_REGION_ROW_LIST
                        || region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                    {
                        if (rowNum >= region.RegionTop && rowNum <= region.RegionBottom)
                        {
                            return region.RegionKind.GetHashCode().ToString() + "," + region.RegionTop + "," + region.RegionBottom + "," + region.ID;
                        }
                    }
                    else if (region.RegionKind == DataRegionKind.DATA_REGION_COLUMN_LIST)
                    {
                        if (colNum >= region.RegionLeft && colNum <= region.RegionRight)
                        {
                            return region.RegionKind.GetHashCode().ToString() + "," + region.RegionLeft + "," + region.RegionRight + "," + region.ID;
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        #region ITDAttributeAdapter 成员

        /// <summary>
        /// Answers one named attribute for one cell. Names that do not apply to the cell give null.
        /// </summary>
        public string GetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName)
        {
            if (rowNum > 0 && colNum > 0)
            {
                DataLinkDefine link = this.GetDataLink(rowNum, colNum);
                if (link != null)
                {
                    //添加查询基础数据属性
                    if (attrName == "dF")
                    {
                        // dF gives the selector view id only for the three choose-from-base-data
                        // edit modes. For any other mode, control moves on to the field checks,
                        // which have no dF branch, so the result is null.
                        if (link.EditMode == DataLinkEditMode.CHOOSEFROMBASEDATATABLE || link.EditMode == DataLinkEditMode.CHOOSEFROMBASEDATATABLEL || link.EditMode == DataLinkEditMode.CHOOSEFROMBASEDATATABLET)
                        {
                            return link.SelectorViewID.ToString();
                        }
                    }

                    FieldDefine field = null;
                    // Fields are found by the link's region id and link id. A link without a field
                    // skips every field-based attribute and answers only rOC.
                    FieldDefs.TryGetValue(link.DataRegionID.ToString() + "_" + link.ID.ToString(), out field);
                    if (field != null)
                    {
                        //获取当前数据链接对应的单元格的编辑模式
                        com.miletra.grid.EditMode editMode = EditModeConvert.GetEditMode( link, FieldDefs[link.DataRegionID + "_" + link.ID]);
                        // Read-only cells are reported as editable, so iM and the audit check
                        // below never see the read-only mode.
                        if (editMode == com.miletra.grid.EditMode.emReadOnly)
                        {
                            editMode = com.miletra.grid.EditMode.emEdit;
                        }

                        //iM表示设置单元格编辑模式  0 文本框 1只读框 2 文本域 3 Checkbox 4OrmDialog  5 日期 6 隐藏 7 hyperlink 8 全选框 
                        if (attrName == "iM")
                        {
                            return ((int)editMode).ToString();
                        }
                        //叠加审计需要特殊处理
                        var auditDialog = FinalAccountsAudit.FinalAccountsParasHelper.GetInstace().AuditOrmDialog;
                        // getCell takes the column before the row, the reverse of this method's
                        // parameter order.
                        var vCell = gridData.getCell(colNum, rowNum);
                        if (editMode == com.miletra.grid.EditMode.emCustomizeSelect && auditDialog != null && !vCell.EmptyCell && vCell.CellData != null && auditDialog.Count > 0)
                        {
                            string IMTab;
                            if (auditDialog.TryGetValue(vCell.CellData, out IMTab))
                            {
                                if (attrName == "iMT")
                                {
                                    return IMTab;
                                }
                                else if (attrName == "iMK")
                                {
                                    var tmpRef = FinalAccountsHelper.GetAuditIntegrationTabRef(IMTab, vCell.CellData);
                                    if (!string.IsNullOrEmpty(tmpRef))
                                    {
                                        return tmpRef + ".tab.aspx";
                                    }
                                }
                                else if (attrName == "fK")
                                {
                                    return vCell.CellData;
                                }
                            }
                        }

                        //ths表示千分位数字,六、数据录入页面千分位：1、编辑态显示千分位（0保留为原值，1进行转换）
                        if (attrName == "ths")
                        {
                            // Only integer, decimal and money fields answer ths: "1" when
                            // IsPermillage is set and "0" otherwise. Other types give null.
                            if (field.Type == FieldType.FT_INTEGER || field.Type == FieldType.FT_DECIMAL || field.Type == FieldType.FT_MONEY)
                            {
                                if (!_isPermillage)
                                {
                                    return "0";
                                }
                                else
                                {
                                    return "1";
                                }
                            }
                        }

                        //dT表示数据类型 0 普通    1 整数     2 数字     3 邮件     4 身份证     5 日期       6 时间     7 日期和日期时间11字母6中文1日期时间
                        if (attrName == "dT")
                        {
                            // Field types without a case here give null.
                            switch (field.Type)
                            {
                                case FieldType.FT_TIME:
                                    return ( 5).ToString();
                                case FieldType.FT_TIMESTAMP:
                                    return ( 5).ToString();
                                case FieldType.FT_DECIMAL:
                                    return (2).ToString();//数字
                                case FieldType.FT_MONEY:
                                    return (2).ToString();;//数字
                                case FieldType.FT_INTEGER:
                                    return (1).ToString();
                                case FieldType.FT_CHAR:
                                    return (4).ToString();//中文
                                case FieldType.FT_LONG:
                                    return (1).ToString();
                                case FieldType.FT_BINARY:
                                    return (11).ToString();//字母
                                case FieldType.FT_BOOLEAN:
                                    return (1).ToString();
                                case FieldType.FT_SHORT:
                                    return (1).ToString();
                                case FieldType.FT_UUID:
                                    return (6).ToString();
                            }
                        }

                        if (attrName == "dCM")
                        {
                            // Returns the field's fraction digits for any field type.
                            return field.FractionDigits.ToString();
                        }

                        //vM表示录入方式  1 普通   2 附件框    3 复选框
                        if (attrName == "vM")
                        {
                            // Enum styles other than the three listed give null.
                            switch (link.EnumStyle)
                            {
                                case DataLinkEnumStyle.DEFAULT:
                                    return "1";
                                case DataLinkEnumStyle.ATTACHMENT:
                                    return "2";
                                case DataLinkEnumStyle.CHECKBOX:
                                    return "3";
                            }
                        }

                        //cD表示显示批注码
                        if (attrName == "cD")
                        {
                            // Row 3, column 5, code A1 and title Total give "[3,5] [A1] Total".
                            // With ShowTableCodeInCurrent on, the table name goes in front of the
                            // bracketed code.
                            string code = string.Format("[{0},{1}] [{2}] {3}", link.RowNum, link.ColNum, field.Code, field.Title);
                            if (DataOptions.ShowTableCodeInCurrent)
                            {
                                code = string.Format("[{0},{1}] {2}[{3}] {4}", link.RowNum, link.ColNum, field.TableName, field.Code, field.Title);
                            }
                            return code;
                        }

                        //tooltip
                        if (attrName == "tooltip")
                        {
                            // Line breaks in the description become HTML breaks and quotes are
                            // escaped with a backslash. An empty description gives an empty
                            // string.
                            return HtmlHelper.ConvertToHtml(field.Description);
                        }

                        //oC表示单元格要去掉默认右键和双击事件
                        if (attrName == "rOC")
                        {
                            // When a field exists, rOC is "1" only for subpage links and null for
                            // other links. Cells without a field or a link, or at a position that
                            // is not positive, always get "1".
                            if (link.EditMode == DataLinkEditMode.SUBPAGE)
                            {
                                return "1";
                            }
                        }
                    }
                    else
                    {
                        //oC表示单元格要去掉默认右键和双击事件
                        if (attrName == "rOC")
                        {
                            return "1";
                        }
                    }
                }
                else
                {
                    //oC表示单元格要去掉默认右键和双击事件
                    if (attrName == "rOC")
                    {
                        return "1";
                    }
                }
            }
            else
            {
                //oC表示单元格要去掉默认右键和双击事件
                if (attrName == "rOC")
                {
                    return "1";
                }
            }

            return null;
        }

        public void SetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {

        }

        public string[] AttributeNames
        {
            get
            {
                // A new array of 13 names is built on every read. These are the attribute names
                // this adapter exposes.
                string[] names = new string[13];
                //设置单元格编辑方式
                names[0] = "iM";
                //添加查询基础数据功能属性
                names[1] = "dF";
                //设置单元格数据类型类型
                names[2] = "dT";
                //千分位表写入百分位真是值的属性
                names[3] = "ths";
                //是否启动单元格的字典库功能
                names[4] = "fT";
                //录入方式属性
                names[5] = "vM";
                //显示小数位数
                names[6] = "dCM";
                //显示批注码
                names[7] = "cD";
                //添加鼠标passover
                names[8] = "tooltip";
                //oC表示单元格要去掉默认右键和双击事件
                names[9] = "rOC";
                //显示tab属性
                names[10] = "iMT";

                names[11] = "iMK";
                //当录入方法类型为9,10,11时 单元格对应的fK，为对应的引用字段扫描码的值
                names[12] = "fK";
                return names;
            }
        }

        public com.miletra.grid.GridData LoadGridData()
        {
            // Null when the form had no stored grid bytes.
            return this._gridData;
        }

        #endregion
    }


    /// <summary>
    /// HTML 帮助类
    /// </summary>
    public class HtmlHelper
    {
        /// <summary>
        /// 转化换行符
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ConvertToHtml(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            // The order of replacement matters: the CR LF pair is replaced first, so "a", CR LF,
            // "b" becomes a<br />b and not two breaks. The reversed LF CR pair comes next, then
            // single CR or LF characters, and finally every double quote gets a backslash in front
            // of it.
            return input.Replace("\r\n", "<br />").Replace("\n\r", "<br />").Replace("\r", "<br />").Replace("\n", "<br />").Replace("\"", "\\\"");
        }
    }
}
