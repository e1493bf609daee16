/*
 * Holds the rows produced by one executed data query, together with the definition that maps field
 * names to column positions. GetValue finds a row by its master key values and reads one column,
 * and Dispose releases the table.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl
{
	using System;
	using CaltaFen.ROL.DataAccess.Impl.Expressions;
	using com.miletra.expression.data;
	using com.miletra.expression.common;

	internal sealed class DataQueryResult : IDataQueryResult, IDisposable
	{
		private readonly DataQueryDefine _dataQueryDefine;
		private readonly ReadonlyTableImpl _data;

		internal DataQueryResult(DataQueryDefine dataQueryDefine, ReadonlyTableImpl data)
		{
			if (dataQueryDefine == null)
				throw new ArgumentNullException("dataQueryDefine");
			else if (data == null)
				throw new ArgumentNullException("data");
			_dataQueryDefine = dataQueryDefine;
			_data = data;
		}

		public DataQueryDefine DataQueryDefine
		{
			get { return _dataQueryDefine; }
		}

		public AbstractData GetValue(ROLExecContext rolExecContext, string fieldName, int fieldType, AbstractData[] rowIdInfos)
		{
			// rowIdInfos fill the key by position, so their order must match _data.RowDimensions.
			// A missing row yields the typed null for fieldType, not an exception.
			DimValueSet masterKeys = new DimValueSet(_data.RowDimensions);
			for (int i = 0, size = rowIdInfos.Length; i < size; i++)
				masterKeys[i] = rowIdInfos[i].AsObject;
			CaltaFen.ROL.DataAccess.IDataRow row = _data.FindRow(masterKeys);
			if (row == null)
				return AbstractData.getNullValue(fieldType);
			int fieldIndex = _dataQueryDefine.GetFieldIndex(fieldName);
			return row.GetValue(fieldIndex);
		}

		public void Dispose()
		{
			_data.Dispose();
		}
	}
}
