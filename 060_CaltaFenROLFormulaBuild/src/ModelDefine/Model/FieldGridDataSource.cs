/*
 * Supplies a form's grid layout and per-cell attributes to the grid control of the field chooser.
 * The constructor picks a formula scheme for the task and records which data link IDs are
 * auto-calculated under it. LoadGridData decodes the form's stored binary layout once; the
 * attribute adapter then answers iM, rOC and dataLinkInfo for each non-empty cell, where
 * dataLinkInfo is the HTML-encoded JSON of a DataLinkInfo built from the cell's data link, its
 * region, its field and table when the link expression is a field ID, and its equivalent
 * expression. Regions, data links and the form definition are fetched lazily through one data
 * operation object and cached for the life of the instance.
 */
using System.Web;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.DataAccess;
using System.Collections.Generic;
using System;
using CaltaFen.Nep;
using System.Web.Script.Serialization;
using System.Linq;
using System.Web.UI;
using CaltaFen.ROL.Survey;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Controls;
using com.miletra.grid;
using CaltaFen.ROL.Query;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 绑定字段信息到GridData
    /// </summary>
    internal class FieldGridDataSource : IGridDataSource, ITDAttributeAdapter
    {
        #region 私有变量(_)

        /// <summary>
        /// 是否为千分制
        /// </summary>
        private bool _isPermillage;

        /// <summary>
        /// 表单Code
        /// </summary>
        private readonly string _formCode;

        /// <summary>
        /// 数据存取访问接口
        /// </summary>
        private readonly IDataAssist _simpleAccess;
        /// <summary>
        /// Context used both for the simple data access created in the constructor and for the
        /// lazily created data operation.
        /// </summary>
        private readonly IContext _rolContext;

        /// <summary>
        /// 表单ID
        /// </summary>
        private readonly int _formId;
        /// <summary>
        /// 定义
        /// </summary>
        private readonly ModelDomain _domain;

        /// <summary>
        /// 表单下的数据区域
        /// </summary>
        private IList<DataRegionDefine> _dataRegions;

        /// <summary>
        /// 数据操作接口，兼容设计态及运行态
        /// </summary>
        private IDataOperation _dataOperation;

        /// <summary>
        /// 数联法区域集合
        /// </summary>
        private Dictionary<int, DataRegionDefine> _dicDataRegion;
		
		/// <summary>
        /// 数据链接集合
        /// </summary>
        private Dictionary<string, DataLinkDefine> _dataLinks;
        // ReSharper disable once InconsistentNaming
        private readonly HashSet<int> _calDataLinkDic = new HashSet<int>();
        /// <summary>
        /// Cached form definition, filled by FormDefine on first use.
        /// </summary>
        private FormDefine _formDefine;
        /// <summary>
        /// Decoded grid, kept once LoadGridData has produced it.
        /// </summary>
        private GridData _gridData;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formId">表单容器</param>
        /// <param name="rolContext">数据上下文</param>
        /// <param name="formCode">表单Code</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="domain"></param>
        public FieldGridDataSource(int formId, IContext rolContext, string formCode, int taskId, ModelDomain domain)
        {
            _formId = formId;
            _rolContext = rolContext;
            _simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(_rolContext);
            _formCode = formCode;
            _domain = domain;

            // Stays 0 until a scheme is chosen below.
            int formulaSchemeId = 0;

            ICollection<FormulaSchemeDefine> schemeDefines = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext).GetAllFormulaSchemeDefines(taskId);

            IEnumerator<FormulaSchemeDefine> enumSchemDefine;
            // With no scheme for the task, the auto-calculation set stays empty and no cell is
            // marked as auto-calculated.
            if (schemeDefines.Count > 0)
            {
                enumSchemDefine = schemeDefines.GetEnumerator();
                while (enumSchemDefine.MoveNext())
                {
                    // The first scheme used for both calculation and checking wins: with scheme A
                    // (calculation only) and scheme B (calculation and checking), B is chosen.
                    if (enumSchemDefine.Current.UseCalculate && enumSchemDefine.Current.UseCheck)
                    {
                        formulaSchemeId = enumSchemDefine.Current.ID;
                        break;
                    }
                }

                // If no scheme qualifies, the first one in the collection is used.
                if (formulaSchemeId == 0)
                    formulaSchemeId = schemeDefines.ElementAt(0).ID;

                // The IDs go into a set so that each cell's check in GetGridAttrValue is a
                // constant-time lookup, and repeated IDs collapse to one.
                List<int> autoCalcDataLinks = _simpleAccess.GetAutoCalcDataLinks(taskId, formulaSchemeId, formId);

                foreach (int item in autoCalcDataLinks)
                {
                    _calDataLinkDic.Add(item);
                }
            }
        }

        #endregion

        #region 公开属性及方法

        /// <summary>
        /// 千分制
        /// </summary>
        public bool IsPermillage
        {
            get { return _isPermillage; }
            set { _isPermillage = value; }
        }

        #endregion

        #region 受保护的属性及方法

        /// <summary>
        /// 表单下的数据区域
        /// </summary>
        protected IList<DataRegionDefine> DataRegions
        {
            // Both this property and DicDataRegion fill _dataRegions; building the dictionary
            // always reloads the list first.
            get { return _dataRegions ?? (_dataRegions = DataOperation.GetAllRegionsInForm(_formId)); }
        }

        /// <summary>
        /// 数据操作接口，兼容设计态及运行态
        /// </summary>
        protected IDataOperation DataOperation
        {
            // Picks the design-time or run-time operations from the domain on first use and reuses
            // the same object afterwards.
            get { return _dataOperation ?? (_dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(_domain), _rolContext)); }
        }

        /// <summary>
        /// 数据联法区域集合
        /// </summary>
        protected Dictionary<int, DataRegionDefine> DicDataRegion
        {
            get
            {
                if (_dicDataRegion == null)
                {
                    // Region IDs must be unique within the form, since Add throws on a repeated
                    // key.
                    _dataRegions = DataOperation.GetAllRegionsInForm(_formId);
                    _dicDataRegion = new Dictionary<int, DataRegionDefine>(_dataRegions.Count);
                    foreach (DataRegionDefine regionDefine in _dataRegions)
                    {
                        _dicDataRegion.Add(regionDefine.ID, regionDefine);
                    }
                }
                return _dicDataRegion;
            }
        }

        /// <summary>
        /// 缓存数据链接,Key 为Col_Row
        /// </summary>
        public Dictionary<string, DataLinkDefine> DataLinks
        {
            get
            {
                if (_dataLinks == null)
                {
                    _dataLinks = new Dictionary<string, DataLinkDefine>();
                    foreach (var item in DataOperation.GetAllDataLinkInForm(_formId))
                    {
                        // Keys are PosX and PosY joined by an underscore; a later link at the same
                        // position replaces the earlier one.
                        _dataLinks[item.PosX + "_" + item.PosY] = item;
                    }
                }
                return _dataLinks;
            }
        }

        /// <summary>
        /// 查询数据链接
        /// </summary>
        /// <param name="rowNum">行号</param>
        /// <param name="colNum">列号</param>
        /// <returns>数据链接或空</returns>
        protected DataLinkDefine GetDataLink(int rowNum, int colNum)
        {
            // The key is built column first, then row: row 4, column 2 looks up "2_4". A missing
            // key and a null entry both give null.
            string key = colNum + "_" + rowNum;
            if (DataLinks.ContainsKey(key))
            {
                DataLinkDefine dataLink = DataLinks[key];
                if (dataLink != null)
                {
                    return dataLink;
                }
            }
            return null;
        }

        protected FormDefine FormDefine
        {
            get { return _formDefine ?? (_formDefine = DataOperation.QueryFormById(_formId)); }
        }
        #endregion

        #region IGridDataSource,ITDAttributeAdapter 的实现
        /// <summary>
        /// The region ID of the cell's data link as text, or null when the cell has no data link.
        /// </summary>
        public string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            DataLinkDefine dataLinkDefine = GetDataLink(rowNum, colNum);
            if (dataLinkDefine != null)
            {
                return dataLinkDefine.DataRegionID.ToString();
            }
            return null;
        }

        public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
        {
            DataLinkDefine dataLinkDefine = GetDataLink(rowNum, colNum);
            if (dataLinkDefine != null)
            {
                return dataLinkDefine.ID.ToString();
            }
            return null;
        }

        /// <summary>
        /// No floating region ID is reported for any cell.
        /// </summary>
        public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        /// <summary>
        /// The kind of the data link's region, as its number.
        /// </summary>
        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            DataLinkDefine dataLinkDefine = GetDataLink(rowNum, colNum);
            if (dataLinkDefine != null)
            {
                // Indexes DicDataRegion by the link's region ID, which throws if that region is
                // not among the form's regions.
                return ((int)DicDataRegion[dataLinkDefine.DataRegionID].RegionKind).ToString();
            }
            return null;
        }


        /**
         * 注册属性名：
         * 1. iM is merged 是否合并
         * 2. rOC is row of cell 是否是行表格
         * 3. dataLinkInfo JSON格式的数据链接信息
         */
        private readonly string[] _attributeNames = new[] { "iM", "rOC", "dataLinkInfo" };

        public string[] AttributeNames
        {
            get { return _attributeNames; }
        }

        public GridData LoadGridData()
        {
            // Decodes only when nothing is cached yet and the form exists with a non-empty binary
            // layout; otherwise it returns the cached grid or null, and a later call tries again.
            if (_gridData == null && FormDefine != null && FormDefine.BinaryData != null && FormDefine.BinaryData.Length > 0)
            {
                _gridData = GridData.bytesToGrid(FormDefine.BinaryData);
            }
            return _gridData;
        }

        private string GetGridAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            var dataLink = this.GetDataLink(rowNum, colNum);
            // getCell takes the column first and the row second.
            var cell = gridData.getCell(colNum, rowNum);

            // Empty cells get no attributes at all, not even iM or rOC.
            if (cell.EmptyCell)
            {
                return null;
            }
            switch (attrName)
            {
                // Every non-empty cell reports itself as not merged and as a row cell with these
                // fixed values, whether or not it has a data link.
                case "iM":
                    return "0";
                case "rOC":
                    return "1";
                case "dataLinkInfo":
                    if (dataLink == null)
                    {
                        return null;
                    }
                    // An empty region ID raises an error naming the form ID and the cell's row and
                    // column.
                    var regionId = GetRegionId(gridData, rowNum, colNum);
                    if (string.IsNullOrEmpty(regionId))
                    {
                        throw new ROLDataException($@"无法查询到表{FormDefine.ID}行：{rowNum}，列：{colNum}对应的数据区域");
                    }

                    var dataRegionDefine = this.DicDataRegion[dataLink.DataRegionID];
                    FieldDefine fieldDefine;
                    TableDefine tableDefine;
                    string tableCode;
                    bool isCal;
                    // A purely numeric link expression is a field ID: the field and its owning
                    // table are loaded, and the cell counts for calculation only when the field
                    // has calculation text. Any other expression has no field or table and always
                    // counts for calculation.
                    if (PublicFormulaParam.StringIsNumber(dataLink.LinkExpression))
                    {
                        var fieldId = Convert.ToInt32(dataLink.LinkExpression);
                        fieldDefine = DataOperation.QueryFieldByID(fieldId);
                        tableDefine = DataOperation.GetTable(fieldDefine.OwnerTableID);
                        tableCode = tableDefine.Code;
                        isCal = !string.IsNullOrEmpty(fieldDefine.Calculation);
                    }
                    else
                    {
                        fieldDefine = null;
                        tableDefine = null;
                        isCal = true;
                        tableCode = null;
                    }

                    // The cell is marked auto-calculated when its link ID was returned for the
                    // scheme chosen in the constructor.
                    var dataLinkInAutoCalc = this._calDataLinkDic.Contains(dataLink.ID);
                    // The link's equivalent expression is fetched from data access and converted
                    // by TransToHtml before it goes into the JSON.
                    var transformedExp = PublicFormulaParam.TransToHtml(_simpleAccess.GetDataLinkEquivalentExpression(dataLink.ID));

                    var dataLinkInfo = new DataLinkInfo(dataLink, fieldDefine, dataRegionDefine, tableCode,
                                                        this._formCode, transformedExp, dataLinkInAutoCalc, isCal);
                    // The JSON is HTML-encoded because it is returned as an attribute value.
                    return HttpUtility.HtmlEncode(dataLinkInfo.ToString());
            }
            // Any attribute name outside iM, rOC and dataLinkInfo throws ArgumentException.
            throw new ArgumentException("", "attrName");
        }

        public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            return this.GetGridAttrValue(gridData, rowNum, colNum, attrName);
        }

        /// <summary>
        /// Attribute values written back by the grid are ignored.
        /// </summary>
        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
        }
        #endregion


    }

}
