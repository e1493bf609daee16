/*
 * Collects the settings of a design-time entity query (entity view, columns, ordering, master
 * keys, row filter, task id and data area) and turns them into an entity table when executed.
 * ExecuteReader and ExecuteQuery differ only in the read-only flag they pass to CreateEntityTable.
 * That method resolves the view's storage table and its run info, fills in a default task id, and
 * hands every collected setting to DesignEntityQueryHelper, which builds the table that is
 * returned. EntityView must be set first; its setter accepts only enumeration tables and hierarchy
 * tables for which IsPeriodEntity is true. Many members required by the query interfaces throw
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.parsing;
using com.miletra.period;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
    internal class DesignEntityQuery:IDesignEntityQuery
    {
        #region fields

        /// <summary>
        /// Supplies table definitions, table run info and the period-entity check, and is passed on
        /// to the query helper.
        /// </summary>
        private readonly DesignDefinitionsProvider _cache;

        /// <summary>
        /// Fields added by AddColumn, kept in the order they were added; the index AddColumn
        /// returns is the position in this list.
        /// </summary>
        private readonly ArrayList _fieldDefinesInColumn=new ArrayList();

        /// <summary>
        /// These three collections describe the sort order together: AddOrderByItem updates them
        /// through the helper, and ClearOrderByItems empties all three.
        /// </summary>
        private readonly List<FieldDefine> _orderByFields = new List<FieldDefine>();
        private readonly List<bool> _orderByIsDescending = new List<bool>();
        private readonly Dictionary<string,bool> _orderDic=new Dictionary<string,bool>();

        /// <summary>
        /// Zero means no task id was set; CreateEntityTable then takes the task id of the view's
        /// storage table.
        /// </summary>
        private int _defaultTaskId;

        /// <summary>
        /// Backs only the obsolete FilterRowByAuthority property and defaults to true.
        /// </summary>
        private bool _filterRowByAuthority = true;

        /// <summary>
        /// Null until assigned through the validating EntityView setter; CreateEntityTable throws
        /// while it is null.
        /// </summary>
        private EntityViewDefine _entityView;

        #endregion
        #region non-public methods

        internal DesignEntityQuery(DesignDefinitionsProvider provider)
        {
            _cache=provider;
        }

        #endregion


        #region IMetaQuery 成员 废弃的方法
        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)",true)]
        public int AddColumn(string fieldDefineCode)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Appends without checking whether the field is already present and returns its zero-based
        /// position, e.g. the third call returns 2.
        /// </summary>
        public int AddColumn(FieldDefine fieldDefine)
        {
            return _fieldDefinesInColumn.Add(fieldDefine);
        }

        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)",true)]
        public int AddColumn(string fieldDefineCode, PeriodModifier periodModifier, NameValueSet dimensionRestriction)
        {
            throw new NotSupportedException();
        }

        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddColumn(FieldDefine fieldDefine, PeriodModifier periodModifier, NameValueSet dimensionRestriction)
        {
            throw new NotSupportedException();
        }

        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddColumn(DataLinkDefine dataLink)
        {
            throw new NotSupportedException();
        }

        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddColumn(DataRegionDefine dataRegion)
        {
            throw new NotSupportedException();
        }

        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddExpressionColumn(string expression)
        {
            throw new NotSupportedException();
        }
        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddExpressionColumn(string expression, string groupName)
        {
            throw new NotSupportedException();
        }

        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddLookupColumn(FieldDefine keyFieldDefine,
            FieldDefine valueFieldDefine)
        {
            throw new NotSupportedException();
        }

        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddLookupColumn(DataLinkDefine keyDataLink,
            FieldDefine valueFieldDefine)
        {
            throw new NotSupportedException();
        }

        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddCaptionLookupColumn(FieldDefine keyFieldDefine, int entityViewId)
        {
            throw new NotSupportedException();
        }
        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddCaptionLookupColumn(DataLinkDefine keyDataLink, int entityViewId)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Unlike its neighbours this overload is not marked obsolete, yet it throws
        /// NotSupportedException whenever called, as do AddSortNoItem, AddCustomSqlColumn and
        /// QueryTableAlias below.
        /// </summary>
        public int AddComplexCaptionLookupColumn(FieldDefine keyFieldDefine, int entityViewId)
        {
            throw new NotSupportedException();
        }
        [Obsolete("请使用AddColumn(FieldDefine fieldDefine)", true)]
        public int AddComplexCaptionLookupColumn(FieldDefine keyFieldDefine, int entityViewId, string separator)
        {
            throw new NotSupportedException();
        }

        public int AddSortNoItem(FieldDefine fieldDefine, bool descending, int sortType)
        {
            throw new NotSupportedException();
        }

        public int AddCustomSqlColumn(string sqlExpr, FieldType dataType, int belongColumn)
        {
            throw new NotSupportedException();
        }

        public string QueryTableAlias(IContext context, int belongColumn)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Passes all three ordering collections so the helper can update them together.
        /// </summary>
        public void AddOrderByItem(FieldDefine fieldDefine, bool descending)
        {
            DesignEntityQueryHelper.AddOrderByItem(fieldDefine,descending,_orderByFields,_orderByIsDescending,_orderDic);
        }


        [Obsolete("请使用AddOrderByItem(FieldDefine fieldDefine,bool @descending)", true)]
        public void AddOrderByItem(DataLinkDefine dataLink, bool descending)
        {
            throw new NotSupportedException();
        }

        [Obsolete("请使用AddOrderByItem(FieldDefine fieldDefine,bool @descending)", true)]
        public void AddOrderByItem(string expression, bool descending)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Empties all three ordering collections together, so none of them keeps entries for an
        /// order the others no longer hold.
        /// </summary>
        public void ClearOrderByItems()
        {
            _orderDic.Clear();
            _orderByFields.Clear();
            _orderByIsDescending.Clear();
        }


        /// <summary>
        /// CreateEntityTable writes back through this setter, so after the first execution with 0
        /// the property keeps the table's task id for later executions.
        /// </summary>
        public int DefaultTaskId
        {
            get { return _defaultTaskId; }
            set { _defaultTaskId = value; }
        }

        public string DefaultGroupName { get; set; }

        public NameValueSet MasterKeys { get; set; }

        public string RowFilter { get; set; }


        #region 暂时无用的接口

        public DynamicDataFinder PriorityDataParser
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void SetDimensionFilterValueList(string dimension, List<int> filteredValues)
        {
            throw new NotSupportedException();
        }

        public void SetDimensionFilterValueList(string dimension, List<string> filteredValues)
        {
            throw new NotSupportedException();
        }

        public void SetCheckErrorFilterList(List<int> formulaIds, List<string> rowKeyDataList)
        {
            throw new NotSupportedException();
        }

        public void SetColumnFilterValueList(int colIndex, List<int> filteredValues)
        {
            throw new NotSupportedException();
        }

        public void SetColumnFilterValueList(int colIndex, List<string> filteredValues)
        {
            throw new NotSupportedException();
        }

        #endregion

        #endregion


        public string DataAreaCode { get;  set; }

        /// <summary>
        /// Always true for this query; assigning any value throws.
        /// </summary>
        public bool DesignTimeData
        {
            get { return true; }
            set { throw new NotSupportedException(); }
        }

        public bool WriteDictionary
        {
            get; set;
        }


        public DateTime QueryVersionDate
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public DateTime QueryVersionStartDate
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public List<Expression> GetIncludingAutoCalcFormulas(IContext context, int taskId, int schemeId,
                                                              int formId)
        {
            throw new NotSupportedException();
        }

        public List<FieldDefine> GetAllRelatedFields()
        {
            throw new NotSupportedException();
        }


        #region IReadOnlyDataDefinesQuery Members

        public VersionCollection Versions
        {
            get
            {
                throw new NotSupportedException("设计期不支持版本。");
            }
            set
            {
                throw new NotSupportedException("设计期不支持版本。");
            }
        }

        #endregion IReadOnlyDataDefinesQuery Members

        #region IMasterEntityQuery Members

        public EntityViewDefine EntityView
        {
            get
            {
                return _entityView;
            }
            // Checks in order: a null view throws ArgumentNullException, and a TableID with no
            // table throws ArgumentException. A table that is neither EnumTable nor Hiberarchy
            // throws NotSupportedException, and so does a Hiberarchy table for which
            // IsPeriodEntity is false. The view is stored only after every check passes, so a
            // failed assignment keeps the previous view.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                TableDefine tableDefine=_cache.DataDefinitionProvider.GetTable(value.TableID);
                if(tableDefine==null)
                {
                    throw new ArgumentException(string.Format("存储表{0}不存在", value.TableID));
                }
                if (tableDefine.Kind != TableKind.EnumTable &&
                    tableDefine.Kind!=TableKind.Hiberarchy)
                {
                    throw new NotSupportedException(string.Format("设计期实体查询只支持枚举字典表和实体表"));
                }
                if (tableDefine.Kind == TableKind.Hiberarchy && !_cache.DataDefinitionProvider.IsPeriodEntity(tableDefine.ID))
                {
                    throw new NotSupportedException(string.Format("设计期实体查询不支持非时期实体"));
                }
                _entityView = value;
            }
        }

        public EntityLoadMode LoadMode
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool LoadEntityCss { get; set; }

        [Obsolete("此属性已废弃，请使用AuthorityOperations属性对实体记录设置权限过滤")]
        public bool FilterRowByAuthority
        {
            get
            {
                return _filterRowByAuthority;
            }
            // Changes AuthorityOperations only when it is 0 or -1: true stores 0 and false stores
            // -1. With any other value, true leaves AuthorityOperations as it is and false throws
            // before the field changes. For example, with AuthorityOperations 5, setting true
            // keeps 5, while setting false throws.
            set
            {
                if(value)
                {
                    if(AuthorityOperations.Equals(0)||AuthorityOperations.Equals(-1))
                    {
                        AuthorityOperations=0;
                    }
                }
                else
                {
                    if(AuthorityOperations.Equals(0)||AuthorityOperations.Equals(-1))
                    {
                        AuthorityOperations=-1;
                    }
                    else
                    {
                        throw new Exception("FilterRowByAuthority属性已废弃，请使用AuthorityOperations属性对实体记录设置权限过滤");
                    }
                }

                _filterRowByAuthority = value;
            }
        }

       
        #endregion
        #region IEntityQuery 成员

        /// <summary>
        /// Always false; assigning any value throws.
        /// </summary>
        public bool LookForVersionedParents
        {
            get
            {
                return false;
            }
            set
            {
                throw  new NotSupportedException();
            }
        }


        /// <summary>
        /// Defaults to 0, the same value the FilterRowByAuthority setter writes for true.
        /// </summary>
        public int AuthorityOperations { get; set; }

        #endregion
       

        #region IMasterEntityQuery Members

        /// <summary>
        /// 读取只读记录集。
        /// </summary>
        /// <param name="context">当前上下文</param>
        /// <returns>记录集</returns>
        public IDesignEntityTable ExecuteReader(IContext context)
        {
            // Builds the table with isReadOnly set to true.
            return CreateEntityTable(context, true);
        }

        /// <summary>
        /// The IEntityQuery versions throw, so callers must use the public ExecuteQuery and
        /// ExecuteReader, which return IDesignEntityTable.
        /// </summary>
        IEntityTable IEntityQuery.ExecuteQuery(IContext context)
        {
            throw new NotSupportedException();
        }

        IEntityTable IEntityQuery.ExecuteReader(IContext context)
        {
            throw new NotSupportedException();
        }

        public IDesignEntityTable ExecuteQuery(IContext context)
        {
            // Same as ExecuteReader, except that the table is built with isReadOnly set to false.
            return CreateEntityTable(context, false);
        }

        /// <summary>
        /// Throws IncorrectQueryException if no view is set or the view's table has an empty
        /// TableName. Otherwise it uses the table name to fetch the run info, whose TableDefine
        /// supplies the default task id.
        /// </summary>
        private IDesignEntityTable CreateEntityTable(IContext context, bool isReadOnly)
        {
            if(EntityView==null)
            {
                throw new IncorrectQueryException("未设置实体视图");
            }
            TableDefine tableDefine = _cache.DataDefinitionProvider.GetTable(EntityView.TableID);
            if (string.IsNullOrEmpty(tableDefine.TableName))
            {
                throw new IncorrectQueryException("存储表名为空");
            }
            TableRunInfo tableRunInfo = _cache.DataDefinitionProvider.GetTableInfo(tableDefine.TableName);
            
            if (DefaultTaskId == 0)
            {
                DefaultTaskId = tableRunInfo.TableDefine.TaskId;
            }

            // The helper receives the view, run info, provider, master keys, task id, data area
            // and read-only flag when constructed, and receives the column list, the three
            // ordering collections and the row filter when building; the collections are passed as
            // they are, not copied.
            DesignEntityQueryHelper queryHelper=new DesignEntityQueryHelper(EntityView, tableRunInfo, _cache,
                MasterKeys, DefaultTaskId, DataAreaCode, isReadOnly);
            queryHelper.BuildEntityDataSet(context,_fieldDefinesInColumn,_orderByFields,_orderByIsDescending,
                _orderDic,RowFilter);
            // Returns the table the helper holds once BuildEntityDataSet has run.
            return queryHelper.EntityTable;
            
        }
        #endregion

    }
}
