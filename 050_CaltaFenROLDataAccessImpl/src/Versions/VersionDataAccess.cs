/*
 * Creates, copies and deletes versions of a task's data. Each version is a record in the task's
 * version table, kept through VersionDataDao, plus copies of the data rows of every table behind
 * the task's forms, stored under that version id. CreateVersion takes the next id from the shared
 * static VersionIdManager, inserts the record, then copies the default version's rows into the new
 * id. InsertDataToEachForms and DeleteVersionFromEachForms both walk task forms, then regions,
 * then the table, and handle each table once through a query limited to a single version. Public
 * methods pass exceptions to _context.MarkException instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess.Versions;

namespace CaltaFen.ROL.DataAccess.Impl.Versions
{
    /// <summary>
    /// 基于数据库表的版本控制的数据访问
    /// 版本控制依据数据表的主键
    /// </summary>
    class VersionDataAccess : IVersionDataAccess, IVersionDataAccessBase

    {
        private IContext _context = null;
        private IVersionDataDao _versionDataDao = null;

        /// <summary>
        /// Definition controllers are fetched once per instance and used to resolve forms, regions,
        /// links and tables for every copy or delete pass.
        /// </summary>
        private IRunTimeViewController _viewDefinitions = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private IDataDefinitionsRuntimeController _dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// Shared by every instance and created by the first constructor call, using that caller's
        /// context.
        /// </summary>
        private static VersionIdManager _versionIdManager;

        private static readonly object InitLock = new object();

        public VersionDataAccess(IContext context)
        {
            _context = context;
            _versionDataDao = new VersionDataDao(context);
            // Double-checked lock, so that only one VersionIdManager is built even when several
            // instances are constructed at once; building it scans every task's version table.
            if (_versionIdManager == null)
            {
                lock (InitLock)
                {
                    if (_versionIdManager == null)
                    {
                        _versionIdManager = new VersionIdManager(context);
                    }
                }
            }
        }

        /// <summary>
        /// The order is: reserve the id, insert the record, then copy the default version's rows
        /// into it. On any exception the error is marked on the context and null is returned.
        /// </summary>
        public VersionInfo CreateVersion(VersionInfoBase versionBase)
        {
            try
            {
                // Reads and advances the in-memory counter for this task, data area and master-key
                // combination; the version table is not queried here.
                int nextVersion = VersionIdManager.GetNextVersion(_context, versionBase);
                VersionInfo versionInfo = new VersionInfo(versionBase.TaskId,
                                                          versionBase.DataArea,
                                                          versionBase.MasterKeys,
                                                          versionBase.VersionKind,
                                                          versionBase.VersionTitle,
                                                          versionBase.VersionDesc,
                                                          versionBase.VersionDeadTime,
                                                          nextVersion,
                                                          DateTime.Now);
                _versionDataDao.InsertVersion(versionInfo);
                InsertDataToEachForms(versionInfo, DataVersion.DefaultVersion.VersionId);
                return versionInfo;
            }
            catch(Exception ex)
            {
                _context.MarkException(ex);
            }
            return null;
        }

        #region 插入为新版本的基础数据
        /// <summary>
        /// Copies every row of sourceVersionId into versionInfo.VersionId, table by table. Rows
        /// keep all their keys except "版本", and only writable linked fields are copied.
        /// </summary>
        private void InsertDataToEachForms(VersionInfo versionInfo, int sourceVersionId)
        {
            IList<FormDefine> formDefines = _viewDefinitions.QueryAllFormDefinesByTask(versionInfo.TaskId);
            HashSet<int> tableIds = new HashSet<int>();
            foreach (var formDefine in formDefines)
            {
                ICollection<TableDefine> tableDfIds = _dataController.QueryTableDefineByForm(formDefine.ID);
                // Forms whose only table is of the part-view kind are skipped.
                // AddColumnsOfSameTable and DeleteVersionFromEachForms use the same test, so all
                // three agree on which forms count.
                if (tableDfIds.Count == 1 && tableDfIds.ElementAt(0).Kind == TableKind.TABLE_KIND_PART_VIEW)
                {
                    continue;
                }
                IList<DataRegionDefine> regionDefines = _viewDefinitions.GetAllRegionsInForm(formDefine.ID);
                foreach (var regionDefine in regionDefines)
                {
                    TableDefine tableDefine = GetTableDefine(regionDefine);
                    // A region with no resolvable table contributes nothing.
                    if (tableDefine == null)
                    {
                        continue;
                    }
                    // Several regions, possibly on different forms, can map to one table; only the
                    // first region seen builds the query for it.
                    if (tableIds.Contains(tableDefine.ID))
                    {
                        continue;
                    }
                    tableIds.Add(tableDefine.ID);
                    IDataQuery dq = GetDataQuery(regionDefine, versionInfo);
                    // Adds the links of every other region on the same table, so the copy covers
                    // all columns any form shows. For example, if forms A and B both have a region
                    // on table 7, A's region builds the query and B's links are added to it.
                    AddColumnsOfSameTable(dq, formDefines, regionDefine, tableDefine.ID);
                    // The query reads only the source version. CreateVersion passes the default
                    // version; CopyVersion passes the source version's id.
                    dq.Versions = VersionCollection.CreateNewVersionCollection(new List<DataVersion>(){DataVersion.GetVersion(sourceVersionId)});
                    using (IDataTable dataTable = dq.ExecuteQuery(_context))
                    {
                        int rowCount = dataTable.TotalCount;
                        for (int i = 0; i < rowCount; i++)
                        {
                            IDataRow dr = dataTable[i];
                            // The new row key is the old row key with "版本" replaced by the target
                            // id; the row is appended to the same table that was read.
                            NameValueSet newRowKeys = new NameValueSet(dr.RowKeys);                            
                            newRowKeys["版本"] = versionInfo.VersionId;
                            var dr_new = dataTable.AppendRow(newRowKeys.ToDimValueSet());
                            dr_new.ModifyAuthority(true, true);
                            for (int j = 0; j < dr.FieldsInfo.FieldCount; j++)
                            {
                                DataLinkDefine linkDefine = dr.FieldsInfo.GetDataLink(j);
                                // Only fields with a data link that report as writable are copied;
                                // other fields of the new row are left as the append created them.
                                if (linkDefine != null && dr.FieldsInfo.GetCanWrite(j, false))
                                {
                                    dr_new.SetValue(linkDefine, dr.GetValue(linkDefine));
                                }
                            }
                            dr_new.ValidateAll();
                        }
                        // One commit per table, after all rows of that table have been appended.
                        dataTable.CommitChanges(true);
                    }
                }
            }
        }

        /// <summary>
        /// Adds to dq the links of every region, other than firstRegion, whose resolved table is
        /// tableId. It uses the same part-view form skip as the callers.
        /// </summary>
        private void AddColumnsOfSameTable(IDataQuery dq, IList<FormDefine> formDefines, DataRegionDefine firstRegion, int tableId)
        {
            foreach (var formDefine in formDefines)
            {
                ICollection<TableDefine> tableDfIds = _dataController.QueryTableDefineByForm(formDefine.ID);
                if (tableDfIds.Count == 1 && tableDfIds.ElementAt(0).Kind == TableKind.TABLE_KIND_PART_VIEW)
                {
                    continue;
                }
                foreach (var regionDefine in _viewDefinitions.GetAllRegionsInForm(formDefine.ID))
                {
                    if (regionDefine.ID == firstRegion.ID)
                    {
                        continue;
                    }
                    TableDefine tableDefine = GetTableDefine(regionDefine);
                    if (tableDefine == null || tableDefine.ID != tableId)
                    {
                        continue;
                    }
                    foreach (DataLinkDefine linkDefine in _viewDefinitions.GetAllLinksInRegion(regionDefine.ID))
                    {
                        dq.AddColumn(linkDefine);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a region's table in this order: its SingleTableID when positive, otherwise the
        /// owner table of the first linked field with a positive OwnerTableID, otherwise null.
        /// </summary>
        private TableDefine GetTableDefine(DataRegionDefine dataRegionDefine)
        {
            if (dataRegionDefine.SingleTableID > 0)
            {
                TableDefine tableDefine = _dataController.QueryTableDefine(dataRegionDefine.SingleTableID);
                return tableDefine;
            }
            IList<FieldDefine> fieldDefines = _viewDefinitions.GetAllFieldsByLinksInRegion(dataRegionDefine.ID);
            if (fieldDefines.Count > 0)
            {
                FieldDefine fieldDefine = null;
                foreach (FieldDefine define in fieldDefines)
                {
                    if (define.OwnerTableID > 0)
                    {
                        fieldDefine = define;
                        break;
                    }
                }
                if (fieldDefine != null && fieldDefine.OwnerTableID > 0)
                {
                    TableDefine tableDefine = _dataController.QueryTableDefine(fieldDefine.OwnerTableID);
                    return tableDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a query over the region's links for the task, data area and master keys. The
        /// version itself is left for the caller to set through dq.Versions.
        /// </summary>
        private IDataQuery GetDataQuery(DataRegionDefine dataRegionDefine, VersionInfoCondition versionInfo)
        {
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(_context);
            dataQuery.DefaultTaskId = versionInfo.TaskId;
            dataQuery.DataAreaCode = versionInfo.DataArea;
            NameValueSet masters = new NameValueSet(versionInfo.MasterKeys);
            DimensionSet ds = masters.GetDimensions();
            // The "版本" value is cleared from the master keys, so the version filter comes only
            // from the query's Versions and the query is not pinned to the version in the
            // condition.
            if (ds.Contains("版本"))
            {
                masters["版本"] = null;
            }
            dataQuery.MasterKeys = masters;
            IList<DataLinkDefine> dataLinkDefines = _viewDefinitions.GetAllLinksInRegion(dataRegionDefine.ID);
            foreach (DataLinkDefine linkDefine in dataLinkDefines)
            {
                dataQuery.AddColumn(linkDefine);
            }
            return dataQuery;
        }
        #endregion

        #region 复制版本
        /// <summary>
        /// Replaces the destination version's data with a copy of the source version's data. The
        /// version table records are not touched.
        /// </summary>
        public bool CopyVersion(VersionInfo sourVersionInfo, VersionInfo desVersionInfo)
        {
            try
            {
                // Existing destination rows are deleted first, so the copy does not append beside
                // rows left over in the destination version.
                DeleteVersionFromEachForms(desVersionInfo, desVersionInfo.VersionId);
                InsertDataToEachForms(desVersionInfo, sourVersionInfo.VersionId);
            }
            catch(Exception ex)
            {
                _context.MarkException(ex);
                return false;
            }
            return true;
        }
        #endregion

        #region 备份版本
        public bool BackUpVersion(VersionInfo versionInfos)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region 删除版本
        /// <summary>
        /// Removes the version record first, then deletes that version's rows from every table of
        /// the task's forms.
        /// </summary>
        public void DeleteVersion(VersionInfoCondition versionInfo, int versionId)
        {
            try
            {
                _versionDataDao.DeleteVersion(versionInfo, versionId);
                DeleteVersionFromEachForms(versionInfo, versionId);
            }
            catch (Exception ex)
            {
                _context.MarkException(ex);
            }
        }
        #endregion
        #region 查询版本

        /// <summary>
        /// Returns the dao's result unchanged: records matching the master keys, ordered by
        /// version.
        /// </summary>
        public IList<VersionInfo> QueryVersions(VersionInfoCondition versionBase)
        {
            return _versionDataDao.QueryVersions(versionBase);
        }
        #endregion

        /// <summary>
        /// Uses the context passed in, not the one given to the constructor, and sets only the
        /// version collection on the new query.
        /// </summary>
        public IDataQuery NewDataQueryWithVersion(IContext context, VersionCollection versionConllection)
        {
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.Versions = versionConllection;
            return dataQuery;
        }

        #region 删除各表中的基础数据
        /// <summary>
        /// Follows the same form, region and table walk as InsertDataToEachForms, handling each
        /// table once. It deletes all rows that the single-version query returns.
        /// </summary>
        private void DeleteVersionFromEachForms(VersionInfoCondition versionInfo, int versionId)
        {
            IList<FormDefine> formDefines = _viewDefinitions.QueryAllFormDefinesByTask(versionInfo.TaskId);
            HashSet<int> tableIds = new HashSet<int>();
            foreach (var formDefine in formDefines)
            {
                ICollection<TableDefine> tableDfIds = _dataController.QueryTableDefineByForm(formDefine.ID);
                if (tableDfIds.Count == 1 && tableDfIds.ElementAt(0).Kind == TableKind.TABLE_KIND_PART_VIEW)
                {
                    continue;
                }
                IList<DataRegionDefine> regionDefines = _viewDefinitions.GetAllRegionsInForm(formDefine.ID);
                foreach (var regionDefine in regionDefines)
                {
                    TableDefine tableDefine = GetTableDefine(regionDefine);
                    if (tableDefine == null)
                    {
                        continue;
                    }
                    if (tableIds.Contains(tableDefine.ID))
                    {
                        continue;
                    }
                    tableIds.Add(tableDefine.ID);
                    IDataQuery dq = GetDataQuery(regionDefine, versionInfo);
                    dq.Versions = VersionCollection.CreateNewVersionCollection(new List<DataVersion>() { DataVersion.GetVersion(versionId) });
                    using (IDataTable dataTable = dq.ExecuteQuery(_context))
                    {
                        // Every row the query loaded is marked deleted, and the commit then writes
                        // the deletions for this table.
                        dataTable.DeleteAll(false);
                        dataTable.CommitChanges(true);
                    }
                }
            }
        }
        #endregion
    }
}
