/*
 * Supplies the default cell-attribute callback used while a form grid is rendered to HTML. An
 * instance is bound to one FormDefine and lazily loads, on first use, that form's data links keyed
 * by position, its data regions and the field definitions of each region; these caches are not
 * refreshed afterwards. For each cell, OnExtendGridCellAttribute looks up the link at the cell's
 * column and row. It writes short attributes naming the region, link, selector view and input
 * mode, plus a floating-region id on first-row or first-column cells.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using com.miletra.grid;
using CaltaFen.ROL.BLL;
using System.Web.UI;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 报表网格工具扩展类
    /// </summary>
    public class GridDaoExtend
    {
        /// <summary>
        /// Cache keyed "PosX_PosY", built by the DataLinks getter and read through GetDataLink.
        /// </summary>
        private Dictionary<string, DataLinkDefine> _dataLinks = null;
        private FormDefine _formDef = null;
        private IList<DataRegionDefine> _dataRegions = null;
        private Dictionary<string, FieldDefine> _fieldDefs;
        /// <summary>
        /// Each instance asks the factory for its own runtime view controller when it is
        /// constructed.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        public GridDaoExtend(FormDefine formDef)
        {
            _formDef = formDef;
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
                    IList<DataLinkDefine> dataLinkTemps = _runTimeViewControl.GetAllLinksInForm(_formDef.ID);
                    foreach (DataLinkDefine dataLinkTemp in dataLinkTemps)
                    {
                        // The key puts X before Y, so a link at PosX 2, PosY 4 becomes "2_4"; a
                        // later link at the same position overwrites an earlier one.
                        _dataLinks[dataLinkTemp.PosX + "_" + dataLinkTemp.PosY] = dataLinkTemp;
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
                    // The region list is fetched once and then reused by FieldDefs and
                    // GetFloadRegionId.
                    _dataRegions = _runTimeViewControl.GetAllRegionsInForm(_formDef.ID);
                }
                return _dataRegions;
            }

        }

        public Dictionary<string, FieldDefine> FieldDefs
        {
            get
            {
                if (_fieldDefs == null)
                {
                    _fieldDefs = new Dictionary<string, FieldDefine>();
                    foreach (DataRegionDefine regionDef in this.DataRegions)
                    {
                        Dictionary< int, FieldDefine> temp = _runTimeViewControl.GetFieldsDictionaryByLinksInRegion(regionDef.ID);
                        foreach (KeyValuePair<int, FieldDefine> kp in temp)
                        {
                            // The key combines the region ID with the inner dictionary key, so
                            // region 3 and key 12 give "3_12"; OnExtendGridCellAttribute looks
                            // fields up in this same shape using a link's region ID and link ID.
                            _fieldDefs[regionDef.ID + "_" + kp.Key] = kp.Value;
                        }
                    }
                }
                return _fieldDefs;
            }
        }

        /// <summary>
        /// 输出单元格自动属性
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <param name="gridData"></param>
        /// <param name="writer"></param>
        public virtual void OnExtendGridCellAttribute(int rowNum, int colNum,
            GridData gridData, HtmlTextWriter writer)
        {
            int dataLinkId, regionId;
            // The reg and lid attributes are written only when a link sits at this cell.
            if (GetDataLinkId(rowNum, colNum, gridData, out dataLinkId, out regionId))
            {
                writer.WriteAttribute("reg", regionId.ToString());
                writer.WriteAttribute("lid", dataLinkId.ToString());
            }
            //数据链接存储方式
            DataLinkDefine dataLink = GetDataLink(rowNum, colNum);
            if (dataLink != null)
            {
                // Only the three selector edit modes get dF, which carries the link's
                // SelectorViewID.
                if (dataLink.EditMode == DataLinkEditMode.DateSelector || dataLink.EditMode == DataLinkEditMode.NumberSelector || dataLink.EditMode == DataLinkEditMode.Selector)
                {
                    writer.WriteAttribute("dF", dataLink.SelectorViewID.ToString());
                }

                //输入控件类型
                FieldDefine fieldDefine = null;
                // TryGetValue guards the lookup, so a link whose field is not found gets no iM
                // attribute.
                FieldDefs.TryGetValue(dataLink.DataRegionID + "_" + dataLink.ID, out fieldDefine);
                if (fieldDefine != null)
                {
                    com.miletra.grid.EditMode editMode = EditModeConvert.GetEditMode(dataLink, FieldDefs[dataLink.DataRegionID + "_" + dataLink.ID]);
                    // An unrecognised edit mode is written as Text, so iM never carries Unknow.
                    if (editMode == com.miletra.grid.EditMode.Unknow)
                    {
                        editMode = com.miletra.grid.EditMode.Text;
                    }
                    // The mode is written as its integer value, not its name.
                    writer.WriteAttribute("iM", ((int)editMode).ToString());
                }
               
            }

            // 浮动表格ID索引
            if ((colNum == 0 && rowNum != 0) || (rowNum == 0 && colNum != 0))
            {
                if (GetFloadRegionId(rowNum, colNum, gridData,out regionId))
                {
                    writer.WriteAttribute("floatId", regionId.ToString());
                }
            }
        }

        /// <summary>
        /// Returns false with both out values set to 0 when no link sits at the cell; the gridData
        /// argument is not read.
        /// </summary>
        public bool GetDataLinkId(int rowNum, int colNum, GridData gridData, out int dataLinkId, out int regionId)
        {
            DataLinkDefine dataLinkDef = this.GetDataLink(rowNum, colNum);
            if (dataLinkDef != null)
            {
                dataLinkId = dataLinkDef.ID;
                regionId = dataLinkDef.DataRegionID;
                return true;
            }
            dataLinkId = 0;
            regionId = 0;
            return false;
        }

        /// <summary>
        /// 返回数据链接
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <returns></returns>
        protected DataLinkDefine GetDataLink(int rowNum, int colNum)
        {
            // The column comes first to match the PosX_PosY keys, so row 4, column 2 gives "2_4".
            string key = colNum + "_" + rowNum;
            if (DataLinks.ContainsKey(key))
            {
                DataLinkDefine value = DataLinks[key];
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// 返回浮动表格ID
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <returns></returns>
        public virtual bool GetFloadRegionId(int rowNum, int colNum, GridData gridData, out int regionId)
        {
            // Returns the first region in list order whose kind is Both or Vertical and whose
            // RegionTop..RegionBottom range contains rowNum inclusively; colNum and gridData are
            // not compared. For example, a Vertical region with top 5 and bottom 9 matches rows 5
            // through 9.
            if (this._formDef != null && this.DataRegions != null)
            {
                foreach (DataRegionDefine regionDef in this.DataRegions)
                {
                    if (regionDef.RegionKind == DataRegionKind.Both || regionDef.RegionKind == DataRegionKind.Vertical)
                    {
                        if (rowNum >= regionDef.RegionTop && rowNum <= regionDef.RegionBottom)
                        { 
                            regionId = regionDef.ID;
                            return true;
                        }
                    }
                }
            }
            regionId = 0;
            return false;
        }

    }
}
