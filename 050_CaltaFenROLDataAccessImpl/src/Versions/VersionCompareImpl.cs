/*
 * Compares report data across several data versions, or across several periods within one version,
 * and returns only the data links or fields whose values differ. Each public entry point removes
 * duplicate versions or periods and builds master keys for one entity. It then groups the
 * requested links by region, or fields by table, and builds one IDataQuery per group through
 * GetDataQuery. Query rows are folded into nested dictionaries keyed by link or field ID, then by
 * row key or row position, then by cell value, each bucket listing the compare keys that produced
 * that value. The Get…Values… helpers then drop entries on which every compare key agrees or whose
 * only value is empty, and turn the rest into result objects.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using System.Linq;
namespace CaltaFen.ROL.DataAccess.Impl.Versions
{
    /// <summary>
    /// 多版本数据方案比较实现类
    /// </summary>
    internal class VersionCompareImpl : IVersionCompare
    {
        /// <summary>
        /// 运行时视图创建
        /// </summary>
        private IRunTimeViewController _viewCtrl;
        /// <summary>
        /// 运行时数据定义创建
        /// </summary>
        private IDataDefinitionsRuntimeController _dataCtrl;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="context">用户上下文</param>
        public VersionCompareImpl(IContext context)
        {
            //初始化运行时视图创建类
            _viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            //初始化运行时数据定义创建类
            _dataCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        }

        /// <summary>
        /// 按页面比较多版本
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="formId">页面ID</param>
        /// <param name="versionIds">版本ID</param>
        /// <param name="context">上下文环境</param>
        /// <returns>版本值集合</returns>
        public System.Collections.Generic.List<DataLinkVersionValues> CompareVersionByForm(int taskId, string entityKey, string period, string dataArea,
            int formId, System.Collections.Generic.List<int> versionIds, IContext context)
        {
            // Returns one DataLinkVersionValues per link for fixed regions, and per link and row
            // for other regions, wherever the versions disagree. Results of every region in the
            // form are appended in the order GetAllRegionsInForm returns the regions. A region
            // with no differing link adds nothing. An empty result therefore means either that
            // fewer than two distinct versions were asked for or that no differences were found.
            System.Collections.Generic.List<DataLinkVersionValues> result = new System.Collections.Generic.List<DataLinkVersionValues>();
            //获取所有数据区域定义
            System.Collections.Generic.IList<DataRegionDefine> regions = _viewCtrl.GetAllRegionsInForm(formId);
            //构造主键维度
            NameValueSet masterKeys = CreateMasterKeys(context, taskId, entityKey, period) as NameValueSet;
            //版本集合
            System.Collections.Generic.IList<DataVersion> dataVersions = new System.Collections.Generic.List<DataVersion>();
            //排除重复版本
            System.Collections.Generic.HashSet<int> existVerId = new System.Collections.Generic.HashSet<int>();
            // Removes duplicate versions and keeps first-seen order. For example, [3, 5, 3, 7]
            // yields dataVersions for 3, 5 and 7 and an existVerId.Count of 3. That count is later
            // passed as compareCount: the number of compare keys a single value must carry to
            // count as agreed by every version. This is why a repeated ID must not be counted
            // twice.
            foreach (int ver in versionIds)
            {
                if (!existVerId.Contains(ver))
                {
                    existVerId.Add(ver);
                    DataVersion dataVersion = DataVersion.GetVersion(ver);
                    dataVersions.Add(dataVersion);
                }
            }

            // With zero or one distinct version there is nothing to compare, so an empty list is
            // returned before any query is built. CreateMasterKeys has already run above, so an
            // invalid context, taskId or entityKey still throws even when this early return would
            // apply.
            if (existVerId.Count <= 1)
            {
                return new System.Collections.Generic.List<DataLinkVersionValues>();
            }

            //遍历数据区域解析查询并处理查询结果
            foreach (DataRegionDefine region in regions)
            {
                // DRKFree regions go through the fixed path, which compares one value bucket per
                // link. Every other region kind goes through the float path. That path compares
                // values per row key and falls back to matching rows by position when a row key
                // carries the 序号 dimension. Both branches create their own cache and link list, so
                // nothing from one region leaks into the next.
                if (region.RegionKind == DataRegionKind.DRKFree)
                {
                    //解析数据区域并查询数据
                    System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache = new System.Collections.Generic.Dictionary<int, DataLinkDefine>();
                    // Starts empty and is filled by GetDataQuery, through ref, with only the links
                    // it adds as query columns. The aggregation below walks this list, so a link
                    // that GetDataQuery skipped is never read from the result table.
                    System.Collections.Generic.IList<DataLinkDefine> dataLinks = new System.Collections.Generic.List<DataLinkDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, region, dataVersions, ref dataLinkCache, ref dataLinks);
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<DataLinkVersionValues> fixedRegionVersionValues = GetFixedRegionVersionValuesByDataLinks(context, dataQuery, dataLinks, dataLinkCache, existVerId.Count);
                    // GetDataQuery receives the region, so the float branch below also gets an
                    // ORDER BY on business keys when the region has a single table.
                    result.AddRange(fixedRegionVersionValues);
                }
                else
                {
                    //解析数据区域并查询数据
                    System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache = new System.Collections.Generic.Dictionary<int, DataLinkDefine>();
                    System.Collections.Generic.IList<DataLinkDefine> dataLinks = new System.Collections.Generic.List<DataLinkDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, region, dataVersions, ref dataLinkCache, ref dataLinks);
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues = GetFloatRegionVersionValuesByDataLinks(context, dataQuery, dataLinks, dataLinkCache, existVerId.Count);
                    // Float results come one entry per link and differing row, so a single link
                    // can appear several times in the returned list.
                    result.AddRange(floatRegionVersionValues);
                }
            }

            return result;
        }

        /// <summary>
        /// 按页面批量比较多版本
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="formIds">页面ID集合</param>
        /// <param name="versionIds">版本ID集合</param>
        /// <param name="context">上下文环境</param>
        /// <returns>版本值集合</returns>
        public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DataLinkVersionValues>> CompareVersionByForms(int taskId, string entityKey, string period,
            string dataArea, System.Collections.Generic.List<int> formIds, System.Collections.Generic.List<int> versionIds, IContext context)
        {
            // Runs the single-form comparison once for each distinct form ID. A repeated ID is
            // skipped by the ContainsKey check and is queried only once. Each call rebuilds the
            // master keys and re-resolves the versions. A form with no differences still gets a
            // key, mapped to an empty list, unless there were fewer than two distinct versions, in
            // which case it also maps to an empty list.
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DataLinkVersionValues>> result = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DataLinkVersionValues>>();
            foreach (int formId in formIds)
            {
                if (!result.ContainsKey(formId))
                    result.Add(formId, CompareVersionByForm(taskId, entityKey, period, dataArea, formId, versionIds, context));
            }
            // Key order follows the first appearance of each form ID in formIds.
            return result;
        }

        /// <summary>
        /// 按指标批量比较多版本<para/>
        /// 主要用于明细表校验<para/>
        /// 要求：按表分类指标，并且每个数据表的记录数和查询出的记录数一样
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="fieldDefines">指标集合</param>
        /// <param name="versionIds">版本ID集合</param>
        /// <param name="context">上下文环境</param>
        /// <returns>版本值集合</returns>
        public System.Collections.Generic.List<FieldVersionValues> CompareVersionByField(int taskId, string entityKey, string period,
            string dataArea, System.Collections.Generic.List<FieldDefine> fieldDefines, System.Collections.Generic.List<int> versionIds, IContext context)
        {
            // This is the field-based counterpart of CompareVersionByForm. The caller supplies the
            // fields directly, and each owning table becomes one query and one pass over its rows.
            // Fixed and float tables are told apart by IsFixedTableDefine rather than by a region
            // kind.
            System.Collections.Generic.List<FieldVersionValues> result = new System.Collections.Generic.List<FieldVersionValues>();
            //按表分类字段
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<FieldDefine>> tableFields = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<FieldDefine>>();
            // Receives the per-table list through TryGetValue. Because the dictionary stores the
            // list by reference, adding to it also updates the grouped entry.
            System.Collections.Generic.IList<FieldDefine> hasTableDefineFields;
            // Groups fields by owning table in first-seen order. For example, fields A (table 1),
            // B (table 2) and C (table 1) give {1: [A, C], 2: [B]}. A field listed twice stays
            // twice in its table's list. GetDataQuery then adds it as a column twice but caches
            // its definition only once.
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                if (tableFields.TryGetValue(fieldDefine.OwnerTableID, out hasTableDefineFields))
                    hasTableDefineFields.Add(fieldDefine);
                else
                {
                    hasTableDefineFields = new System.Collections.Generic.List<FieldDefine>();
                    hasTableDefineFields.Add(fieldDefine);
                    tableFields.Add(fieldDefine.OwnerTableID, hasTableDefineFields);
                }
            }

            //构造主键维度
            NameValueSet masterKeys = CreateMasterKeys(context, taskId, entityKey, period) as NameValueSet;
            //版本集合
            System.Collections.Generic.IList<DataVersion> dataVersions = new System.Collections.Generic.List<DataVersion>();
            //排除重复版本
            System.Collections.Generic.HashSet<int> existVerId = new System.Collections.Generic.HashSet<int>();
            foreach (int ver in versionIds)
            {
                if (!existVerId.Contains(ver))
                {
                    existVerId.Add(ver);
                    DataVersion dataVersion = DataVersion.GetVersion(ver);
                    dataVersions.Add(dataVersion);
                }
            }

            // As in the form variant, fewer than two distinct versions returns an empty list
            // before any table definition is read.
            if (existVerId.Count <= 1)
            {
                return new System.Collections.Generic.List<FieldVersionValues>();
            }

            //遍历数据表解析查询并处理查询结果
            foreach (KeyValuePair<int, System.Collections.Generic.IList<FieldDefine>> tableField in tableFields)
            {
                //是否为固定表
                bool isFixedTable = IsFixedTableDefine(taskId, tableField.Key);

                // A table counts as fixed when its business key field count is exactly one more
                // than the task's master entity count. Fixed tables are queried with a null
                // tableDefine, so no business-key ordering is added. Float tables pass their
                // TableDefine, so their rows are sorted by business key fields. This keeps row
                // positions comparable across versions whenever the ordered float path matches
                // rows by index.
                if (isFixedTable)
                {
                    //解析数据表并查询数据
                    System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache = new System.Collections.Generic.Dictionary<int, FieldDefine>();

                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, tableField.Value, dataVersions, null, ref fieldDefineCache);
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<FieldVersionValues> fixedFieldVersionValues = GetFixedFieldVersionValuesByFields(context, dataQuery, tableField.Value, fieldDefineCache, existVerId.Count);
                    // Each fixed table adds at most one FieldVersionValues per field, and only for
                    // fields whose values differ.
                    result.AddRange(fixedFieldVersionValues);
                }
                else
                {
                    //解析数据表并查询数据
                    System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache = new System.Collections.Generic.Dictionary<int, FieldDefine>();
                    //数据表
                    TableDefine tableDefine = _dataCtrl.QueryTableDefine(tableField.Key);
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, tableField.Value, dataVersions, tableDefine, ref fieldDefineCache);
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<FieldVersionValues> floatFieldVersionValues = GetFloatFieldVersionValuesByFields(context, dataQuery, tableField.Value, fieldDefineCache, existVerId.Count);
                    // Float tables add one FieldVersionValues per field and differing row key, or
                    // per field and row position in the ordered fallback.
                    result.AddRange(floatFieldVersionValues);
                }
            }

            return result;
        }

        /// <summary>
        /// 按数据链接批量比较多版本 <para/>
        /// 主要用于明细表校验 <para/>
        /// 要求：按表分类数据链接，并且每个数据表的记录数和查询出的记录数一样
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="dataLinks">数据链接集合</param>
        /// <param name="versionIds">版本ID集合</param>
        /// <param name="context">上下文环境</param>
        /// <returns></returns>
        public System.Collections.Generic.List<DataLinkVersionValues> CompareVersionByDataLink(int taskId, string entityKey, string period, string dataArea,
            System.Collections.Generic.List<DataLinkDefine> dataLinks, System.Collections.Generic.List<int> versionIds, IContext context)
        {
            // This is the data-link counterpart of the field variant. The caller supplies the
            // links, which are grouped by DataRegionID so that each region becomes one query. Each
            // region is then resolved through QueryDataRegionDefine to choose the fixed or float
            // path.
            System.Collections.Generic.List<DataLinkVersionValues> result = new System.Collections.Generic.List<DataLinkVersionValues>();
            //按数据区域分类数据链接
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<DataLinkDefine>> regionLinks = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<DataLinkDefine>>();
            // Reused as the TryGetValue output for each link. A newly created list is stored in
            // regionLinks before the next iteration reassigns the variable.
            System.Collections.Generic.IList<DataLinkDefine> hasRegionDefineLinks;
            // Groups links by region in first-seen order. For example, links L1 (region 4), L2
            // (region 9) and L3 (region 4) give {4: [L1, L3], 9: [L2]}. Links of the same region
            // then share one query and one result table.
            foreach (DataLinkDefine dataLink in dataLinks)
            {
                if (regionLinks.TryGetValue(dataLink.DataRegionID, out hasRegionDefineLinks))
                    hasRegionDefineLinks.Add(dataLink);
                else
                {
                    hasRegionDefineLinks = new System.Collections.Generic.List<DataLinkDefine>();
                    hasRegionDefineLinks.Add(dataLink);
                    regionLinks.Add(dataLink.DataRegionID, hasRegionDefineLinks);
                }
            }

            //构造主键维度
            NameValueSet masterKeys = CreateMasterKeys(context, taskId, entityKey, period) as NameValueSet;
            //版本集合
            System.Collections.Generic.IList<DataVersion> dataVersions = new System.Collections.Generic.List<DataVersion>();
            //排除重复版本
            System.Collections.Generic.HashSet<int> existVerId = new System.Collections.Generic.HashSet<int>();
            foreach (int ver in versionIds)
            {
                if (!existVerId.Contains(ver))
                {
                    existVerId.Add(ver);
                    DataVersion dataVersion = DataVersion.GetVersion(ver);
                    dataVersions.Add(dataVersion);
                }
            }

            // Fewer than two distinct versions ends the call here, before any region definition is
            // loaded.
            if (existVerId.Count <= 1)
            {
                return new System.Collections.Generic.List<DataLinkVersionValues>();
            }

            //遍历数据区域解析查询并处理查询结果
            foreach (KeyValuePair<int, System.Collections.Generic.IList<DataLinkDefine>> regionLink in regionLinks)
            {
                // This local is passed by ref to GetDataQuery together with a null region. After
                // the call it refers to a new list holding only the links whose LinkExpression
                // parses as an integer. The list stored in regionLinks is not replaced.
                System.Collections.Generic.IList<DataLinkDefine> links = regionLink.Value;
                //数据区域
                DataRegionDefine regionDefine = _viewCtrl.QueryDataRegionDefine(regionLink.Key);

                // Only the region's kind is read here. No region object is passed to GetDataQuery,
                // so in this variant float regions get no business-key ordering even when the
                // region has a single table.
                if (regionDefine.RegionKind == DataRegionKind.DRKFree)
                {
                    //解析数据区域并查询数据
                    System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache = new System.Collections.Generic.Dictionary<int, DataLinkDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, null, dataVersions, ref dataLinkCache, ref links);
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<DataLinkVersionValues> fixedRegionVersionValues = GetFixedRegionVersionValuesByDataLinks(context, dataQuery, links, dataLinkCache, existVerId.Count);
                    // The fixed helper receives the filtered links list, so its row reads cover
                    // only links that became query columns.
                    result.AddRange(fixedRegionVersionValues);
                }
                else
                {
                    //解析数据区域并查询数据
                    System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache = new System.Collections.Generic.Dictionary<int, DataLinkDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, null, dataVersions, ref dataLinkCache, ref links);
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues = GetFloatRegionVersionValuesByDataLinks(context, dataQuery, links, dataLinkCache, existVerId.Count);
                    result.AddRange(floatRegionVersionValues);
                }
            }

            // Entries follow regionLinks order, which is the order in which each region first
            // appears in dataLinks.
            return result;
        }

        /// <summary>
        /// 按页面比较共有期间数据
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="periodList">待比较期间</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="formId">页面ID</param>
        /// <param name="versionId">版本ID</param>
        /// <param name="context">上下文环境</param>
        /// <returns>版本值集合</returns>
        public System.Collections.Generic.List<DataLinkVersionValues> CompareVersionByForm(int taskId, string entityKey, System.Collections.Generic.List<string> periodList, string dataArea, int formId,
            int versionId, IContext context)
        {
            // In the period variant, a single version is queried and the compare keys are period
            // values instead of version IDs. Master keys are built with an empty period, so
            // CreateMasterKeys leaves the period dimension out. The requested periods are then
            // applied to each query as a filter list on the period dimension.
            System.Collections.Generic.List<DataLinkVersionValues> result = new System.Collections.Generic.List<DataLinkVersionValues>();
            //获取所有数据区域定义
            System.Collections.Generic.IList<DataRegionDefine> regions = _viewCtrl.GetAllRegionsInForm(formId);
            //构造主键维度
            NameValueSet masterKeys = CreateMasterKeys(context, taskId, entityKey, string.Empty) as NameValueSet;
            //版本集合
            System.Collections.Generic.IList<DataVersion> dataVersions = new System.Collections.Generic.List<DataVersion>();
            // The version list has exactly one entry, so within each query rows differ only by
            // period and by row keys.
            dataVersions.Add(DataVersion.GetVersion(versionId));
            //排除重复版本
            System.Collections.Generic.HashSet<string> existPeriod = new System.Collections.Generic.HashSet<string>();
            // Periods are deduplicated with ordinary string equality, so two spellings of the same
            // period count as two compare keys. existPeriod.Count becomes compareCount. The same
            // set, converted to a list, is the dimension filter for every region's query.
            foreach (string period in periodList)
            {
                if (!existPeriod.Contains(period))
                {
                    existPeriod.Add(period);
                }
            }

            // Fewer than two distinct periods returns an empty list before the period dimension
            // name is looked up or any query is run.
            if (existPeriod.Count <= 1)
            {
                return new System.Collections.Generic.List<DataLinkVersionValues>();
            }

            //时期维度名称
            string periodDimName = GetEntityDimName(context, taskId, true);
            //遍历数据区域解析查询并处理查询结果
            foreach (DataRegionDefine region in regions)
            {
                // The period field comes either from the region's single table or from the first
                // table-owned field linked in the region. A region without one throws
                // ArgumentNullException. This aborts the whole comparison, and results already
                // gathered for earlier regions are discarded.
                FieldDefine periodField = GetPeriodField(region);
                if (periodField == null)
                {
                    throw new System.ArgumentNullException("PeriodField");
                }
                // The region kind decides fixed or float handling, as in the version variant. Both
                // branches also need the period column and filter added before the query runs.
                if (region.RegionKind == DataRegionKind.DRKFree)
                {
                    //解析数据区域并查询数据
                    System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache = new System.Collections.Generic.Dictionary<int, DataLinkDefine>();
                    // This empty list is filled by GetDataQuery through ref with the region's
                    // links that become query columns.
                    System.Collections.Generic.IList<DataLinkDefine> dataLinks = new System.Collections.Generic.List<DataLinkDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, region, dataVersions, ref dataLinkCache, ref dataLinks);
                    // The period field is added as a query column so that each row's period value
                    // can be read back as its compare key. The filter restricts rows to the
                    // requested periods. Both calls must come after GetDataQuery creates the query
                    // and before the aggregation helper executes it.
                    dataQuery.AddColumn(periodField);
                    dataQuery.SetDimensionFilterValueList(periodDimName, existPeriod.ToList());
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<DataLinkVersionValues> fixedRegionVersionValues = GetFixedRegionPeriodValuesByDataLinks(context, dataQuery, dataLinks, dataLinkCache, periodField, existPeriod.Count);
                    // The fixed period helper skips rows whose period value is empty, so such rows
                    // add no item to any link's buckets.
                    result.AddRange(fixedRegionVersionValues);
                }
                else
                {
                    //解析数据区域并查询数据
                    System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache = new System.Collections.Generic.Dictionary<int, DataLinkDefine>();
                    System.Collections.Generic.IList<DataLinkDefine> dataLinks = new System.Collections.Generic.List<DataLinkDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, region, dataVersions, ref dataLinkCache, ref dataLinks);
                    // The same column and filter are added for float regions. In the ordered
                    // fallback, the period column value also groups rows before their positions
                    // are numbered.
                    dataQuery.AddColumn(periodField);
                    dataQuery.SetDimensionFilterValueList(periodDimName, existPeriod.ToList());
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues = GetFloatRegionPeriodValuesByDataLinks(context, dataQuery, dataLinks, dataLinkCache, periodField, existPeriod.Count);
                    result.AddRange(floatRegionVersionValues);
                }
            }
            // Region results are appended in region order, with at most one fixed entry per link
            // and possibly many float entries per link.
            return result;
        }

        /// <summary>
        /// 按页面批量比较多版本
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="periodList">待比较期间</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="formIds">页面ID集合</param>
        /// <param name="versionId">版本ID集合</param>
        /// <param name="context">上下文环境</param>
        /// <returns>版本值集合</returns>
        public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DataLinkVersionValues>> CompareVersionByForms(int taskId, string entityKey, System.Collections.Generic.List<string> periodList,
            string dataArea, System.Collections.Generic.List<int> formIds, int versionId, IContext context)
        {
            // This is the period counterpart of the batch form comparison. Each distinct form ID
            // is compared once against the same periods and version, and repeated IDs are skipped
            // by ContainsKey.
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DataLinkVersionValues>> result = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DataLinkVersionValues>>();
            foreach (int formId in formIds)
            {
                if (!result.ContainsKey(formId))
                    result.Add(formId, CompareVersionByForm(taskId, entityKey, periodList, dataArea, formId, versionId, context));
            }
            // Each value list is what the single-form period comparison returned for that form,
            // which may be empty.
            return result;
        }

        /// <summary>
        /// 按指标批量比较共有期间数据 <para/>
        /// 主要用于明细表校验 <para/>
        /// 要求：按表分类指标，并且每个数据表的记录数和查询出的记录数一样
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="periodList">待比较期间</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="fieldDefines">指标集合</param>
        /// <param name="versionId">版本ID</param>
        /// <param name="context">上下文环境</param>
        /// <returns>版本值集合</returns>
        public System.Collections.Generic.List<FieldVersionValues> CompareVersionByField(int taskId, string entityKey, System.Collections.Generic.List<string> periodList, string dataArea,
            System.Collections.Generic.List<FieldDefine> fieldDefines, int versionId, IContext context)
        {
            // This is the field-based period comparison. Fields are grouped by owning table, each
            // table is queried once for the single version, and values are compared across the
            // requested periods.
            System.Collections.Generic.List<FieldVersionValues> result = new System.Collections.Generic.List<FieldVersionValues>();
            //按表分类字段
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<FieldDefine>> tableFields = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<FieldDefine>>();
            // Reused for each field's TryGetValue lookup. The list reached through it is the one
            // stored in tableFields, so appending updates the group in place.
            System.Collections.Generic.IList<FieldDefine> hasTableDefineFields;
            // Groups fields by OwnerTableID in first-seen order, in the same way as the
            // version-based field comparison.
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                if (tableFields.TryGetValue(fieldDefine.OwnerTableID, out hasTableDefineFields))
                    hasTableDefineFields.Add(fieldDefine);
                else
                {
                    hasTableDefineFields = new System.Collections.Generic.List<FieldDefine>();
                    hasTableDefineFields.Add(fieldDefine);
                    tableFields.Add(fieldDefine.OwnerTableID, hasTableDefineFields);
                }
            }

            //构造主键维度
            NameValueSet masterKeys = CreateMasterKeys(context, taskId, entityKey, string.Empty) as NameValueSet;
            //版本集合
            System.Collections.Generic.IList<DataVersion> dataVersions = new System.Collections.Generic.List<DataVersion>();
            // Only this version's data is read, so every compare key below is a period value.
            dataVersions.Add(DataVersion.GetVersion(versionId));
            //排除重复版本
            System.Collections.Generic.HashSet<string> existPeriod = new System.Collections.Generic.HashSet<string>();
            // Removes duplicate periods. The distinct count is the compareCount that marks a value
            // as shared by every period.
            foreach (string period in periodList)
            {
                if (!existPeriod.Contains(period))
                {
                    existPeriod.Add(period);
                }
            }

            // With fewer than two distinct periods nothing can differ, so an empty list is
            // returned before any table is looked up.
            if (existPeriod.Count <= 1)
            {
                return new System.Collections.Generic.List<FieldVersionValues>();
            }

            //时期维度名称
            string periodDimName = GetEntityDimName(context, taskId, true);
            //遍历数据表解析查询并处理查询结果
            foreach (KeyValuePair<int, System.Collections.Generic.IList<FieldDefine>> tableField in tableFields)
            {
                // Unlike the region-based variants, the period field comes straight from the
                // table's PeriodFieldID. A missing table, or a PeriodFieldID of zero or less,
                // leaves periodField null and throws ArgumentNullException for the whole call.
                FieldDefine periodField = null;
                TableDefine tableDefine = _dataCtrl.QueryTableDefine(tableField.Key);
                if (tableDefine != null && tableDefine.PeriodFieldID > 0)
                {
                    periodField = _dataCtrl.QueryFieldDefine(tableDefine.PeriodFieldID);
                }
                if (periodField == null)
                {
                    throw new System.ArgumentNullException("PeriodField");
                }
                //是否为固定表
                bool isFixedTable = IsFixedTableDefine(taskId, tableField.Key);

                // The fixed/float split is the same as in the version variant. The TableDefine
                // loaded above is reused to give the float query its business-key ordering.
                if (isFixedTable)
                {
                    //解析数据表并查询数据
                    System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache = new System.Collections.Generic.Dictionary<int, FieldDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, tableField.Value, dataVersions, null, ref fieldDefineCache);
                    // The period column and filter must be added before the helper executes the
                    // query. Otherwise the period value read per row would be empty and every row
                    // would be skipped.
                    dataQuery.AddColumn(periodField);
                    dataQuery.SetDimensionFilterValueList(periodDimName, existPeriod.ToList());
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<FieldVersionValues> fixedFieldVersionValues = GetFixedFieldPeriodValuesByFields(context, dataQuery, tableField.Value, fieldDefineCache, periodField, existPeriod.Count);
                    // A field appears here only if its values disagree across the requested
                    // periods.
                    result.AddRange(fixedFieldVersionValues);
                }
                else
                {
                    //解析数据表并查询数据
                    System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache = new System.Collections.Generic.Dictionary<int, FieldDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, tableField.Value, dataVersions, tableDefine, ref fieldDefineCache);
                    // For float tables the period value also decides grouping in the ordered
                    // fallback. Rows are numbered within each period group and compared position
                    // by position.
                    dataQuery.AddColumn(periodField);
                    dataQuery.SetDimensionFilterValueList(periodDimName, existPeriod.ToList());
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<FieldVersionValues> floatFieldVersionValues = GetFloatFieldPeriodValuesByFields(context, dataQuery, tableField.Value, fieldDefineCache, periodField, existPeriod.Count);
                    // Float results may hold several entries per field, one for each row key or
                    // row position that differs.
                    result.AddRange(floatFieldVersionValues);
                }
            }
            // Results follow tableFields order, which is the order in which each table first
            // appears in fieldDefines.
            return result;
        }

        /// <summary>
        /// 按数据链接批量比较共有期间数据 <para/>
        /// 主要用于明细表校验 <para/>
        /// 要求：按表分类数据链接，并且每个数据表的记录数和查询出的记录数一样
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="periodList">待比较期间</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="dataLinks">数据链接集合</param>
        /// <param name="versionId">版本ID</param>
        /// <param name="context">上下文环境</param>
        /// <returns></returns>
        public System.Collections.Generic.List<DataLinkVersionValues> CompareVersionByDataLink(int taskId, string entityKey, System.Collections.Generic.List<string> periodList, string dataArea,
            System.Collections.Generic.List<DataLinkDefine> dataLinks, int versionId, IContext context)
        {
            // This is the data-link period comparison. The caller's links are grouped by region,
            // and each region is queried for the single version and compared across the requested
            // periods.
            System.Collections.Generic.List<DataLinkVersionValues> result = new System.Collections.Generic.List<DataLinkVersionValues>();
            //按数据区域分类数据链接
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<DataLinkDefine>> regionLinks = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<DataLinkDefine>>();
            // Reused as the TryGetValue output. Newly created lists are stored in regionLinks
            // before the variable is reassigned.
            System.Collections.Generic.IList<DataLinkDefine> hasRegionDefineLinks;
            // Groups links by DataRegionID in first-seen order, so each region is queried once.
            foreach (DataLinkDefine dataLink in dataLinks)
            {
                if (regionLinks.TryGetValue(dataLink.DataRegionID, out hasRegionDefineLinks))
                    hasRegionDefineLinks.Add(dataLink);
                else
                {
                    hasRegionDefineLinks = new System.Collections.Generic.List<DataLinkDefine>();
                    hasRegionDefineLinks.Add(dataLink);
                    regionLinks.Add(dataLink.DataRegionID, hasRegionDefineLinks);
                }
            }

            //构造主键维度
            NameValueSet masterKeys = CreateMasterKeys(context, taskId, entityKey, string.Empty) as NameValueSet;
            //版本集合
            System.Collections.Generic.IList<DataVersion> dataVersions = new System.Collections.Generic.List<DataVersion>();
            // A single version is queried, so compare keys below come from the period field, not
            // from version IDs.
            dataVersions.Add(DataVersion.GetVersion(versionId));
            //排除重复版本
            System.Collections.Generic.HashSet<string> existPeriod = new System.Collections.Generic.HashSet<string>();
            // Removes duplicate period strings. The resulting count is both compareCount and the
            // size of the filter list.
            foreach (string period in periodList)
            {
                if (!existPeriod.Contains(period))
                {
                    existPeriod.Add(period);
                }
            }

            // Fewer than two distinct periods ends the call before the period dimension name or
            // any region definition is resolved.
            if (existPeriod.Count <= 1)
            {
                return new System.Collections.Generic.List<DataLinkVersionValues>();
            }

            //时期维度名称
            string periodDimName = GetEntityDimName(context, taskId, true);
            //遍历数据区域解析查询并处理查询结果
            foreach (KeyValuePair<int, System.Collections.Generic.IList<DataLinkDefine>> regionLink in regionLinks)
            {
                // Like the version variant, this local is reassigned through ref to the filtered
                // list of integer-expression links, while regionLinks keeps the caller's original
                // list.
                System.Collections.Generic.IList<DataLinkDefine> links = regionLink.Value;
                //数据区域
                DataRegionDefine regionDefine = _viewCtrl.QueryDataRegionDefine(regionLink.Key);
                // The period field is resolved from the region definition, through its single
                // table or its first table-owned linked field. A region that yields none throws
                // ArgumentNullException.
                FieldDefine periodField = GetPeriodField(regionDefine);
                if (periodField == null)
                {
                    throw new System.ArgumentNullException("PeriodField");
                }
                // The region kind selects fixed or float aggregation. No region is passed to
                // GetDataQuery, so neither branch gets business-key ordering here.
                if (regionDefine.RegionKind == DataRegionKind.DRKFree)
                {
                    //解析数据区域并查询数据
                    System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache = new System.Collections.Generic.Dictionary<int, DataLinkDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, null, dataVersions, ref dataLinkCache, ref links);
                    // The period column makes each row's period readable as the compare key, and
                    // the filter limits rows to the requested periods.
                    dataQuery.AddColumn(periodField);
                    dataQuery.SetDimensionFilterValueList(periodDimName, existPeriod.ToList());
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<DataLinkVersionValues> fixedRegionVersionValues = GetFixedRegionPeriodValuesByDataLinks(context, dataQuery, links, dataLinkCache, periodField, existPeriod.Count);
                    // Only links whose values differ between periods are appended.
                    result.AddRange(fixedRegionVersionValues);
                }
                else
                {
                    //解析数据区域并查询数据
                    System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache = new System.Collections.Generic.Dictionary<int, DataLinkDefine>();
                    //返回结果集
                    IDataQuery dataQuery = GetDataQuery(context, taskId, dataArea, masterKeys as INameValueProvider, null, dataVersions, ref dataLinkCache, ref links);
                    // The float branch needs the same period column and filter, added before the
                    // helper executes the query.
                    dataQuery.AddColumn(periodField);
                    dataQuery.SetDimensionFilterValueList(periodDimName, existPeriod.ToList());
                    //处理表格区域查询结果集
                    System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues = GetFloatRegionPeriodValuesByDataLinks(context, dataQuery, links, dataLinkCache, periodField, existPeriod.Count);
                    result.AddRange(floatRegionVersionValues);
                }
            }
            // Entries follow region order, and within each region they follow the helper's link
            // and row order.
            return result;
        }

        /// <summary>
        /// 获取浮动区域版本值信息(引用链接区域)
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataQuery">数据查询定义</param>
        /// <param name="dataLinks">数据链接</param>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<DataLinkVersionValues> GetFloatRegionVersionValuesByDataLinks(IContext context, IDataQuery dataQuery,
            System.Collections.Generic.IList<DataLinkDefine> dataLinks, System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache, int compareCount)
        {
            // Float aggregation for data links, keyed by version. The cache shape is <linkId,
            // <RowKeyData, <value, items>>>, so each cell is compared only with the cells of other
            // versions that share the exact same RowKeyData string.
            System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues = new System.Collections.Generic.List<DataLinkVersionValues>();

            // Example: link 7 with rows r1 and r2 in versions 1 and 2 could hold {7: {r1: {"5":
            // [1, 2]}, r2: {"5": [1], "6": [2]}}}. In that case only r2 survives the filter.
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> floatVersionValuesCache =
                new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> ();
            //是否为无序列行转换
            bool isNeedOrder = false;

            // The result table is disposed when the using block ends. This is why the ordered
            // fallback is called from inside the block: it re-reads every row of the same table.
            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                //是否需要有序行转换
                for (int index = 0; index < dataTable.TotalCount; index++)
                {
                    // Rows are read by index up to TotalCount, so the scan covers every row the
                    // query returned.
                    IDataRow dataRow = dataTable[index];
                    // Rows whose RowKeyData is null or empty are ignored entirely in this keyed
                    // pass and contribute to no comparison.
                    if (!string.IsNullOrEmpty(dataRow.RowKeyData))
                    {
                        // The row keys are wrapped in a NameValueSet to list their dimensions. As
                        // soon as one row key has a 序号 dimension, keyed matching is abandoned. The
                        // loop stops, whatever was cached so far is discarded, and the whole table
                        // is re-read by position in the ordered path.
                        com.miletra.expression.common.NameValueSet nameValues = new com.miletra.expression.common.NameValueSet((com.miletra.expression.common.INameValueProvider)dataRow.RowKeys);
                        DimensionSet dims = (nameValues as com.miletra.expression.common.INameValueProvider).GetDimensions();
                        if (dims.Contains("序号"))
                        {
                            isNeedOrder = true;
                            break;
                        }
                        // The compare key is the row's version ID as a string. One VersionItem
                        // instance is shared by every link of this row.
                        VersionItem versionItem = new VersionItem()
                        {
                            CompareKey = dataRow.Version.VersionId.ToString()
                        };
                        // Adds this row's value for each link to the cache under the link ID and
                        // this row's RowKeyData.
                        GetFloatRowByDataLink(dataLinks, versionItem, floatVersionValuesCache, dataRow);
                    }
                }

                // Once 序号 is seen, the ordered path decides the result and returns, so the partly
                // filled floatVersionValuesCache is never used.
                if (isNeedOrder)
                {
                    // The ordered path receives the same links and cache of definitions, and reads
                    // the still-open table from its first row.
                    return GetOrderFloatRegionVersionValuesByDataLinks(context, dataLinks, dataLinkCache, dataTable, compareCount);
                }

                // Drops row keys on which all versions agree or whose only value is empty, then
                // appends the remaining differences to floatRegionVersionValues in place.
                GetFloatRegionValuesByDataLinks(dataLinkCache, floatRegionVersionValues, floatVersionValuesCache, compareCount);
            }
            return floatRegionVersionValues;
        }

        /// <summary>
        /// 获取浮动区域带行转换的版本值信息(引用链接区域)
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataLinks">数据链接</param>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="dataTable">数据表</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<DataLinkVersionValues> GetOrderFloatRegionVersionValuesByDataLinks(IContext context, System.Collections.Generic.IList<DataLinkDefine> dataLinks,
            System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache, IDataTable dataTable, int compareCount)
        {
            // Ordered fallback. Rows are grouped by version ID in table order, and each row's
            // index within its version group becomes its order. Rows at the same index in
            // different versions are compared. For example, version 1 rows [A, B] and version 2
            // rows [C, D, E] compare A with C and B with D. E sits alone at order 2 and is
            // reported unless its value is empty.
            System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues = new System.Collections.Generic.List<DataLinkVersionValues>();

            // Keys are version IDs in the order each version first appears in the table, and each
            // list keeps the table's row order.
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<IDataRow>> versionDatas = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<IDataRow>>();
            for (int index = 0; index < dataTable.TotalCount; index++)
            {
                IDataRow dataRow = dataTable[index];
                System.Collections.Generic.List<IDataRow> versionRows;
                if (versionDatas.TryGetValue(dataRow.Version.VersionId, out versionRows))
                {
                    versionRows.Add(dataRow);
                }
                else
                {
                    versionRows = new System.Collections.Generic.List<IDataRow>();
                    versionRows.Add(dataRow);
                    versionDatas.Add(dataRow.Version.VersionId, versionRows);
                }
            }

            //<dataLinkId,<scheme,<value,ordervalues>>>
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>>
                floatVersionValuesCache = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>>();
            // Each version's rows are numbered separately from zero, so equal positions line up
            // across versions regardless of how many rows each version has.
            foreach (KeyValuePair<int, System.Collections.Generic.List<IDataRow>> versionData in versionDatas)
            {
                System.Collections.Generic.IList<IDataRow> dataRows = versionData.Value;
                // Restarted for each version. It is the second-level key, taking the place of the
                // row key used by the keyed path.
                int order = 0;
                foreach (IDataRow dataRow in dataRows)
                {
                    // Unlike the keyed path, no row is skipped here for an empty RowKeyData. Each
                    // row's RowKeyData is carried on its OrderVersionItem so the result can show
                    // which actual row each version's value came from.
                    foreach (DataLinkDefine dataLink in dataLinks)
                    {
                        // A null cell becomes an empty string, so missing values share one bucket
                        // and can be caught by the empty-value filter.
                        string value = dataRow.GetAsString(dataLink) ?? string.Empty;
                        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> floatScheme;
                        // Three-level insert: the link's scheme is created the first time the link
                        // is seen, then the slot for this order, then the value bucket. An
                        // existing bucket is appended to when another version had the same value
                        // at this position.
                        if (floatVersionValuesCache.TryGetValue(dataLink.ID, out floatScheme))
                        {
                            // A new OrderVersionItem is created for each link, each holding this
                            // row's version ID and row keys.
                            OrderVersionItem versionItem = new OrderVersionItem()
                            {
                                CompareKey = dataRow.Version.VersionId.ToString(),
                                RowKeys = dataRow.RowKeyData
                            };
                            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values;
                            System.Collections.Generic.List<OrderVersionItem> orders;
                            // If this position already exists for the link, the item joins the
                            // bucket of an equal value or starts a new bucket.
                            if (floatScheme.TryGetValue(order, out values))
                            {
                                if (values.TryGetValue(value, out orders))
                                    orders.Add(versionItem);
                                else
                                {
                                    orders = new System.Collections.Generic.List<OrderVersionItem>();
                                    orders.Add(versionItem);
                                    values.Add(value, orders);
                                }
                            }
                            else
                            {
                                values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>();
                                values.Add(value, new System.Collections.Generic.List<OrderVersionItem>() { versionItem });
                                floatScheme.Add(order, values);
                            }
                        }
                        else
                        {
                            // First sighting of this link: all three levels are built at once,
                            // holding just this item.
                            floatScheme = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>();
                            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>();
                            OrderVersionItem versionItem = new OrderVersionItem()
                            {
                                CompareKey = dataRow.Version.VersionId.ToString(),
                                RowKeys = dataRow.RowKeyData
                            };
                            values.Add(value, new System.Collections.Generic.List<OrderVersionItem>() { versionItem });
                            floatScheme.Add(order, values);
                            floatVersionValuesCache.Add(dataLink.ID, floatScheme);
                        }
                    }
                    // Advances once per row, after every link of that row, so all links of a row
                    // share the same position.
                    order++;
                }
            }
            // Filters positions on which every version agrees or whose only value is empty, then
            // fills floatRegionVersionValues with one entry per remaining link and position.
            GetOrderFloatRegionValuesByDataLinks(dataLinkCache, floatRegionVersionValues, floatVersionValuesCache, compareCount);
            return floatRegionVersionValues;
        }

        /// <summary>
        /// 获取固定区域版本值信息(引用链接区域)
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataQuery">数据查询定义</param>
        /// <param name="dataLinks">数据链接</param>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<DataLinkVersionValues> GetFixedRegionVersionValuesByDataLinks(IContext context, IDataQuery dataQuery,
            System.Collections.Generic.IList<DataLinkDefine> dataLinks, System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache, int compareCount)
        {
            // Fixed aggregation for data links. Rows are not told apart by row key, so every row's
            // value for a link lands in the link's single <value, items> map. With one row per
            // version this compares one value per version. If a version returns several rows, each
            // row adds another item under that version's compare key.
            System.Collections.Generic.List<DataLinkVersionValues> fixedRegionVersionValues = new System.Collections.Generic.List<DataLinkVersionValues>();

            // The shape is <linkId, <value, items>>. For example, {3: {"10": [v1, v2], "12":
            // [v3]}} means versions 1 and 2 hold 10 and version 3 holds 12 for link 3.
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> versionValuesCache =
                new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>();

            // The table is only read inside the using block. Once every row has been folded into
            // versionValuesCache, it is disposed before the results are built.
            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                for (int index = 0; index < dataTable.TotalCount; index++)
                {
                    IDataRow dataRow = dataTable[index];
                    // The compare key is the version ID text. The same VersionItem object is added
                    // to the bucket of every link for this row.
                    VersionItem versionItem = new VersionItem()
                    {
                        CompareKey = dataRow.Version.VersionId.ToString()
                    };
                    // Adds this row's value for each link into versionValuesCache, creating the
                    // link's map or value bucket where needed.
                    GetFixedRowByDataLink(dataLinks, versionValuesCache, versionItem, dataRow);
                }
            }
            // Keeps only links whose values disagree or that were not returned by every version.
            // Links whose sole value is empty are dropped.
            GetFixedRegionValuesByDataLinks(dataLinkCache, fixedRegionVersionValues, versionValuesCache, compareCount);
            return fixedRegionVersionValues;
        }

        /// <summary>
        /// 获取浮动区域版本值信息(固定值区域)
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataQuery">数据查询定义</param>
        /// <param name="floatFields">指标集合</param>
        /// <param name="fieldDefineCache">指标缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<FieldVersionValues> GetFloatFieldVersionValuesByFields(IContext context, IDataQuery dataQuery,
            System.Collections.Generic.IList<FieldDefine> floatFields, System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache, int compareCount)
        {
            // Same flow as the data-link float path, except that cells are read by FieldDefine.
            // The cache is <fieldId, <RowKeyData, <value, items>>>.
            System.Collections.Generic.List<FieldVersionValues> floatFieldVersionValues = new System.Collections.Generic.List<FieldVersionValues>();

            //<fieldId,<rowKeys,<value,versions>>>
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>>
                floatVersionValuesCache = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>>();

            //是否为无序列行转换
            bool isNeedOrder = false;

            // The table stays open through the ordered fallback, which re-reads it from the first
            // row.
            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                for (int index = 0; index < dataTable.TotalCount; index++)
                {
                    IDataRow dataRow = dataTable[index];
                    // Rows without row keys are skipped in this keyed pass and cannot be matched
                    // across versions.
                    if (!string.IsNullOrEmpty(dataRow.RowKeyData))
                    {
                        // A 序号 dimension on any row key switches the whole table to positional
                        // matching and abandons this keyed pass.
                        com.miletra.expression.common.NameValueSet nameValues = new com.miletra.expression.common.NameValueSet((com.miletra.expression.common.INameValueProvider)dataRow.RowKeys);
                        DimensionSet dims = (nameValues as com.miletra.expression.common.INameValueProvider).GetDimensions();
                        if (dims.Contains("序号"))
                        {
                            isNeedOrder = true;
                            break;
                        }
                        // The compare key is the row's version ID as text, shared by all fields of
                        // the row.
                        VersionItem versionItem = new VersionItem()
                        {
                            CompareKey = dataRow.Version.VersionId.ToString()
                        };
                        // Files each field's value under the field ID and the row's RowKeyData.
                        GetFloatRowByField(floatFields, versionItem, floatVersionValuesCache, dataRow);
                    }
                }
                // The ordered path builds its own caches from the full table and returns directly,
                // so the keyed cache built so far is dropped.
                if (isNeedOrder)
                {
                    return GetOrderFloatRegionVersionValuesByFields(context, floatFields, fieldDefineCache, dataTable, compareCount);
                }
                // Filters agreed or empty-only row keys and appends the rest as
                // FieldVersionValues.
                GetFloatRegionValuesByFields(fieldDefineCache, floatFieldVersionValues, floatVersionValuesCache, compareCount);
            }
            return floatFieldVersionValues;
        }

        /// <summary>
        /// 获取浮动区域带行转换的版本值信息(固定值区域)
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="floatFields">指标集合</param>
        /// <param name="fieldDefineCache">指标缓存</param>
        /// <param name="dataTable">数据表</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<FieldVersionValues> GetOrderFloatRegionVersionValuesByFields(IContext context, System.Collections.Generic.IList<FieldDefine> floatFields,
            System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache, IDataTable dataTable, int compareCount)
        {
            // Field counterpart of the ordered data-link fallback. Rows are grouped by version ID,
            // numbered within each version, and compared field by field at equal positions.
            System.Collections.Generic.List<FieldVersionValues> floatFieldVersionValues = new System.Collections.Generic.List<FieldVersionValues>();

            // Version groups keep table order, which GetDataQuery's business-key ORDER BY makes
            // consistent for float tables.
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<IDataRow>> versionDatas = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<IDataRow>>();
            for (int index = 0; index < dataTable.TotalCount; index++)
            {
                IDataRow dataRow = dataTable[index];
                System.Collections.Generic.List<IDataRow> versionRows;
                if (versionDatas.TryGetValue(dataRow.Version.VersionId, out versionRows))
                {
                    versionRows.Add(dataRow);
                }
                else
                {
                    versionRows = new System.Collections.Generic.List<IDataRow>();
                    versionRows.Add(dataRow);
                    versionDatas.Add(dataRow.Version.VersionId, versionRows);
                }
            }

            //<fieldId,<scheme,<value,ordervalues>>>
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>>
                floatVersionValuesCache = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>>();
            foreach (KeyValuePair<int, System.Collections.Generic.List<IDataRow>> versionData in versionDatas)
            {
                System.Collections.Generic.IList<IDataRow> dataRows = versionData.Value;
                // Position counter for this version's rows. It starts at zero for each version so
                // that positions line up across versions.
                int order = 0;
                foreach (IDataRow dataRow in dataRows)
                {
                    foreach (FieldDefine field in floatFields)
                    {
                        // Null cells are stored as empty strings, so an entirely empty position is
                        // removed by the empty-value filter.
                        string value = dataRow.GetAsString(field) ?? string.Empty;
                        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> floatScheme;
                        // Inserts into <fieldId, <order, <value, items>>>, creating each missing
                        // level on first use.
                        if (floatVersionValuesCache.TryGetValue(field.ID, out floatScheme))
                        {
                            OrderVersionItem versionItem = new OrderVersionItem()
                            {
                                CompareKey = dataRow.Version.VersionId.ToString(),
                                RowKeys = dataRow.RowKeyData
                            };
                            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values;
                            System.Collections.Generic.List<OrderVersionItem> orders;
                            if (floatScheme.TryGetValue(order, out values))
                            {
                                if (values.TryGetValue(value, out orders))
                                    orders.Add(versionItem);
                                else
                                {
                                    orders = new System.Collections.Generic.List<OrderVersionItem>();
                                    orders.Add(versionItem);
                                    values.Add(value, orders);
                                }
                            }
                            else
                            {
                                values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>();
                                values.Add(value, new System.Collections.Generic.List<OrderVersionItem>() { versionItem });
                                floatScheme.Add(order, values);
                            }
                        }
                        else
                        {
                            floatScheme = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>();
                            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>();
                            OrderVersionItem versionItem = new OrderVersionItem()
                            {
                                CompareKey = dataRow.Version.VersionId.ToString(),
                                RowKeys = dataRow.RowKeyData
                            };
                            values.Add(value, new System.Collections.Generic.List<OrderVersionItem>() { versionItem });
                            floatScheme.Add(order, values);
                            floatVersionValuesCache.Add(field.ID, floatScheme);
                        }
                    }
                    // Incremented after all fields of the row are recorded, so the fields of one
                    // row share a position.
                    order++;
                }
            }
            // Builds the result entries from the positions that still differ after filtering.
            GetOrderFloatRegionValuesByFields(fieldDefineCache, floatFieldVersionValues, floatVersionValuesCache, compareCount);

            return floatFieldVersionValues;
        }

        /// <summary>
        /// 获取固定区域版本值信息(固定值区域)
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataQuery">数据查询定义</param>
        /// <param name="fixedFields">指标集合</param>
        /// <param name="fieldDefineCache">指标缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<FieldVersionValues> GetFixedFieldVersionValuesByFields(IContext context, IDataQuery dataQuery,
            System.Collections.Generic.IList<FieldDefine> fixedFields, System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache, int compareCount)
        {
            // Fixed aggregation for fields. Every row's value for a field goes into a single
            // <value, items> map for that field, regardless of row keys, with the version ID as
            // compare key.
            System.Collections.Generic.List<FieldVersionValues> fixedFieldVersionValues = new System.Collections.Generic.List<FieldVersionValues>();

            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> versionValuesCache =
                new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>();

            // Rows are read while the table is open. The result entries are built afterwards from
            // the cache alone.
            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                for (int index = 0; index < dataTable.TotalCount; index++)
                {
                    IDataRow dataRow = dataTable[index];
                    // One VersionItem is created per row and shared across all fields of that row.
                    VersionItem versionItem = new VersionItem()
                    {
                        CompareKey = dataRow.Version.VersionId.ToString()
                    };
                    // Files this row's value for each field under the field ID and the value text.
                    GetFixedRowByField(fixedFields, versionValuesCache, versionItem, dataRow);
                }
            }
            // A field with a single value carried by all compareCount versions, or with only an
            // empty value, produces no entry.
            GetFixedRegionValuesByFields(fieldDefineCache, fixedFieldVersionValues, versionValuesCache, compareCount);
            return fixedFieldVersionValues;
        }

        /// <summary>
        /// 获取浮动区域版本值信息(引用链接区域)-期间维度
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataQuery">数据查询定义</param>
        /// <param name="dataLinks">数据链接</param>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="periodField">时期指标</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<DataLinkVersionValues> GetFloatRegionPeriodValuesByDataLinks(IContext context, IDataQuery dataQuery,
            System.Collections.Generic.IList<DataLinkDefine> dataLinks, System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache, FieldDefine periodField, int compareCount)
        {
            // Period counterpart of the float data-link path. The compare key is the row's
            // period-field value instead of its version ID. Rows whose period value is empty are
            // skipped and add no item for any link.
            System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues = new System.Collections.Generic.List<DataLinkVersionValues>();

            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>>
                floatVersionValuesCache = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>>();

            // The isNeedOrder flag is local to the using block because the ordered fallback must
            // run while the table is still open.
            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                //是否无序列
                bool isNeedOrder = false;
                for (int index = 0; index < dataTable.TotalCount; index++)
                {
                    IDataRow dataRow = dataTable[index];
                    // Rows with no row key are ignored by the keyed pass, as in the version-based
                    // float path.
                    if (!string.IsNullOrEmpty(dataRow.RowKeyData))
                    {
                        com.miletra.expression.common.NameValueSet nameValues = new com.miletra.expression.common.NameValueSet((com.miletra.expression.common.INameValueProvider)dataRow.RowKeys);
                        DimensionSet dims = (nameValues as com.miletra.expression.common.INameValueProvider).GetDimensions();
                        // Any 序号 dimension switches the whole table to positional matching grouped
                        // by period.
                        if (dims.Contains("序号"))
                        {
                            isNeedOrder = true;
                            break;
                        }
                        // Reads the period column added by the caller. Without that column every
                        // row would be skipped here.
                        string value = dataRow.GetAsString(periodField);
                        if (!string.IsNullOrEmpty(value))
                        {
                            VersionItem versionItem = new VersionItem()
                            {
                                CompareKey = value
                            };
                            // The row's values are filed under its RowKeyData, and the period
                            // string serves as the compare key.
                            GetFloatRowByDataLink(dataLinks, versionItem, floatVersionValuesCache, dataRow);
                        }
                    }
                }

                if (isNeedOrder)
                {
                    // The ordered period path groups the table's rows by period value and returns
                    // its own result list.
                    return GetOrderFloatRegionPeriodValuesByDataLinks(context, dataLinks, dataLinkCache, dataTable, periodField, compareCount);
                }

                // Drops row keys where every period holds the same value or only an empty value,
                // then builds the results.
                GetFloatRegionValuesByDataLinks(dataLinkCache, floatRegionVersionValues, floatVersionValuesCache, compareCount);
            }
            return floatRegionVersionValues;
        }

        /// <summary>
        /// 获取浮动区域带行转换的版本值信息(引用链接区域)-期间维度
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataLinks">数据链接</param>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="dataTable">数据表</param>
        /// <param name="periodField">时期指标</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<DataLinkVersionValues> GetOrderFloatRegionPeriodValuesByDataLinks(IContext context, System.Collections.Generic.IList<DataLinkDefine> dataLinks,
            System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache, IDataTable dataTable, FieldDefine periodField, int compareCount)
        {
            // Rows are grouped by period value, with null grouped as empty, and each row's index
            // within its period group becomes its order. Rows with an empty period still land in a
            // group but are skipped below without advancing order, so they never take a position.
            System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues = new System.Collections.Generic.List<DataLinkVersionValues>();

            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IDataRow>> versionDatas = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IDataRow>>();
            for (int index = 0; index < dataTable.TotalCount; index++)
            {
                IDataRow dataRow = dataTable[index];
                System.Collections.Generic.List<IDataRow> versionRows;
                // Null period values fall into the empty-string group rather than failing the
                // dictionary lookup.
                string groupPeriod = dataRow.GetAsString(periodField) ?? string.Empty;
                if (versionDatas.TryGetValue(groupPeriod, out versionRows))
                {
                    versionRows.Add(dataRow);
                }
                else
                {
                    versionRows = new System.Collections.Generic.List<IDataRow>();
                    versionRows.Add(dataRow);
                    versionDatas.Add(groupPeriod, versionRows);
                }
            }

            //<dataLinkId,<scheme,<value,ordervalues>>>
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>>
                floatVersionValuesCache = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>>();
            foreach (KeyValuePair<string, System.Collections.Generic.List<IDataRow>> versionData in versionDatas)
            {
                System.Collections.Generic.IList<IDataRow> dataRows = versionData.Value;
                // Restarted for each period group, so the first row of every period is position 0.
                int order = 0;
                foreach (IDataRow dataRow in dataRows)
                {
                    // Re-reads the period value. Rows whose period is empty neither add items nor
                    // consume a position.
                    string periodValue = dataRow.GetAsString(periodField);
                    if (!string.IsNullOrEmpty(periodValue))
                    {
                        // One OrderVersionItem per row is shared by all links. Its RowKeys record
                        // which row each period's value came from.
                        OrderVersionItem versionItem = new OrderVersionItem()
                        {
                            CompareKey = periodValue,
                            RowKeys = dataRow.RowKeyData
                        };
                        foreach (DataLinkDefine dataLink in dataLinks)
                        {
                            // Null link values become empty strings before being used as bucket
                            // keys.
                            string value = dataRow.GetAsString(dataLink) ?? string.Empty;
                            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> floatScheme;
                            // Builds or extends <linkId, <order, <value, items>>> in the same way
                            // as the version-based ordered path.
                            if (floatVersionValuesCache.TryGetValue(dataLink.ID, out floatScheme))
                            {
                                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values;
                                System.Collections.Generic.List<OrderVersionItem> orders;
                                if (floatScheme.TryGetValue(order, out values))
                                {
                                    if (values.TryGetValue(value, out orders))
                                        orders.Add(versionItem);
                                    else
                                    {
                                        orders = new System.Collections.Generic.List<OrderVersionItem>();
                                        orders.Add(versionItem);
                                        values.Add(value, orders);
                                    }
                                }
                                else
                                {
                                    values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>();
                                    values.Add(value, new System.Collections.Generic.List<OrderVersionItem>() { versionItem });
                                    floatScheme.Add(order, values);
                                }
                            }
                            else
                            {
                                floatScheme = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>();
                                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>();
                                values.Add(value, new System.Collections.Generic.List<OrderVersionItem>() { versionItem });
                                floatScheme.Add(order, values);
                                floatVersionValuesCache.Add(dataLink.ID, floatScheme);
                            }
                        }
                        // Advanced only for rows with a period value, after all links are
                        // recorded.
                        order++;
                    }
                }
            }
            // Filters and materialises the positional results for all links.
            GetOrderFloatRegionValuesByDataLinks(dataLinkCache, floatRegionVersionValues, floatVersionValuesCache, compareCount);
            return floatRegionVersionValues;
        }

        /// <summary>
        /// 获取浮动区域版本值信息(固定值区域)-期间维度
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataQuery">数据查询定义</param>
        /// <param name="floatFields">指标集合</param>
        /// <param name="fieldDefineCache">指标缓存</param>
        /// <param name="periodField">时期指标</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<FieldVersionValues> GetFloatFieldPeriodValuesByFields(IContext context, IDataQuery dataQuery, System.Collections.Generic.IList<FieldDefine> floatFields,
            System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache, FieldDefine periodField, int compareCount)
        {
            // Float field aggregation keyed by period. It mirrors the data-link period path, with
            // cells read by FieldDefine and the period value used as compare key.
            System.Collections.Generic.List<FieldVersionValues> floatFieldVersionValues = new System.Collections.Generic.List<FieldVersionValues>();

            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> floatVersionValuesCache =
                new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>>();

            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                //是否无序列
                bool isNeedOrder = false;
                // Single pass: files keyed rows until a 序号 dimension is found, which switches to
                // the ordered fallback.
                for (int index = 0; index < dataTable.TotalCount; index++)
                {
                    IDataRow dataRow = dataTable[index];
                    // Only rows with a non-empty RowKeyData take part in keyed matching.
                    if (!string.IsNullOrEmpty(dataRow.RowKeyData))
                    {
                        com.miletra.expression.common.NameValueSet nameValues = new com.miletra.expression.common.NameValueSet((com.miletra.expression.common.INameValueProvider)dataRow.RowKeys);
                        DimensionSet dims = (nameValues as com.miletra.expression.common.INameValueProvider).GetDimensions();
                        // A 序号 dimension makes row keys unsuitable for matching across periods
                        // here, so matching falls back to positions grouped by period.
                        if (dims.Contains("序号"))
                        {
                            isNeedOrder = true;
                            break;
                        }
                        //获取期间指标值
                        string value = dataRow.GetAsString(periodField);
                        // Rows without a period value are skipped, so they add nothing for any
                        // field.
                        if (!string.IsNullOrEmpty(value))
                        {
                            VersionItem versionItem = new VersionItem()
                            {
                                CompareKey = value
                            };
                            // Files each field's value under the field ID and RowKeyData, with the
                            // period as compare key.
                            GetFloatRowByField(floatFields, versionItem, floatVersionValuesCache, dataRow);
                        }
                    }
                }

                if (isNeedOrder)
                {
                    // Returns the positional result directly. The keyed cache built before the
                    // switch is not used.
                    return GetOrderFloatRegionPeriodValuesByFields(context, floatFields, fieldDefineCache, dataTable, periodField, compareCount);
                }
                // Builds FieldVersionValues from row keys that still differ after filtering.
                GetFloatRegionValuesByFields(fieldDefineCache, floatFieldVersionValues, floatVersionValuesCache, compareCount);
            }

            return floatFieldVersionValues;
        }

        /// <summary>
        /// 获取浮动区域带行转换的版本值信息(固定值区域)-期间维度
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="floatFields">指标集合</param>
        /// <param name="fieldDefineCache">指标缓存</param>
        /// <param name="dataTable">数据表</param>
        /// <param name="periodField">时期指标</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<FieldVersionValues> GetOrderFloatRegionPeriodValuesByFields(IContext context, System.Collections.Generic.IList<FieldDefine> floatFields,
            System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache, IDataTable dataTable, FieldDefine periodField, int compareCount)
        {
            // Ordered fallback for fields keyed by period. Rows are grouped by period value,
            // numbered within each group, and compared at equal positions across periods.
            System.Collections.Generic.List<FieldVersionValues> floatFieldVersionValues = new System.Collections.Generic.List<FieldVersionValues>();

            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IDataRow>> versionDatas = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IDataRow>>();
            for (int index = 0; index < dataTable.TotalCount; index++)
            {
                IDataRow dataRow = dataTable[index];
                System.Collections.Generic.List<IDataRow> versionRows;
                // A null period is grouped under the empty string. Such rows are then skipped
                // below.
                string groupPeriod = dataRow.GetAsString(periodField) ?? string.Empty;
                if (versionDatas.TryGetValue(groupPeriod, out versionRows))
                {
                    versionRows.Add(dataRow);
                }
                else
                {
                    versionRows = new System.Collections.Generic.List<IDataRow>();
                    versionRows.Add(dataRow);
                    versionDatas.Add(groupPeriod, versionRows);
                }
            }

            //<fieldId,<scheme,<value,ordervalues>>>
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>>
                floatVersionValuesCache = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>>();
            foreach (KeyValuePair<string, System.Collections.Generic.List<IDataRow>> versionData in versionDatas)
            {
                System.Collections.Generic.IList<IDataRow> dataRows = versionData.Value;
                // Position within the current period group, starting at zero for each period.
                int order = 0;
                foreach (IDataRow dataRow in dataRows)
                {
                    // Only rows with a period value are recorded and numbered.
                    string periodValue = dataRow.GetAsString(periodField);
                    if (!string.IsNullOrEmpty(periodValue))
                    {
                        // A single OrderVersionItem per row is shared by all fields, carrying the
                        // period and the row's key text.
                        OrderVersionItem versionItem = new OrderVersionItem()
                        {
                            CompareKey = periodValue,
                            RowKeys = dataRow.RowKeyData
                        };
                        foreach (FieldDefine field in floatFields)
                        {
                            string value = dataRow.GetAsString(field) ?? string.Empty;
                            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> floatScheme;
                            // Inserts into <fieldId, <order, <value, items>>>, creating levels on
                            // demand.
                            if (floatVersionValuesCache.TryGetValue(field.ID, out floatScheme))
                            {
                                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values;
                                System.Collections.Generic.List<OrderVersionItem> orders;
                                if (floatScheme.TryGetValue(order, out values))
                                {
                                    if (values.TryGetValue(value, out orders))
                                        orders.Add(versionItem);
                                    else
                                    {
                                        orders = new System.Collections.Generic.List<OrderVersionItem>();
                                        orders.Add(versionItem);
                                        values.Add(value, orders);
                                    }
                                }
                                else
                                {
                                    values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>();
                                    values.Add(value, new System.Collections.Generic.List<OrderVersionItem>() { versionItem });
                                    floatScheme.Add(order, values);
                                }
                            }
                            else
                            {
                                floatScheme = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>();
                                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>();
                                values.Add(value, new System.Collections.Generic.List<OrderVersionItem>() { versionItem });
                                floatScheme.Add(order, values);
                                floatVersionValuesCache.Add(field.ID, floatScheme);
                            }
                        }
                        // Advanced after all fields of a recorded row, so positions count only
                        // rows with a period.
                        order++;
                    }
                }
            }
            // Removes agreed or empty-only positions and appends the rest.
            GetOrderFloatRegionValuesByFields(fieldDefineCache, floatFieldVersionValues, floatVersionValuesCache, compareCount);

            return floatFieldVersionValues;
        }

        /// <summary>
        /// 获取固定区域版本值信息(固定值区域)-期间维度
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataQuery">数据查询定义</param>
        /// <param name="fixedFields">指标集合</param>
        /// <param name="fieldDefineCache">指标缓存</param>
        /// <param name="periodField">时期指标</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<FieldVersionValues> GetFixedFieldPeriodValuesByFields(IContext context, IDataQuery dataQuery,
            System.Collections.Generic.IList<FieldDefine> fixedFields, System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache, FieldDefine periodField, int compareCount)
        {
            // Fixed field aggregation keyed by period. Each row's value goes into one <value,
            // items> map per field, with the row's period value as compare key. Rows with an empty
            // period are skipped.
            System.Collections.Generic.List<FieldVersionValues> fixedFieldVersionValues = new System.Collections.Generic.List<FieldVersionValues>();

            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> versionValuesCache =
                new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>();

            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                for (int index = 0; index < dataTable.TotalCount; index++)
                {
                    IDataRow dataRow = dataTable[index];
                    //获取期间指标值
                    string value = dataRow.GetAsString(periodField);
                    // A row whose period reads as empty contributes no item, so that period simply
                    // has no entry for any field.
                    if (!string.IsNullOrEmpty(value))
                    {
                        VersionItem versionItem = new VersionItem()
                        {
                            CompareKey = value
                        };
                        // Files the row's field values with the period as compare key.
                        GetFixedRowByField(fixedFields, versionValuesCache, versionItem, dataRow);
                    }
                }
            }
            // A field survives only if its values differ across periods, or if not every period
            // supplied a value.
            GetFixedRegionValuesByFields(fieldDefineCache, fixedFieldVersionValues, versionValuesCache, compareCount);
            return fixedFieldVersionValues;
        }

        /// <summary>
        /// 获取时期指标
        /// </summary>
        /// <param name="dataRegionDefine">数据区域</param>
        /// <returns>时期指标</returns>
        private FieldDefine GetPeriodField(DataRegionDefine dataRegionDefine)
        {
            // A region tied to a single table takes its period field from that table's
            // PeriodFieldID. Otherwise the first table-owned field linked in the region decides
            // the table. Null is returned when no table or no positive PeriodFieldID is found, and
            // every caller treats that as an error.
            if (dataRegionDefine.SingleTableID > 0)
            {
                TableDefine tableDefine = _dataCtrl.QueryTableDefine(dataRegionDefine.SingleTableID);
                if (tableDefine != null && tableDefine.PeriodFieldID > 0)
                {
                    return _dataCtrl.QueryFieldDefine(tableDefine.PeriodFieldID);
                }
            }
            else
            {
                // For example, linked fields [F1 with OwnerTableID 0, F2 in table 12, F3 in table
                // 15] use table 12. Other tables linked in the same region are not consulted.
                System.Collections.Generic.IList<FieldDefine> allFields = _viewCtrl.GetAllFieldsByLinksInRegion(dataRegionDefine.ID);
                if (allFields.Count > 0)
                {
                    FieldDefine firstField = null;
                    foreach (FieldDefine field in allFields)
                    {
                        if (field.OwnerTableID > 0)
                        {
                            firstField = field;
                            break;
                        }
                    }
                    // firstField stays null when no linked field belongs to a table, and the
                    // method then falls through to return null.
                    if (firstField != null && firstField.OwnerTableID > 0)
                    {
                        TableDefine tableDefine = _dataCtrl.QueryTableDefine(firstField.OwnerTableID);
                        if (tableDefine != null && tableDefine.PeriodFieldID > 0)
                        {
                            return _dataCtrl.QueryFieldDefine(tableDefine.PeriodFieldID);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取固定区域版本值信息(引用链接区域)-期间维度
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="dataQuery">数据查询定义</param>
        /// <param name="dataLinks">数据链接</param>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="periodField">时期指标</param>
        /// <param name="compareCount">多版本比较数</param>
        /// <returns>版本值</returns>
        private System.Collections.Generic.List<DataLinkVersionValues> GetFixedRegionPeriodValuesByDataLinks(IContext context, IDataQuery dataQuery,
            System.Collections.Generic.IList<DataLinkDefine> dataLinks, System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache, FieldDefine periodField, int compareCount)
        {
            // Fixed data-link aggregation keyed by period. Every row's link values are filed per
            // link under its value, with the period as compare key. Rows without a period value
            // are skipped.
            System.Collections.Generic.List<DataLinkVersionValues> fixedRegionVersionValues = new System.Collections.Generic.List<DataLinkVersionValues>();

            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> versionValuesCache =
                new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>();

            // The table is only read here. Results are built after it is disposed, from the cache
            // alone.
            using (IDataTable dataTable = dataQuery.ExecuteQuery(context))
            {
                for (int index = 0; index < dataTable.TotalCount; index++)
                {
                    IDataRow dataRow = dataTable[index];
                    //获取期间指标值
                    string value = dataRow.GetAsString(periodField);
                    // An empty or null period value excludes the row from every link's comparison.
                    if (!string.IsNullOrEmpty(value))
                    {
                        VersionItem versionItem = new VersionItem()
                        {
                            CompareKey = value
                        };
                        // Files this row's value for each link under the link ID and value text.
                        GetFixedRowByDataLink(dataLinks, versionValuesCache, versionItem, dataRow);
                    }
                }
            }
            // Keeps links whose values disagree between periods and drops links whose sole value
            // is empty.
            GetFixedRegionValuesByDataLinks(dataLinkCache, fixedRegionVersionValues, versionValuesCache, compareCount);
            return fixedRegionVersionValues;
        }

        /// <summary>
        /// 获取查询
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="masterKeys">主键维度</param>
        /// <param name="dataRegionDefine">数据区域</param>
        /// <param name="dataVersions">数据版本集合</param>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="dataLinks">数据链接集合</param>
        /// <returns></returns>
        private IDataQuery GetDataQuery(IContext context, int taskId, string dataArea, INameValueProvider masterKeys, DataRegionDefine dataRegionDefine, System.Collections.Generic.IList<DataVersion> dataVersions,
            ref System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache, ref System.Collections.Generic.IList<DataLinkDefine> dataLinks)
        {
            //链接集合
            System.Collections.Generic.IList<DataLinkDefine> allLinks = new System.Collections.Generic.List<DataLinkDefine>();
            // Links are read from the region only when one is given. With a null region the
            // dataLinks passed in are used, and dataLinks is rebuilt from the ones queried here.
            if (dataRegionDefine != null)
            {
                // Every link of the region is considered, but only those passing the integer check
                // below become columns.
                allLinks = _viewCtrl.GetAllLinksInRegion(dataRegionDefine.ID);
            }
            else
            {
                // Caller-supplied links become the candidates. dataLinks is then replaced so the
                // caller receives only the links actually queried.
                allLinks = dataLinks;
                dataLinks = new System.Collections.Generic.List<DataLinkDefine>();
            }
            // Every query carries the task, the data-area code and the master keys, wrapped in a
            // new NameValueSet. Callers add further columns and filters to the returned query
            // before executing it.
            IDataQuery dataQuery = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.DefaultTaskId = taskId;
            dataQuery.DataAreaCode = dataArea;
            dataQuery.MasterKeys = new com.miletra.expression.common.NameValueSet(masterKeys);
            int value;
            // Only links whose LinkExpression parses as an int are added as columns, appended to
            // dataLinks and cached. Any other link is skipped and never appears in the results.
            // The cache keeps the first definition for a repeated link ID, while dataLinks keeps
            // every occurrence.
            foreach (DataLinkDefine dataLink in allLinks)
            {
                //说明不是创建的数据链接记录可以直接查询出来
                if (int.TryParse(dataLink.LinkExpression, out value))
                {
                    dataQuery.AddColumn(dataLink);
                    dataLinks.Add(dataLink);
                    if (!dataLinkCache.ContainsKey(dataLink.ID))
                    {
                        dataLinkCache.Add(dataLink.ID, dataLink);
                    }
                }

            }
            // With several versions the query returns rows for each version, and the aggregation
            // tells them apart by dataRow.Version.VersionId.
            dataQuery.Versions = VersionCollection.CreateNewVersionCollection(dataVersions);

            // Business-key ordering is added only for a known region that is not DRKFree and has a
            // single table. Multi-table regions and the null-region calls get none.
            if (dataRegionDefine != null && dataRegionDefine.RegionKind != DataRegionKind.DRKFree && dataRegionDefine.SingleTableID > 0)
            {
                TableDefine tableDefine = _dataCtrl.QueryTableDefine(dataRegionDefine.SingleTableID);
                AddFloatKeysToOrderColumn(tableDefine, dataQuery, context);
            }

            // Returned without executing. The aggregation helpers run ExecuteQuery and own the
            // resulting table.
            return dataQuery;
        }

        /// <summary>
        /// 获取查询
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataArea">数据权限范围</param>
        /// <param name="masterKeys">主键维度</param>
        /// <param name="fieldDefines">指标集合</param>
        /// <param name="dataVersions">数据版本集合</param>
        /// <param name="tableDefine">数据表</param>
        /// <param name="fieldDefineCache">指标缓存</param>
        /// <returns>查询对象</returns>
        private IDataQuery GetDataQuery(IContext context, int taskId, string dataArea, INameValueProvider masterKeys, System.Collections.Generic.IList<FieldDefine> fieldDefines,
            System.Collections.Generic.IList<DataVersion> dataVersions, TableDefine tableDefine, ref System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache)
        {
            // Field-based query builder. Every field becomes a column and is cached by ID.
            // Business-key ordering is added only when a TableDefine is supplied, which the
            // callers do for float tables.
            IDataQuery dataQuery = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.DefaultTaskId = taskId;
            dataQuery.DataAreaCode = dataArea;
            dataQuery.MasterKeys = new com.miletra.expression.common.NameValueSet(masterKeys);
            // A repeated field is added as a column again but cached only once. The aggregation
            // reads cells through the same FieldDefine objects.
            foreach (FieldDefine field in fieldDefines)
            {
                dataQuery.AddColumn(field);

                if (!fieldDefineCache.ContainsKey(field.ID))
                {
                    fieldDefineCache.Add(field.ID, field);
                }
            }

            // The versions are attached once for the whole query, so each returned row belongs to
            // one of them.
            dataQuery.Versions = VersionCollection.CreateNewVersionCollection(dataVersions);

            // Fixed-table callers pass null, so their rows keep whatever order the query returns.
            if (tableDefine != null)
            {
                AddFloatKeysToOrderColumn(tableDefine, dataQuery, context);
            }
            return dataQuery;
        }

        /// <summary>
        /// 增加浮动区域数据行主键到排序
        /// </summary>
        /// <param name="tableDefine">数据表定义</param>
        /// <param name="dataQuery">查询定义</param>
        /// <param name="context">上下文环境</param>
        private static void AddFloatKeysToOrderColumn(TableDefine tableDefine, ICommonQuery dataQuery, IContext context)
        {
            // This static method obtains its own runtime controller rather than using the instance
            // field.
            IDataDefinitionsRuntimeController _dataCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // A null table adds no ordering, and the query is returned to the caller unchanged.
            if (tableDefine == null)
            {
                return;
            }
            
            //加主键进入排序集合
            FieldDefine bizField;
            // Adds each business key field of the table as an order-by item, with false as the
            // second argument. Rows of every version then come back in the same key order, which
            // is what makes positional matching line up. A table with no business keys adds no
            // ordering.
            foreach (int keyFieldID in tableDefine.BizKeyFieldsID)
            {
                bizField = _dataCtrl.QueryFieldDefine(keyFieldID);
                dataQuery.AddOrderByItem(bizField, false);
            }
        }

        /// <summary>
        /// 是否为固定表
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="tableId">表ID</param>
        /// <returns>是否固定表</returns>
        private bool IsFixedTableDefine(int taskId, int tableId)
        {
            // Example: in a task with 2 master entities, a table is fixed only when it has exactly
            // 3 business key fields. A table with 2 or 4 is treated as float.
            TaskDefine taskDefine = _viewCtrl.QueryTaskDefine(taskId);
            TableDefine tableDefine = _dataCtrl.QueryTableDefine(tableId);
            //主体字段个数
            if (tableDefine.BizKeyFieldCount == taskDefine.MasterEntitiyCount + 1)
                return true;

            return false;
        }

        /// <summary>
        /// 获取实体维度名称
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="getPeriodDimName">是否拿到时期维的名称<para/>
        /// true:到时期维的名称<para/>
        /// false：到非时期维的名称</param>
        /// <returns>维度名称</returns>
        private static string GetEntityDimName(IContext context, int taskId, bool getPeriodDimName)
        {
            // Same argument checks as CreateMasterKeys, repeated because the period variants call
            // this method directly.
            if (context == null)
                throw new System.ArgumentNullException("context");

            if (taskId < 1)
                throw new System.ArgumentOutOfRangeException("taskId");
            // Fetches the task through a new view controller obtained from the factory, not
            // through the instance field, since this method is static.
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = viewController.QueryTaskDefine(taskId);
            // An unknown task ID throws ArgumentException, with the ID in its message.
            if (taskDefine == null)
                throw new System.ArgumentException(string.Format("无法获取ID为【{0}】的任务！", taskId));
            string dimName = null;
            IEntityViewRuntimeController _entityCtrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess _dataAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            // Walks the task's master entities in order. For the period dimension the first period
            // entity wins and the loop stops. For the non-period dimension there is no break, so
            // the last non-period entity wins. Entities whose view is missing are skipped, and
            // null is returned when no entity matches.
            foreach (int entityId in taskDefine.MasterEntitiesID)
            {
                EntityViewDefine entityView = _entityCtrl.QueryEntityView(entityId);
                if (entityView != null)
                {
                    // Whether an entity counts as a period entity is decided by its view's table,
                    // through ISimpleAccess.IsPeriodEntity.
                    bool isPeriod = _dataAccess.IsPeriodEntity(entityView.TableID);
                    if (isPeriod && getPeriodDimName)
                    {
                        dimName = _dataAccess.GetMasterDimensionName(entityId);
                        break;
                    }
                    else if (!isPeriod && !getPeriodDimName)
                    {
                        dimName = _dataAccess.GetMasterDimensionName(entityId);
                    }
                }
            }

            return dimName;
        }

        /// <summary>
        /// 构造主体维
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="entityKey">实体Key值</param>
        /// <param name="period">时期</param>
        /// <returns>主体维</returns>
        private static INameValueProvider CreateMasterKeys(IContext context, int taskId, string entityKey, string period)
        {
            // Builds the master keys: the entity dimension is set to entityKey, and the period
            // dimension is set only when a period is given. The arguments are validated first, so
            // a bad context, taskId or entityKey throws before any lookup.
            if (context == null)
                throw new System.ArgumentNullException("context");

            if (taskId < 1)
                throw new System.ArgumentOutOfRangeException("taskId");

            if (string.IsNullOrEmpty(entityKey))
                throw new System.ArgumentOutOfRangeException("entityKey");
            // Both dimension names must resolve even when no period is given. A task without a
            // period entity therefore throws here in every variant.
            string dimName = GetEntityDimName(context, taskId, false);
            if (string.IsNullOrEmpty(dimName))
            {
                throw new System.ArgumentNullException("EntityDim");
            }
            string perioddim = GetEntityDimName(context, taskId, true);
            if (string.IsNullOrEmpty(perioddim))
            {
                throw new System.ArgumentNullException("PeriodDim");
            }
            // New set holding at most two entries, the entity key and, optionally, the period.
            NameValueSet keys = new NameValueSet();
            keys[dimName] = entityKey;
            // An empty period, as passed by the period variants, leaves the period dimension out
            // of the master keys. The query then spans every period allowed by the filter list
            // added later.
            if (!string.IsNullOrEmpty(period))
            {
                keys[perioddim] = period;
            }
            return keys as INameValueProvider;
        }

        /// <summary>
        /// 获取固定区域版本值集合(指标)无顺序
        /// </summary>
        /// <param name="fieldDefineCache">数据链接缓存</param>
        /// <param name="fixedFieldVersionValues">固定区域数据链接版本值集合</param>
        /// <param name="versionValuesCache">缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        private static void GetFixedRegionValuesByFields(System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache,
            System.Collections.Generic.List<FieldVersionValues> fixedFieldVersionValues, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> versionValuesCache,
            int compareCount)
        {
            // Keys are copied into a list first so that entries can be removed without enumerating
            // the dictionary being changed. Example with compareCount 3: {"10": [v1, v2, v3]} is
            // removed as agreed. {"10": [v1, v2], "12": [v3]} is kept. {"": [v1, v2, v3]} is
            // removed as empty-only. {"10": [v1, v2]}, with no row from v3, is kept because only 2
            // of 3 versions carry it.
            System.Collections.Generic.IList<int> allDataLink = new System.Collections.Generic.List<int>(versionValuesCache.Keys);
            foreach (int dataLink in allDataLink)
            {
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values = versionValuesCache[dataLink];
                //如果没有值过滤掉
                if (values.Count <= 0 || (values.Count == 1 && values.Values.ElementAt(0).Count == compareCount))
                {
                    //去掉大家都有的值
                    versionValuesCache.Remove(dataLink);
                }
                //只有一个0值过滤掉
                if (values.Count == 1 && string.IsNullOrEmpty(values.Keys.ElementAt(0)))
                {
                    // If the entry was already removed by the first check, this Remove finds no
                    // key and does nothing. A value list longer than compareCount, as when a
                    // version returns several rows, is not treated as agreement.
                    versionValuesCache.Remove(dataLink);
                }
            }


            // Each surviving field becomes one FieldVersionValues with a FixedValue. Its
            // VersionValues list every compare key with its value text, grouped by value in bucket
            // order.
            foreach (KeyValuePair<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> dataLink in versionValuesCache)
            {
                // Every key here came from a field that GetDataQuery cached, so the indexer lookup
                // finds a definition.
                FieldDefine dataLinkDefine = fieldDefineCache[dataLink.Key];
                System.Collections.Generic.List<VersionValue> versionValues = new System.Collections.Generic.List<VersionValue>();
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values = dataLink.Value;
                foreach (KeyValuePair<string, System.Collections.Generic.List<VersionItem>> item in values)
                {
                    System.Collections.Generic.List<VersionItem> items = item.Value;
                    foreach (VersionItem dvv in items)
                    {
                        versionValues.Add(new VersionValue()
                        {
                            CompareKey = dvv.CompareKey,
                            Value = item.Key
                        });
                    }
                }
                fixedFieldVersionValues.Add(new FieldVersionValues()
                {
                    FieldDefine = dataLinkDefine,
                    FixedValue = new FixedVersionValue()
                    {
                        VersionValues = versionValues
                    }
                });
            }
        }

        /// <summary>
        /// 获取浮动区域版本值集合(指标)
        /// </summary>
        /// <param name="fieldDefineCache">数据链接缓存</param>
        /// <param name="floatFieldVersionValues">浮动区域数据链接版本值集合</param>
        /// <param name="floatVersionValuesCache">缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        private static void GetFloatRegionValuesByFields(System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache,
            System.Collections.Generic.List<FieldVersionValues> floatFieldVersionValues,
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> floatVersionValuesCache,
            int compareCount)
        {
            // Float filter by row key. Each field's row-key entries are tested with the same two
            // rules as the fixed filter. A field left with no row keys stays in the cache but
            // produces no output.
            System.Collections.Generic.IList<int> allDataLink = new System.Collections.Generic.List<int>(floatVersionValuesCache.Keys);

            foreach (int dataLink in allDataLink)
            {
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> rowKeys = floatVersionValuesCache[dataLink];
                // Row keys are copied into a list so that entries can be removed from the row-key
                // dictionary while looping.
                System.Collections.Generic.IList<string> allRowKeys = new System.Collections.Generic.List<string>(rowKeys.Keys);
                foreach (string rowKey in allRowKeys)
                {
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values = rowKeys[rowKey];
                    //去除版本比较数
                    if (values.Count <= 0 || (values.Count == 1 && values.Values.ElementAt(0).Count == compareCount))
                    {
                        // For example, with compareCount 2, {"7": [v1, v2]} for one row key means
                        // both versions agree, so the row key is dropped.
                        rowKeys.Remove(rowKey);
                    }

                    if (values.Count == 1 && string.IsNullOrEmpty(values.Keys.ElementAt(0)))
                    {
                        rowKeys.Remove(rowKey);
                    }
                }
            }

            foreach (KeyValuePair<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> dataLink in floatVersionValuesCache)
            {
                FieldDefine dataLinkDefine = fieldDefineCache[dataLink.Key];
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> rowKeys = dataLink.Value;
                foreach (KeyValuePair<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> rowKey in rowKeys)
                {
                    // One FieldVersionValues is emitted per surviving row key, each with a single
                    // FloatVersionValue carrying that row key. The row key is stored once there
                    // and left null on each OrderVersionValue.
                    System.Collections.Generic.List<OrderVersionValue> versionValues = new System.Collections.Generic.List<OrderVersionValue>();
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values = rowKey.Value;
                    foreach (KeyValuePair<string, System.Collections.Generic.List<VersionItem>> item in values)
                    {
                        System.Collections.Generic.List<VersionItem> items = item.Value;
                        foreach (VersionItem dvv in items)
                        {
                            versionValues.Add(new OrderVersionValue()
                            {
                                CompareKey = dvv.CompareKey,
                                Value = item.Key,
                                RowKeys = null
                            });
                        }
                    }
                    floatFieldVersionValues.Add(new FieldVersionValues()
                    {
                        FieldDefine = dataLinkDefine,
                        FloatValues = new System.Collections.Generic.List<FloatVersionValue>()
                    {
                        new FloatVersionValue()
                        {
                            RowKeys = rowKey.Key,
                            VersionValues = versionValues
                        }
                    }
                    });
                }
            }
        }

        /// <summary>
        /// 获取固定区域版本值集合(数据链接)无顺序
        /// </summary>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="fixedRegionVersionValues">固定区域数据链接版本值集合</param>
        /// <param name="versionValuesCache">缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        private static void GetFixedRegionValuesByDataLinks(System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache,
            System.Collections.Generic.List<DataLinkVersionValues> fixedRegionVersionValues, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> versionValuesCache,
            int compareCount)
        {
            // Same filter as the field version, applied to data links. A link is removed when a
            // single value is carried by exactly compareCount items or when its sole value is
            // empty.
            System.Collections.Generic.IList<int> allDataLink = new System.Collections.Generic.List<int>(versionValuesCache.Keys);
            foreach (int dataLink in allDataLink)
            {
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values = versionValuesCache[dataLink];
                //如果没有值过滤掉
                if (values.Count <= 0 || (values.Count == 1 && values.Values.ElementAt(0).Count == compareCount))
                {
                    //去掉大家都有的值
                    versionValuesCache.Remove(dataLink);
                }
                //只有一个0值过滤掉
                if (values.Count == 1 && string.IsNullOrEmpty(values.Keys.ElementAt(0)))
                {
                    versionValuesCache.Remove(dataLink);
                }
            }


            foreach (KeyValuePair<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> dataLink in versionValuesCache)
            {
                // Keys come only from links GetDataQuery cached, because only those links were
                // read from rows.
                DataLinkDefine dataLinkDefine = dataLinkCache[dataLink.Key];
                System.Collections.Generic.List<VersionValue> versionValues = new System.Collections.Generic.List<VersionValue>();
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values = dataLink.Value;
                foreach (KeyValuePair<string, System.Collections.Generic.List<VersionItem>> item in values)
                {
                    System.Collections.Generic.List<VersionItem> items = item.Value;
                    foreach (VersionItem dvv in items)
                    {
                        versionValues.Add(new VersionValue()
                        {
                            CompareKey = dvv.CompareKey,
                            Value = item.Key
                        });
                    }
                }
                // One DataLinkVersionValues per differing link, with every compare key's value
                // placed in FixedValue.VersionValues.
                fixedRegionVersionValues.Add(new DataLinkVersionValues()
                {
                    DataLink = dataLinkDefine,
                    FixedValue = new FixedVersionValue()
                    {
                        VersionValues = versionValues
                    }
                });
            }
        }

        /// <summary>
        /// 获取浮动区域版本值集合(数据链接)
        /// </summary>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="floatRegionVersionValues">浮动区域数据链接版本值集合</param>
        /// <param name="floatVersionValuesCache">缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        private static void GetFloatRegionValuesByDataLinks(System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache,
            System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues,
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> floatVersionValuesCache,
            int compareCount)
        {
            // Float filter for data links. Row keys whose values all agree, or whose only value is
            // empty, are removed from each link's map.
            System.Collections.Generic.IList<int> allDataLink = new System.Collections.Generic.List<int>(floatVersionValuesCache.Keys);

            foreach (int dataLink in allDataLink)
            {
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> rowKeys = floatVersionValuesCache[dataLink];
                // The list copy allows removal from rowKeys while its keys are being iterated.
                System.Collections.Generic.IList<string> allRowKeys = new System.Collections.Generic.List<string>(rowKeys.Keys);
                foreach (string rowKey in allRowKeys)
                {
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values = rowKeys[rowKey];
                    //去除版本比较数
                    if (values.Count <= 0 || (values.Count == 1 && values.Values.ElementAt(0).Count == compareCount))
                    {
                        rowKeys.Remove(rowKey);
                    }

                    if (values.Count == 1 && string.IsNullOrEmpty(values.Keys.ElementAt(0)))
                    {
                        rowKeys.Remove(rowKey);
                    }
                }
            }

            foreach (KeyValuePair<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> dataLink in floatVersionValuesCache)
            {
                // The link definition comes from the cache that GetDataQuery filled for this
                // query.
                DataLinkDefine dataLinkDefine = dataLinkCache[dataLink.Key];
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> rowKeys = dataLink.Value;
                foreach (KeyValuePair<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> rowKey in rowKeys)
                {
                    // The row key is recorded once on the FloatVersionValue. The per-item RowKeys
                    // are left null because every item here shares it.
                    System.Collections.Generic.List<OrderVersionValue> versionValues = new System.Collections.Generic.List<OrderVersionValue>();
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values = rowKey.Value;
                    foreach (KeyValuePair<string, System.Collections.Generic.List<VersionItem>> item in values)
                    {
                        System.Collections.Generic.List<VersionItem> items = item.Value;
                        foreach (VersionItem dvv in items)
                        {
                            versionValues.Add(new OrderVersionValue()
                            {
                                CompareKey = dvv.CompareKey,
                                Value = item.Key,
                                RowKeys = null
                            });
                        }
                    }
                    floatRegionVersionValues.Add(new DataLinkVersionValues()
                    {
                        DataLink = dataLinkDefine,
                        FloatValues = new System.Collections.Generic.List<FloatVersionValue>()
                    {
                        new FloatVersionValue()
                        {
                            RowKeys = rowKey.Key,
                            VersionValues = versionValues
                        }
                    }
                    });
                }
            }
        }

        /// <summary>
        /// 获取浮动区域版本值集合(数据链接)带行转换
        /// </summary>
        /// <param name="dataLinkCache">数据链接缓存</param>
        /// <param name="floatRegionVersionValues">浮动区域数据链接版本值集合</param>
        /// <param name="floatVersionValuesCache">缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        private static void GetOrderFloatRegionValuesByDataLinks(System.Collections.Generic.Dictionary<int, DataLinkDefine> dataLinkCache,
            System.Collections.Generic.List<DataLinkVersionValues> floatRegionVersionValues,
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>> floatVersionValuesCache,
            int compareCount)
        {
            // Positional filter for data links. The second-level keys are row positions rather
            // than row-key strings, and the same agreed and empty-only rules apply per position.
            System.Collections.Generic.IList<int> allDataLink = new System.Collections.Generic.List<int>(floatVersionValuesCache.Keys);

            foreach (int dataLink in allDataLink)
            {
                System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> rowKeys = floatVersionValuesCache[dataLink];
                System.Collections.Generic.IList<int> allRowKeys = new System.Collections.Generic.List<int>(rowKeys.Keys);
                foreach (int rowKey in allRowKeys)
                {
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values = rowKeys[rowKey];
                    //去除版本比较数
                    if (values.Count <= 0 || (values.Count == 1 && values.Values.ElementAt(0).Count == compareCount))
                    {
                        // For example, with compareCount 2 and position 0 holding {"3": [v1, v2]},
                        // both versions match at that position, so it is removed.
                        rowKeys.Remove(rowKey);
                    }

                    if (values.Count == 1 && string.IsNullOrEmpty(values.Keys.ElementAt(0)))
                    {
                        rowKeys.Remove(rowKey);
                    }
                }
            }

            foreach (KeyValuePair<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>> dataLink in floatVersionValuesCache)
            {
                // One DataLinkVersionValues is produced per link and surviving position. Positions
                // are not carried into the output; only their values and row keys are.
                DataLinkDefine dataLinkDefine = dataLinkCache[dataLink.Key];
                System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> rowKeys = dataLink.Value;
                foreach (KeyValuePair<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> rowKey in rowKeys)
                {
                    System.Collections.Generic.List<OrderVersionValue> versionValues = new System.Collections.Generic.List<OrderVersionValue>();
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values = rowKey.Value;
                    foreach (KeyValuePair<string, System.Collections.Generic.List<OrderVersionItem>> item in values)
                    {
                        System.Collections.Generic.List<OrderVersionItem> items = item.Value;
                        foreach (OrderVersionItem dvv in items)
                        {
                            // Each value keeps its source row's RowKeys, since rows at one
                            // position may have different row keys in each version.
                            versionValues.Add(new OrderVersionValue()
                            {
                                CompareKey = dvv.CompareKey,
                                Value = item.Key,
                                RowKeys = dvv.RowKeys
                            });
                        }
                    }
                    floatRegionVersionValues.Add(new DataLinkVersionValues()
                    {
                        DataLink = dataLinkDefine,
                        FloatValues = new System.Collections.Generic.List<FloatVersionValue>()
                    {
                        new FloatVersionValue()
                        {
                            // The float entry has no shared row key, because positional matching
                            // can pair rows whose keys differ.
                            RowKeys = null,
                            VersionValues = versionValues
                        }
                    }
                    });
                }
            }
        }

        /// <summary>
        /// 获取浮动区域版本值集合(指标)带行转换
        /// </summary>
        /// <param name="fieldDefineCache">数据链接缓存</param>
        /// <param name="floatFieldVersionValues">浮动区域数据链接版本值集合</param>
        /// <param name="floatVersionValuesCache">缓存</param>
        /// <param name="compareCount">多版本比较数</param>
        private static void GetOrderFloatRegionValuesByFields(System.Collections.Generic.Dictionary<int, FieldDefine> fieldDefineCache,
            System.Collections.Generic.List<FieldVersionValues> floatFieldVersionValues,
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>> floatVersionValuesCache,
            int compareCount)
        {
            // Positional filter for fields, with the same rules as the data-link version. A field
            // left with no positions emits nothing.
            System.Collections.Generic.IList<int> allDataLink = new System.Collections.Generic.List<int>(floatVersionValuesCache.Keys);

            foreach (int dataLink in allDataLink)
            {
                System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> rowKeys = floatVersionValuesCache[dataLink];
                System.Collections.Generic.IList<int> allRowKeys = new System.Collections.Generic.List<int>(rowKeys.Keys);
                foreach (int rowKey in allRowKeys)
                {
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values = rowKeys[rowKey];
                    //去除版本比较数
                    if (values.Count <= 0 || (values.Count == 1 && values.Values.ElementAt(0).Count == compareCount))
                    {
                        rowKeys.Remove(rowKey);
                    }

                    if (values.Count == 1 && string.IsNullOrEmpty(values.Keys.ElementAt(0)))
                    {
                        rowKeys.Remove(rowKey);
                    }
                }
            }

            foreach (KeyValuePair<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>>> dataLink in floatVersionValuesCache)
            {
                // Fields come from the cache built by the field-based GetDataQuery, so every key
                // resolves.
                FieldDefine dataLinkDefine = fieldDefineCache[dataLink.Key];
                System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> rowKeys = dataLink.Value;
                foreach (KeyValuePair<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>>> rowKey in rowKeys)
                {
                    System.Collections.Generic.List<OrderVersionValue> versionValues = new System.Collections.Generic.List<OrderVersionValue>();
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OrderVersionItem>> values = rowKey.Value;
                    foreach (KeyValuePair<string, System.Collections.Generic.List<OrderVersionItem>> item in values)
                    {
                        System.Collections.Generic.List<OrderVersionItem> items = item.Value;
                        foreach (OrderVersionItem dvv in items)
                        {
                            // The per-item RowKeys identify which row of each version or period
                            // supplied the value.
                            versionValues.Add(new OrderVersionValue()
                            {
                                CompareKey = dvv.CompareKey,
                                Value = item.Key,
                                RowKeys = dvv.RowKeys
                            });
                        }
                    }
                    floatFieldVersionValues.Add(new FieldVersionValues()
                    {
                        FieldDefine = dataLinkDefine,
                        FloatValues = new System.Collections.Generic.List<FloatVersionValue>()
                    {
                        new FloatVersionValue()
                        {
                            RowKeys = null,
                            VersionValues = versionValues
                        }
                    }
                    });
                }
            }
        }

        /// <summary>
        /// 获取行各数据链接值(浮动区域)
        /// </summary>
        /// <param name="dataLinks">数据链接集合</param>
        /// <param name="versionItem">比较信息</param>
        /// <param name="floatVersionValuesCache">缓存</param>
        /// <param name="dataRow">数据行</param>
        private static void GetFloatRowByDataLink(System.Collections.Generic.IList<DataLinkDefine> dataLinks, VersionItem versionItem,
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> floatVersionValuesCache, IDataRow dataRow)
        {
            // Files one row's value for each link into <linkId, <RowKeyData, <value, items>>>. The
            // same versionItem object goes into every link's bucket, so later changes to it would
            // show under all links. Null values are stored as empty strings.
            foreach (DataLinkDefine dataLink in dataLinks)
            {
                string linkValue = dataRow.GetAsString(dataLink) ?? string.Empty;
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> floatRowKeys;
                if (floatVersionValuesCache.TryGetValue(dataLink.ID, out floatRowKeys))
                {
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> floatValues;
                    System.Collections.Generic.List<VersionItem> versionItems;
                    // A row key seen before for this link is extended. Another version with an
                    // equal value joins that bucket, and a different value opens a new one.
                    if (floatRowKeys.TryGetValue(dataRow.RowKeyData, out floatValues))
                    {
                        if (floatValues.TryGetValue(linkValue, out versionItems))
                            versionItems.Add(versionItem);
                        else
                        {
                            versionItems = new System.Collections.Generic.List<VersionItem>();
                            versionItems.Add(versionItem);
                            floatValues.Add(linkValue, versionItems);
                        }
                    }
                    else
                    {
                        floatValues = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>();
                        floatValues.Add(linkValue, new System.Collections.Generic.List<VersionItem>() { versionItem });
                        floatRowKeys.Add(dataRow.RowKeyData, floatValues);
                    }
                }
                else
                {
                    floatRowKeys = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>();
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> floatValues = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>();
                    floatValues.Add(linkValue, new System.Collections.Generic.List<VersionItem>() { versionItem });
                    floatRowKeys.Add(dataRow.RowKeyData, floatValues);
                    floatVersionValuesCache.Add(dataLink.ID, floatRowKeys);
                }
            }
        }

        /// <summary>
        /// 获取行各数据链接值(固定区域)
        /// </summary>
        /// <param name="dataLinks">数据链接集合</param>
        /// <param name="versionValuesCache">缓存</param>
        /// <param name="versionItem">比较信息</param>
        /// <param name="dataRow">数据行</param>
        private static void GetFixedRowByDataLink(System.Collections.Generic.IList<DataLinkDefine> dataLinks, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> versionValuesCache,
            VersionItem versionItem, IDataRow dataRow)
        {
            // Fixed counterpart: files one row's value for each link into <linkId, <value, items>>
            // without regard to row keys, creating the link map or the value bucket on first use.
            foreach (DataLinkDefine dataLink in dataLinks)
            {
                string linkValue = dataRow.GetAsString(dataLink) ?? string.Empty;
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values;
                System.Collections.Generic.List<VersionItem> versionItems;
                if (versionValuesCache.TryGetValue(dataLink.ID, out values))
                {
                    // Equal text values share a bucket. Values are compared as strings, so
                    // differently formatted numbers land in separate buckets.
                    if (values.TryGetValue(linkValue, out versionItems))
                        versionItems.Add(versionItem);
                    else
                    {
                        versionItems = new System.Collections.Generic.List<VersionItem>();
                        versionItems.Add(versionItem);
                        values.Add(linkValue, versionItems);
                    }
                }
                else
                {
                    values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>();
                    values.Add(linkValue, new System.Collections.Generic.List<VersionItem>() { versionItem });
                    versionValuesCache.Add(dataLink.ID, values);
                }
            }
        }

        /// <summary>
        /// 获取行各指标值(浮动区域)
        /// </summary>
        /// <param name="floatFields">浮动区域指标集合</param>
        /// <param name="versionItem">比较信息</param>
        /// <param name="floatVersionValuesCache">缓存</param>
        /// <param name="dataRow">数据行</param>
        private static void GetFloatRowByField(System.Collections.Generic.IList<FieldDefine> floatFields, VersionItem versionItem,
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>> floatVersionValuesCache, IDataRow dataRow)
        {
            // Field counterpart of GetFloatRowByDataLink. It files each field's value under the
            // field ID and the row's RowKeyData, with null values stored as empty strings.
            foreach (FieldDefine field in floatFields)
            {
                string linkValue = dataRow.GetAsString(field) ?? string.Empty;
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> floatRowKeys;
                if (floatVersionValuesCache.TryGetValue(field.ID, out floatRowKeys))
                {
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> floatValues;
                    System.Collections.Generic.List<VersionItem> versionItems;
                    // The row key string must match exactly for rows of different versions or
                    // periods to be compared.
                    if (floatRowKeys.TryGetValue(dataRow.RowKeyData, out floatValues))
                    {
                        if (floatValues.TryGetValue(linkValue, out versionItems))
                            versionItems.Add(versionItem);
                        else
                        {
                            versionItems = new System.Collections.Generic.List<VersionItem>();
                            versionItems.Add(versionItem);
                            floatValues.Add(linkValue, versionItems);
                        }
                    }
                    else
                    {
                        floatValues = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>();
                        floatValues.Add(linkValue, new System.Collections.Generic.List<VersionItem>() { versionItem });
                        floatRowKeys.Add(dataRow.RowKeyData, floatValues);
                    }
                }
                else
                {
                    floatRowKeys = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>>();
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> floatValues = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>();
                    floatValues.Add(linkValue, new System.Collections.Generic.List<VersionItem>() { versionItem });
                    floatRowKeys.Add(dataRow.RowKeyData, floatValues);
                    floatVersionValuesCache.Add(field.ID, floatRowKeys);
                }
            }
        }

        /// <summary>
        /// 获取行各指标值(固定区域)
        /// </summary>
        /// <param name="fixedFields">固定区域指标集合</param>
        /// <param name="versionValuesCache">缓存</param>
        /// <param name="dataRow">数据行</param>
        private static void GetFixedRowByField(System.Collections.Generic.IList<FieldDefine> fixedFields, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>> versionValuesCache,
            VersionItem versionItem, IDataRow dataRow)
        {
            // Field counterpart of GetFixedRowByDataLink. It files each field's value under the
            // field ID and value text, ignoring row keys, so every row of a fixed table adds one
            // item per field.
            foreach (FieldDefine field in fixedFields)
            {
                string linkValue = dataRow.GetAsString(field) ?? string.Empty;
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>> values;
                System.Collections.Generic.List<VersionItem> versionItems;
                // The field's value map is created the first time the field is seen and reused for
                // all later rows.
                if (versionValuesCache.TryGetValue(field.ID, out values))
                {
                    if (values.TryGetValue(linkValue, out versionItems))
                        versionItems.Add(versionItem);
                    else
                    {
                        versionItems = new System.Collections.Generic.List<VersionItem>();
                        versionItems.Add(versionItem);
                        values.Add(linkValue, versionItems);
                    }
                }
                else
                {
                    values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VersionItem>>();
                    values.Add(linkValue, new System.Collections.Generic.List<VersionItem>() { versionItem });
                    versionValuesCache.Add(field.ID, values);
                }
            }
        }
    }
}
