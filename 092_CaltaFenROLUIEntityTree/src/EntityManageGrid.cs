/*
 * Shows the entity rows of one view as an editable grid form and saves edits back through the
 * shared EntityManage model. ReloadData stores the view, table, rows and field helper, and builds
 * a fresh EntityManageGridDataSource from them. It then optionally reloads the form layout and
 * calls LoadData, which takes its cell values from LoadFormData. Columns follow main fields first,
 * then other fields, in both the form data and the data source. A "save" command goes through
 * SaveFormData to the model stored under Domain["EntityManageModel"], which on success is asked to
 * refresh the grid page.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.DataAccess;
using com.miletra.grid;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体管理Grid
    /// </summary>
    [ModelAttribute]
    public class EntityManageGrid : GridForm
    {
        #region Constructors
        public EntityManageGrid()
            : base(default(GridHtmlConvertor.ModeCode))
        {
        }
        #endregion
        /// <summary>
        /// Set only by ReloadData. MainFieldDefines and OtherFieldDefines read through it, so
        /// LoadFormData needs ReloadData to have run first.
        /// </summary>
        FieldDefineHelper _FieldDefineHelper;
        #region 属性
        internal EntityViewDefine EntityViewDefine { get; set; }

        internal int TableId { get; set; }

        internal ICollection<FieldDefine> FieldsInfo { get; set; }

        private List<FieldDefine> MainFieldDefines { get { return _FieldDefineHelper.MainFields; } }

        private List<FieldDefine> OtherFieldDefines { get { return _FieldDefineHelper.OtherFields; } }

        internal TableDefine TableDefine { get; set; }

        internal IEntityTable EntityTable { get; set; }

        internal IList<IDataRow> EntityRows { get; set; }

        internal Dictionary<string, int> ReferFieldDefineId { get; set; }
        #endregion

        #region 方法

        #region 事件
        /// <summary>
        /// Only the "save" command is handled here; any other command goes to the base form.
        /// Provider.FormData is cleared after a save attempt, whether it succeeded, failed or
        /// threw.
        /// </summary>
        public override void Command()
        {
            try
            {
                if (Provider.CommandName == "save")
                {
                    if (Provider.FormData != null)
                    {
                        if (SaveFormData((FormData)Provider.FormData))
                        {
                            // CommandResult is set only when the model reports a successful save;
                            // the page is refreshed only in that case too.
                            Provider.CommandResult = true;
                            //刷新自己
                            EntityManage entityManage = (EntityManage)Domain["EntityManageModel"];
                            entityManage.GridSetPageIndex();
                        }
                        Provider.FormData = null;
                    }
                }
                else
                    base.Command();
            }
            catch (Exception)
            {
                // Exceptions are swallowed: the command ends without a result, and the posted form
                // data is dropped.
                Provider.FormData = null;
            }
        }
        #endregion

        #region LoadFormData
        protected override FormData LoadFormData()
        {
            // Column count, e.g. 3 main fields plus 2 other fields give 5 value columns.
            int vcolNum = MainFieldDefines.Count + OtherFieldDefines.Count;//列数

            FormData formData = new FormData();

            FormDataFload fdFload = (FormDataFload)formData.Fload;

            // Region "00" is the float region that the data source anchors at row 2, column 0
            // (GetFloadRegionId). Each region data added to it becomes one grid row.
            FormDataFloadRegion fdFR = (FormDataFloadRegion)fdFload["00"];

            if (EntityRows.Count > 0)
            {
                for (int i = 0; i < EntityRows.Count; i++)
                {
                    IDataRow row = EntityRows[i];
                    FormDataFloadRegionData regionData = new FormDataFloadRegionData();
                    regionData.Key = row.RowKeyData;
                    for (int j = 0; j < vcolNum; j++)
                    {
                        // j runs over main fields, then other fields. With 3 main fields, j = 4
                        // maps to OtherFieldDefines[1].
                        FieldDefine fd = j < MainFieldDefines.Count ? MainFieldDefines[j] : OtherFieldDefines[j - MainFieldDefines.Count];
                        // result[0] is the value and result[1] the display text. When no text
                        // comes back, the value doubles as the title.
                        object[] result = _FieldDefineHelper.GetValue(fd, row, ReferFieldDefineId);
                        string val = (string)result[0];
                        string tit = result[1] == null ? val : (string)result[1];
                        // Cells are keyed by fd.Code, the same code GetDataLinkId returns for that
                        // column.
                        regionData[fd.Code].Value = val;
                        regionData[fd.Code].Title = tit;
                    }
                    fdFR.Add(regionData);
                }
            }
            else
            {
                // With no entity rows, one row of empty values and titles is added, so the region
                // is not left empty.
                FormDataFloadRegionData regionData = new FormDataFloadRegionData();
                for (int j = 0; j < vcolNum; j++)
                {
                    FieldDefine fd = j < MainFieldDefines.Count ? MainFieldDefines[j] : OtherFieldDefines[j - MainFieldDefines.Count];
                    regionData[fd.Code].Value = regionData[fd.Code].Title = "";
                }
                fdFR.Add(regionData);
            }
            return formData;
        }
        #endregion

        protected override bool SaveFormData(FormData formData)
        {
            if (formData == null)
                return false;
            // A null form returns false without reaching the model. Otherwise the save result is
            // whatever the model returns.
            EntityManage entityManage = (EntityManage)Domain["EntityManageModel"];
            return entityManage.SaveFormData(formData);
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void ReloadData(EntityViewDefine entityViewDefine, IEntityTable entityTable, ICollection<FieldDefine> fieldsInfo, Dictionary<string, int> referFieldDefineId, FieldDefineHelper fieldDefineHelper, IList<IDataRow> entityRows, bool loadform)
        {
            // The view and table are stored first, because TableId and TableDefine are derived
            // from them a few lines below.
            EntityViewDefine = entityViewDefine;
            EntityTable = entityTable;
            EntityRows = entityRows;
            TableId = EntityViewDefine.TableID;
            TableDefine = EntityTable.EntityTableDefine;
            FieldsInfo = fieldsInfo;
            ReferFieldDefineId = referFieldDefineId;
            _FieldDefineHelper = fieldDefineHelper;

            //重新设置数据源
            GridDataSource = new EntityManageGridDataSource()
            {
                EntityViewDefine = EntityViewDefine,
                EntityTable = EntityTable,
                EntityRows = EntityRows,
                TableId = TableId,
                TableDefine = TableDefine,
                FieldsInfo = FieldsInfo,
                FieldDefineHelper = fieldDefineHelper,
            };

            // The data source above is rebuilt on every reload, which also drops its per-column
            // view cache. LoadForm rebuilds the layout for this view's ID only when loadform is
            // true, while LoadData always runs.
            if (loadform)
                LoadForm(entityViewDefine.ID);
            //重新加载数据
            LoadData();
        }
        #endregion
    }
}
