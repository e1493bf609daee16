/*
 * Splits one query region into separately queried sub-regions and presents their DataTableWrapper
 * results as a single region data provider. Initialize must run first to create one wrapper per
 * sub-region. BuildQuerySql then builds each wrapper's SQL and maps every field UID to the wrapper
 * that holds its column, which ReadFieldData and WriteFieldData depend on. Open, commit, close,
 * free and fetch calls are forwarded to all wrappers in sub-region order, and a fetched row is
 * chosen from their results.
 */
using System.Collections.Generic;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.Nep.MiscUtil;
using com.miletra.expression.executors;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess.Impl.Analyze;
using CaltaFen.ROL.DataAccess.Definitions;
using CaltaFen.Nep;
using com.miletra.expression.data;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// 数据表包装器 组合集合，参考迭代器模式二
    /// </summary>
    public class DataTableWrapperSet : IRegionDataProvider
    {
        public ExprExecContext ExecContext { get; private set; }

        /// <summary>
        /// The global context must be a ROLExecContext, otherwise the casts below throw. Every
        /// wrapper gets the same data area code, design-time data and versions from it. Sub-region
        /// i and wrapper i share an index in all later calls.
        /// </summary>
        public void Initialize(ExprExecContext execContext, QueryRegion queryRegion)
        {
            ExecContext = execContext; 
            _subRegions = queryRegion.DivideSeperately();
            _fieldMapTable = new Dictionary<int, DataTableWrapper>(queryRegion.FieldCount);
            _tableSet = new DataTableWrapper[_subRegions.Count];
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                _tableSet[i] = new DataTableWrapper(ExecContext.GlobalContext)
                    {
                        DataAreaCode = ((ROLExecContext)execContext.GlobalContext).DataAreaCode,
                        DesignTimeData = ((ROLExecContext)execContext.GlobalContext).DesignTimeData,
                        Versions = ((ROLExecContext)execContext.GlobalContext).Versions
                    };
            }
        }


        List<QueryRegion> _subRegions;
        DataTableWrapper[] _tableSet;

        /// <summary>
        /// Maps each field UID to the wrapper whose result table holds that field. Add throws on a
        /// UID seen twice, so each UID may belong to only one sub-region, and BuildQuerySql may run
        /// only once per Initialize.
        /// </summary>
        Dictionary<int, DataTableWrapper> _fieldMapTable;


        #region IRegionDataProvider 成员

        public void BuildQuerySql(IDao dao, QuerySqlBuilder sqlBuilder)
        {
            // Each sub-region gets its own builder that copies the shared settings from sqlBuilder
            // but uses its own fields and its own target wrapper.
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                new QuerySqlBuilder(sqlBuilder.DataDefinitions, dao)
                {
                    MasterDimensions = sqlBuilder.MasterDimensions,
                    QueryAllocator = sqlBuilder.QueryAllocator,
                    QueryTableFields = _subRegions[i],
                    ForUpdateOnly = sqlBuilder.ForUpdateOnly,
                    UseDefaultOrderBy = sqlBuilder.UseDefaultOrderBy,
                    PrimaryQueryTableName = sqlBuilder.PrimaryQueryTableName,
                    QueryVersionDate = sqlBuilder.QueryVersionDate,
                    QueryVersionStartDate = sqlBuilder.QueryVersionStartDate,
                    ResultTable = _tableSet[i],
                }.BuildSql();
            }

            // This loop has to come after every BuildSql, since BuildSql is what fills each
            // wrapper's _fieldColumnIndex.
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                foreach (int uid in _tableSet[i]._fieldColumnIndex.Keys)
                {
                    _fieldMapTable.Add(uid, _tableSet[i]);
                }
            }
        }

        public bool TableOpened
        {
            // Reports only the first wrapper's state.
            get { return _tableSet[0].TableOpened; }
        }

        public void OpenDataTable(IDao dao, INameValueProvider masterKeys)
        {
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                _tableSet[i].OpenDataTable(dao, masterKeys);
            }
        }

        public void CommitDataTable(IContext context, INameValueProvider masterKeys)
        {
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                _tableSet[i].CommitDataTable(context, masterKeys);
            }
        }

        public void CloseDataTable()
        {
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                _tableSet[i].CloseDataTable();
            }
        }


        public void FreeDataCommand()
        {
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                _tableSet[i].FreeDataCommand();
            }
        }

        public INameValueProvider FetchNextRow()
        {
            INameValueProvider resultRow = null;
            // Every wrapper advances one row per call. When several return a row, the later
            // wrapper wins: rows from wrappers 0 and 2 give wrapper 2's row. Null comes back only
            // when all wrappers return null.
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                INameValueProvider oneRow = _tableSet[i].FetchNextRow();
                if (oneRow != null)
                    resultRow = oneRow;
            }
            return resultRow;
        }

        public INameValueProvider FetchNextRow(out bool isFromNullTable)
        {
            isFromNullTable = false;
            INameValueProvider resultRow = null;
            for (int i = 0, len = _tableSet.Length; i < len; i++)
            {
                bool isNull;
                INameValueProvider oneRow = _tableSet[i].FetchNextRow(out isNull);
                if (oneRow != null)
                    resultRow = oneRow;
                // Overwritten on each pass, so the result reflects only the last wrapper, whatever
                // the earlier wrappers reported.
                isFromNullTable = isNull;
            }
            return resultRow;
        }

        public com.miletra.expression.data.AbstractData ReadFieldData(ROLExecContext context,
            int dataType, IQueryField queryField, int fieldUID)
        {
            // Throws KeyNotFoundException for a UID that BuildQuerySql did not map.
            DataTableWrapper dataTableWrapper = _fieldMapTable[fieldUID];
            return dataTableWrapper.ReadFieldData(context, dataType, queryField, fieldUID);
        }

        public bool WriteFieldData(ROLExecContext context, QueryField queryField, object dataObj)
        {
            DataTableWrapper dataTableWrapper = _fieldMapTable[queryField.UID];
            return dataTableWrapper.WriteFieldData(context, queryField, dataObj);
        }

        #endregion
    }
}
