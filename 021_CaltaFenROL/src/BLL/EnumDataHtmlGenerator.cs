/*
 * Generates JavaScript source that puts an entity view's rows on the browser's window.entitysdata
 * object. The output is either a flat key-to-caption map or a tree keyed by parent. Every public
 * entry point loads the view definition(s) and runs an entity query through GetEntityTable. It
 * then picks the tree writer when the view has a parent pointer field and the flat writer
 * otherwise, and picks the versioned or plain writer by whether the table supports dated versions.
 * Versioned output stores each row's validity as month offsets from the earliest version begin
 * date in the data, worked out by GetAllEnitityGroupsHasNoRef and ConverDateToInt. All writers
 * append to one StringBuilder, so the order of the calls fixes the layout of the emitted script.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.miletra.nea.Core;
using CaltaFen.JavaLib.Utils;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Expressions;
using CaltaFen.Nep;
using System.Linq;
using CaltaFen.ROL.SystemOption;
using System.Web.UI;
using CaltaFen.JavaLib.Object;
using com.miletra.expression.common;
using com.miletra.bi.authorization;
using com.miletra.expression.data;
using CaltaFen.ROL.Authority;
namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Instance methods use the context and controller passed at construction, while the static
    /// entry points take a context argument and fetch their own controller.
    /// </summary>
    public class EnumDataHtmlGenerator
    {
        /// <summary>
        /// Script variable prefixes, with the view ID appended directly. View 7 becomes
        /// window.entitysdata.entity_7, or window.entitysdata.noCache_entity_7 when the noCache
        /// form is requested.
        /// </summary>
        public const string StaticTreePrefix = @"window.entitysdata.entity_";
        public const string NoCacheStaticTreePrefix = @"window.entitysdata.noCache_entity_";
        public const string VirtualRoute = "";
        private readonly IContext _context;
        /// <summary>
        /// Created once per instance and used only by the instance entry points to look up view
        /// definitions.
        /// </summary>
        private readonly IEntityViewRuntimeController _entityViewRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

        public EnumDataHtmlGenerator(IContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Builds the script for one view with no authority filtering and the DateVersionForAll
        /// version string. Builds for the same view ID are serialized.
        /// </summary>
        public string GetStaticTreeInfoByEntityViewId(int entityViewId)
        {
            var entityViewDefine = _entityViewRuntimeCtl.QueryEntityView(entityViewId);
            object _lockEntityIdObj;
            // Two-step locking. The shared dictionary is locked only long enough to fetch or
            // create the per-view lock object, so different view IDs can build in parallel while
            // repeated requests for one ID wait for each other.
            lock (CacheOfGeneratorByEntityId)
            {
                if (!CacheOfGeneratorByEntityId.ContainsKey(entityViewId))
                {
                    _lockEntityIdObj = new object();
                    CacheOfGeneratorByEntityId.Add(entityViewId, _lockEntityIdObj);
                }
                else
                    _lockEntityIdObj = CacheOfGeneratorByEntityId[entityViewId];
            }
            lock (_lockEntityIdObj)
            {
                var entityTable = GetEntityTable(_context, entityViewDefine, false, TableDefine.DateVersionForAll.ToString(), false);
                entityTable.BuildFullTree();
                var sb = new StringBuilder();
                // A ParentPointerFieldID below 1 means a flat list. Otherwise the rows form a tree
                // that is collected into a local x and then assigned.
                if (entityViewDefine.ParentPointerFieldID < 1)
                {
                    sb.Append("\n");
                    // With no rows only a newline is written, so the view's window variable is
                    // never assigned.
                    if (entityTable != null && entityTable.Count != 0)
                    {
                        BuildFirstLine(sb, entityViewDefine.ID.ToString(), false, entityViewDefine.ShowCode ? 1 : 0);
                        GetEntiyDataStr(sb, entityTable, entityViewDefine.ID.ToString(), false);
                    }
                }
                else
                {
                    sb.Append("\n");
                    // Tree output first declares a local object x whose showType is 1 when codes
                    // are shown and 0 otherwise. GetTreeEntiyDataStr fills x and assigns it to the
                    // view's variable.
                    sb.Append("var x = {};\n x[\"showType\"]=").Append(entityViewDefine.ShowCode ? 1 : 0).Append(";\n");
                    GetTreeEntiyDataStr(sb, entityTable, entityViewDefine, false);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Like the static build, but rows are filtered by the caller's authority for the given
        /// operation. A negative operation turns filtering off inside GetEntityTable. An empty
        /// versionDate is replaced by a far-future date there.
        /// </summary>
        public static string GetDynamicTreeByEntityId(int entityViewId, IContext context, int operation, string versionDate)
        {
            var entityViewRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            var entityViewDefine = entityViewRuntimeCtl.QueryEntityView(entityViewId);
            var entityTable = GetEntityTable(context, entityViewDefine, false, versionDate, true, operation);
            entityTable.BuildFullTree();
            // isFilter is true only when the view has a non-empty row filter expression and
            // RowFilterContainsVariable is non-null. It is passed as the noCache argument, so
            // filtered data is written under the noCache_ prefix, and a filtered tree takes the
            // plain, unversioned layout.
            bool isFilter = true;
            if (string.IsNullOrEmpty(entityViewDefine.RowFilterExpr))
                isFilter = false;
            else if (entityViewDefine.RowFilterContainsVariable == null)
                isFilter = false;
            var sb = new StringBuilder();
            if (entityViewDefine.ParentPointerFieldID < 1)
            {
                sb.Append("\n");
                // Unlike the instance build, the first line is written even when the table has no
                // rows.
                BuildFirstLine(sb, entityViewDefine.ID.ToString(), false, entityViewDefine.ShowCode ? 1 : 0);
                GetEntiyDataStr(sb, entityTable, entityViewDefine.ID.ToString(), isFilter);
            }
            else
            {
                sb.Append("\n");
                sb.Append("var x = {};\n x[\"showType\"]=").Append(entityViewDefine.ShowCode ? 1 : 0).Append(";\n");
                GetTreeEntiyDataStr(sb, entityTable, entityViewDefine, isFilter);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same flow as GetDynamicTreeByEntityId, but noCache is always true, so every assignment
        /// uses the noCache_ prefix and trees skip the versioned layout. The script is returned as
        /// UTF-8 bytes.
        /// </summary>
        public static byte[] NoCacheGeneratorByEntityId(int entityViewId, IContext context, int operation, string VersionDate)
        {

            var entityViewRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            var entityViewDefine = entityViewRuntimeCtl.QueryEntityView(entityViewId);
            var entityTable = GetEntityTable(context, entityViewDefine, false, VersionDate, true, operation);
            entityTable.BuildFullTree();
            var sb = new StringBuilder();
            if (entityViewDefine.ParentPointerFieldID < 1)
            {
                sb.Append("\n");
                BuildFirstLine(sb, entityViewDefine.ID.ToString(), true, entityViewDefine.ShowCode ? 1 : 0);
                GetEntiyDataStr(sb, entityTable, entityViewDefine.ID.ToString(), true);
            }
            else
            {
                sb.Append("\n");
                sb.Append("var x = {};\n x[\"showType\"]=").Append(entityViewDefine.ShowCode ? 1 : 0).Append(";\n");
                GetTreeEntiyDataStr(sb, entityTable, entityViewDefine, true);
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        /// <summary>
        /// Builds the script for every entity view, keyed by the view ID as a string, using
        /// AllVersionsDate and no authority filtering.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> AllEnumDataHtml()
        {
            var entityViewsDefine = _entityViewRuntimeCtl.GetAllEntityView();
            var generators = new Dictionary<string, string>();
            foreach (var entityViewDefine in entityViewsDefine)
                try
                {
                    var entityTable = GetEntityTable(_context, entityViewDefine, false, TableDefine.AllVersionsDate.ToString(), false);
                    var sb = new StringBuilder();
                    if (entityViewDefine.ParentPointerFieldID < 1)
                    {
                        sb.Append("\n");
                        BuildFirstLine(sb, entityViewDefine.ID.ToString(), false, entityViewDefine.ShowCode ? 1 : 0);
                        GetEntiyDataStr(sb, entityTable, entityViewDefine.ID.ToString(), false);
                    }
                    else
                    {
                        // Unlike the other entry points, the tree branch here writes no leading
                        // newline.
                        sb.Append("var x = {};\n x[\"showType\"]=").Append(entityViewDefine.ShowCode ? 1 : 0).Append(";\n");
                        GetTreeEntiyDataStr(sb, entityTable, entityViewDefine, false);
                    }
                    // Dictionary.Add throws on a repeated view ID. The catch below wraps that
                    // exception like any other.
                    generators.Add(entityViewDefine.ID.ToString(), sb.ToString());
                }
                catch (Exception e)
                {
                    // The first failure stops the loop and discards the scripts already built.
                    // Only the original message, prefixed by the view ID and title, is carried
                    // into the new exception.
                    throw new Exception(string.Format(@"[{0}][{1}]{2}", entityViewDefine.ID, entityViewDefine.Title, e.Message));
                }

            return generators;
        }

        /// <summary>
        /// Single-view form of AllEnumDataHtml. It returns the script for one view or throws when
        /// the view cannot be found or building it fails.
        /// </summary>
        public string EnumDataHtmlByEntityViewID(int EntityViewID)
        {
            var entityViewDefine = _entityViewRuntimeCtl.QueryEntityView(EntityViewID);
            string res;
            if (entityViewDefine != null)
            {
                try
                {
                    var entityTable = GetEntityTable(_context, entityViewDefine, false, TableDefine.AllVersionsDate.ToString(), false);
                    var sb = new StringBuilder();
                    if (entityViewDefine.ParentPointerFieldID < 1)
                    {
                        sb.Append("\n");
                        BuildFirstLine(sb, entityViewDefine.ID.ToString(), false, entityViewDefine.ShowCode ? 1 : 0);
                        GetEntiyDataStr(sb, entityTable, entityViewDefine.ID.ToString(), false);
                    }
                    else
                    {
                        sb.Append("\n");
                        sb.Append("var x = {};\n x[\"showType\"]=").Append(entityViewDefine.ShowCode ? 1 : 0).Append(";\n");
                        GetTreeEntiyDataStr(sb, entityTable, entityViewDefine, false);
                    }
                    res = sb.ToString();
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(@"[{0}][{1}]{2}", entityViewDefine.ID, entityViewDefine.Title, e.Message));
                }
            }
            else
            {
                // An unknown ID is reported with an empty title in the same bracketed format used
                // for build failures.
                throw new Exception(string.Format(@"[{0}][{1}]{2}", EntityViewID, "", "找不到该实体视图！"));
            }
            return res;
        }

        /// <summary>
        /// Makes a caption safe inside a double-quoted JS string literal. Null or empty input
        /// returns an empty string. Line breaks are removed, then backslashes are doubled before
        /// quotes are escaped, so the backslashes added for quotes are not doubled again. For
        /// example, a"b\c becomes a\"b\\c.
        /// </summary>
        private static string ParseToJsString(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;
            return input.Replace("\r", "").Replace("\n", "").Replace("\\", "\\\\").Replace("\"","\\\"");
        }

        /// <summary>
        /// Writes the flat data for one view. Nothing is written for a null or empty table.
        /// Versioned tables get a SupportDV line, then a root map from each key to its version
        /// arrays. Other tables get a plain key-to-caption map.
        /// </summary>
        private static void GetEntiyDataStr(StringBuilder sb, IEntityTable entityData, string viewId, bool noCache)
        {
            if (null != entityData && entityData.Count != 0)
                if (IsTableSupportDatedVersion(entityData.EntityTableDefine))
                {
                    DateTime minversionBeginDate;
                    Dictionary<string, EntityGroup> allEntityGroups;
                    var allRows = entityData.GetAllRows();
                    // Groups the rows by key and finds the earliest version begin date. Every
                    // month offset written below is counted from that date.
                    GetAllEnitityGroups(allRows, out minversionBeginDate, out allEntityGroups);
                    //增加支持带版本信息
                    BuildEntityVersionInfo(sb, (noCache ? NoCacheStaticTreePrefix : StaticTreePrefix) + viewId, minversionBeginDate);
                    if (entityData.Count > 0)
                    {
                        // Version offsets are written as viewId["root"]={...} on the already
                        // created object, so BuildFirstLine must have run before this.
                        sb.Append((noCache ? NoCacheStaticTreePrefix : StaticTreePrefix)).Append(viewId).Append(@"[""root""]={");
                        BulidEntityDataWithVersion(sb, allRows, minversionBeginDate, allEntityGroups);
                        sb.Append("};\n");
                    }
                }
                else
                {
                    BulidEntityDataWithNoVersion(sb, viewId, entityData, noCache);
                }
        }

        /// <summary>
        /// Writes tree data into the local x and assigns x to the view's variable. Nothing is
        /// written when the table is null or empty, or when it has no root rows. In those cases x
        /// is declared by the caller but never assigned.
        /// </summary>
        private static void GetTreeEntiyDataStr(StringBuilder sb, IEntityTable entityData, BaseDefine entityViewDef, bool noCache)
        {
            if (null != entityData && entityData.Count != 0)
            {
                var rootRows = entityData.GetRootRows();
                if (rootRows.Count == 0)
                    return;
                // The versioned tree layout is used only for cached output. A noCache tree always
                // takes the plain layout below, even when the table supports versions.
                if (!noCache && IsTableSupportDatedVersion(entityData.EntityTableDefine))
                {
                    DateTime minversionBeginDate;
                    Dictionary<string, EntityGroup> allEntityGroups;
                    GetAllEnitityGroups(entityData.GetAllRows(), out minversionBeginDate, out allEntityGroups);
                    BuildTreeWithVersion(sb, entityData, minversionBeginDate, rootRows, allEntityGroups);
                }
                else
                {
                    // Assumes the table has at least one business key field and uses the first
                    // one. The loop follows its ReferField chain until a field with no positive
                    // reference is reached.
                    var bizKeyFieldId = entityData.EntityTableDefine.BizKeyFieldsID[0];
                    while (GetFieldDefine(bizKeyFieldId).ReferField > 0)
                        bizKeyFieldId = GetFieldDefine(bizKeyFieldId).ReferField;
                    // The table that owns the last field in the chain is found through its default
                    // view. When that table supports dated versions, the plain tree is marked
                    // noCache and version for the client.
                    var tableId = GetDefaultViewByFieldDefine(bizKeyFieldId).TableID;
                    var tableDefine = GetTableDefine(tableId);
                    if (tableDefine.SupportDatedVersion)
                    {
                        sb.Append("\nx[\"noCache\"]=true;");
                        sb.Append("\nx[\"version\"]=true;\n");
                    }
                    BuildTreeWithNoVersion(sb, "root", rootRows, entityData);
                }
                // This assignment runs after all x[...] lines, so the client sees a complete tree
                // once the variable is set.
                sb.Append((noCache ? NoCacheStaticTreePrefix : StaticTreePrefix)).Append(entityViewDef.ID).Append(" = x;\n");
            }
        }

        /// <summary>
        /// Resolves a field ID to the default view of the field's owner table.
        /// </summary>
        private static EntityViewDefine GetDefaultViewByFieldDefine(int fieldId)
        {
            var fieldDefine = GetFieldDefine(fieldId);
            return GetDefaultViewByFieldDefine(fieldDefine);
        }

        /// <summary>
        /// Returns null when the field is missing, its owner table ID is 0, or that table has no
        /// default view.
        /// </summary>
        private static EntityViewDefine GetDefaultViewByFieldDefine(FieldDefine fieldDefine)
        {
            if (fieldDefine != null && fieldDefine.OwnerTableID != 0)
            {
                var defaultView = GetDefaultView(fieldDefine.OwnerTableID);
                if (defaultView != null)
                    return defaultView;
            }
            return null;
        }

        /// <summary>
        /// Fetches a fresh controller for each call instead of using the instance field, so it can
        /// be used from static methods.
        /// </summary>
        private static EntityViewDefine GetDefaultView(int tableId)
        {
            var manager = DataDefinitionsManagerFactory.NewInstance();
            var ctl = manager.GetEntityViewRuntimeController();
            return ctl.GetDefaultEntityViewByTable(tableId);
        }

        private static FieldDefine GetFieldDefine(int fieldId)
        {
            var manager = DataDefinitionsManagerFactory.NewInstance();
            var ctl = manager.GetRuntimeController();
            return ctl.QueryFieldDefine(fieldId);
        }

        private static TableDefine GetTableDefine(int tableId)
        {
            var manager = DataDefinitionsManagerFactory.NewInstance();
            var ctl = manager.GetRuntimeController();
            return ctl.QueryTableDefine(tableId);
        }

        /// <summary>
        /// Same as the full overload with operation 0. The full overload then enables authority
        /// filtering exactly when filterRowByAuthority is true.
        /// </summary>
        private static IEntityTable GetEntityTable(IContext context, EntityViewDefine entityViewDefine, bool allColumns, string aVersionTime, bool filterRowByAuthority)
        {
            return GetEntityTable(context, entityViewDefine, allColumns, aVersionTime, filterRowByAuthority, 0);
        }

        /// <summary>
        /// Runs the entity query that all generators read from and returns the table with its tree
        /// already built.
        /// </summary>
        private static IEntityTable GetEntityTable(IContext context, EntityViewDefine entityViewDefine, bool allColumns, string strVersionTime, bool filterRowByAuthority, int operation)
        {
            var ctl = DataDefinitionsManagerFactory.NewInstance();
            //数据查询
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.FilterRowByAuthority = filterRowByAuthority;
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();
            // An empty version string is replaced by a far-future date, which selects the current
            // versions.
            if (string.IsNullOrEmpty(strVersionTime))
                strVersionTime = "9000-01-01";
            DateTime versiondateTime;
            // A string that parses as a date becomes the query version date. Any other string is
            // passed as a master key value instead.
            if (DateTime.TryParse(strVersionTime, out versiondateTime))
            {
                query.QueryVersionDate = versiondateTime;
            }
            else
                query.MasterKeys["时期"] = strVersionTime;
            // Filtering needs both the flag and a non-negative operation. In every other case both
            // settings are forced off, so a negative operation disables filtering even when the
            // flag is true.
            if (filterRowByAuthority && operation >= 0)
                query.AuthorityOperations = operation;
            else
            {
                query.AuthorityOperations = -1;
                query.FilterRowByAuthority = false;
            }
            // When allColumns is set, every field of the view's table is added as a query column
            // in addition to the view.
            if (allColumns)
            {
                var runtimeCtl = ctl.GetRuntimeController();
                var fields = runtimeCtl.GetAllFieldsInTable(entityViewDefine.TableID);
                foreach (var field in fields)
                {
                    query.AddColumn(field);
                }
            }
            query.LoadMode = EntityLoadMode.LoadAll;
            query.EntityView = entityViewDefine;
            var entityData = query.ExecuteReader(context);
            // The tree is built here, so GetRootRows and GetChildRows can be used on the returned
            // table.
            entityData.BuildFullTree();
            return entityData;
        }

        /// <summary>
        /// Removes literal time and zone pieces from a text timestamp, then parses what remains.
        /// For GMT text it removes "00:00:00", "GMT", "+" and "0800". For UTC text it removes the
        /// whole " 00:00:00 UTC 0800" suffix.
        /// </summary>
        private static DateTime GetBJTimeBystrTimeOUTC(string strTime)
        {
            var rtnDatetime = DateTime.MinValue;
            var strParten = "";
            if (strTime.Contains("GMT"))
                strTime = strTime.Replace("00:00:00", "").Replace("GMT", "").Replace("+", "").Replace("0800", "");
            if (strTime.Contains("UTC"))
                strTime = strTime.Replace("00:00:00 UTC 0800", "");
            try
            {
                // strParten is always empty here, so the ParseExact branch is never taken and
                // DateTime.Parse handles every input.
                if (strParten != "")
                {
                    rtnDatetime = DateTime.ParseExact(strTime, strParten, System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.AdjustToUniversal);
                    rtnDatetime = rtnDatetime.ToLocalTime();
                }
                else
                    rtnDatetime = DateTime.Parse(strTime);
            }
            catch (Exception e)
            {
                throw e;
            }
            return rtnDatetime;
        }

        private static bool IsTableSupportDatedVersion(TableDefine define)
        {
            return define.SupportDatedVersion;
        }
        /// <summary>
        /// 对于数据对象的遍历根据是否带版本信息，使用不同的方法
        /// </summary>
        #region 不带版本
        /// <summary>
        /// 不作版本处理的数据构建
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="entityKeyData"></param>
        /// <param name="entityTile"></param>
        private static void BuildJsForOneEntityWithNoVersion(StringBuilder sb, string entityKeyData, string entityTile)
        {
            // Writes one "key":"caption" pair. The caption is escaped through ParseToJsString, but
            // the key is written as is.
            sb.Append("\"").Append(entityKeyData).Append("\":\"").Append(ParseToJsString(entityTile)).Append("\"");
        }

        /// <summary>
        /// 不作版本处理的树构建
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="key"></param>
        /// <param name="rootRows"></param>
        /// <param name="entityTable"></param>
        private static void BuildTreeWithNoVersion(StringBuilder sb, string key, IList<IDataRow> rootRows, IEntityTable entityTable)
        {
            // Writes the map for one level as x["key"]={...} and then recurses depth first into
            // each row's children. A level with no rows writes nothing, so leaves get no entry of
            // their own.
            if (rootRows.Count > 0)
            {
                sb.Append("x[\"").Append(key).Append("\"]={");

                // _keysArray keeps the keys in row order. For roots A and B the line is
                // x["root"]={"A":"a","B":"b",_keysArray:["A","B"]};.
                var keys = new string[rootRows.Count];
                for (int i = 0; i < rootRows.Count; i++)
                {
                    keys[i] = rootRows[i].EntityKeyData;
                    if (i != 0)
                        sb.Append(",");
                    BuildJsForOneEntityWithNoVersion(sb, rootRows[i].EntityKeyData, rootRows[i].RowCaption);
                }
                sb.AppendFormat(",_keysArray:[\"{0}\"]", string.Join("\",\"", keys));

                sb.Append("};\n");
                // Child levels are written only after the parent line is closed, so each x[...]
                // assignment stands on its own line.
                for (int i = 0; i < rootRows.Count; i++)
                {
                    BuildTreeWithNoVersion(sb, rootRows[i].EntityKeyData, entityTable.GetChildRows(rootRows[i].EntityKeyData), entityTable);
                }
            }
        }

        /// <summary>
        /// 不作版本处理的数据对象构建
        /// </summary>
        /// <param name="sb">String Builder</param>
        /// <param name="viewId">视图ID</param>
        /// <param name="entityTable">对象数据</param>
        private static void BulidEntityDataWithNoVersion(StringBuilder sb, string viewId, IReadonlyTable entityTable, bool noCache)
        {
            // Callers only reach this with a non-empty table. With no rows the output would be
            // just a leading comma and a single empty key. The closing "};" has no newline after
            // it.
            sb.Append(noCache ? NoCacheStaticTreePrefix : StaticTreePrefix).Append(viewId).Append(@"[""root""]={");
            var keys = new string[entityTable.Count];
            for (int i = 0; i < entityTable.Count; i++)
            {
                keys[i] = entityTable[i].EntityKeyData;
                if (i != 0)
                    sb.Append(",");
                BuildJsForOneEntityWithNoVersion(sb, entityTable[i].EntityKeyData, entityTable[i].RowCaption);

            }
            // Same _keysArray layout as the tree writer, but attached to the view's root entry.
            sb.AppendFormat(",_keysArray:[\"{0}\"]", string.Join("\",\"", keys));
            sb.Append("};");
        }
        #endregion

        #region 带版本
        /// <summary>
        /// 带版本信息的实体节点数据构建
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="versionDateStart">开始时间(相对有效期开始时间，有效期开始时间表示为-1)</param>
        /// <param name="versionDateEnd">结束时间(相对版本开始时间)</param>
        /// <param name="entityTitle">节点名称</param>
        /// <param name="entityIsNewest">是否为最新版本</param>
        private static void BuildJsForOneEntityWithVersion(StringBuilder sb, int versionDateStart, int versionDateEnd, string entityTitle, bool entityIsNewest)
        {
            // The output array is [start, end, "caption"], with a trailing 1 for the newest
            // version. For example, start 0, end 5 and newest give [0,5,"t",1]. An open-ended
            // version with end -1 never gets the flag, even when it is the newest.
            entityTitle = ParseToJsString(entityTitle);
            sb.Append("[").Append(versionDateStart).Append(",").Append(versionDateEnd).Append(",").Append("\"").Append(entityTitle).Append("\"");
            //如果最后一个版本为最新版本
            if (versionDateEnd != -1)
                if (entityIsNewest)
                    //在版本数组后加上1
                    sb.Append(",").Append(1);
            sb.Append("]");
        }

        /// <summary>
        /// 带版本信息当中将同一实体下的所有版本构建
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="isTreeRoot">是否根节点</param>
        /// <param name="parentEntityKey"></param>
        /// <param name="groupEntity">同一带版本信息实体</param>
        /// <param name="minversionBeginDate"></param>
        private static void BuildJsForTreeWithSameKey(StringBuilder sb, bool isTreeRoot, object parentEntityKey, EntityGroup groupEntity, DateTime minversionBeginDate)
        {
            // Writes "key":[...] holding the versions of one key that sit under the given parent.
            // At the root, versions with an empty parent path are kept. Elsewhere, versions whose
            // ParentEntityKey equals the parent are kept. If no version matches, an empty array is
            // written.
            var entity = groupEntity.Entities;
            if (entity.Count > 0)
            {
                var dataKey = entity[0].EntityKeyData;
                sb.Append("\"").Append(dataKey).Append("\":[");
                var maxVersionDate = groupEntity.MaxDateOfVersionEndDate;
                bool isFirst = true;
                for (int i = 0; i < entity.Count; i++)
                {
                    var d = entity[i];
                    // && binds tighter than ||, so this reads as (root and no parent path) or
                    // parent matches.
                    if (isTreeRoot && d.ParentsEntityKeyDataPath.Length == 0 || d.ParentEntityKey.Equals(parentEntityKey))
                    {
                        int versionDateStart = ConverDateToInt(minversionBeginDate, d.VersionBeginDate);
                        int versionDateEnd = ConverDateToInt(minversionBeginDate, d.VersionEndDate);
                        // A version counts as newest when its end date equals the largest end date
                        // in its group, so two versions with that end date are both flagged.
                        bool entityIsNewest = maxVersionDate == d.VersionEndDate;
                        if (!isFirst)
                            sb.Append(",");
                        BuildJsForOneEntityWithVersion(sb, versionDateStart, versionDateEnd, d.RowCaption, entityIsNewest);
                        isFirst = false;
                    }
                }

                sb.Append("]");
            }
        }

        /// <summary>
        /// 根据实体信息构建树
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="entityTable">实体信息</param>
        /// <param name="minversionBeginDate">有效期开始时间</param>
        /// <param name="entityRootItems">根节点信息</param>
        /// <param name="allEntityGroups">所有实体信息group</param>
        private static void BuildTreeWithVersion(StringBuilder sb, IEntityTable entityTable, DateTime minversionBeginDate,
            IList<IDataRow> entityRootItems, IDictionary<string, EntityGroup> allEntityGroups)
        {
            // Marks x as versioned, then writes the tree from "root". The HashSet is shared by the
            // whole recursion.
            HashSet<string> addedKey = new HashSet<string>();
            //增加支持带版本信息
            BuildEntityVersionInfo(sb, "x", minversionBeginDate);
            BulidTreeChildItemsWithVersion(sb, entityTable, true, "root", null, minversionBeginDate, entityRootItems,
                allEntityGroups, addedKey);
        }

        /// <summary>
        /// 带版本信息构建子树
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="entityTable">实体信息</param>
        /// <param name="isRoot"></param>
        /// <param name="parentEntityKeyData"></param>
        /// <param name="parentEntity"></param>
        /// <param name="minversionBeginDate"></param>
        /// <param name="childrenEntities">子节点信息</param>
        /// <param name="allEntityGroups"></param>
        /// <param name="addedKey"></param>
        private static void BulidTreeChildItemsWithVersion(StringBuilder sb, IEntityTable entityTable, bool isRoot, string parentEntityKeyData,
            object parentEntity, DateTime minversionBeginDate, IList<IDataRow> childrenEntities,
            IDictionary<string, EntityGroup> allEntityGroups, ICollection<string> addedKey)
        {
            // A key with several version rows can appear many times among child rows. The shared
            // addedKey set makes each parent key's map written only once, even when the same child
            // key is visited again.
            if (childrenEntities.Count > 0 && !addedKey.Contains(parentEntityKeyData))
            {
                //构建树通过次list，所以先放入addedkey
                addedKey.Add(parentEntityKeyData);
                // Children are sorted by key, so sibling order in the script follows key order and
                // not query order.
                childrenEntities = childrenEntities.OrderBy(f => f.EntityKeyData).ToList();
                sb.Append("x[\"").Append(parentEntityKeyData).Append("\"]={");
                BulidTreeItemsWithVersion(sb, isRoot, minversionBeginDate, parentEntity, childrenEntities, allEntityGroups);
                sb.Append("};\n");
                for (int i = 0; i < childrenEntities.Count; i++)
                {
                    var childEntityKeyDatas = childrenEntities[i].EntityKeyData;
                    // The child's EntityKey becomes the parent filter for the next level. Only
                    // versions placed under this parent are listed there.
                    BulidTreeChildItemsWithVersion(sb, entityTable, false, childEntityKeyDatas, childrenEntities[i].EntityKey, minversionBeginDate, entityTable.GetChildRows(childEntityKeyDatas), allEntityGroups, addedKey);
                }
            }
        }

        /// <summary>
        /// 带版本信息构建树节点信息
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="isRoot"></param>
        /// <param name="minversionBeginDate">有效期开始时间</param>
        /// <param name="parentEntity"></param>
        /// <param name="currentEntityItems">当前层实体信息</param>
        /// <param name="allEntityGroups"></param>
        private static void BulidTreeItemsWithVersion(StringBuilder sb, bool isRoot, DateTime minversionBeginDate, object parentEntity,
            IList<IDataRow> currentEntityItems, IDictionary<string, EntityGroup> allEntityGroups)
        {
            // Writes one level's entries. The local set drops repeated keys among the level's
            // rows, so each key's versions are written once, from its group.
            var addedKey = new HashSet<string>();
            bool isFirst = true;
            for (int i = 0; i < currentEntityItems.Count; i++)
            {
                var e = currentEntityItems[i];
                if (!addedKey.Contains(e.EntityKeyData))
                {
                    addedKey.Add(e.EntityKeyData);
                    if (!isFirst)
                        sb.Append(",");
                    // The group is looked up by key. Groups are built from all rows of the table,
                    // so every key of a current row is present.
                    BuildJsForTreeWithSameKey(sb, isRoot, parentEntity, allEntityGroups[e.EntityKeyData], minversionBeginDate);
                    isFirst = false;
                }
            }
        }

        /// <summary>
        /// 带版本信息的数据对象构建
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="allRows">所有实体信息</param>
        /// <param name="minversionBeginDate">有效期开始时间</param>
        /// <param name="allEntityGroups">所有实体信息group</param>
        private static void BulidEntityDataWithVersion(StringBuilder sb, IList<IDataRow> allRows, DateTime minversionBeginDate,
            Dictionary<string, EntityGroup> allEntityGroups)
        {
            // Flat versioned map. Each key appears once, in first-seen row order, with every
            // version of its group and no parent filter.
            var addedKey = new HashSet<string>();
            for (int i = 0; i < allRows.Count; i++)
            {
                var row = allRows[i];
                if (!addedKey.Contains(row.EntityKeyData))
                {
                    // The comma check uses the set's size, so no separator is written before the
                    // first key.
                    if (addedKey.Count > 0)
                        sb.Append(",");
                    addedKey.Add(row.EntityKeyData);
                    var group = allEntityGroups[row.EntityKeyData];
                    var maxVersionDate = group.MaxDateOfVersionEndDate;
                    sb.Append("\"").Append(row.EntityKeyData).Append("\":[");
                    for (int j = 0; j < group.Entities.Count; j++)
                    {
                        var d = group.Entities[j];
                        int versionDateStart = ConverDateToInt(minversionBeginDate, d.VersionBeginDate);
                        // The offsets and captions here come from each version row in the group,
                        // and the comma test uses the inner index.
                        int versionDateEnd = ConverDateToInt(minversionBeginDate, d.VersionEndDate);
                        bool entityIsNewest = maxVersionDate == d.VersionEndDate;
                        if (j != 0)
                            sb.Append(",");
                        BuildJsForOneEntityWithVersion(sb, versionDateStart, versionDateEnd, d.RowCaption, entityIsNewest);
                    }
                    sb.Append("]");
                }
            }
        }
        #endregion

        /// <summary>
        /// 使用json构建Js文件，输出实体第一行标识，标识实体数据来源自网页
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="viewId"></param>
        /// <param name="noCache"></param>
        private static void BuildFirstLine(StringBuilder sb, string viewId, bool noCache, int showType)
        {
            // Creates the view's object and sets its showType. The data writers later add ["root"]
            // to this object, so this line must come first.
            var variable = noCache ? NoCacheStaticTreePrefix : StaticTreePrefix;
            sb.Append("\n").Append(variable).Append(viewId).Append("={};\n");
            sb.Append(variable).Append(viewId).Append("[\"showType\"]=").Append(showType).Append(";\n");
        }

        /// <summary>
        /// 构建实体相关版本信息，如该实体是否支持版本信息
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="key">实体加前缀后的唯一key</param>
        /// <param name="versionBegionDate">最小的版本开始时间（有效期开始）</param>
        private static void BuildEntityVersionInfo(StringBuilder sb, string key, DateTime versionBegionDate)
        {
            // Writes key["SupportDV"]=[1,1,"year-month"] from the earliest begin date. The month
            // is not zero padded, so a March begin date ends in "-3".
            sb.Append(key).Append("[\"SupportDV\"] = [1,1,\"").Append(versionBegionDate.Year).Append("-")
                .Append(versionBegionDate.Month).Append("\"];\n");
        }

        //获取所实体，并按照实体KeyData来分组，返回一个Dictionary，其中Key为实体KeyData，value为所在实体KeyData的Group（一个List列表）
        private static void GetAllEnitityGroups(IList<IDataRow> allRows, out DateTime minversionBeginDate, out Dictionary<string, EntityGroup> allEntityGroups)
        {
            // Delegates directly to GetAllEnitityGroupsHasNoRef.
            GetAllEnitityGroupsHasNoRef(allRows, out minversionBeginDate, out allEntityGroups);
        }

        /// <summary>
        /// One pass over the rows. It tracks the smallest VersionBeginDate and groups rows by
        /// EntityKeyData, keeping the largest VersionEndDate seen for each key.
        /// </summary>
        private static void GetAllEnitityGroupsHasNoRef(IList<IDataRow> allEntites, out DateTime minversionBeginDate, out Dictionary<string, EntityGroup> allEntityGroups)
        {
            // Starts at MaxValue so that any row lowers it. With no rows the result stays MaxValue
            // and the group map stays empty.
            minversionBeginDate = DateTime.MaxValue;
            allEntityGroups = new Dictionary<string, EntityGroup>();
            for (int i = 0; i < allEntites.Count; i++)
            {
                var entityData = allEntites[i];
                if (entityData.VersionBeginDate < minversionBeginDate)
                    minversionBeginDate = entityData.VersionBeginDate;
                EntityGroup eg;
                // An existing group takes the row and raises its maximum end date when this row
                // ends later.
                if (allEntityGroups.TryGetValue(entityData.EntityKeyData, out eg))
                {
                    eg.Entities.Add(entityData);
                    if (entityData.VersionEndDate > eg.MaxDateOfVersionEndDate)
                        eg.MaxDateOfVersionEndDate = entityData.VersionEndDate;
                }
                else
                {
                    // A new group starts with this row, and the row's own end date is the group's
                    // first maximum.
                    eg = new EntityGroup(entityData, entityData.VersionEndDate);
                    allEntityGroups.Add(entityData.EntityKeyData, eg);
                }
            }
        }

        ////将当前日期与beginDate相比，转成相差的月份数
        private static int ConverDateToInt(DateTime beginData, DateTime currentDate)
        {
            // Any date whose year equals that of DateVersionMaxValue counts as open-ended and is
            // written as -1.
            if (currentDate.Year == TableDefine.DateVersionMaxValue.Year)
                return -1;
            // Counts whole months between the two dates and ignores the days. A begin date in
            // January of one year and a current date in April of the next year give 12 + 3 = 15.
            return (currentDate.Year - beginData.Year) * 12 + (currentDate.Month - beginData.Month);
        }
        /// <summary>
        /// Maps each view ID to the lock object used by GetStaticTreeInfoByEntityViewId. Entries
        /// are added on first use and never removed, and the dictionary itself must only be touched
        /// while locked.
        /// </summary>
        private static readonly Dictionary<int, object> CacheOfGeneratorByEntityId = new Dictionary<int, object>();
        private static readonly object _lockObj = new object();
        /// <summary>
        /// All version rows that share one EntityKeyData, plus the latest end date among them. The
        /// newest-version flag is decided against that date.
        /// </summary>
        internal class EntityGroup
        {
            public IList<IDataRow> Entities;
            public DateTime MaxDateOfVersionEndDate;

            public EntityGroup(IDataRow entity, DateTime maxDateOfVersionEndDate)
            {
                Entities = new List<IDataRow>
                {
                    entity
                };
                MaxDateOfVersionEndDate = maxDateOfVersionEndDate;
            }

            /// <summary>
            /// The empty form starts the maximum at MinValue, so the end date of the first row
            /// added will raise it.
            /// </summary>
            public EntityGroup()
            {
                Entities = new List<IDataRow>();
                MaxDateOfVersionEndDate = DateTime.MinValue;
            }
        }
    }
}
