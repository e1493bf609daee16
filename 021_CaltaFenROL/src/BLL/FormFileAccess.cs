/*
 * Reads and stores the attachment files of one form for one entity, identified by the form ID,
 * context, entity keys, data area code and task ID given to the constructor. Only forms of type
 * FORM_TYPE_ATTACHMENT are handled: for other forms, Files is null and Save writes nothing.
 * Reading merges the files held in the form definition's BinaryData with the files in the entity's
 * blob column, and tags each file through IsDefineName with where it came from. Saving writes a
 * BlobFiles into that blob column, creating a row if none exists, and disposes the files it was
 * given. The blob column is located through the cached FieldDefs map and the first data region.
 */
namespace CaltaFen.ROL.BLL
{
    using System.Collections.Generic;
    using CaltaFen.Nep;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataAccess.Blob;
    using CaltaFen.ROL.Definitions;
    using com.miletra.expression.common;

    public class FormFileAccess
    {
        /// <summary>
        /// Key in each file's InfoData. The value is "true" for files from the form definition and
        /// "false" for files from the entity's stored data.
        /// </summary>
        public const string IsDefineName = "IsDefine";

        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        private readonly int _formId;

        private readonly IContext _rolContext;

        private readonly NameValueSet _entityKeys;

        private readonly string _dataAreaCode;

        private readonly int _taskId;

        /// <summary>
        /// Built lazily by FieldDefs. Keys are the region ID, an underscore and the link ID, so
        /// region 5 and link 12 give "5_12".
        /// </summary>
        private Dictionary<string, FieldDefine> _fieldDefs;

        private IList<DataRegionDefine> _dataRegions;

        public FormFileAccess(int formId, IContext rolContext, NameValueSet entityKeys, string dataAreaCode, int taskId)
        {
            this._formId = formId;
            this._rolContext = rolContext;
            this._entityKeys = entityKeys;
            this._dataAreaCode = dataAreaCode;
            this._taskId = taskId;
        }

        /// <summary>
        /// Every read runs GetBlobFiles again, with a new query. The result is not cached.
        /// </summary>
        public BlobFiles Files
        {
            get
            {
                return GetBlobFiles();
            }
        }

        #region 辅助方法

        private BlobFiles GetBlobFiles()
        {
            try
            {
                IDataQuery query = DefaultDataAccessProvider.NewDataQuery(this._rolContext);
                query.DataAreaCode = this._dataAreaCode;
                query.DefaultTaskId = this._taskId;
                FormDefine formDefine = this._runTimeViewControl.QueryFormById(this._formId);
                if (formDefine.FormType == FormType.FORM_TYPE_ATTACHMENT)
                {
                    BlobFiles tempFile = null;
                    // Files defined on the form itself are loaded from the form's BinaryData
                    // bytes, when there are any.
                    if (formDefine.BinaryData != null && formDefine.BinaryData.Length > 0)
                    {
                        tempFile = new BlobFiles();
                        tempFile.DataBytes = formDefine.BinaryData;
                    }

                    IList<DataLinkDefine> links = this._runTimeViewControl.GetAllLinksInForm(this._formId);
                    // With no links or no regions, the result is null even if the form definition
                    // holds files.
                    if (links == null || links.Count < 1)
                    {
                        return null;
                    }

                    IList<DataRegionDefine> regions = this._runTimeViewControl.GetAllRegionsInForm(this._formId);
                    if (regions == null || regions.Count < 1)
                    {
                        return null;
                    }

                    FieldDefine fieldD = null;
                    int index = 0;
                    // Only the first region's field map is consulted. The first link whose field
                    // is a blob becomes the source column, and the column index returned by
                    // AddColumn is kept. Links with no field definition are still added as
                    // columns.
                    foreach (var link in links)
                    {
                        FieldDefine defTempField = null;
                        this.FieldDefs.TryGetValue(regions[0].ID + "_" + link.ID, out defTempField);
                        if (defTempField != null)
                        {
                            if (fieldD == null)
                            {
                                if (defTempField.Type == FieldType.FIELD_TYPE_BLOB)
                                {
                                    fieldD = defTempField;
                                    index = query.AddColumn(link);
                                }
                            }
                        }
                        else
                        {
                            query.AddColumn(link);
                        }
                    }

                    query.MasterKeys = this._entityKeys;
                    using (IReadonlyTable entityTable = query.ExecuteQuery(this._rolContext))
                    {
                        BlobFiles blobFiles = null;
                        if (fieldD != null && entityTable != null && entityTable.Count > 0 && index >= 0)
                        {
                            // The stored files come from the first row at the saved column index,
                            // and only when a blob field was found and the query returned rows.
                            blobFiles = (BlobFiles)entityTable[0].GetValue(index).AsObject;
                        }

                        // When both sources hold files, form files whose names exactly match no
                        // stored file are added first, tagged "true". All stored files follow,
                        // tagged "false". For example, form files a.doc and b.doc with stored
                        // b.doc give a.doc (true), then b.doc (false).
                        if (tempFile != null && tempFile.FileCount > 0)
                        {
                            if (blobFiles != null && blobFiles.FileCount > 0)
                            {
                                BlobFiles files = new BlobFiles();
                                for (int i = 0; i < tempFile.FileCount; i++)
                                {
                                    bool have = false;
                                    for (int j = 0; j < blobFiles.FileCount; j++)
                                    {
                                        if (tempFile[i].FileName == blobFiles[j].FileName)
                                        {
                                            have = true;
                                        }
                                    }

                                    if (!have)
                                    {
                                        tempFile[i].InfoData[IsDefineName] = "true";
                                        files.AddFile(tempFile[i]);
                                    }
                                }

                                for (int i = 0; i < blobFiles.FileCount; i++)
                                {
                                    blobFiles[i].InfoData[IsDefineName] = "false";
                                    files.AddFile(blobFiles[i]);
                                }

                                return files;
                            }
                            else
                            {
                                // Only form files exist, so the same BlobFiles is returned with
                                // every file tagged "true".
                                for (int i = 0; i < tempFile.FileCount; i++)
                                {
                                    tempFile[i].InfoData[IsDefineName] = "true";
                                }

                                return tempFile;
                            }
                        }
                        else
                        {
                            if (blobFiles != null && blobFiles.FileCount > 0)
                            {
                                // Only stored files exist, so the queried BlobFiles is returned
                                // with every file tagged "false".
                                for (int i = 0; i < blobFiles.FileCount; i++)
                                {
                                    blobFiles[i].InfoData[IsDefineName] = "false";
                                }

                                return blobFiles;
                            }
                        }
                    }
                }

                // Reached when neither source has files, or when the form is not an attachment
                // form.
                return null;
            }
            catch
            {
                // Every exception raised while reading is replaced by FormFileAccessException with
                // a fixed message, and the original exception is not attached.
                throw new FormFileAccessException("获取附件信息出错");
            }
        }

        /// <summary>
        /// The passed blobFiles is disposed in the finally block on every path, including early
        /// returns and failures, so callers should not use it after this call.
        /// </summary>
        public void Save(BlobFiles blobFiles, bool isNew)
        {
            try
            {
                IDataQuery query = DefaultDataAccessProvider.NewDataQuery(this._rolContext);
                query.DataAreaCode = this._dataAreaCode;
                query.DefaultTaskId = this._taskId;
                FormDefine formDefine = this._runTimeViewControl.QueryFormById(this._formId);
                if (formDefine.FormType == FormType.FORM_TYPE_ATTACHMENT)
                {
                    IList<DataLinkDefine> links = this._runTimeViewControl.GetAllLinksInForm(this._formId);
                    if (links == null || links.Count < 1)
                    {
                        return;
                    }

                    IList<DataRegionDefine> regions = this._runTimeViewControl.GetAllRegionsInForm(this._formId);
                    if (regions == null || regions.Count < 1)
                    {
                        return;
                    }

                    FieldDefine fieldD = null;
                    int index = 0;
                    foreach (var link in links)
                    {
                        query.AddColumn(link);

                        FieldDefine defTempField = null;
                        this.FieldDefs.TryGetValue(regions[0].ID + "_" + link.ID, out defTempField);
                        if (defTempField != null)
                        {
                            if (fieldD == null)
                            {
                                if (defTempField.Type == FieldType.FIELD_TYPE_BLOB)
                                {
                                    fieldD = defTempField;
                                    // The index returned by this AddColumn call is where the files
                                    // are written below.
                                    index = query.AddColumn(link);
                                }
                            }
                        }
                        else
                        {
                            query.AddColumn(link);
                        }
                    }

                    query.MasterKeys = this._entityKeys;
                    using (IDataTable entityTable = query.ExecuteQuery(this._rolContext))
                    {
                        if (fieldD != null)
                        {
                            if (entityTable != null && entityTable.Count > 0)
                            {
                                // The files are written only when the saved index is greater than
                                // zero.
                                if (index > 0)
                                {
                                    // ModifyAuthority(true, true) is called only when
                                    // DataInputCommon.IsFormReadOnly reports that the form is not
                                    // read-only. The value is set either way.
                                    bool isReadOnly = DataInputCommon.IsFormReadOnly(this._formId, this._rolContext, this._entityKeys, this._taskId, this._dataAreaCode);
                                    if (!isReadOnly)
                                    {
                                        entityTable[0].ModifyAuthority(true, true);
                                    }

                                    entityTable[0].SetValue(index, blobFiles);
                                }
                            }
                            else
                            {
                                if (index > 0)
                                {
                                    // When the entity has no stored row, a new empty row receives
                                    // the files and is validated before the commit.
                                    IDataRow newRow = entityTable.NewEmptyRow();
                                    bool isReadOnly = DataInputCommon.IsFormReadOnly(this._formId, this._rolContext, this._entityKeys, this._taskId, this._dataAreaCode);
                                    if (!isReadOnly)
                                    {
                                        newRow.ModifyAuthority(true, true);
                                    }

                                    newRow.SetValue(index, blobFiles);
                                    newRow.ValidateAll();
                                }
                            }

                            // The commit runs whenever a blob field was found, even when the index
                            // check skipped every write.
                            entityTable.CommitChanges();
                        }
                    }
                }
            }
            catch
            {
                // Save failures are likewise wrapped in FormFileAccessException without the
                // original exception.
                throw new FormFileAccessException("保存附件信息出错");
            }
            finally
            {
                if (blobFiles != null)
                {
                    blobFiles.Dispose();
                }
            }
        }

        protected Dictionary<string, FieldDefine> FieldDefs
        {
            get
            {
                // Built once per instance from every region's link-to-field dictionary. A
                // duplicate key keeps the field from the last region read.
                if (this._fieldDefs == null)
                {
                    this._fieldDefs = new Dictionary<string, FieldDefine>();
                    foreach (var region in this.DataRegions)
                    {
                        Dictionary<int, FieldDefine> fils = this._runTimeViewControl.GetFieldsDictionaryByLinksInRegion(region.ID);
                        foreach (var fild in fils)
                        {
                            this._fieldDefs[region.ID + "_" + fild.Key] = fild.Value;
                        }
                    }
                }

                return this._fieldDefs;
            }
        }

        protected IList<DataRegionDefine> DataRegions
        {
            get
            {
                if (this._dataRegions == null)
                {
                    // Cached after the first read. GetBlobFiles and Save still call
                    // GetAllRegionsInForm directly for their own region list.
                    this._dataRegions = this._runTimeViewControl.GetAllRegionsInForm(this._formId);
                }

                return this._dataRegions;
            }
        }

        #endregion
    }
}
