/*
 * Reads and writes the data of a form's regions as FormData. Init loads the form and its regions
 * into the two cached fields, and both QueryTableData and SaveTableData call it before anything
 * else. Each region gets its own query built from its data links and the caller's master keys.
 * Simple regions map to Fixed entries of link values taken from the first row. Other regions map
 * to Fload entries with one row per table row, each carrying its row key and a state. Saving
 * reverses this: fixed values go into the first row, and each floating row's state chooses delete,
 * add or modify. Every region is then committed on its own.
 */
namespace CaltaFen.ROL.BLL
{
    using System.Collections.Generic;
    using CaltaFen.Nep;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Controls.Grid;
    using com.miletra.expression.common;

    public class FormDataGenerate : IFormDataGenerate
    {
        /// <summary>
        /// The view controller is fetched from the factory when the instance is created and is
        /// shared by Init and both data methods.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        /// <summary>
        /// Set by Init for the current form. It is null when the form was not found or after Clear.
        /// </summary>
        private IList<DataRegionDefine> _dataRegionDefineList;

        private FormDefine _formDefine;

        /// <summary>
        /// Passed to every NewDataQuery and ExecuteQuery call. The parameterless constructor leaves
        /// it null until RolContext is assigned.
        /// </summary>
        private IContext _rolContext;

        public FormDataGenerate()
        {
        }

        public FormDataGenerate(IContext rolContext)
        {
            this._rolContext = rolContext;
        }

        public IContext RolContext
        {
            get { return _rolContext; }
            set { _rolContext = value; }
        }

        #region IFormDataGenerate 成员

        public virtual FormData QueryTableData(int formId, NameValueSet masterKeys)
        {
            // Init clears the region list when the form is not found, so no regions are queried.
            Init(formId);

            FormData result = new FormData();
            // A new query object is created for each region, so each ExecuteQuery includes only
            // the columns of its own region.
            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(_rolContext);
            // Null is returned, not an empty FormData, when the form was not found or has no
            // regions.
            if (this._dataRegionDefineList == null || this._dataRegionDefineList.Count < 1)
            {
                return null;
            }

            foreach (DataRegionDefine dataRegionDefine in this._dataRegionDefineList)
            {
                query = DefaultDataAccessProvider.NewDataQuery(_rolContext);
                IList<DataLinkDefine> links = this._runTimeViewControl.GetAllLinksInRegion(dataRegionDefine.ID);
                foreach (DataLinkDefine link in links)
                {
                    query.AddColumn(link);
                }

                // The same master keys are applied to every region's query.
                query.MasterKeys = masterKeys;
                IReadonlyTable table = query.ExecuteQuery(this.RolContext);
                // A simple region takes one value per link from the first row only. Any further
                // rows are ignored.
                if (dataRegionDefine.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                {
                    FormDataFixed fixedDatas = result.Fixed;
                    FormDataFixedRegion fixedData = fixedDatas[dataRegionDefine.ID.ToString()];
                    foreach (DataLinkDefine link in links)
                    {
                        // With no rows, every link of the region is still written, as an empty
                        // string.
                        if (table == null || table.Count < 1)
                        {
                            fixedData[link.ID.ToString()].Value = "";
                        }
                        else
                        {
                            fixedData[link.ID.ToString()].Value = table[0].GetValue(link).AsString;
                        }
                    }
                }
                else
                {
                    FormDataFload flodDatas = result.Fload;
                    FormDataFloadRegion floadData = flodDatas[dataRegionDefine.ID.ToString()];
                    if (table != null && table.Count >= 1)
                    {
                        for (int i = 0; i < table.Count; i++)
                        {
                            FormDataFloadRegionData data = new FormDataFloadRegionData();
                            // The row key is stored so SaveTableData can later find or delete this
                            // row through singleData.Key.
                            data.Key = table[i].RowKeyData;
                            // Rows read here start with state None. The switch in SaveTableData
                            // has no case for None, so unchanged rows are skipped on save.
                            data.State =(int)FormDataFloadRegionData.StateCode.None;
                            foreach (DataLinkDefine link in links)
                            {
                                data[link.ID.ToString()].Value = table[i].GetValue(link).AsString;
                            }

                            floadData.Add(data);
                        }
                    }
                }
            }

            return result;
        }

        public virtual void SaveTableData(int formId, NameValueSet masterKeys, FormData json)
        {
            Init(formId);

            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(this.RolContext);
            FormData dataSet = new FormData(json);
            foreach (DataRegionDefine dataRegionDefine in this._dataRegionDefineList)
            {
                query = DefaultDataAccessProvider.NewDataQuery(this.RolContext);
                IList<DataLinkDefine> links = this._runTimeViewControl.GetAllLinksInRegion(dataRegionDefine.ID);
                foreach (DataLinkDefine link in links)
                {
                    query.AddColumn(link);
                }

                query.MasterKeys = masterKeys;

                // The stored rows are loaded first so that submitted changes are applied on top of
                // them.
                IDataTable table = query.ExecuteQuery(this.RolContext);
                if (dataRegionDefine.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                {
                    if (dataSet.HasFixed)
                    {
                        FormDataFixed fixedDatas = dataSet.Fixed;
                        FormDataFixedRegion fixedData = fixedDatas[dataRegionDefine.ID.ToString()];
                        if (table != null)
                        {
                            if (table.Count < 1)
                            {
                                // If the entity has no stored row yet, an empty one is created so
                                // that table[0] exists for the writes below.
                                table.NewEmptyRow();
                            }

                           // Only the links present in the submitted region are written, and other
                           // columns keep their stored values. Each link key is parsed as an int,
                           // so a non-numeric key throws FormatException.
                           foreach (string datalinkis in fixedData.DataLinks)
                            {
                                int dataLinkId = int.Parse(datalinkis);
                                DataLinkDefine link = this._runTimeViewControl.QueryDataLinkDefine(dataLinkId);
                                table[0].SetAsString(link, (string)fixedData[datalinkis]);
                            }

                            // The first row is validated before the commit, and the commit is made
                            // per region.
                            table[0].ValidateAll();
                            table.CommitChanges();
                        }
                    }
                }
                else
                {
                    if (dataSet.HasFload)
                    {
                   FormDataFload flodDatas = dataSet.Fload;
                      FormDataFloadRegion floadData = flodDatas[dataRegionDefine.ID.ToString()];

                        // Floating changes, including Add, are applied whenever the region's
                        // table is available, even when it holds no rows yet.
                        if (table != null)
                        {
                            for (int i = 0; i < floadData.Count; i++)
                            {
                                FormDataFloadRegionData singleData = new FormDataFloadRegionData(floadData[i]);
                        // The state arrives as an int and is cast to StateCode. Any value that is
                        // not Deleted, Add or Modify falls through the switch unchanged.
                        FormDataFloadRegionData.StateCode state = (FormDataFloadRegionData.StateCode)singleData.State;
                        switch (state)
                                {
                                    case FormDataFloadRegionData.StateCode.Deleted:
                                       // The delete goes by the key captured in QueryTableData,
                                       // and only when the table has rows.
                                       if (table.Count > 0)
                                        {                                           
                                            table.DeleteRow(singleData.Key);
                                        }

                                        break;
                                    case FormDataFloadRegionData.StateCode.Add:
                                        // An added row gets only the submitted link values and is
                                        // validated at once. No key is set here.
                                        IDataRow row = table.NewEmptyRow();
                                       foreach (string datalinkas in singleData.DataLinks)
                                        {
                                            int dataLinkId = int.Parse(datalinkas);
                                            DataLinkDefine link = this._runTimeViewControl.QueryDataLinkDefine(dataLinkId);
                                            row.SetAsString(link, (string)singleData[datalinkas]);
                                        }

                                        row.ValidateAll();
                                        break;
                                    case FormDataFloadRegionData.StateCode.Modify:
                                      // A modified row is located by its key, and only the
                                      // submitted links are overwritten on it.
                                      if (table.Count > 0)
                                        {
                                        IDataRow dataRow = table.FindRow(singleData.Key);
                                        foreach (string datalinkas in singleData.DataLinks)
                                            {
                                                int dataLinkId = int.Parse(datalinkas);
                                                DataLinkDefine link = this._runTimeViewControl.QueryDataLinkDefine(dataLinkId);
                                               dataRow.SetAsString(link, (string)singleData[datalinkas]);
                                            }
                                          }

                                        break;
                                }
                            }

                            // All deletions, additions and modifications for this region are
                            // committed together after the loop.
                            table.CommitChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the cached form and region list. QueryTableData and SaveTableData reload both
        /// through Init whenever the controller is present, so Clear mainly releases the
        /// references.
        /// </summary>
        public void Clear()
        {
            if (this._formDefine != null)
            {
                this._formDefine = null;
            }

            if (this._dataRegionDefineList != null)
            {
                this._dataRegionDefineList = null;
            }
        }

        #endregion

        /// <summary>
        /// Loads the form by ID and then its regions. A missing form sets the region list to null.
        /// If the controller is null, both fields keep whatever values they held before.
        /// </summary>
        private void Init(int formId)
        {
            if (this._runTimeViewControl != null)
            {
                this._formDefine = this._runTimeViewControl.QueryFormById(formId);
                if (this._formDefine == null)
                {
                    this._dataRegionDefineList = null;
                    return;
                }

                this._dataRegionDefineList = this._runTimeViewControl.GetAllRegionsInForm(this._formDefine.ID);
            }
        }
    }
}
