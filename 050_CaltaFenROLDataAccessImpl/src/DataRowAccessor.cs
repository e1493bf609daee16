/*
 * Exposes one already-loaded data row to expression evaluation, so formulas can read and write its
 * fields. The constructor takes the row and its table wrapper from a DataRowImpl and keeps the
 * full dimension values. Field UIDs are mapped to column indexes through the wrapper's
 * _fieldColumnIndex. Reads and writes both go through DataRowWrapper with FieldKeyInfos built from
 * the compiled definitions cache.
 */
using System.Data;

namespace CaltaFen.ROL.DataAccess.Impl
{
    using CaltaFen.Nep;
    using CaltaFen.Nep.DA;
    using CaltaFen.ROL.DataAccess.Impl.Data;
    using CaltaFen.ROL.DataAccess.Impl.Definitions;
    using CaltaFen.ROL.DataAccess.Impl.Expressions;
    using CaltaFen.ROL.Definitions;
    using com.miletra.expression.common;
    using com.miletra.expression.data;
    using com.miletra.expression.query;
    using System;
    using System.Data.Common;

    /// <summary>
    /// 单行模式提供器
    /// </summary>
    internal class DataRowAccessor : IRegionDataProvider
    {
        /// <summary>
        /// Dimension values given at construction; every FieldKeyInfos built here uses them, and
        /// writes pass them to the change tracers.
        /// </summary>
        private INameValueProvider _loopDimValues;

        public DataRowAccessor(DataRowImpl currentRow, INameValueProvider fullDimValues)
        {
            CurrentRow = currentRow._dataRow;
            TableWrapper = currentRow._table.TableWrapper;
            _loopDimValues = fullDimValues;
        }

        public DataRow CurrentRow { get; private set; }

        public DataTableWrapper TableWrapper { get; private set; }

        public AbstractData ReadFieldData(ROLExecContext context, int dataType, IQueryField queryField, int fieldUID)
        {
            var definitionsCache = (DefinitionsCache)Context.GetRolContext(context.Context).Instance.CompiledCache;
            var fieldDefine = definitionsCache.DataDefinitions.GetFieldByColumnName(queryField.TableName, queryField.FieldName);
            int index = TableWrapper._fieldColumnIndex[fieldUID];
            // The field definition is looked up by table and column name, and dataType is
            // converted with ROLConvert.ToFieldType before the keys are built.
            var fieldKeys = new FieldKeyInfos(definitionsCache, _loopDimValues, context, fieldDefine, ROLConvert.ToFieldType(dataType));
            return DataRowWrapper.ReadFieldValue(dataType, CurrentRow, index, fieldKeys);
        }

        public bool WriteFieldData(ROLExecContext context, QueryField queryField, object dataObj)
        {
            int index = TableWrapper._fieldColumnIndex[queryField.UID];
            // Without a row, a null value counts as no change and returns false. With a row, only
            // a value that IsFieldValueChanged reports as different goes on, so unchanged writes
            // neither notify tracers nor touch the row.
            if (CurrentRow == null)
            {
                if (dataObj == null)
                {
                    return false;
                }
            }
            else if (!DataRowWrapper.IsFieldValueChanged(CurrentRow, index, dataObj))
            {
                return false;
            }
            var definitionsCache = (DefinitionsCache)Context.GetRolContext(context.Context).Instance.CompiledCache;
            var fieldDefine = definitionsCache.DataDefinitions.GetFieldByColumnName(queryField.TableName, queryField.FieldName);
            var dataChangeTracerList = CaltaFen.Nep.Context.GetRolContext(context.Context).Get<DataChangeTracerList>();
            // Tracing is optional: when the ROL context holds a DataChangeTracerList, it is told
            // before the write, with the data link found by the field UID.
            if (dataChangeTracerList != null)
            {
                var dataLinkDefine = definitionsCache.ViewDefinitions.FindDataLink(queryField.UID);
                dataChangeTracerList.OnFormulaModify(context.MasterKeys, _loopDimValues, dataLinkDefine, fieldDefine, dataObj);
            }
            // Unlike in ReadFieldData, the keys here are built from the query field itself.
            var fieldKeys = new FieldKeyInfos(definitionsCache, _loopDimValues, context, queryField);
            DataRowWrapper.WriteFieldValue(CurrentRow, index, dataObj, fieldKeys);
            // True tells the caller a value was actually written.
            return true;
        }

        public bool TableOpened
        {
            // The row already exists, so the table always counts as open.
            get { return true; }
        }

        public void OpenDataTable(IDao dao, INameValueProvider masterKeys)
        {
            //这里不用做任何事，通过构造函数传递进来的参数已经准备好了
        }

        public void CommitDataTable(IContext context, INameValueProvider masterKeys)
        {
            throw new NotImplementedException();
        }

        public void CloseDataTable()
        {
            throw new NotImplementedException();
        }

        public void FreeDataCommand()
        {
            throw new NotImplementedException();
        }

        public INameValueProvider FetchNextRow()
        {
            throw new NotImplementedException();
        }

        public INameValueProvider FetchNextRow(out bool isFromNullTable)
        {
            throw new NotImplementedException();
        }
    }
}
