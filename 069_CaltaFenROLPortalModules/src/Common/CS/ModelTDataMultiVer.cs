/*
 * Builds the data for a page that views and compares saved data versions of one unit's form. The
 * chosen version ids arrive as a comma-separated Provider["VersionId"], and a leading "-10000"
 * marks that the live current data takes part. Action runs UI commands: the two list builders fill
 * Provider["ItemList"] with version choices, while InitGridData, InitCompareGridData and the
 * form-change listener each build a CsDataItem and send it as a message. That item pairs a Base64
 * grid header from LoadGridData with row data from LoadFormData, once for the fixed region and
 * again for float data when the form is a float form. Both loaders read the shared CompareType
 * flag, so it must be set before each call, and LoadFormData also fills the two increment summary
 * strings that callers copy afterwards.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.QueryImpl;
using CaltaFen.ROL.UI.Entity;
using com.miletra.grid;
using CaltaFen.ROL.UserService;
using CaltaFen.Portal.API.Definitions;
using CaltaFen.ROL.UI.Common.DataMultiVer;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.BLL;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.DataInput.MSG;

namespace CaltaFen.ROL.Portal.Modules.Common.CS
{
    /// <summary>
    /// Its working state lives in Provider entries (TaskId, DataAreaCode, MasterKeys, FormId,
    /// VersionId) and in the properties below. Load must have run before form-change messages reach
    /// OnFormSelectChange.
    /// </summary>
    public class ModelTDataMultiVer : Model
    {

        /// <summary>
        /// 当前登录用户的当前用户数据版本
        /// </summary>
        public string CurrentVersionId
        {
            get;
            set;
        }

        /// <summary>
        /// Set from the form's mix of regions: "FixedRegion" when all are simple, "FloatRegion"
        /// when none are, "BothRegion" when both kinds occur. A form with no regions matches no
        /// case and keeps the previous value.
        /// </summary>
        public string _regionKind
        {
            get;
            set;
        }

        /// <summary>
        /// Mode switch read by LoadGridData and LoadFormData. "FixedRegion" selects the per-field
        /// comparison, and any other value selects the float-region summary, so callers set it just
        /// before each load.
        /// </summary>
        public string CompareType
        {
            get;
            set;
        }

        public IGridDataSource GridDataSource
        {
            get;
            set;
        }

        /// <summary>
        /// Last CsDataItem built. The init methods and the compare path always replace it, while
        /// the non-compare form-change path reuses it and refreshes only some of its parts.
        /// </summary>
        CsDataItem _myData;

        /// <summary>
        /// Dispatches a command name from the UI. "CompareDataVerSelectInit" maps to
        /// CompareGridDataInit, and any name not listed is ignored without error.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "ViewDataVerSelectInit":
                    // Fills the selector with stored versions only, without the live-data entry.
                    this.ViewDataVerSelectInit();
                    break;
                case "InitGridData":
                    this.InitGridData();
                    break;
                case "CompareDataVerSelectInit":
                    this.CompareGridDataInit();
                    break;
                case "InitCompareGridData":
                    this.InitCompareGridData();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enters compare mode and builds the comparison for the current FormId, sent as
        /// "CompareData". The _isCompare flag it sets makes later form changes rebuild the whole
        /// item instead of patching it.
        /// </summary>
        private void InitCompareGridData()
        {

            _isCompare = true;
            // VersionId is split on commas. A first part of "-10000", the Gid that
            // CompareGridDataInit gives its current-data entry, means live data takes part, so
            // CurrentVersionId holds that marker; otherwise it is cleared, and the loaders compare
            // stored versions only. A null VersionId makes this cast-and-split throw.
            if (((string)Provider["VersionId"]).Split(',')[0] == "-10000")
            {
                CurrentVersionId = ((string)Provider["VersionId"]).Split(',')[0];
            }
            else
            {
                CurrentVersionId = null;
            }

            // The runtime view controller is fetched fresh on each call and used for the region
            // list and the form definition.
            IRunTimeViewController _rumtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<DataRegionDefine> dataRegionList = _rumtimeController.GetAllRegionsInForm(Convert.ToInt32(Provider["FormId"]));
            // Simple regions count as fixed and every other region kind counts as float.
            int fixednum = 0;
            int floatnum = 0;
            foreach (DataRegionDefine region in dataRegionList)
            {
                if (region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                {
                    fixednum += 1;
                }
                else
                {
                    floatnum += 1;
                }
            }

            // Example: two simple regions and one other give fixednum 2 and floatnum 1, so
            // BothRegion. Zero regions match no branch.
            if (fixednum > 0 && floatnum == 0)
            {
                this._regionKind = "FixedRegion";
            }
            else if (fixednum == 0 && floatnum > 0)
            {
                this._regionKind = "FloatRegion";
            }
            else if (fixednum > 0 && floatnum > 0)
            {
                this._regionKind = "BothRegion";
            }
            // A new item each time, so nothing from an earlier version selection is carried over.
            _myData = new CsDataItem();
            _myData.VersionId = Provider["VersionId"].ToString();
            //固定区域数据
            CompareType = "FixedRegion";
            // Fixed region first. CompareType must be set before both LoadGridData and
            // LoadFormData, since each reads it to pick the layout and the diff query. The grid
            // goes out Base64-encoded and the form data as an object.
            _myData.MyFixedGridData = GridData.gridToBase64(LoadGridData());
            _myData.MyFixedFormData = this.LoadFormData();
            // The form type, not the region counts, decides whether float data is added. The
            // second pair of loads runs with CompareType switched to FloatRegion.
            FormDefine formDefine = _rumtimeController.QueryFormById(Convert.ToInt32(Provider["FormId"]));
            if (formDefine.FormType == FormType.FORM_TYPE_FLOAT)
            {
                CompareType = "FloatRegion";
                _myData.MyFloatGridData = GridData.gridToBase64(LoadGridData());
                _myData.MyFloatFormData = this.LoadFormData();
            }
            // Both strings are set as a side effect of LoadFormData, so they are copied only after
            // the loads above. Both loads run the same count queries, so the values match either
            // way.
            _myData.EntityInfoStr = _entityInfoStr;
            _myData.FormInfoStr = _formInfoStr;
            SendMessage("CompareData", _myData);

        }

        /// <summary>
        /// Fills Provider["ItemList"] for the compare selector. A synthetic first entry with Gid
        /// "-10000" stands for the live data and is stamped with the server's current time. It is
        /// followed by each stored version for this task, data area and master keys, in the order
        /// the service returns them.
        /// </summary>
        private void CompareGridDataInit()
        {
            int taskId = Convert.ToInt32(Provider["TaskId"]);
            String dataAreaCode = Provider["DataAreaCode"].ToString();
            String masterKeys = Provider["MasterKeys"].ToString();

            // Versions are scoped to the unit given by MasterKeys within the task and data area.
            List<DataVersionDefine> versionList = DataMultiVerFactory.GetDataMultiVerServiceInstance().GetAllDataVersionDefines(taskId, dataAreaCode, masterKeys);
            List<DataVersionListItem> lst = new List<DataVersionListItem>();
            DataVersionListItem item = new DataVersionListItem();
            item.Gid = "-10000";
            item.VersionName = "当前数据";
            // Uses the same format as the stored version times, so all entries display alike.
            item.VersionTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            lst.Add(item);
            DataVersionListItem newItem;
            foreach (DataVersionDefine version in versionList)
            {
                newItem = new DataVersionListItem();
                newItem.Gid = version.VersionId.ToString();
                newItem.VersionName = version.VersionTitle;
                newItem.VersionTime = version.VersionTime.ToString("yyyy-MM-dd HH:mm:ss");
                lst.Add(newItem);
            }
            // Replaces any earlier list, so reopening the selector shows the service's current
            // versions.
            Provider["ItemList"] = lst;

        }

        /// <summary>
        /// Registers the form-change listener after base loading. Without this call
        /// OnFormSelectChange is never invoked.
        /// </summary>
        public override void Load()
        {
            base.Load();
            // The listener key is the full type name of FormSelectChangeMsg, and the message is
            // cast to that type in the handler.
            this.RegMessageListener(typeof(FormSelectChangeMsg).FullName, new MessageListener(OnFormSelectChange));
        }

        /// <summary>
        /// The path depends on _isCompare, which the last InitGridData or InitCompareGridData call
        /// left behind. Both paths end by sending "FormChange", unless the non-compare path returns
        /// early because no version is selected.
        /// </summary>
        private void OnFormSelectChange(String modelname, object msg)
        {
            // The form id comes from the message. In compare mode the whole comparison is
            // rebuilt for that form.
            if (_isCompare)
            {

                // Unlike InitCompareGridData, there is no else branch here, so CurrentVersionId
                // keeps its earlier value when the marker is absent.
                if (((string)Provider["VersionId"]).Split(',')[0] == "-10000")
                {
                    CurrentVersionId = ((string)Provider["VersionId"]).Split(',')[0];
                }

                IRunTimeViewController _rumtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // FormId is stored before the region lookup and the loads, because LoadFormData
                // and QueryFormById read it from Provider.
                Provider["FormId"] = ((FormSelectChangeMsg)msg).FormId;
                IList<DataRegionDefine> dataRegionList = _rumtimeController.GetAllRegionsInForm(Convert.ToInt32(Provider["FormId"]));
                int fixednum = 0;
                int floatnum = 0;
                foreach (DataRegionDefine region in dataRegionList)
                {
                    if (region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                    {
                        fixednum += 1;
                    }
                    else
                    {
                        floatnum += 1;
                    }
                }

                if (fixednum > 0 && floatnum == 0)
                {
                    this._regionKind = "FixedRegion";
                }
                else if (fixednum == 0 && floatnum > 0)
                {
                    this._regionKind = "FloatRegion";
                }
                else if (fixednum > 0 && floatnum > 0)
                {
                    this._regionKind = "BothRegion";
                }
                // Compare mode always starts a new item, so both fixed and float parts reflect the
                // new form.
                _myData = new CsDataItem();
                _myData.VersionId = Provider["VersionId"].ToString();
                //固定区域数据
                CompareType = "FixedRegion";
                _myData.MyFixedGridData = GridData.gridToBase64(LoadGridData());
                _myData.MyFixedFormData = this.LoadFormData();
                // Like the init paths, float data is added only for a float form. Since this item
                // is new, its float parts stay unset otherwise.
                FormDefine formDefine = _rumtimeController.QueryFormById(Convert.ToInt32(Provider["FormId"]));
                if (formDefine.FormType == FormType.FORM_TYPE_FLOAT)
                {
                    CompareType = "FloatRegion";
                    _myData.MyFloatGridData = GridData.gridToBase64(LoadGridData());
                    _myData.MyFloatFormData = this.LoadFormData();
                }
                _myData.EntityInfoStr = _entityInfoStr;
                _myData.FormInfoStr = _formInfoStr;

            }
            else
            {
                // Non-compare path. With no version selected there is nothing to show, so it
                // returns before any message is sent and _myData is left as it was.
                if (Provider["VersionId"] != null)
                {
                    if (((string)Provider["VersionId"]).Split(',')[0] == "-10000")
                    {
                        CurrentVersionId = ((string)Provider["VersionId"]).Split(',')[0];
                    }
                }
                else
                {
                    return;
                }

                IRunTimeViewController _rumtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // Regions are looked up from the message's FormId directly. Provider["FormId"] is
                // set on the next line, before any load reads it.
                IList<DataRegionDefine> dataRegionList = _rumtimeController.GetAllRegionsInForm(((FormSelectChangeMsg)msg).FormId);
                Provider["FormId"] = ((FormSelectChangeMsg)msg).FormId;
                int fixednum = 0;
                int floatnum = 0;
                foreach (DataRegionDefine region in dataRegionList)
                {
                    if (region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                    {
                        fixednum += 1;
                    }
                    else
                    {
                        floatnum += 1;
                    }
                }

                if (fixednum > 0 && floatnum == 0)
                {
                    this._regionKind = "FixedRegion";
                }
                else if (fixednum == 0 && floatnum > 0)
                {
                    this._regionKind = "FloatRegion";
                }
                else if (fixednum > 0 && floatnum > 0)
                {
                    this._regionKind = "BothRegion";
                }

                //如果存在，只刷新单位表层
                if (_myData != null)
                {
                    // Reuse path. The fixed grid header depends only on VersionId and
                    // CurrentVersionId, not on the form, so only the fixed row data is reloaded
                    // and the earlier fixed grid is kept.
                    CompareType = "FixedRegion";
                    _myData.MyFixedFormData = this.LoadFormData();
                    // The form is looked up again to decide whether float data applies to the
                    // newly selected form.
                    FormDefine formDefine = _rumtimeController.QueryFormById(Convert.ToInt32(Provider["FormId"]));
                    if (formDefine.FormType == FormType.FORM_TYPE_FLOAT)
                    {
                        CompareType = "FloatRegion";
                        _myData.MyFloatGridData = GridData.gridToBase64(LoadGridData());
                        _myData.MyFloatFormData = this.LoadFormData();
                    }
                    else
                    {
                        // A non-float form clears the float parts, so float data from the previous
                        // form is not sent along with this one.
                        _myData.MyFloatGridData = null;
                        _myData.MyFloatFormData = null;
                    }
                    _myData.EntityInfoStr = _entityInfoStr;
                    _myData.FormInfoStr = _formInfoStr;
                }
                else
                {
                    //首次进入，创建实例
                    _myData = new CsDataItem();
                    CompareType = "FixedRegion";
                    // First arrival in non-compare mode builds the fixed grid and rows, the same
                    // way InitGridData does.
                    _myData.MyFixedGridData = GridData.gridToBase64(LoadGridData());
                    _myData.MyFixedFormData = this.LoadFormData();
                    FormDefine formDefine = _rumtimeController.QueryFormById(Convert.ToInt32(Provider["FormId"]));
                    if (formDefine.FormType == FormType.FORM_TYPE_FLOAT)
                    {
                        CompareType = "FloatRegion";
                        _myData.MyFloatGridData = GridData.gridToBase64(LoadGridData());
                        _myData.MyFloatFormData = this.LoadFormData();
                    }
                    _myData.EntityInfoStr = _entityInfoStr;
                    _myData.FormInfoStr = _formInfoStr;
                }
            }
            // The same message name is used in both modes, carrying either the rebuilt item or the
            // refreshed one.
            SendMessage("FormChange", _myData);
        }

        /// <summary>
        /// Enters view mode (_isCompare false) and builds the item for the current form.
        /// CurrentVersionId is set only when the marker leads VersionId; otherwise it keeps its
        /// earlier value.
        /// </summary>
        private void InitGridData()
        {
            _isCompare = false;
            if (((string)Provider["VersionId"]).Split(',')[0] == "-10000")
            {
                CurrentVersionId = ((string)Provider["VersionId"]).Split(',')[0];
            }

            IRunTimeViewController _rumtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<DataRegionDefine> dataRegionList = _rumtimeController.GetAllRegionsInForm(Convert.ToInt32(Provider["FormId"]));
            int fixednum = 0;
            int floatnum = 0;
            foreach (DataRegionDefine region in dataRegionList)
            {
                if (region.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                {
                    fixednum += 1;
                }
                else
                {
                    floatnum += 1;
                }
            }

            if (fixednum > 0 && floatnum == 0)
            {
                this._regionKind = "FixedRegion";
            }
            else if (fixednum == 0 && floatnum > 0)
            {
                this._regionKind = "FloatRegion";
            }
            else if (fixednum > 0 && floatnum > 0)
            {
                this._regionKind = "BothRegion";
            }
            _myData = new CsDataItem();
            _myData.VersionId = Provider["VersionId"].ToString();
            //固定区域数据
            CompareType = "FixedRegion";
            _myData.MyFixedGridData = GridData.gridToBase64(LoadGridData());
            _myData.MyFixedFormData = this.LoadFormData();
            FormDefine formDefine = _rumtimeController.QueryFormById(Convert.ToInt32(Provider["FormId"]));
            if (formDefine.FormType == FormType.FORM_TYPE_FLOAT)
            {
                CompareType = "FloatRegion";
                _myData.MyFloatGridData = GridData.gridToBase64(LoadGridData());
                _myData.MyFloatFormData = this.LoadFormData();
            }
            _myData.EntityInfoStr = _entityInfoStr;
            _myData.FormInfoStr = _formInfoStr;
            // Sent under CsDataItem's full type name rather than a fixed string like the other two
            // paths.
            SendMessage(typeof(UI.Common.DataMultiVer.CsDataItem).FullName, _myData);

        }

        /// <summary>
        /// Summary of fixed-region increments across the whole unit, rebuilt on every LoadFormData
        /// call.
        /// </summary>
        private string _entityInfoStr
        {
            get;
            set;
        }

        /// <summary>
        /// Fixed-region increment count for the current form only, also rebuilt by LoadFormData.
        /// </summary>
        private string _formInfoStr
        {
            get;
            set;
        }

        /// <summary>
        /// True after InitCompareGridData, false after InitGridData and before either has run; it
        /// decides how OnFormSelectChange rebuilds data.
        /// </summary>
        private bool _isCompare
        {
            get;
            set;
        }

        /// <summary>
        /// Builds only the two header rows of the result grid: row 1 carries captions and row 2 the
        /// read-only, multiline cell formatting for each column. Data rows come from LoadFormData.
        /// In FixedRegion mode there is one column per VersionId entry, plus a difference column
        /// when exactly two are chosen; otherwise a fixed five-column layout for float regions is
        /// used.
        /// </summary>
        private GridData LoadGridData()
        {
            GridData data = new GridData();
            if (CompareType == "FixedRegion")
            {
                // colCount counts the raw parts including any "-10000" marker, so the current-data
                // column takes one slot. LoadFormData counts the same way, so both agree on the
                // layout.
                int colCount = ((string)Provider["VersionId"]).Split(',').Length;
                string[] versionIds = ((string)Provider["VersionId"]).Split(',');
                //表头
                string[] title = new string[] { "", "", "表单", "指标", "指称名称" };
                data.RowCount = 3;
                // Two entries get columns 5, 6 and a difference column 7, so 8 columns; otherwise
                // the count is 5 + colCount. Examples: "12,15" gives 8, "-10000,12,15" also gives
                // 8 but without a difference column, and "12" gives 6.
                if (colCount == 2)
                {
                    data.ColCount = 8;
                }
                else
                {
                    data.ColCount = 5 + colCount;
                }
                data.LockTopRow = 2;
                data.setRowHeights(0, 20);
                data.setColWidths(1, 20);
                data.setColWidths(2, 200);
                data.setColWidths(4, 300);
                // Column 0 is not styled. Columns 1 to 4 hold the sequence number, form, field
                // code and field name, matching keys "1" to "4" of the LoadFormData rows, and
                // version columns start at 5.
                for (int i = 1; i < data.ColCount; i++)
                {
                    if (i < 5)
                    {
                        GridCell cell = data.getCellEx(i, 1);
                        cell.FontColor = HtmlColor.Parse("#66FF99");
                        cell.BackColor = HtmlColor.Parse("#CC55FF");
                        cell.HorzAlign = 3;
                        cell.CanInput = false;
                        cell.CanRead = true;
                        cell.CanModify = false;
                        cell.CanWrite = false;
                        // Column 1, the sequence number, has no caption; columns 2 to 4 take their
                        // captions from title by index.
                        if (i > 1)
                        {
                            cell.ShowText = title[i];
                        }
                        data.setCell(i, 1, cell);
                        // Row 2 holds no text, only the left-aligned cell format for that column.
                        GridCell cell1 = data.getCellEx(i, 2);
                        cell1.FontColor = HtmlColor.Parse("#333333");
                        cell1.HorzAlign = 1;
                        cell1.CanInput = true;
                        cell1.CanRead = true;
                        cell1.CanModify = false;
                        cell1.CanWrite = false;
                        cell1.DataType = 1;
                        cell1.MultiLine = true;
                        data.setCell(i, 2, cell1);
                    }
                    else
                    {
                        // For each column from 5 on, the inner loop styles every version column in
                        // one pass.
                        if (colCount == 2)
                        {
                            for (int j = 5; j < 8; j++)
                            {
                                if (j == 5)
                                {
                                    // With live data, versionIds[0] is "-10000" and is not a
                                    // stored version, so column 5 gets the fixed "current data"
                                    // caption instead of a looked-up title.
                                    if (!string.IsNullOrEmpty(CurrentVersionId))
                                    {
                                        GridCell cell = data.getCellEx(j, 1);
                                        cell.FontColor = HtmlColor.Parse("#333333");
                                        cell.BackColor = HtmlColor.Parse("#CC55FF");
                                        cell.HorzAlign = 3;
                                        cell.CanInput = false;
                                        cell.CanRead = true;
                                        cell.CanModify = false;
                                        cell.CanWrite = false;
                                        cell.ShowText = "当前数据";
                                        data.setCell(j, 1, cell);
                                        GridCell cell1 = data.getCellEx(j, 2);
                                        cell1.FontColor = HtmlColor.Parse("#000000");
                                        cell1.HorzAlign = 3;
                                        cell1.CanInput = true;
                                        cell1.CanRead = true;
                                        cell1.CanModify = false;
                                        cell1.CanWrite = false;
                                        cell1.DataType = 1;
                                        cell1.MultiLine = true;
                                        data.setCell(j, 2, cell1);
                                    }
                                    else
                                    {
                                        GridCell cell = data.getCellEx(j, 1);
                                        cell.FontColor = HtmlColor.Parse("#333333");
                                        cell.BackColor = HtmlColor.Parse("#CC55FF");
                                        cell.HorzAlign = 3;
                                        cell.CanInput = false;
                                        cell.CanRead = true;
                                        cell.CanModify = false;
                                        cell.CanWrite = false;
                                        if (j == 7)
                                        {
                                            cell.ShowText = "差额";
                                        }
                                        else
                                        {
                                            // Without live data, column 5 takes the title of the
                                            // first chosen version; in general column j maps to
                                            // versionIds[j - 5].
                                            cell.ShowText = GetDataVersionById(int.Parse(versionIds[j - 5])).VersionTitle;
                                        }
                                        data.setCell(j, 1, cell);
                                        GridCell cell1 = data.getCellEx(j, 2);
                                        cell1.FontColor = HtmlColor.Parse("#000000");
                                        cell1.HorzAlign = 3;
                                        cell1.CanInput = true;
                                        cell1.CanRead = true;
                                        cell1.CanModify = false;
                                        cell1.CanWrite = false;
                                        cell1.DataType = 1;
                                        cell1.MultiLine = true;
                                        data.setCell(j, 2, cell1);
                                    }
                                }
                                else
                                {
                                    GridCell cell = data.getCellEx(j, 1);
                                    cell.FontColor = HtmlColor.Parse("#333333");
                                    cell.BackColor = HtmlColor.Parse("#CC55FF");
                                    cell.HorzAlign = 3;
                                    cell.CanInput = false;
                                    cell.CanRead = true;
                                    cell.CanModify = false;
                                    cell.CanWrite = false;
                                    // Column 7 is the difference column, which LoadFormData fills
                                    // only for numeric fields.
                                    if (j == 7)
                                    {
                                        cell.ShowText = "差额";
                                    }
                                    else
                                    {
                                        // With live data this is versionIds[1], the single stored
                                        // version being compared with the current data.
                                        cell.ShowText = GetDataVersionById(int.Parse(versionIds[j - 5])).VersionTitle;
                                    }
                                    data.setCell(j, 1, cell);
                                    GridCell cell1 = data.getCellEx(j, 2);
                                    cell1.FontColor = HtmlColor.Parse("#000000");
                                    cell1.HorzAlign = 3;
                                    cell1.CanInput = true;
                                    cell1.CanRead = true;
                                    cell1.CanModify = false;
                                    cell1.CanWrite = false;
                                    cell1.DataType = 1;
                                    cell1.MultiLine = true;
                                    data.setCell(j, 2, cell1);
                                }
                            }
                        }
                        else
                        {
                            // Other counts get no difference column, just one column per entry.
                            // Example: "-10000,12,15" gives current data in 5 and the titles of
                            // versions 12 and 15 in 6 and 7.
                            for (int j = 5; j < data.ColCount; j++)
                            {
                                if (j == 5)
                                {
                                    if (!string.IsNullOrEmpty(CurrentVersionId))
                                    {
                                        GridCell cell = data.getCellEx(j, 1);
                                        cell.FontColor = HtmlColor.Parse("#000000");
                                        cell.BackColor = HtmlColor.Parse("#ccff55");
                                        cell.HorzAlign = 3;
                                        cell.CanInput = false;
                                        cell.CanRead = true;
                                        cell.CanModify = false;
                                        cell.CanWrite = false;
                                        cell.ShowText = "当前数据";
                                        data.setCell(j, 1, cell);
                                        GridCell cell1 = data.getCellEx(j, 2);
                                        cell1.FontColor = HtmlColor.Parse("#000000");
                                        cell1.HorzAlign = 3;
                                        cell1.CanInput = true;
                                        cell1.CanRead = true;
                                        cell1.CanModify = false;
                                        cell1.CanWrite = false;
                                        cell1.DataType = 1;
                                        cell1.MultiLine = true;
                                        data.setCell(j, 2, cell1);
                                    }
                                    else
                                    {
                                        GridCell cell = data.getCellEx(j, 1);
                                        cell.FontColor = HtmlColor.Parse("#000000");
                                        cell.BackColor = HtmlColor.Parse("#ccff55");
                                        cell.HorzAlign = 3;
                                        cell.CanInput = false;
                                        cell.CanRead = true;
                                        cell.CanModify = false;
                                        cell.CanWrite = false;
                                        // Each header title is fetched from the version service by
                                        // its parsed id.
                                        cell.ShowText = GetDataVersionById(int.Parse(versionIds[j - 5])).VersionTitle;
                                        data.setCell(j, 1, cell);
                                        GridCell cell1 = data.getCellEx(j, 2);
                                        cell1.FontColor = HtmlColor.Parse("#000000");
                                        cell1.HorzAlign = 3;
                                        cell1.CanInput = true;
                                        cell1.CanRead = true;
                                        cell1.CanModify = false;
                                        cell1.CanWrite = false;
                                        cell1.DataType = 1;
                                        cell1.MultiLine = true;
                                        data.setCell(j, 2, cell1);
                                    }
                                }
                                else
                                {
                                    GridCell cell = data.getCellEx(j, 1);
                                    cell.FontColor = HtmlColor.Parse("#000000");
                                    cell.BackColor = HtmlColor.Parse("#ccff55");
                                    cell.HorzAlign = 3;
                                    cell.CanInput = false;
                                    cell.CanRead = true;
                                    cell.CanModify = false;
                                    cell.CanWrite = false;
                                    cell.ShowText = GetDataVersionById(int.Parse(versionIds[j - 5])).VersionTitle;
                                    data.setCell(j, 1, cell);
                                    GridCell cell1 = data.getCellEx(j, 2);
                                    cell1.FontColor = HtmlColor.Parse("#000000");
                                    cell1.HorzAlign = 3;
                                    cell1.CanInput = true;
                                    cell1.CanRead = true;
                                    cell1.CanModify = false;
                                    cell1.CanWrite = false;
                                    cell1.DataType = 1;
                                    cell1.MultiLine = true;
                                    data.setCell(j, 2, cell1);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Float layout: one row per float region with form, region name and a text
                // comparison result, so the column count does not depend on how many versions are
                // chosen.
                string[] title = new string[] { "", "", "表单", "浮动区域名称", "比较结果" };
                data.RowCount = 3;
                data.ColCount = 5;
                data.LockTopRow = 2;
                data.setRowHeights(0, 20);
                data.setColWidths(1, 20);
                data.setColWidths(2, 200);
                data.setColWidths(3, 200);
                // The wide last column holds the per-version insert, delete and modify text that
                // LoadFormData builds.
                data.setColWidths(4, 600);
                for (int i = 1; i < data.ColCount; i++)
                {
                    //表头
                    GridCell cell = data.getCellEx(i, 1);
                    cell.FontColor = HtmlColor.Parse("#000000");
                    cell.BackColor = HtmlColor.Parse("#ccff55");
                    cell.HorzAlign = 3;
                    cell.CanInput = false;
                    cell.CanRead = true;
                    cell.CanModify = false;
                    cell.CanWrite = false;
                    if (i > 1)
                    {
                        cell.ShowText = title[i];
                    }
                    data.setCell(i, 1, cell);
                    GridCell cell1 = data.getCellEx(i, 2);
                    cell1.FontColor = HtmlColor.Parse("#000000");
                    cell1.HorzAlign = 1;
                    cell1.CanInput = true;
                    cell1.CanRead = true;
                    cell1.CanModify = false;
                    cell1.CanWrite = false;
                    cell1.DataType = 1;
                    data.setCell(i, 2, cell1);
                }

            }
            return data;
        }

        /// <summary>
        /// 载入表单数据
        /// </summary>
        /// <returns></returns>
        protected FormData LoadFormData()
        {
            // Rows go into float region "00" of this new FormData, one per difference the
            // multi-version service reports for the current form. In FixedRegion mode each row is
            // a field with its value per version; otherwise each row is a float region with
            // row-change counts. The form is read through the authority-aware controller with this
            // Context.
            FormData data = new FormData();
            FormDataFload floadData = (FormDataFload)data.Fload;
            FormDataFloadRegion floadRegion = (FormDataFloadRegion)floadData["00"];

            IRunTimeViewController rv = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IDataDefinitionsRuntimeController dataRuntime = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IQueryParaController queryParaCtr = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController();

            IEntityViewRuntimeController evctr = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            IRunTimeViewCtlWithAuthority rvauth = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            FormDefine form = rvauth.QueryFormById(Convert.ToInt32(Provider["FormId"]));
            Dictionary<int, IEntityTable> dictViews = new Dictionary<int, IEntityTable>();

            IList<DataLinkDefine> links = rv.GetAllLinksInForm(Convert.ToInt32(Provider["FormId"]));
            // Selector links store entity keys. Each link's whole entity view is loaded once here,
            // keyed by link ID, so keys found later can be shown as row captions. Rows are not
            // filtered by the user's authority, so any stored key can be looked up.
            foreach (DataLinkDefine link in links)
            {
                if (link.SelectorViewID > 0)
                {
                    IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
                    query.EntityView = evctr.QueryEntityView(link.SelectorViewID);
                    query.FilterRowByAuthority = false;
                    query.DataAreaCode = Provider["DataAreaCode"].ToString();
                    query.LoadMode = EntityLoadMode.NEED_REFRESH;
                    IEntityTable tempTable = query.ExecuteReader(Context);
                    dictViews.Add(link.ID, tempTable);
                }
            }

            // Set by GetRegionQuery whenever a region query is built; stays null if no fixed diff
            // reaches that point.
            AmountConversionInfo amountConversionInfo = null;
            string curVersionId = Provider["VersionId"].ToString();
            int colCount = curVersionId.Split(',').Length;
            string realCurVersionId = Provider["VersionId"].ToString();
            // Drops the leading "-10000," (seven characters) so that only stored version ids are
            // parsed. Example: "-10000,12,15" becomes "12,15", giving _versionIdS [12, 15] with
            // colCount 3; "-10000" alone leaves an empty list; "12,15" without the marker gives
            // [12, 15] with colCount 2.
            if (Provider["VersionId"].ToString().Split(',')[0] == "-10000")
            {
                realCurVersionId = Provider["VersionId"].ToString().Length > 7 ? Provider["VersionId"].ToString().Substring(7) : string.Empty;
            }
            // RemoveEmptyEntries drops empty parts; any part that is not an integer makes
            // int.Parse throw.
            string[] versionIds = realCurVersionId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int[] _versionIdS = new int[versionIds.Length];
            for (int i = 0; i < versionIds.Length; i++)
            {
                _versionIdS[i] = int.Parse(versionIds[i]);
            }
            //获取增量数据
            IDataMultiVerServices _dataMultiVerServices = DataMultiVerFactory.GetDataMultiVerServiceInstance();
            object intCount = new Object();
            object intCount1 = new Object();
            int totalCount = 0;
            // Unit-wide increment info; the FixedData count of every entry is summed. The last
            // argument passes whether CurrentVersionId is set, as every diff query here does
            // except the float one.
            IDictionary<int, IDictionary<string, object>> dic = _dataMultiVerServices.QueryIncrementInfoByEntityKeys
                (this.Context, Convert.ToInt32(Provider["TaskId"]), Provider["DataAreaCode"].ToString()
                , Provider["MasterKeys"].ToString(),!string.IsNullOrEmpty(CurrentVersionId));
            foreach (IDictionary<string, object> sdic in dic.Values)
            {
                sdic.TryGetValue("FixedData", out intCount);
                // A missing FixedData key leaves intCount null, and ToString then throws.
                totalCount += int.Parse(intCount.ToString());
            }
            // Reads as the unit's fixed-region increment total.
            _entityInfoStr = "当前单位【固定区域】共 " + totalCount + " 条增量，";

            // Per-form counts for the current FormId; only the FixedData count is put into the
            // text.
            IDictionary<string, object> dict = _dataMultiVerServices.QueryIncrementInfoByFormId(this.Context, Convert.ToInt32(Provider["TaskId"]), Provider["DataAreaCode"].ToString()
                , Provider["MasterKeys"].ToString(), Convert.ToInt32(Provider["FormId"]), !string.IsNullOrEmpty(CurrentVersionId));
            dict.TryGetValue("FixedData", out intCount);
            dict.TryGetValue("FloatData", out intCount1);
            // The count object is concatenated as is, so a missing key leaves the number blank.
            _formInfoStr = "当前表单【固定区域】共 " + intCount + " 条增量";


            if (CompareType == "FixedRegion")
            {



                try
                {
                    IDataTable table = null;
                    // Starting at 0 makes the first diff build a query unless its region ID is 0.
                    int dataLinkRegionId = 0;
                    Dictionary<int, int> dictDataLinkIndex = new Dictionary<int, int>();
                    Dictionary<int, int> captionLookupColumn = new Dictionary<int, int>();

                    // One FixedDataDiffDefine per differing field. DiffData maps a version id to
                    // that version's stored value as a string.
                    IList<FixedDataDiffDefine> diffList = _dataMultiVerServices.GetFixedDiffFromCurrDataVersion(this.Context, _versionIdS
                        , Convert.ToInt32(Provider["FormId"]), !string.IsNullOrEmpty(CurrentVersionId));
                    for (int i = 0; i < diffList.Count; i++)
                    {
                        DataLinkDefine dataLinkDefine = rv.QueryDataLinkDefine(diffList[i].DataLinkId);
                        // The link's expression is parsed as the field ID. The field's Code,
                        // Title, Nullable and Type drive the row text and formatting below.
                        FieldDefine _dataLinkDefine = dataRuntime.QueryFieldDefine(int.Parse(dataLinkDefine.LinkExpression));


                        // The region query is rebuilt only when the region changes from the
                        // previous diff. Consecutive diffs in the same region reuse the same table
                        // and row. GetRegionQuery sets every link of the region in
                        // dictDataLinkIndex, so a region met again takes the new query's columns.
                        if (dataLinkRegionId != dataLinkDefine.DataRegionID)
                        {
                            dataLinkRegionId = dataLinkDefine.DataRegionID;
                            // The ref arguments let GetRegionQuery record column indexes for the
                            // new region's links and refresh the conversion info.
                            IDataQuery query = GetRegionQuery(rv, form, dataLinkDefine, ref dictDataLinkIndex, ref captionLookupColumn, ref amountConversionInfo);
                            table = query.ExecuteQuery(this.Context);
                            // A null result skips this diff without adding a row.
                            if (table == null)
                            {
                                continue;
                            }
                            // An empty result gets one row built from the master keys, so there is
                            // always a row to read the live value from and to format version
                            // values through.
                            if (table.Count < 1)
                            {
                                NameValueSet info = new NameValueSet();
                                info.ParseString(Provider["MasterKeys"].ToString());
                                table.AppendRow(info.ToDimValueSet());
                            }
                        }
                        IDataRow row = table[0];
                        string originalData = row.GetAsString(dataLinkDefine);
                        bool bSelector = dictViews.ContainsKey(dataLinkDefine.ID);
                        // bdefault is whether the row's field info allows writing to this column,
                        // defaulting to true. Formatting through the row is used only when it
                        // does; otherwise raw strings are shown.
                        bool bdefault = row.FieldsInfo.GetCanWrite(dictDataLinkIndex[dataLinkDefine.ID], true);

                        FormDataFloadRegionData fdData = new FormDataFloadRegionData();
                        // Keys "1" to "4" match grid columns 1 to 4, and Key identifies the row by
                        // data link ID.
                        fdData.Key = diffList[i].DataLinkId.ToString();
                        fdData["1"].Value = (i + 1).ToString();
                        fdData["2"].Value = "[" + form.Code + "]" + form.Title;
                        fdData["3"].Value = _dataLinkDefine.Code;
                        fdData["4"].Value = _dataLinkDefine.Title;
                        // Two entries: columns 5 and 6 hold the two values and 7 their difference.
                        // With live data, version1 is the row's current value and version2 the
                        // single stored version in _versionIdS[0]. Otherwise both come from the
                        // diff, and a version missing from it leaves its string null.
                        if (colCount == 2)
                        {
                            string version1 = string.Empty;
                            string version2 = string.Empty;
                            if (string.IsNullOrEmpty(CurrentVersionId))
                            {
                                diffList[i].DiffData.TryGetValue(_versionIdS[0], out version1);
                                diffList[i].DiffData.TryGetValue(_versionIdS[1], out version2);
                            }
                            else
                            {
                                version1 = originalData;
                                diffList[i].DiffData.TryGetValue(_versionIdS[0], out version2);
                            }
                            // Selector fields show the caption of the matching entity row. An
                            // empty value is shown as is, and a key with no matching row leaves
                            // the cell unset.
                            if (bSelector)
                            {
                                if (!string.IsNullOrEmpty(version1))
                                {
                                    IDataRow tempRow = dictViews[dataLinkDefine.ID].FindByEntityKey(version1);
                                    if (tempRow != null)
                                    {
                                        fdData["5"].Value = tempRow.RowCaption;
                                    }
                                }
                                else
                                {
                                    fdData["5"].Value = version1;
                                }
                                if (!string.IsNullOrEmpty(version2))
                                {
                                    IDataRow tempRow = dictViews[dataLinkDefine.ID].FindByEntityKey(version2);
                                    if (tempRow != null)
                                    {
                                        fdData["6"].Value = tempRow.RowCaption;
                                    }
                                }
                                else
                                {
                                    fdData["6"].Value = version2;
                                }
                            }
                            else if (bdefault)
                            {
                                // A non-nullable field with no value is shown empty directly,
                                // without writing it into the row.
                                if (!_dataLinkDefine.Nullable && string.IsNullOrEmpty(version1))
                                {
                                    fdData["5"].Value = version1;
                                }
                                else if (amountConversionInfo != null && string.IsNullOrEmpty(CurrentVersionId))
                                {
                                    fdData["5"].Value = AmountConvert(row, dataLinkDefine, amountConversionInfo, _dataLinkDefine.Type, version1);
                                }
                                else
                                {
                                    // No conversion applies, so the value only picks up the
                                    // field's formatting through the row.
                                    row.SetAsString(dataLinkDefine, version1);
                                    fdData["5"].Value = row.GetAsString(dataLinkDefine) ?? string.Empty;
                                }

                                if (!_dataLinkDefine.Nullable && string.IsNullOrEmpty(version2))
                                {
                                    fdData["6"].Value = version2;
                                }
                                else if (amountConversionInfo != null)
                                {
                                    // version2 always comes from the diff, so it is converted
                                    // whenever conversion info exists.
                                    fdData["6"].Value = AmountConvert(row, dataLinkDefine, amountConversionInfo, _dataLinkDefine.Type, version2);
                                }
                                else
                                {
                                    row.SetAsString(dataLinkDefine, version2);
                                    fdData["6"].Value = row.GetAsString(dataLinkDefine) ?? string.Empty;
                                }
                            }
                            else
                            {
                                fdData["5"].Value = version1;
                                fdData["6"].Value = version2;
                            }
                            // Numeric fields get |v1 - v2| in column 7, with empty taken as 0.
                            // Example: "120.5" and "" give 120.5. The parsed values are the
                            // display strings set above, so they must parse as decimal.
                            if (_dataLinkDefine.Type == FieldType.FIELD_TYPE_DECIMAL || _dataLinkDefine.Type == FieldType.FIELD_TYPE_FLOAT || _dataLinkDefine.Type == FieldType.FIELD_TYPE_INTEGER)
                            {
                                var v1 = string.IsNullOrEmpty(fdData["5"].Value) ? "0" : fdData["5"].Value;
                                var v2 = string.IsNullOrEmpty(fdData["6"].Value) ? "0" : fdData["6"].Value;
                                var t = Math.Abs(decimal.Parse(v1) - decimal.Parse(v2)).ToString();
                                if (bdefault)
                                {
                                    if (!_dataLinkDefine.Nullable && string.IsNullOrEmpty(t))
                                    {
                                        fdData["7"].Value = t;
                                    }
                                    else
                                    {
                                        // The difference is formatted through the row like the
                                        // values when the column is writable, and shown raw
                                        // otherwise.
                                        row.SetAsString(dataLinkDefine, t);
                                        fdData["7"].Value = row.GetAsString(dataLinkDefine) ?? string.Empty;
                                    }
                                }
                                else
                                {
                                    fdData["7"].Value = t;
                                }
                            }

                        }
                        else
                        {
                            // Other counts, stored versions only: column j + 5 shows version
                            // _versionIdS[j]. When VersionId has no marker, colCount equals the
                            // number of ids. Example: "12,15,18" fills columns 5, 6 and 7.
                            if (string.IsNullOrEmpty(CurrentVersionId))
                            {
                                for (int j = 0; j < colCount; j++)
                                {
                                    string temp = string.Empty;
                                    diffList[i].DiffData.TryGetValue(_versionIdS[j], out temp);
                                    if (bSelector)
                                    {
                                        IDataRow tempRow = dictViews[dataLinkDefine.ID].FindByEntityKey(temp);
                                        if (tempRow != null)
                                        {
                                            fdData[(j + 5).ToString()].Value = tempRow.RowCaption;
                                        }
                                    }
                                    else if (bdefault)
                                    {
                                        if (!_dataLinkDefine.Nullable && string.IsNullOrEmpty(temp))
                                        {
                                            fdData[(j + 5).ToString()].Value = temp;
                                        }
                                        else if (amountConversionInfo != null)
                                        {
                                            // Same rules as the two-version case: an empty
                                            // non-nullable value is shown empty, a value is
                                            // converted when conversion info exists, and otherwise
                                            // it is only formatted through the row.
                                            fdData[(j + 5).ToString()].Value = AmountConvert(row, dataLinkDefine, amountConversionInfo, _dataLinkDefine.Type, temp);
                                        }
                                        else
                                        {
                                            row.SetAsString(dataLinkDefine, temp);
                                            fdData[(j + 5).ToString()].Value = row.GetAsString(dataLinkDefine) ?? string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        fdData[(j + 5).ToString()].Value = temp;
                                    }
                                }
                            }
                            else
                            {
                                // With live data, column 5 shows the row's current value, as a
                                // caption for selectors, and stored version _versionIdS[j] goes to
                                // column j + 6. Example: "-10000,12,15" puts live data in 5,
                                // version 12 in 6 and version 15 in 7, matching the LoadGridData
                                // headers.
                                if (bSelector)
                                {
                                    string v = originalData;
                                    IDataRow tempRow1 = dictViews[dataLinkDefine.ID].FindByEntityKey(v);
                                    if (tempRow1 != null)
                                    {
                                        fdData["5"].Value = tempRow1.RowCaption;
                                    }
                                }
                                else
                                {
                                    // The row's value is shown as read, without a second
                                    // conversion.
                                    fdData["5"].Value = originalData;
                                }
                                for (int j = 0; j < colCount - 1; j++)
                                {
                                    string temp = string.Empty;
                                    diffList[i].DiffData.TryGetValue(_versionIdS[j], out temp);
                                    if (bSelector)
                                    {
                                        IDataRow tempRow = dictViews[dataLinkDefine.ID].FindByEntityKey(temp);
                                        if (tempRow != null)
                                        {
                                            fdData[(j + 6).ToString()].Value = tempRow.RowCaption;
                                        }
                                    }
                                    else if (bdefault)
                                    {
                                        if (!_dataLinkDefine.Nullable && string.IsNullOrEmpty(temp))
                                        {
                                            fdData[(j + 6).ToString()].Value = temp;
                                        }
                                        else if (amountConversionInfo != null)
                                        {
                                            fdData[(j + 6).ToString()].Value = AmountConvert(row, dataLinkDefine, amountConversionInfo, _dataLinkDefine.Type, temp);
                                        }
                                        else
                                        {
                                            row.SetAsString(dataLinkDefine, temp);
                                            fdData[(j + 6).ToString()].Value = row.GetAsString(dataLinkDefine) ?? string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        fdData[(j + 6).ToString()].Value = temp;
                                    }
                                }
                            }

                        }
                        // One row per diff, in the order the service returned them; the sequence
                        // number in column 1 follows that order.
                        floadRegion.Add(fdData);
                    }

                }
                catch (System.Exception)
                {
                    throw;
                }
            }
            else
            {
                // Float regions: the leading marker was stripped from _versionIdS, so only stored
                // versions are summarized, and this query takes no live-data flag.
                IList<FloatDataDiffDefine> Floatdiff = _dataMultiVerServices.GetFloatDiffFromCurrDataVersion(_versionIdS, Convert.ToInt32(Provider["FormId"]));
                for (int i = 0; i < Floatdiff.Count; i++)
                {
                    DataRegionDefine region = queryParaCtr.getDataRegionDefineById(Floatdiff[i].DataRegionId);
                    FormDataFloadRegionData fdData = new FormDataFloadRegionData();
                    fdData.Key = Floatdiff[i].DataRegionId.ToString();
                    fdData["1"].Value = (i + 1).ToString();
                    fdData["2"].Value = "[" + form.Code + "]" + form.Title;
                    fdData["3"].Value = region.Title;
                    int count = 0;
                    for (int j = 0; j < _versionIdS.Length; j++)
                    {
                        Dictionary<string, int> versionDiff = new Dictionary<string, int>();
                        // When a version has no entry, TryGetValue sets versionDiff to null and
                        // that version is skipped; count tracks how many versions do have changes.
                        Floatdiff[i].DiffData.TryGetValue(_versionIdS[j], out versionDiff);
                        if (versionDiff != null)
                        {
                            count += 1;
                            int insertNum = 0;
                            int deleteNum = 0;
                            int modifyNum = 0;
                            versionDiff.TryGetValue("InsertedCount", out insertNum);
                            versionDiff.TryGetValue("DeletedCount", out deleteNum);
                            versionDiff.TryGetValue("ModifiedCount", out modifyNum);
                            DataVersionDefine dataVersionDefine = GetDataVersionById(_versionIdS[j]);
                            // Each version with changes appends its title and its inserted,
                            // deleted and modified row counts to column 4. A missing count key
                            // reads as 0.
                            fdData["4"].Value += (dataVersionDefine.VersionTitle + "增加了 " + insertNum + " 行,删除了 " + deleteNum + " 行,修改了 " + modifyNum + " 行");
                        }
                    }
                    // If some versions had no changes for this region, a note saying the other
                    // versions show no difference is appended. Example: ids [12, 15] with changes
                    // only under 12 give the counts for 12 followed by that note.
                    if (count != _versionIdS.Length)
                    {
                        fdData["4"].Value += "其它版本无差异";
                    }
                    floadRegion.Add(fdData);
                }
            }


            return data;
        }

        /// <summary>
        /// 格式化数值
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="dataLinkDefine"></param>
        /// <param name="amountConversionInfo"></param>
        /// <param name="fieldType"></param>
        /// <param name="originalData"></param>
        /// <returns></returns>
        private string AmountConvert(IDataRow dataRow, DataLinkDefine dataLinkDefine, AmountConversionInfo amountConversionInfo, FieldType fieldType, string originalData)
        {
            // Empty input is returned unchanged without touching the row. Otherwise the value is
            // parsed by field type, scaled through AmountConversionDataVisitor with the given
            // info, then written into the row and read back so the field's formatting applies;
            // this overwrites the row's value for this link. A value that does not parse as the
            // field type throws.
            if (string.IsNullOrEmpty(originalData))
            {
                return originalData;
            }

            string result = originalData;
            var visitor = AmountConversionDataVisitor.Instance();
            com.miletra.expression.data.AbstractData abstractData;
            switch (fieldType)
            {
                // Integer, float and decimal fields each use the visitor method for their own
                // type.
                case FieldType.FIELD_TYPE_INTEGER:
                    abstractData = visitor.OnInt(int.Parse(originalData), amountConversionInfo);
                    dataRow.SetAsString(dataLinkDefine, abstractData.AsString);
                    result = dataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                    break;
                case FieldType.FIELD_TYPE_FLOAT:
                    abstractData = visitor.OnFloat(double.Parse(originalData), amountConversionInfo);
                    dataRow.SetAsString(dataLinkDefine, abstractData.AsString);
                    result = dataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                    break;
                case FieldType.FIELD_TYPE_DECIMAL:
                    abstractData = visitor.OnCurrency(decimal.Parse(originalData), amountConversionInfo);
                    dataRow.SetAsString(dataLinkDefine, abstractData.AsString);
                    result = dataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                    break;
                case FieldType.FIELD_TYPE_STRING:
                default:
                    // Strings and any other type skip conversion and are only formatted through
                    // the row.
                    dataRow.SetAsString(dataLinkDefine, result);
                    result = dataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 获取数据版本定义
        /// </summary>
        /// <param name="dataVersionId"></param>
        /// <returns></returns>
        private DataVersionDefine GetDataVersionById(int dataVersionId)
        {
            // Calls the multi-version service on each lookup. Header titles and float summaries
            // both get version titles this way.
            return DataMultiVerFactory.GetDataMultiVerServiceInstance().GetDataVersionDefine(dataVersionId);
        }

        /// <summary>
        /// 获取金额折算信息
        /// </summary>
        /// <param name="formDefine"></param>
        /// <returns></returns>
        private AmountConversionInfo GetAmountConversionInfo(FormDefine formDefine)
        {
            // Returns conversion info only when the form's measure unit is allowed and the current
            // user has a conversion profile. Otherwise it returns null, and values are formatted
            // without conversion.
            MeasureConvertProfileDefine mcpDefine = MeasureConvertProfileManager.QueryProfile(GetUserId(Context));
            if (AmountUnitManager.IsAllowableMeasureUnit(formDefine.MeasureUnit) && mcpDefine != null)
            {
                //自定义金额折算--按除数折算
                double divisor = mcpDefine.ConvertByDivisor ? mcpDefine.Divisor : AmountUnitManager.GetDivisorByTitle(mcpDefine.UnitTitle, formDefine.MeasureUnit);
                // The divisor is the profile's own value when it converts by divisor, and
                // otherwise is looked up from the profile's unit title against the form's unit.
                // Rounding keeps the profile's fraction digits.
                return AmountConversionInfo.NewForRound(divisor, mcpDefine.FractionDigits, mcpDefine.UnitTitle);
            }
            return null;
        }

        /// <summary>
        /// 获取用户ID
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private static int GetUserId(CaltaFen.Nep.IContext context)
        {
            // Reads the user ID from the ROL context wrapped by the given context; it is used to
            // find that user's conversion profile.
            var rolContext = CaltaFen.Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }

        /// <summary>
        /// 获取区域查询
        /// </summary>
        /// <param name="runTimeViewController"></param>
        /// <param name="formDefine"></param>
        /// <param name="dataLinkDefine"></param>
        /// <param name="dataLinkIndex"></param>
        /// <param name="captionLookupColumn"></param>
        /// <returns></returns>
        private IDataQuery GetRegionQuery(IRunTimeViewController runTimeViewController, FormDefine formDefine, DataLinkDefine dataLinkDefine,
            ref Dictionary<int, int> dataLinkIndex, ref Dictionary<int, int> captionLookupColumn, ref AmountConversionInfo amountConversionInfo)
        {
            // Builds a query over every link in the given link's region, for this unit's task,
            // data area and master keys. Because one query covers the whole region, LoadFormData
            // runs it once per region and reads each link's column from the same row.
            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(Context);
            query.DataAreaCode = Provider["DataAreaCode"].ToString();
            query.DefaultTaskId = Convert.ToInt32(Provider["TaskId"]);
            NameValueSet _master = new NameValueSet();
            _master.ParseString(Provider["MasterKeys"].ToString());
            query.MasterKeys = _master;
            //判断金额折算
            amountConversionInfo = GetAmountConversionInfo(formDefine);
            if (amountConversionInfo != null) { query.AddAmountConversionInfo(amountConversionInfo); }

            // dataLinkIndex is filled for each link of the region, not just the diff's link, so
            // later diffs in this region find their column. Entries are keyed by link ID and
            // overwritten, so entries for earlier regions stay.
            IList<DataLinkDefine> links = runTimeViewController.GetAllLinksInRegion(dataLinkDefine.DataRegionID);
            foreach (DataLinkDefine link in links)
            {
                int insertId = query.AddColumn(link);
                dataLinkIndex[link.ID] = insertId;
                if (link.SelectorViewID > 0)
                {
                    // Selector links also get a caption lookup column against their selector view,
                    // recorded by link ID.
                    int selectorId = query.AddCaptionLookupColumn(link, link.SelectorViewID);
                    captionLookupColumn[link.ID] = selectorId;
                }

            }
            return query;
        }

        /// <summary>
        /// Works like CompareGridDataInit but without the live-data entry, so the view selector
        /// lists only stored versions. An empty service result gives an empty list.
        /// </summary>
        private void ViewDataVerSelectInit()
        {
            int taskId = Convert.ToInt32(Provider["TaskId"]);
            String dataAreaCode = Provider["DataAreaCode"].ToString();
            String masterKeys = Provider["MasterKeys"].ToString();

            List<DataVersionDefine> versionList = DataMultiVerFactory.GetDataMultiVerServiceInstance().GetAllDataVersionDefines(taskId, dataAreaCode, masterKeys);
            List<DataVersionListItem> lst = new List<DataVersionListItem>();
            DataVersionListItem newItem;
            foreach (DataVersionDefine version in versionList)
            {
                newItem = new DataVersionListItem();
                newItem.Gid = version.VersionId.ToString();
                newItem.VersionName = version.VersionTitle;
                newItem.VersionTime = version.VersionTime.ToString("yyyy-MM-dd HH:mm:ss");
                lst.Add(newItem);
            }
            Provider["ItemList"] = lst;

        }


    }


}
