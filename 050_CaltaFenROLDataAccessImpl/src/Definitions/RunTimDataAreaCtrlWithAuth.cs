/*
 * Wraps the data area runtime controller so that every group and area query is filtered by the
 * caller's data area permissions, and updates, deletions, activation and deactivation are checked
 * first, throwing AuthorityException when the check fails. Reads go through ToValidGroup or
 * ToValidArea, which apply the current Authority mode to each item. Writes call the controller and
 * then keep the resource category named by GetModalCategoryCode in step: new items get a forced
 * control string and deleted items are reported as removed. Activating or deactivating an area
 * also registers or unregisters per-entity resource categories for each eligible master entity
 * table of every task. Failures in that step are marked on the context and logged rather than
 * rethrown. The IContext given to the constructor is used by every permission check, user lookup
 * and log call.
 */
using com.miletra.authority;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.Framework;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Authority;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    /// <summary>
    /// Implements both the permission-aware interface and IDataAreaRuntimeManager, so callers
    /// holding either reference get the same filtering; the InitAllTable and SetAllTableKeyEnable
    /// members near the end pass straight through.
    /// </summary>
    public class RunTimDataAreaCtrlWithAuth : IRunTimDataAreaCtrlWithAuth, IDataAreaRuntimeManager
    {
        #region 字段
        private readonly IContext _context;
        /// <summary>
        /// Unfiltered controller that every operation delegates to; created once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly IDataAreaRuntimeManager _controller;
        /// <summary>
        /// Starts as OnlyRead and selects which permission test the visibility methods apply, so
        /// changing it changes what every later query returns.
        /// </summary>
        private AuthorityOptions _authorityOptions = AuthorityOptions.OnlyRead; 
        #endregion

        #region 构造方法
        public RunTimDataAreaCtrlWithAuth(IContext context)
        {
            _context = context;
            // The controller comes from a new factory instance, not from the context, so only the
            // permission checks depend on _context.
            _controller = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// Can be set at any time; there is no locking, and a change affects calls made after it.
        /// </summary>
        public AuthorityOptions Authority
        {
            get
            {
                return _authorityOptions;
            }
            set
            {
                _authorityOptions = value;
            }
        }
        #endregion

        #region IRunTimDataAreaCtrlWithAuth 接口方法 

        /// <summary>
        /// Key used with Integration.Default.getResourceCategory by AddRes, DelRes, AddResLink and
        /// DelResLink; if no category is registered under it, all of those do nothing.
        /// </summary>
        public string GetModalCategoryCode()
        {
            return "sys_dataAreaModals";
        }

        #region 数据分区分组
        public List<DataAreaGroup> GetRootGroup()
        {
            // Groups the caller may not see are dropped from the list; the remaining ones keep the
            // controller's order.
            return ToValidGroup(_controller.GetRootGroup());
        }

        public List<DataAreaGroup> GetAllGroup()
        {
            return ToValidGroup(_controller.GetAllGroup());
        }

        public List<DataAreaGroup> GetChildGroup(int parentGroupId)
        {
            return ToValidGroup(_controller.GetChildGroup(parentGroupId));
        }

        /// <summary>
        /// No permission check is made before the swap.
        /// </summary>
        public void ExchangeGroup(int groupId1, int groupId2)
        {
            _controller.ExchangeGroup(groupId1, groupId2);
        }

        public DataAreaGroup QueryGroupById(int groupId)
        {
            // Returns null both when the controller finds nothing and when the group fails the
            // visibility test, so callers cannot tell the two cases apart.
            return ToValidGroup(_controller.QueryGroupById(groupId));
        }

        public List<DataAreaGroup> QueryGroupByTitle(string title)
        {
            return ToValidGroup(_controller.QueryGroupByTitle(title));
        }
        /// <summary>
        /// 当前分组下模糊收索
        /// </summary>
        /// <param name="title">模糊查询的值</param>
        /// <param name="pId">当前分组</param>
        public List<DataAreaGroup> QueryChildGroupByTitle(string title, int pId)
        {
            // The same visibility filter is applied to the fuzzy title matches under the given
            // parent group.
            return ToValidGroup(_controller.QueryChildGroupByTitle(title, pId));
        }

        public int InsertGroup(DataAreaGroup group)
        {
            // Insertion has no permission check. The group is stored first, then AddRes gives the
            // current user a control string keyed by group.ID as it stands after InsertGroup
            // returns, not by the returned id.
            int id = _controller.InsertGroup(group);
            AddRes(group);
            return id;
        }

        public void UpdateGroup(DataAreaGroup group)
        {
            // Groups are checked by their numeric ID turned into a string, whereas areas are
            // checked by Code, through the same DataAuthority methods.
            bool allow = DataAuthority.CanConfigDataArea(_context, group.ID.ToString());
            if (!allow)
                throw new com.miletra.authority.AuthorityException("没有配置权限，不能修改该数据分区分组。");
            _controller.UpdateGroup(group);
        }

        public void DelGroup(int groupId)
        {
            bool allow = DataAuthority.CanDeleteDataArea(_context, groupId.ToString());
            if (!allow)
                throw new com.miletra.authority.AuthorityException("没有删除权限，不能删除该数据分区分组。");
            // The group is read before it is deleted because DelRes needs the object to build its
            // resource key; after the controller delete there would be nothing to query.
            DelRes(_controller.QueryGroupById(groupId));
            _controller.DelGroup(groupId);
        }
        #endregion

        #region 数据分区

        public DataAreaDefine NewDataArea(DataAreaProperty dataAreaProperty)
        {
            // This wrapper always refuses to build a new definition; GenerateNewCode and
            // InsertDataArea are still available.
            throw new NotSupportedException();
        }

        public string GenerateNewCode(DataAreaProperty dataAreaProperty)
        {
            return _controller.GenerateNewCode(dataAreaProperty);
        }

        public int InsertDataArea(DataAreaDefine dataAreaDefine)
        {
            // As with groups, the area is stored before AddRes forces a control string keyed by
            // its Code.
            int id = _controller.InsertDataArea(dataAreaDefine);
            AddRes(dataAreaDefine);
            return id;
        }

        public void UpdateDataArea(DataAreaDefine dataAreaDefine)
        {
            // Only the configure right on the area's Code is checked; no write or read check is
            // made here.
            bool allow = DataAuthority.CanConfigDataArea(_context, dataAreaDefine.Code);
            if (!allow)
                throw new com.miletra.authority.AuthorityException("没有配置权限,不能修改数据分区。");
            _controller.UpdateDataArea(dataAreaDefine);
        }


        public void DelDataAreaById(int id)
        {
            // An unknown ID returns quietly before any permission check, so deleting a missing
            // area never throws.
            DataAreaDefine dataArea = _controller.QueryDataAreaById(id);
            if (dataArea == null)
                return;
            bool allow = DataAuthority.CanDeleteDataArea(_context, dataArea.Code);
            if (!allow)
                throw new com.miletra.authority.AuthorityException("没有删除权限，不能删除数据分区。");
            // Steps run in order: permission check, removal of the authority resource, removal of
            // entity resources, then the actual delete. Because errors from the entity step are
            // caught, the area is still deleted when that cleanup fails.
            DelRes(dataArea);
            try {
                DelEntityRes(dataArea);
            }
            catch (Exception ex) {
                // The exception is marked on the context and a log entry is written through
                // LogOutsideTransaction with the current user ID; it is not rethrown.
                _context.MarkException(ex);
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DeleteCodeEntityRes
                        , "删除分区，删除封面代码资源报错：" + ex.Message, ex.StackTrace
                        , CaltaFen.Nep.Context.GetRolContext(_context).UserID, "分区管理");
                _context.LogOutsideTransaction(logInfo);
            }
            _controller.DelDataAreaById(id);
        }

        public void DelDataAreaByCode(string code)
        {
            DataAreaDefine define = _controller.QueryDataAreaByCode(code);
            if (define == null)
                return;
            // Routing through DelDataAreaById gives deletion by code the same permission check and
            // resource cleanup.
            DelDataAreaById(define.ID);
        }

        public void ExchangeDataArea(int id1, int id2)
        {
            _controller.ExchangeDataArea(id1, id2);
        }


        public List<DataAreaDefine> GetChildAreasByGroup(int groupId)
        {
            return ToValidArea(_controller.GetChildAreasByGroup(groupId));
        }

        /// <summary>
        /// With isRecursive the controller may return areas from nested groups; the same temporary,
        /// system and permission filter is applied.
        /// </summary>
        public List<DataAreaDefine> GetChildAreasByGroup(int groupId, bool isRecursive)
        {
            return ToValidArea(_controller.GetChildAreasByGroup(groupId, isRecursive));
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IDataAreaRuntimeManager
        /// reference; results are filtered like the public queries.
        /// </summary>
        List<DataAreaDefine> IDataAreaRuntimeManager.QueryDataAreaByTitle(string title)
        {
            return ToValidArea(_controller.QueryDataAreaByTitle(title));
        }

        List<DataAreaDefine> IDataAreaRuntimeManager.QueryDataAreaInGroupByTitle(string title, int id)
        {
            return ToValidArea(_controller.QueryDataAreaInGroupByTitle(title, id));
        }

        public DataAreaDefine QueryDataAreaById(int id)
        {
            // Returns null when the area is hidden. Unlike the list queries it does not drop
            // temporary or system areas.
            return ToValidArea(_controller.QueryDataAreaById(id));
        }

        /// <summary>
        /// Group links are added and removed here without any permission check.
        /// </summary>
        public void AddAreaToGroup(int areaId, int groupId)
        {
            _controller.AddAreaToGroup(areaId, groupId);
        }

        public void RemoveAreaFormGroup(int areaId, int groupId)
        {
            _controller.RemoveAreaFormGroup(areaId, groupId);
        }

        public void RemoveAllLinkByArea(int areaId)
        {
            _controller.RemoveAllLinkByArea(areaId);
        }

        public void RemoveAllLinkByGroup(int groupId)
        {
            _controller.RemoveAllLinkByGroup(groupId);
        }
        public List<int> GetAllLinkGroupIdByAreaId(int areaId)
        {
            // Returns raw group IDs with no visibility filtering.
            return _controller.GetAllLinkGroupIdByAreaId(areaId);
        }
        public List<DataAreaGroup> GetAllLinkGroupByAreaId(int areaId)
        {
            // The linked groups are returned as the controller gives them, without the visibility
            // filter the other group queries apply.
            return _controller.GetAllLinkGroupByAreaId(areaId);
        }

        public void ActivateDataArea(DataAreaDefine dataArea)
        {
            bool allow = DataAuthority.CanConfigDataArea(_context, dataArea.Code);
            if (!allow)
                throw new com.miletra.authority.AuthorityException("没有配置权限，不能激活数据分区。");	
            // Activation is committed by the controller before entity resources are created, so a
            // failure while creating them leaves the area active and only logs the error.
            _controller.ActivateDataArea(dataArea);
            try {
                AddEntityRes(dataArea);
            }
            catch (Exception ex) {
                _context.MarkException(ex);
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DeleteCodeEntityRes
                        , "激活分区，创建封面代码资源报错：" + ex.Message, ex.StackTrace
                        , CaltaFen.Nep.Context.GetRolContext(_context).UserID, "分区管理");
                _context.LogOutsideTransaction(logInfo);
            }
        }

        public void DeactivateDataArea(DataAreaDefine dataArea)
        {
            bool allow = DataAuthority.CanConfigDataArea(_context, dataArea.Code);
            if (!allow)
                throw new com.miletra.authority.AuthorityException("没有配置权限，不能卸载数据分区。");
            // Deactivation happens first; failing to remove entity resources is logged and does
            // not undo it.
            _controller.DeactivateDataArea(dataArea);
            try {
                DelEntityRes(dataArea);
            }
            catch (Exception ex) {
                _context.MarkException(ex);
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DeleteCodeEntityRes
                        , "禁用分区，删除封面代码资源报错：" + ex.Message, ex.StackTrace
                        , CaltaFen.Nep.Context.GetRolContext(_context).UserID, "分区管理");
                _context.LogOutsideTransaction(logInfo);
            }
        }

        public DataAreaDefine QueryDataAreaByCode(string dataAreaCode)
        {
            return ToValidArea(_controller.QueryDataAreaByCode(dataAreaCode));
        }

        public List<DataAreaDefine> GetAllActiveDataAreas()
        {
            return ToValidArea(_controller.GetAllActiveDataAreas());
        }

        public List<DataAreaDefine> GetAllDataAreas()
        {
            return ToValidArea(_controller.GetAllDataAreas());
        }

        public List<DataAreaDefine> GetAllUnGroupedDataAreas()
        {
            return ToValidArea(_controller.GetAllUnGroupedDataAreas());
        }

        /// <summary>
        /// Table space names pass through without filtering.
        /// </summary>
        public List<string> GetAllTableSpace()
        {
            return _controller.GetAllTableSpace();
        }

        #endregion

        #endregion

        #region 受保护的方法

        /// <summary>
        /// Null or empty lists give false; otherwise the result is decided inside the first loop
        /// iteration, using the same mode rules as the single-group overload.
        /// </summary>
        protected virtual bool CanGroupVisiable(IList<DataAreaGroup> groupList)
        {
            if (groupList == null || groupList.Count < 1)
                return false;

            foreach (DataAreaGroup group in groupList)
            {
                switch (Authority)
                {
                    case AuthorityOptions.OnlyRead:
                        return DataAuthority.CanReadDataArea(_context, group.ID.ToString());
                    case AuthorityOptions.OnlyModify:
                        return DataAuthority.CanReadDataArea(_context, group.ID.ToString())
                            && !DataAuthority.CanWriteDataArea(_context, group.ID.ToString());
                    case AuthorityOptions.OnlyAuthority:
                        return DataAuthority.CanWriteDataArea(_context, group.ID.ToString());
                }
            }
            return false;
        }

        /// <summary>
        /// OnlyRead needs read rights; OnlyModify needs read without write, so a group with read
        /// true and write false is visible but one with both true is hidden; OnlyAuthority needs
        /// write. Any other Authority value gives false.
        /// </summary>
        protected virtual bool CanGroupVisible(DataAreaGroup group)
        {
            if (group == null)
                return false;

            switch (Authority)
            {
                case AuthorityOptions.OnlyRead:
                    return DataAuthority.CanReadDataArea(_context, group.ID.ToString());
                case AuthorityOptions.OnlyModify:
                    return DataAuthority.CanReadDataArea(_context, group.ID.ToString())
                        && !DataAuthority.CanWriteDataArea(_context, group.ID.ToString());
                case AuthorityOptions.OnlyAuthority:
                    return DataAuthority.CanWriteDataArea(_context, group.ID.ToString());
            }
            return false;
        }

        protected virtual bool CanAreaVisible(IList<DataAreaDefine> areaList)
        {
            // Null or empty lists give false; otherwise the first iteration returns, using the
            // rules of the single-area overload.
            if (areaList == null || areaList.Count < 1)
                return false;

            foreach (DataAreaDefine area in areaList)
            {
                switch (Authority)
                {
                    case AuthorityOptions.OnlyRead:
                        return DataAuthority.CanReadDataArea(_context, area.Code);
                    case AuthorityOptions.OnlyModify:
                        return DataAuthority.CanReadDataArea(_context, area.Code)
                            && !DataAuthority.CanWriteDataArea(_context, area.Code);
                    case AuthorityOptions.OnlyAuthority:
                        return DataAuthority.CanWriteDataArea(_context, area.Code);
                }
            }
            return false;
        }

        /// <summary>
        /// Same mode rules as CanGroupVisible, but the permission key is the area's Code.
        /// </summary>
        protected virtual bool CanAreaVisible(DataAreaDefine areaDefine)
        {
            if (areaDefine == null)
                return false;
            switch (Authority)
            {
                case AuthorityOptions.OnlyRead:
                    return DataAuthority.CanReadDataArea(_context, areaDefine.Code);
                case AuthorityOptions.OnlyModify:
                    return DataAuthority.CanReadDataArea(_context, areaDefine.Code)
                        && !DataAuthority.CanWriteDataArea(_context, areaDefine.Code);
                case AuthorityOptions.OnlyAuthority:
                    return DataAuthority.CanWriteDataArea(_context, areaDefine.Code);
            }
            return false;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Walks the master entity views of every task and, for each distinct table that is not a
        /// period entity, uses code-entity authority and uses data areas, registers a resource
        /// category built from the area's entity cache and attaches it to that area's database.
        /// </summary>
        private void AddEntityRes(DataAreaDefine area)
        {
            IAreaManager areaManager = AreaManagerFactory.NewInstance();
            // The area setting's Code, not area.Code itself, is the code used for the entity cache
            // and the database lookup.
            string dataAreaCode = areaManager.FindAreaSetting(area.Code).Code;

            ROLInstance instance = CaltaFen.Nep.Context.GetRolContext(_context).Instance;
            DefinitionsCache definitions = (DefinitionsCache)instance.CompiledCache;
            ROLDataManager dataMgr = (ROLDataManager)instance.DataManager;
            EntityCacheManager entCache = (EntityCacheManager)instance.EntityCache;
            // Each table is handled once even when several tasks or master entity slots point at
            // it; for example, two tasks both using views on table 7 process it only on the first
            // visit. The ID is recorded before the eligibility checks, so a table skipped once
            // stays skipped.
            HashSet<int> zbAlreadyBuildTableIDs = new HashSet<int>();//已创建过封面代码权限资源的表，可能因任务中对该表的引用为多条，导致进入FOR循环多次，故用集合进行排重（TD#12548）。
            IList<TaskDefine> tasks = definitions.ViewDefinitions.ViewController.GetAllTaskDefines();
            foreach (TaskDefine task in tasks)
            {
                for (int i = 0, n = task.MasterEntitiyCount; i < n; ++i)
                {
                    EntityViewDefine entView = definitions.DataDefinitions.EntityViewController.QueryEntityView(task.MasterEntitiesID[i]);
                    if (!zbAlreadyBuildTableIDs.Contains(entView.TableID))
                    {
                        zbAlreadyBuildTableIDs.Add(entView.TableID);
                        if (!definitions.DataDefinitions.IsPeriodEntity(entView.TableID))
                        {
                            TableDefine tableDefine = definitions.DataDefinitions.GetTable(entView.TableID);
                            TableRunInfo tableInfo = definitions.DataDefinitions.GetTableInfo(tableDefine);
                            // The second argument is true only when the table has a single key
                            // field whose ReferField is 0 or less.
                            TableAuthMode mode = DataAuthority.GetTableAuthMode(
                                tableDefine, tableInfo.SingleKeyField != null && tableInfo.SingleKeyField.ReferField <= 0);
                            if (mode != TableAuthMode.CheckCodeEntity && mode != TableAuthMode.CheckCodeEntityWithoutData)
                                continue;//如果表不启用封面代码权限控制，则不用添加权限资源
                            if (tableDefine.UseDataAreas)
                            {
                                EntityResourceCategory resCategory = null;
                                // The cache is requested across all date versions, using the
                                // TableDefine date version constants.
                                EntityCache cache = entCache.GetCache(_context, entView, tableDefine, dataAreaCode, TableDefine.DateVersionForAll, TableDefine.DateVersionInvalidValue);
                                // Key types other than Integer and String leave resCategory null,
                                // so nothing is registered for that table.
                                switch (cache.KeyType)
                                {
                                    case ResourceKeyType.Integer:
                                        resCategory = new IntFMDMResourceCategory(instance, cache, instance.CacheLevel, entView.ID);
                                        break;
                                    case ResourceKeyType.String:
                                        resCategory = new StrFMDMResourceCategory(instance, cache, instance.CacheLevel, entView.ID);
                                        break;
                                }
                                if (resCategory != null)
                                {
                                    // The category is registered globally and also added to the
                                    // area's database under the table ID; both are needed for the
                                    // table's entries to be checked per area.
                                    Integration.Default.register(resCategory);
                                    ROLDatabase dataBase = dataMgr.GetDataBase(dataAreaCode);
                                    dataBase.AddEntityResource(tableDefine.ID, resCategory);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddEntityRes with the same walk, deduplication and eligibility tests, but
        /// unregisters each table's resource and releases the area's database.
        /// </summary>
        private void DelEntityRes(DataAreaDefine area)
        {
            IAreaManager areaManager = AreaManagerFactory.NewInstance();
            string dataAreaCode = areaManager.FindAreaSetting(area.Code).Code;

            ROLInstance instance = CaltaFen.Nep.Context.GetRolContext(_context).Instance;
            DefinitionsCache definitions = (DefinitionsCache)instance.CompiledCache;
            ROLDataManager dataMgr = (ROLDataManager)instance.DataManager;
            EntityCacheManager entCache = (EntityCacheManager)instance.EntityCache;
            HashSet<int> zbAlreadyBuildTableIDs = new HashSet<int>();//已创建过封面代码权限资源的表，可能因任务中对该表的引用为多条，导致进入FOR循环多次，故用集合进行排重（TD#12548）。
            IList<TaskDefine> tasks = definitions.ViewDefinitions.ViewController.GetAllTaskDefines();
            foreach (TaskDefine task in tasks)
            {
                for (int i = 0, n = task.MasterEntitiyCount; i < n; ++i)
                {
                    EntityViewDefine entView = definitions.DataDefinitions.EntityViewController.QueryEntityView(task.MasterEntitiesID[i]);
                    if (!zbAlreadyBuildTableIDs.Contains(entView.TableID))
                    {
                        zbAlreadyBuildTableIDs.Add(entView.TableID);
                        if (!definitions.DataDefinitions.IsPeriodEntity(entView.TableID))
                        {
                            TableDefine tableDefine = definitions.DataDefinitions.GetTable(entView.TableID);
                            TableRunInfo tableInfo = definitions.DataDefinitions.GetTableInfo(tableDefine);
                            TableAuthMode mode =
                                DataAuthority.GetTableAuthMode(tableDefine,
                                                               tableInfo.SingleKeyField != null &&
                                                               tableInfo.SingleKeyField.ReferField <= 0);
                            if (mode != TableAuthMode.CheckCodeEntity && mode != TableAuthMode.CheckCodeEntityWithoutData)
                                continue; //如果表不启用封面代码权限控制，则不用删除权限资源
                            if (tableDefine.UseDataAreas)
                            {
                                // The resource key is built from AppUtils.CurrentContext rather
                                // than _context.
                                string resourceKey = DataAuthority.GetRealEntityResKey(AppUtils.CurrentContext, entView, dataAreaCode);
                                Integration.Default.unRegister(resourceKey);
                                // Runs once for each eligible table, so the same area code's
                                // database can be released several times in one call.
                                dataMgr.ReleaseDataBase(dataAreaCode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the current user a control string for a newly inserted area or group, made of one
        /// packed character per operation in the category.
        /// </summary>
        private void AddRes(Object resItem)
        {
            int curUserId = CaltaFen.Nep.Context.GetRolContext(_context).UserID;
            // When the current user's ID is 1, no control string is written.
            if (curUserId == 1)
                return;

            string key;
            // Types must match exactly: a subclass of DataAreaDefine or DataAreaGroup falls
            // through to the last branch and returns without doing anything.
            if (resItem.GetType() == typeof(DataAreaDefine))
                key = ((DataAreaDefine)resItem).Code;
            else if (resItem.GetType() == typeof(DataAreaGroup))
                key = ((DataAreaGroup)resItem).ID.ToString();
            else
                return;

            ResourceCategory category = Integration.Default.getResourceCategory(GetModalCategoryCode());
            if (category == null)
                return;
            // The same packed character is used for every operation.
            char packedChar = ControlDataPacking.getPackedData(true, false, true, false);
            string controlStr = string.Empty;
            // The string length equals OperationSet.Size; for a size of 3 the loop appends the
            // packed character three times.
            for (int i = category.OperationSet.Size; i > 0; --i)
                controlStr += packedChar.ToString();
            category.ControlStringManager.forceControlString(curUserId, key, controlStr);
        }

        /// <summary>
        /// Tells the resource category that an area or group was deleted. Unlike AddRes, it makes
        /// no user ID check.
        /// </summary>
        private void DelRes(Object resItem)
        {
            string key;
            if (resItem.GetType() == typeof(DataAreaDefine))
                key = ((DataAreaDefine)resItem).Code;
            else if (resItem.GetType() == typeof(DataAreaGroup))
                key = ((DataAreaGroup)resItem).ID.ToString();
            else
                return;
            ResourceCategory category = Integration.Default.getResourceCategory(GetModalCategoryCode());
            if (category == null)
                return;
            // The second argument is true for groups and false for areas.
            category.resourceDeleted(key, resItem.GetType() == typeof(DataAreaGroup));
        }

        /// <summary>
        /// Reports a new link between two resource keys to the category; when the current user's ID
        /// is 1 nothing is reported.
        /// </summary>
        private void AddResLink(Object itemKey, Object groupKey)
        {
            if (CaltaFen.Nep.Context.GetRolContext(_context).UserID == 1)
                return;

            ResourceCategory category = Integration.Default.getResourceCategory(GetModalCategoryCode());
            if (category == null)
                return;
            category.resourceLinkCreated(itemKey, groupKey);
        }

        /// <summary>
        /// Counterpart of AddResLink for removed links, with the same user ID 1 skip and
        /// missing-category early return.
        /// </summary>
        private void DelResLink(Object itemKey, Object groupKey)
        {
            if (CaltaFen.Nep.Context.GetRolContext(_context).UserID == 1)
                return;

            ResourceCategory category = Integration.Default.getResourceCategory(GetModalCategoryCode());
            if (category == null)
                return;
            category.resourceLinkDeleted(itemKey, groupKey);
        }

        #endregion

        #region 私有方法（与权限控制相关）

        private List<DataAreaGroup> ToValidGroup(IList<DataAreaGroup> srcGroups)
        {
            List<DataAreaGroup> validGroups = new List<DataAreaGroup>();
            // Each group is tested on its own with CanGroupVisible and kept in source order.
            foreach (DataAreaGroup group in srcGroups)
                if (CanGroupVisible(group))
                    validGroups.Add(group);
            return validGroups;
        }

        private DataAreaGroup ToValidGroup(DataAreaGroup srcGroup)
        {
            if (!CanGroupVisible(srcGroup))
                return null;
            return srcGroup;
        }

        private List<DataAreaDefine> ToValidArea(IList<DataAreaDefine> srcAreas)
        {
            List<DataAreaDefine> validAreas = new List<DataAreaDefine>();
            foreach (DataAreaDefine area in srcAreas)
                if (!area.IsTemporary && !area.IsSys && CanAreaVisible(area))
                    validAreas.Add(area);
            return validAreas;
        }

        private DataAreaDefine ToValidArea(DataAreaDefine srcArea)
        {
            // A null source area fails CanAreaVisible, so null passes through as null.
            if (!CanAreaVisible(srcArea))
                return null;
            return srcArea;
        }

        #endregion

        #region IDataAreaRuntimeManager 接口方法

        /// <summary>
        /// Table initialisation and key switching pass straight to the controller with no
        /// permission check.
        /// </summary>
        public void InitAllTable(DataAreaDefine area, Boolean clearData)
        {
            _controller.InitAllTable(area, clearData);
        }

        public void SetAllTableKeyEnable(DataAreaDefine area, Boolean enable)
        {
            _controller.SetAllTableKeyEnable(area, enable);
        }

        #endregion
    }
}
