/*
 * Builds the internal table for a data query. It creates a read-only or writable table and parses
 * every requested column into an expression node. It then appends the optional row-filter node and
 * the order-by nodes to the same node list, and records per-column value filters. Once the field
 * relations are checked, it adds row-authority filters for each master dimension. Instances keep
 * parse state in fields between calls, so each thread needs its own builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using com.miletra.authority;
using com.miletra.authority.resources;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using com.miletra.expression.query;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.var;
using com.miletra.period;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using Node = com.miletra.expression.nodes.Node;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// DataTable的Query构造器，负责DataTable内部组织的构造
    /// </summary>
    /// <remarks>
    /// 这个类不是线程安全的，每个线程使用单独的实例
    /// </remarks>
    public class DataQueryBuilder : QueryBuilderBase
    {
        /// <summary>
        /// 构造一个DataTable的Query构造器
        /// </summary>
        /// <param name="cache">定义缓存区</param>
        public DataQueryBuilder(DefinitionsCache cache)
            : base(cache)
        {
        }

        /// <summary>
        /// The order matters: the table must exist before ParseQuery writes field info into it by
        /// column index. ParseQuery also sets DefaultTaskId, which ApplyRowAuthority reads.
        /// ApplyRowAuthority runs last because it uses the execution region from QueryFields and
        /// adds to the dimension filters filled during parsing.
        /// </summary>
        public void BuildQuery(IContext context, CommonQueryImpl queryInfo, bool resultReadOnly)
        {
            // Both table kinds are sized by the number of requested columns, so the column index i
            // used in DoParseQuery maps directly to a table field slot.
            if (resultReadOnly)
            {
                _table = new ReadonlyTableImpl(context, queryInfo.MasterKeys, queryInfo._columnObjects.Count);
            }
            else
            {
                _table = new DataTableImpl(context, queryInfo.MasterKeys, queryInfo._columnObjects.Count);
            }
            // This assigns the builder's current Versions; DoParseQuery later replaces both the
            // builder's and the table's Versions with queryInfo.Versions.
            _table.Versions = this.Versions;
            ParseQuery(context, queryInfo);
            BuildFieldsRelation(context, false);
            QueryFields.CheckConsistency(_table.MasterDimensions);
            ConvertCheckErrorFilterList(context, queryInfo._checkErrorFilterFormulas, queryInfo._checkErrorFilterRowKeys);
            releaseParsingInfo();
            ApplyRowAuthority(context, queryInfo.QueryVersionDate, queryInfo.QueryVersionStartDate);
        }

        /// <summary>
        /// Builds a readable label for a query item, used in exception messages. Any item that is
        /// not a FieldDefine, DataLinkRunInfo, DataLinkDefine or String is cast to
        /// LookupColumnInfo, so other types throw on the cast.
        /// </summary>
        protected static String GetQueryItemDesc(Object queryItem)
        {
            String itemDesc;
            if (queryItem is FieldDefine)
            {
                itemDesc = ((FieldDefine)queryItem).ObjCaption;
            }
            else if (queryItem is DataLinkRunInfo)
            {
                itemDesc = ((DataLinkRunInfo)queryItem).FieldDefine.ObjCaption;
            }
            else if (queryItem is DataLinkDefine)
            {
                itemDesc = ((DataLinkDefine)queryItem).ObjCaption;
            }
            else if (queryItem is String)
            {
                // A raw expression has no caption, so its text is wrapped in an expression label
                // instead.
                itemDesc = String.Format("表达式“{0}”", (String)queryItem);
            }
            else if (((LookupColumnInfo)queryItem).ValueField != null)
            {
                itemDesc = ((LookupColumnInfo)queryItem).ValueField.ObjCaption;
            }
            else
            {
                // A lookup without a value field is described by its entity view ID.
                itemDesc = String.Format("实体视图{0}", ((LookupColumnInfo)queryItem).EntityViewID);
            }
            return itemDesc;
        }

        /// <summary>
        /// Outside final-account business the query is parsed once with no modify pack. Otherwise
        /// the first pass lets the pack inspect every node. If the pack reports order-sum-merge,
        /// the whole parse state is cleared and the query is parsed again with the same pack.
        /// </summary>
        protected void ParseQuery(IContext context, CommonQueryImpl queryInfo)
        {
            if (CaltaFen.ROL.DataAccess.Impl.Formula.OrderSumMergeModifyPack.IsFinalAccountBusiness() == false)
            {
                DoParseQuery(context, queryInfo, null);
            }
            else
            {
                Formula.OrderSumMergeModifyPack osmPack = new Formula.OrderSumMergeModifyPack(Cache.QueryAllocator, false);
                DoParseQuery(context, queryInfo, osmPack);
                if (osmPack.IsOrderSumMerge())
                {
                    // 如果需要调整合并统计方式，需要重新构造查询定义
                    ResetParseInfo();
                    DoParseQuery(context, queryInfo, osmPack);
                }
            }
        }

        /// <summary>
        /// Clears everything DoParseQuery writes. Without this, a second pass would append to
        /// _queryNodes, shifting the row-filter and order-by positions, and would set up table
        /// fields on top of the first pass.
        /// </summary>
        protected void ResetParseInfo()
        {
            _queryNodes.Clear();
            _rowFilterNode = null;
            _orderByIndex = -1;
            _singleOrderByFieldIndex = -1;
            _orderByIsDescending = null;
            _colValueFilters = new QueryFilterValueClassify();
            this._table._fieldsInfo.Reset();
        }

        /// <summary>
        /// Fills _queryNodes in three segments: columns at indices 0..n-1, then the row filter if
        /// present, then the order-by nodes starting at _orderByIndex. Example: 3 columns, a row
        /// filter and 2 order-by items give columns 0-2, the filter at 3 and order-by at 4-5;
        /// without the filter, order-by starts at 3.
        /// </summary>
        protected void DoParseQuery(IContext context, CommonQueryImpl queryInfo, Formula.OrderSumMergeModifyPack osmPack)
        {
            DataAreaCode = queryInfo.DataAreaCode;
            DesignTimeData = queryInfo.DesignTimeData;
            WriteDictionary = queryInfo.WriteDictionary;
            Versions = queryInfo.Versions;
            _table.QueryVersionDate =  queryInfo.QueryVersionDate;
            _table.QueryVersionStartDate = queryInfo.QueryVersionStartDate;
            // Only a writable table has an update version; the read-only implementation is
            // skipped.
            if (!_table.IsReadOnly)
            {
                ((IDataTable) _table).UpdateVersion = queryInfo.QueryVersionDate;
            }
            
            _table.DefaultTaskId = queryInfo.DefaultTaskId;
            _table.Versions = queryInfo.Versions;

            // 考虑到性能缘故，需要确定查询的Master维度是否与公共的MasterDim一致
            // 如果一致的话，可以不必重建公式中的指标节点的Master关联维度
            Boolean fixedToTaskMasterDims = true;
            // The flag stays true when there is no default task. With a task, it is true only if
            // the task's master dimensions equal the query's, and the task's dimensions are then
            // used either way. The flag later decides whether statistic nodes in expression
            // columns are allowed at all.
            DimensionSet queryMasterDims = queryInfo.MasterKeys.GetDimensions();
            if (queryInfo.DefaultTaskId > 0)
            {
                DimensionSet masterDims = _table.GetMasterDimensions(queryInfo.DefaultTaskId);
                fixedToTaskMasterDims = masterDims.Equals(queryMasterDims);
                queryMasterDims = masterDims;
            }
            // When data versions are supported, the version dimension is always part of the master
            // dimensions used to fix statistic nodes.
            if ((DataVersion.IsSupportDataVersion) && !queryMasterDims.Contains("版本"))
            {
                queryMasterDims = DimensionSet.Add(queryMasterDims, "版本");
            }

            Parser fmlparser = Cache.CreateFormulaParserEBDA(queryInfo.DefaultTaskId, false);
            VariableManager envVariables = Context.GetRolContext(context).EnvVariables;
            VariableManager customVariables = Context.GetRolContext(context).CustomVariables;
            
            fmlparser.DefaultGroupName = queryInfo.DefaultGroupName;
            // Priority data finders are registered in this order: environment variables, custom
            // variables, then the query's own parser if one is given.
            fmlparser.registerPriorityDataFinder(envVariables);
            fmlparser.registerPriorityDataFinder(customVariables);

            // Custom variables are initialised for the default task before any expression is
            // parsed; month variables are added only for month tasks.
            Expressions.CustomVariableManagerEx.InitCustomVariables(customVariables, queryInfo.DefaultTaskId, false);
            if (Cache.IsMonthTask(queryInfo.DefaultTaskId) == true)
            {
                EnvironmentVariables.InitMonthVariables(envVariables);
            }

            if (queryInfo.PriorityDataParser != null)
            {
                fmlparser.registerPriorityDataFinder(queryInfo.PriorityDataParser);
            }

            for (Int32 i = 0, cnt = queryInfo._columnObjects.Count; i < cnt; i++)
            {
                Object queryItem = queryInfo._columnObjects[i];
                Boolean queryFieldAlloced = false;
                // BuildSimpleNode returns null for any item that is not a field or data link. The
                // item is then tried as a lookup, custom SQL column or sort number, and otherwise
                // treated as a string expression.
                Node queryNode = BuildSimpleNode(Cache, queryItem, true, ref queryFieldAlloced);
                if (queryNode == null)
                {
                    if (queryItem is LookupColumnInfo)
                    {
                        queryNode = BuildLookupNode(Cache, fmlparser, (LookupColumnInfo)queryItem);
                    }
                    else if (queryItem is CustomSqlColumn)
                    {
                        // The custom SQL node wraps an already built column node, so BelongColumn
                        // must index a column that appears earlier in the list; only columns
                        // 0..i-1 exist in _queryNodes at this point.
                        queryNode = BuildCustomSqlColumn((CustomSqlColumn)queryItem);
                    }
                    else if (queryItem is SortNoInfo)
                    {
                        queryNode = BuildSortNo((SortNoInfo)queryItem);
                    }
                    else
                    {
                        String defaultGroupName;
                        // A per-column default group name replaces the parser's default only while
                        // this expression is parsed, then is restored so later columns use the
                        // query's default again.
                        if (!queryInfo.TryGetColmunDefaultGroupName(i, out defaultGroupName))
                        {
                            queryNode = fmlparser.parseEvalExpression((String)queryItem);
                        }
                        else
                        {
                            fmlparser.DefaultGroupName = defaultGroupName;
                            queryNode = fmlparser.parseEvalExpression((String)queryItem);
                            fmlparser.DefaultGroupName = queryInfo.DefaultGroupName;
                        }
                        // Only parsed string expressions get their statistic nodes fixed; field,
                        // data-link, lookup, custom SQL and sort-number columns skip this.
                        RecursiveFixStatNodes(queryNode, queryMasterDims, fixedToTaskMasterDims, (String)queryItem);
                    }
                }
                // The modify pack sees each node before its query fields are allocated.
                if (osmPack != null)
                {
                    osmPack.SearchAndModify(queryNode);
                }
                // CreateDataLinkNode may allocate fields itself and set the flag; every other node
                // has its fields allocated here, which requires it to be a NodeContainer.
                if (!queryFieldAlloced)
                {
                    ((NodeContainer)queryNode).AllocAllQueryFields(Cache.QueryAllocator);
                }

                // Field info precedence for a column: a DataLinkDefine item is always recorded as
                // that link. Otherwise the stored field behind the node is used, then the item
                // itself if it is a FieldDefine, and finally only the node's result type.
                FieldDefine queryFieldDefine = Cache.ExtractFieldDefine(queryNode);
                if (queryFieldDefine != null)
                {
                    if ((queryItem is DataLinkDefine) == true)
                    {
                        _table._fieldsInfo.SetupField(i, (DataLinkDefine)queryItem);
                    }
                    else
                    {
                        _table._fieldsInfo.SetupField(i, queryFieldDefine);
                    }
                }
                else
                {
                    if ((queryItem is DataLinkDefine) == true)
                    {
                        _table._fieldsInfo.SetupField(i, (DataLinkDefine)queryItem);
                    }
                    else if ((queryItem is FieldDefine) == true)
                    {
                        _table._fieldsInfo.SetupField(i, (FieldDefine)queryItem);
                    }
                    else
                    {
                        _table._fieldsInfo.SetupField(i, ROLConvert.ToFieldType(queryNode.GetResultType()));
                    }
                }

                _queryNodes.Add(queryNode);
                IList filterValues;
                // Value filters for a column are sorted by where they can be applied. Expression
                // columns are keyed by column index for evaluation. Columns with a direct query
                // field go to the SQL filters. Any other stored column is treated as a lookup and
                // keyed by its lookup query field together with the lookup key UID.
                if (queryInfo._colFilterValues.TryGetValue(i, out filterValues))
                {
                    if (queryFieldDefine == null)
                    {
                        _colValueFilters.EvalColFilterValues.Add(i, filterValues);
                    }
                    else
                    {
                        QueryField fieldItem = DefinitionsCache.ExtractQueryField(queryNode, false);
                        if (fieldItem != null)
                        {
                            // 存储列的值过滤条件一定存放在SQL过滤字典中
                            _colValueFilters.AddSqlColFilterValues(fieldItem, filterValues);
                        }
                        else
                        {
                            fieldItem = DefinitionsCache.ExtractQueryField(queryNode, true);
                            _colValueFilters.LookupColFilterValues[fieldItem] = filterValues;
                            _colValueFilters.LookupColFilterCodeUIDs[fieldItem] = DefinitionsCache.GetLookupKeyUID(queryNode);
                        }
                    }
                }
                // This is set inside the column loop, so it takes effect only when at least one
                // column exists; each iteration assigns the same reference.
                if (queryInfo._dimFilterValues.Count > 0)
                {
                    _colValueFilters.DimensionFilterValues = queryInfo._dimFilterValues;
                }
            }

            if (String.IsNullOrEmpty(queryInfo.RowFilter))
            {
                _rowFilterNode = null;
            }
            else
            {
                // The row filter is parsed as a condition and goes through the same modify-pack
                // and allocation steps as the columns.
                _rowFilterNode = fmlparser.parseCondExpression(queryInfo.RowFilter);
                if (osmPack != null)
                {
                    osmPack.SearchAndModify(_rowFilterNode);
                }
                ((NodeContainer)_rowFilterNode).AllocAllQueryFields(Cache.QueryAllocator);
                // 注意！这里是RowFilter的增加
                _queryNodes.Add(_rowFilterNode);
            }

            // The order-by segment starts right after the columns and the optional row filter.
            _orderByIndex = _queryNodes.Count;
            _orderByIsDescending = queryInfo._orderByIsDescending;
            for (int i = 0, cnt = queryInfo._orderByFields.Count; i < cnt; i++)
            {
                Object queryItem = queryInfo._orderByFields[i];
                Boolean queryFieldAlloced = false;
                Node queryNode = BuildSimpleNode(Cache, queryItem, true, ref queryFieldAlloced);
                if (queryNode == null)
                {
                    if (queryItem is LookupColumnInfo)
                    {
                        queryNode = BuildLookupNode(Cache, fmlparser, (LookupColumnInfo)queryItem);
                    }
                    else
                    {
                        queryNode = fmlparser.parseEvalExpression((String)queryItem);
                    }
                }
                if (osmPack != null)
                {
                    osmPack.SearchAndModify(queryNode);
                }
                if (!queryFieldAlloced)
                {
                    ((NodeContainer)queryNode).AllocAllQueryFields(Cache.QueryAllocator);
                }

                FieldDefine queryFieldDefine = Cache.ExtractFieldDefine(queryNode);
                // An order-by item must either map to a stored field or be convertible to SQL for
                // the current database type; otherwise the query is rejected.
                if ((queryFieldDefine == null) && (!queryNode.canConvertToSQL(QuerySqlBuilder.ToJavaDatabaseType(context.Dao.DatabaseType))))
                {
                    throw new ExpressionException(GetQueryItemDesc(queryItem) + "没有实际存储列，也不能转换成SQL，不能设置为排序列");
                }

                // This shortcut applies only when there is exactly one order-by item and it maps
                // to a direct query field. That field must also appear as a requested column with
                // an equal query field. _singleOrderByFieldIndex then holds that column's index,
                // using the first match IndexOf finds; otherwise it stays -1.
                if (cnt == 1 && queryFieldDefine != null)
                {
                    QueryField singleOrderbyField = DefinitionsCache.ExtractQueryField(queryNode, false);
                    if (singleOrderbyField != null)
                    {
                        Int32 index = _table.FieldsInfo.IndexOf(queryFieldDefine);
                        if (index >= 0 && singleOrderbyField.Equals(DefinitionsCache.ExtractQueryField(_queryNodes[index], false)))
                        {
                            _singleOrderByFieldIndex = index;
                        }
                    }
                }
                // 注意！这里是OrderByFields的增加
                _queryNodes.Add(queryNode);
            }
        }

        /// <summary>
        /// Creates a node only for FieldDefine, DataLinkRunInfo and DataLinkDefine items and
        /// returns null for everything else. isSimpleNode and the allocation flag are passed only
        /// to the data-link case.
        /// </summary>
        internal static Node BuildSimpleNode(DefinitionsCache cache, Object queryItem, Boolean isSimpleNode, ref Boolean queryFieldAlloced)
        {
            Node queryNode = null;
            if (queryItem is FieldDefine)
            {
                queryNode = cache.CreateFieldDefineNode((FieldDefine)queryItem, (PeriodModifier)null, (NameValueSet)null);
            }
            else if (queryItem is DataLinkRunInfo)
            {
                queryNode = cache.CreateFieldDefineNode((DataLinkRunInfo)queryItem);
            }
            else if (queryItem is DataLinkDefine)
            {
                queryNode = cache.CreateDataLinkNode((DataLinkDefine)queryItem, isSimpleNode, ref queryFieldAlloced);
            }
            return queryNode;
        }

        /// <summary>
        /// The SQL expression and its converted data type are attached to the node of the column it
        /// belongs to.
        /// </summary>
        private CustomSqlColumnNode BuildCustomSqlColumn(CustomSqlColumn sqlColumn)
        {
            return new CustomSqlColumnNode(_queryNodes[sqlColumn.BelongColumn])
            {
                SqlExpr = sqlColumn.SqlExpr,
                DataType = ROLConvert.ToExprssionType(sqlColumn.DataType)
            };
        }

        /// <summary>
        /// A sort-number column needs a stored sort field whose table loaded without error;
        /// temporary fields and tables with an error message throw.
        /// </summary>
        private SortNoNode BuildSortNo(SortNoInfo sortNoInfo)
        {
            if (sortNoInfo.SortField.Temporary)
            {
                throw new ExpressionException(GetQueryItemDesc(sortNoInfo.SortField) + "没有物理存储，不能用于名次栏");
            }
            TableRunInfo tblInfo = Cache.DataDefinitions.GetTableInfo(sortNoInfo.SortField.TableName);
            if (tblInfo.ErrorMessage != null)
            {
                throw new ExpressionException(tblInfo.ErrorMessage);
            }
            return new SortNoNode(Cache, sortNoInfo.SortField)
            {
                SortNoInfo = sortNoInfo
            };
        }

        /// <summary>
        /// The key must resolve to a stored field that refers to another field. The value field or
        /// entity view must belong to the referenced table, or to the table one reference further
        /// through that table's single key field. Example: key refers into T1, the value is in T2,
        /// and T1's single key refers into T2, so it is accepted. No further hops are tried. The
        /// returned node is the key node with RelatedNode set, so the key node must be a
        /// FieldDefineNode.
        /// </summary>
        internal static DynamicDataNode BuildLookupNode(DefinitionsCache cache, Parser parser, LookupColumnInfo lookupInfo)
        {
            // The allocation flag is discarded; DoParseQuery allocates query fields for the whole
            // returned node afterwards.
            Boolean dummyAlloced = false;
            Node keyExprNode = BuildSimpleNode(cache, lookupInfo.KeyInfo, false, ref dummyAlloced);
            if (keyExprNode == null)
            {
                // A key that is not a field or data link is parsed as a string expression.
                keyExprNode = parser.parseEvalExpression((String)lookupInfo.KeyInfo);
            }
            
            FieldDefine keyFieldDefine = cache.ExtractFieldDefine(keyExprNode);
            if (keyFieldDefine == null)
            {
                throw new ExpressionException(GetQueryItemDesc(lookupInfo.KeyInfo) + "不能映射到实际存储指标，不能进行关联值查找");
            }
            if (keyFieldDefine.ReferField == 0)
            {
                throw new ExpressionException(String.Format("{0}没有引用其他指标，不支持关联值查找", keyFieldDefine.ObjCaption));
            }

            // The referenced table is the one owning the field that the key field refers to.
            TableRunInfo tblInfo = cache.DataDefinitions.GetTableInfo(cache.DataDefinitions.GetField(keyFieldDefine.ReferField).TableName);
            if (lookupInfo.ValueField != null)
            {
                if (lookupInfo.ValueField.OwnerTableID != tblInfo.TableDefine.ID)
                {
                    Boolean referError = true;
                    if ((tblInfo.SingleKeyField != null) && (tblInfo.SingleKeyField.ReferField > 0))
                    {
                        tblInfo = cache.DataDefinitions.GetTableInfo(cache.DataDefinitions.GetField(tblInfo.SingleKeyField.ReferField).TableName);
                        if (lookupInfo.ValueField.OwnerTableID == tblInfo.TableDefine.ID)
                        {
                            referError = false;
                        }
                    }
                    if (referError)
                    {
                        throw new ExpressionException(String.Format("{0}不在引用表内，不支持关联值查找", lookupInfo.ValueField.ObjCaption));
                    }
                }
                // The value field's node becomes the related node, so the lookup resolves the key
                // to this field's value.
                DynamicDataNode valueExprNode = cache.CreateFieldDefineNode(lookupInfo.ValueField);

                ((FieldDefineNode)keyExprNode).RelatedNode = valueExprNode;
            }
            else
            {
                EntityViewDefine entityView = cache.DataDefinitions.EntityViewController.QueryEntityView(lookupInfo.EntityViewID);
                if (entityView.TableID != tblInfo.TableDefine.ID)
                {
                    Boolean referError = true;
                    if ((tblInfo.SingleKeyField != null) && (tblInfo.SingleKeyField.ReferField > 0))
                    {
                        tblInfo = cache.DataDefinitions.GetTableInfo(cache.DataDefinitions.GetField(tblInfo.SingleKeyField.ReferField).TableName);
                        if (entityView.TableID == tblInfo.TableDefine.ID)
                        {
                            referError = false;
                        }
                    }
                    if (referError)
                    {
                        throw new ExpressionException(String.Format("视图[{0}]不在{1}引用表内，不支持关联值查找", lookupInfo.EntityViewID, keyFieldDefine.ObjCaption));
                    }
                }

                // Without a value field, the entity view's caption fields supply the lookup value.
                // Each caption field gets a query field allocated directly with its table's
                // dimensions, and the values are concatenated in CaptionFieldsID order.
                LookupValueNode[] captionFieldsNodes = new LookupValueNode[entityView.CaptionFieldCount];
                for (int fi = 0, fcnt = captionFieldsNodes.Length; fi < fcnt; fi++)
                {
                    FieldDefine fieldDefine = cache.DataDefinitions.GetField(entityView.CaptionFieldsID[fi]);
                    TableRunInfo tblInfoItem = cache.DataDefinitions.GetTableInfo(fieldDefine.TableName);
                    var queryField = cache.QueryAllocator.AllocField(fieldDefine.TableName, fieldDefine.FieldName, ROLConvert.ToExprssionType(fieldDefine.Type), tblInfoItem.Dimensions);
                    captionFieldsNodes[fi] = new LookupValueNode(queryField, 0);
                }
                ((FieldDefineNode)keyExprNode).RelatedNode = new LookupValueNodeConcat(captionFieldsNodes);
            }

            return (FieldDefineNode)keyExprNode;
        }

        /// <summary>
        /// Creates one field node per ID in array order and concatenates them as strings; an empty
        /// array gives a concatenation of no nodes.
        /// </summary>
        protected virtual StringValueNodeConcat BuildCaptionFields(Int32[] fieldIDs)
        {
            Node[] captionExprNodes = new Node[fieldIDs.Length];
            for (Int32 i = 0, cnt = captionExprNodes.Length; i < cnt; i++)
            {
                FieldDefine valueField = Cache.DataDefinitions.GetField(fieldIDs[i]);
                captionExprNodes[i] = Cache.CreateFieldDefineNode(valueField);
            }
            return new StringValueNodeConcat(captionExprNodes);
        }

        /// <summary>
        /// Walks the tree depth-first, examining only the descendants of the node passed in and not
        /// that node itself. Statistic field nodes are first rewritten to sum-merge over the master
        /// dimensions. If statistics are not allowed, any node that still has statistic info
        /// afterwards raises a ParseException naming the whole expression.
        /// </summary>
        private static void RecursiveFixStatNodes(Node node, DimensionSet masterDimensions, Boolean allowStatNode, String nodeExpression)
        {
            for (int i = 0, cnt = ((NodeContainer)node).ChildCount; i < cnt; i++)
            {
                Node childNode = ((NodeContainer)node).GetChild(i);
                if (childNode is DynamicDataNode && ((DynamicDataNode)childNode).StatisticInfo != null)
                {
                    if (childNode is FieldDataNode)
                    {
                        ((FieldDataNode)childNode).ModifyStatNodeToSumMerge(masterDimensions);
                    }
                    if (!allowStatNode && ((DynamicDataNode)childNode).StatisticInfo != null)
                    {
                        throw new ParseException("在当前查询中无法支持统计：" + nodeExpression);
                    }
                }
                RecursiveFixStatNodes(childNode, masterDimensions, allowStatNode, nodeExpression);
            }
        }

        /// <summary>
        /// For each dimension of the query's execution region, this finds the entity view for the
        /// dimension field's table. The task's master entity views are preferred, then the table's
        /// default view. It then asks the authority ticket for that view's resource for filter
        /// values. Any dimension without a field, view or resource category is skipped without a
        /// filter.
        /// </summary>
        protected void ApplyRowAuthority(IContext context, DateTime versionDate, DateTime versionStartDate)
        {
            IEntityViewRuntimeController entityViewController = Cache.DataDefinitions.EntityViewController;
            TaskDefine task = Cache.ViewDefinitions.FindTask(_table.DefaultTaskId);
            Dictionary<Int32, EntityViewDefine> tblId2ViewDefineMap = new Dictionary<int, EntityViewDefine>();
            if (task != null)
            {
                foreach (Int32 entViewId in task.MasterEntitiesID)
                {
                    EntityViewDefine entView = entityViewController.QueryEntityView(entViewId);
                    // Dictionary.Add throws if two master entity views of the task share a table
                    // ID.
                    tblId2ViewDefineMap.Add(entView.TableID, entView);
                }
            }
            DimensionSet queryDimSet = QueryFields.GetExecRegion(_table.MasterDimensions).Dimensions;
            for (int i = 0, cnt = queryDimSet.Count; i < cnt; i++)
            {
                String dimName = queryDimSet[i];
                FieldDefine fieldDefine = Cache.DataDefinitions.GetDimensionField(dimName);
                if (fieldDefine == null)
                {
                    continue;
                }
                TableDefine tblDefine = Cache.DataDefinitions.GetTable(fieldDefine.OwnerTableID);
                EntityViewDefine dfltView = null;
                if (!tblId2ViewDefineMap.TryGetValue(tblDefine.ID, out dfltView))
                {
                    dfltView = entityViewController.GetDefaultEntityViewByTable(tblDefine.ID);
                }
                if (dfltView == null)
                {
                    continue;
                }
                // The resource key depends on the data area code set during parsing.
                String resKey = DataAuthority.GetRealEntityResKey(context, dfltView, DataAreaCode);
                ResourceCategory resCate = ((ResourceRegistry)Integration.Default).getResourceCategory(resKey);
                if (resCate == null)
                {
                    continue;
                }
                AuthorityTicket ticket = Context.GetRolContext(context).GetAuthorityTicket(resCate.Code);
                IList filterValues = DataAuthority.GetQueryFilterList(ticket, tblDefine, 0, versionDate,versionStartDate);
                // A null list adds no filter for this dimension; otherwise the values are added to
                // the dimension filters alongside any copied from the query.
                if (filterValues != null)
                {
                    _colValueFilters.AddDimensionFilterValues(dimName, filterValues);
                }
            }
        }
    }
}
