/*
 * Keeps one ROLDatabase per data-area code, creating each on first request and disposing it on
 * release, and at startup registers authority resource categories in the shared
 * Integration.Default registry. InitDataManager registers form, optional field, data-area and
 * formula-scheme categories, collects the active area codes, and passes them to
 * RegisterEntityResource. That method builds a global category for the table coded "DW", attaches
 * it to the default database, and then registers per-view categories for that table's other views
 * and for each task's master-entity tables, which can derive authority from the global category.
 * ResetDataManager unregisters the fixed categories and every entity category in the registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.Impl.Authority;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using com.miletra.authority;
using com.miletra.authority.impl;
using com.miletra.authority.resources;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.DataAccess.Impl.Data {

    public class ROLDataManager {
        public ROLDataManager(DefinitionsCache definitions) {
            Definitions = definitions;
        }

        public DefinitionsCache Definitions {
            get;
            private set;
        }

        /// <summary>
        /// Sentinel key for a null or empty area code, because a Hashtable cannot take a null key;
        /// it is turned back into null when the default ROLDatabase is constructed.
        /// </summary>
        private const string DefaultArea = "__";

        /// <summary>
        /// Maps area code (or the sentinel) to ROLDatabase; entries are added only by GetDataBase
        /// and removed only by ReleaseDataBase, and an absent key reads as null.
        /// </summary>
        private Hashtable _databases = new Hashtable();

        /// <summary>
        /// Returns the cached database or creates and caches one; for example GetDataBase(null) and
        /// GetDataBase("") both resolve to "__" and return the same instance, whose constructor
        /// received a null area.
        /// </summary>
        public ROLDatabase GetDataBase(string areaCode) {
            if (string.IsNullOrEmpty(areaCode)) {
                areaCode = DefaultArea;
            }
            ROLDatabase result = (ROLDatabase)this._databases[areaCode];
            if (result == null) {
                result = new ROLDatabase(Definitions, areaCode == DefaultArea ? null : areaCode);
                this._databases[areaCode] = result;
            }
            return result;
        }

        /// <summary>
        /// Unlike GetDataBase this never creates anything, so it returns null for an area that was
        /// never requested or has been released.
        /// </summary>
        public ROLDatabase FindDataBase(string areaCode) {
            if (string.IsNullOrEmpty(areaCode)) {
                areaCode = DefaultArea;
            }
            return (ROLDatabase)this._databases[areaCode];
        }

        public void ReleaseDataBase(string areaCode) {
            if (string.IsNullOrEmpty(areaCode)) {
                areaCode = DefaultArea;
            }
            ROLDatabase database = (ROLDatabase)this._databases[areaCode];
            // The entry is removed before disposal so a later GetDataBase builds a fresh database
            // instead of returning the disposed one; an unknown code is a no-op.
            this._databases.Remove(areaCode);
            if (database != null) {
                database.Dispose();
            }
        }

        /// <summary>
        /// The form category is always registered; the field category and its form-derived
        /// authority are registered only when field authority is enabled.
        /// </summary>
        private static void InitFormFieldAuthority(DefinitionsCache cache, int cacheLevel) {
            FormResourceCategory formResourcesCategory = new FormResourceCategory(cache, cacheLevel);
            Integration.Default.register(formResourcesCategory);

            if (DataAccess.DataOptions.EnableFieldAuthority) {
                FieldResourceCategory fieldResourcesCategory = new FieldResourceCategory(cache.DataDefinitions, cacheLevel);
                Integration.Default.register(fieldResourcesCategory);

                FormFieldLinkCache ffLink = new FormFieldLinkCache();
                // The derive definition is attached only when the link cache builds successfully;
                // otherwise field authority runs without derivation from forms.
                if (ffLink.BuildCache(cache)) {
                    FieldDeriveFormAuthority fieldDeriveSchemeAuthority = new FieldDeriveFormAuthority(ffLink, fieldResourcesCategory, formResourcesCategory);
                    fieldResourcesCategory.addAuthorityDeriveDefinition(fieldDeriveSchemeAuthority);
                }
            }
        }

        /// <summary>
        /// Expects instance.CompiledCache to be a DefinitionsCache and, through
        /// RegisterEntityResource, instance.DataManager to be a ROLDataManager; the casts throw
        /// otherwise.
        /// </summary>
        public static void InitDataManager(Framework.ROLInstance instance) {
            DefinitionsCache cache = (DefinitionsCache)instance.CompiledCache;

            InitFormFieldAuthority(cache, instance.CacheLevel);
            DataAreaResourceCategory areaCategory = new DataAreaResourceCategory(new DataAreaDefinitionCache(), instance.CacheLevel);
            Integration.Default.register(areaCategory);
            FormulaSchemeResourceCategory Scheme = new FormulaSchemeResourceCategory(FormulaSchemeResourceCategory.Code, ResourceKeyType.Integer, 4);
            Integration.Default.register(Scheme);

            IDataAreaRuntimeManager areaManager = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
            IAreaManager areaSettings = AreaManagerFactory.NewInstance();
            var dataAreas = areaManager.GetAllActiveDataAreas();
            var activeDataAreaCodes = new List<string>();

            AreaSetting setting;
            // Keeps only active areas that also have an AreaSetting, so an active area without
            // settings gets no entity categories.
            foreach (DataAreaDefine area in dataAreas) {
                setting = areaSettings.FindAreaSetting(area.Code);
                if (setting != null) {
                    activeDataAreaCodes.Add(area.Code);
                }
            }

            // Null stands for the default area and is placed first if absent; for example active
            // areas A and B with a setting only for A give [null, "A"].
            if (activeDataAreaCodes.IndexOf(null) < 0) {
                activeDataAreaCodes.Insert(0, null);
            }

            RegisterEntityResource(instance, activeDataAreaCodes);
        }

        /// <summary>
        ///  按数据库,行级机构权限
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="activeDataAreaCodes"></param>
        private static void RegisterEntityResource(Framework.ROLInstance instance, ICollection<string> activeDataAreaCodes) {
            ROLDataManager dataManager = (ROLDataManager)instance.DataManager;
            DefinitionsCache cache = (DefinitionsCache)instance.CompiledCache;
            EntityCacheManager entityCacheManager = (EntityCacheManager)instance.EntityCache;
            Nep.IContext context = Nep.AppUtils.CurrentContext;

            var exists = new HashSet<int>();

            // Entity registration stops entirely when the "DW" table is missing, is not a complex
            // table, or uses data areas.
            TableDefine rootTable = cache.DataDefinitions.FindTableByCode("DW");
            if (rootTable == null || rootTable.Kind != TableKind.TableComplex || rootTable.UseDataAreas) {
                return;
            }

            EntityViewDefine entityView = cache.DataDefinitions.EntityViewController.GetDefaultEntityViewByTable(rootTable.ID);
            EntityCache ownerCache = entityCacheManager.GetCache(context, entityView, rootTable, null, TableDefine.DateVersionForAll, TableDefine.DateVersionInvalidValue);
            EntityResourceCategory entityCategory = new GlobalUnitResourceCategory(instance, ownerCache, instance.CacheLevel, entityView.ID);
            Integration.Default.register(entityCategory);
            // In this mode every existing priority policy is removed, by taking index 0 until the
            // count is zero, and one policy replaces them; otherwise a policy is added alongside
            // the existing ones.
            if (CaltaFen.ROL.Authority.AuthorityMode.AuthorityMode.CurrentMode.Equals(CaltaFen.ROL.Authority.AuthorityMode.AuthorityMode.ThreeMgerMode)) {
                while (entityCategory.PriorityPolicySize > 0) {
                    entityCategory.removePriorityPolicy(entityCategory.getPriorityPolicy(0));
                }
                entityCategory.addPriorityPolicy(new AdminOtherResourcePolicy(1, entityCategory));
            }
            else {
                entityCategory.addPriorityPolicy(new AdministratorsEntityResourcePolicy(2, entityCategory));
            }
            // 全局机构权限作用的数据库为默认库
            ROLDatabase dbDef = dataManager.GetDataBase(null);
            dbDef.AddEntityResource(rootTable.ID, entityCategory);

            //1. 注册所有机构StubTable实体视图授权资源
            IList<EntityViewDefine> views = cache.DataDefinitions.EntityViewController.GetEntityViewByTable(rootTable.ID);
            // A single null entry means the other views of the root table are registered only for
            // the default area.
            string[] emptyDatas = new string[] { null };
            foreach (EntityViewDefine entityViewDefine in views) {
                // The default view is skipped because the global category registered above already
                // covers it.
                if (entityViewDefine.ID != entityView.ID) {
                    RegisterEntityViewResource(rootTable, entityViewDefine, instance, emptyDatas, entityCategory);
                }
            }

            // Recording the root table keeps tasks whose master entity is that table from
            // registering it again.
            exists.Add(rootTable.ID);

            //2. 数据表实体视图授权资源

            IList<TaskDefine> tasks = cache.ViewDefinitions.ViewController.GetAllTaskDefines();
            foreach (TaskDefine task in tasks) {
                for (int i = 0, n = task.MasterEntitiyCount; i < n; i++) {
                    entityView = cache.DataDefinitions.EntityViewController.QueryEntityView(task.MasterEntitiesID[i]);
                    if (!exists.Contains(entityView.TableID)) {
                        // Each entity table is handled once across all tasks; it is recorded
                        // before the period check, so a period table is skipped for later tasks as
                        // well.
                        exists.Add(entityView.TableID);
                        if (cache.DataDefinitions.IsPeriodEntity(entityView.TableID)) {
                            continue; //周期视图可能是所有时期的只读视图(资源码使用所有时期的资源码才可以管理数据)
                        }


                        TableDefine entityTable = cache.DataDefinitions.GetTable(entityView.TableID);
                        views = cache.DataDefinitions.EntityViewController.GetEntityViewByTable(entityTable.ID);
                        foreach (EntityViewDefine entityViewDefine in views) {
                            // Non-root entity views receive the global category as parent, so
                            // views that inherit authority derive from it.
                            RegisterEntityViewResource(entityTable, entityViewDefine, instance, activeDataAreaCodes, entityCategory);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Registers at most one category per qualifying area for a view and attaches it to that
        /// area's database; views that do not filter rows by authority are ignored.
        /// </summary>
        private static void RegisterEntityViewResource(TableDefine entityTable, EntityViewDefine entityView,
            Framework.ROLInstance rolInstance, IEnumerable<string> activeDataAreaCodes, EntityResourceCategory parentCategory) {
            if (!entityView.FilterRowByAuthority) {
                return;
            }

            ROLDataManager dataManager = (ROLDataManager)rolInstance.DataManager;
            Nep.IContext context = Nep.AppUtils.CurrentContext;
            EntityCacheManager entityCacheManager = (EntityCacheManager)rolInstance.EntityCache;

            foreach (string dataArea in activeDataAreaCodes) {
                // Tables using data areas get one category per listed area; other tables are
                // handled only for the null (default) entry.
                if (entityTable.UseDataAreas || dataArea == null) {
                    EntityResourceCategory entityCategory = null;
                    EntityCache ownerCache = entityCacheManager.GetCache(context, entityView, entityTable, dataArea, TableDefine.DateVersionForAll, TableDefine.DateVersionInvalidValue);

                    // Any key type other than Integer or String leaves entityCategory null, so
                    // nothing is registered for that area.
                    switch (ownerCache.KeyType) {
                        case ResourceKeyType.Integer:
                            entityCategory = new IntFMDMResourceCategory(rolInstance, ownerCache, rolInstance.CacheLevel, entityView.ID);
                            break;
                        case ResourceKeyType.String:
                            entityCategory = new StrFMDMResourceCategory(rolInstance, ownerCache, rolInstance.CacheLevel, entityView.ID);
                            break;
                    }

                    // If a category with the same code is already registered, the new one is
                    // discarded and the database is not updated, so the first registration wins.
                    if (entityCategory != null && Integration.Default.getResourceCategory(entityCategory.Code) == null) {
                        Integration.Default.register(entityCategory);
                        // GetDataBase creates the area's database on demand if it does not exist
                        // yet.
                        dataManager.GetDataBase(dataArea).AddEntityResource(entityTable.ID, entityCategory);

                        if (entityView.InheritAuthority && parentCategory != null) {
                            ResourceCategoryDerive resourceCategoryDerive = new EntityResourceCategoryDerive(entityCategory, parentCategory);
                            entityCategory.addAuthorityDeriveDefinition(resourceCategoryDerive);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the registrations made by InitDataManager; the databases held in the instance's
        /// data manager are left untouched.
        /// </summary>
        public static void ResetDataManager(Framework.ROLInstance instance) {
            Integration.Default.unRegister("sys_dataAreaModals");
            Integration.Default.unRegister(FormulaSchemeResourceCategory.Code);
            Integration.Default.unRegister("sys_forms");
            Integration.Default.unRegister("sys_fields");
            Integration.Default.unRegister("sys_des_forms");
            Integration.Default.unRegister("sys_fields");
            ArrayList list = new ArrayList();
            // Snapshots all registered categories into a list first and then unregisters each
            // entity category, covering both the global and per-view ones.
            Integration.Default.getAllResourceCategories(list);
            foreach (Object obj in list) {
                if (obj is EntityResourceCategory) {
                    Integration.Default.unRegister(((EntityResourceCategory)obj).Code);
                }
            }
        }
    }

}
