/*
 * A cached row that reads its entity key from the base row once and then reuses that value.
 */
using System;
using System.Data;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 存在缓存里的行数据
	/// </summary>
	public class DataRowInCache : DataRowImpl
	{
		private Object _cacheEntityKey;
		#region 构造函数...
		protected internal DataRowInCache(ReadonlyTableImpl table, DimValueSet rowKeys, DataRow dataRow, int evalValueCount) :
			base(table, rowKeys, dataRow, evalValueCount)
		{
		}
		#endregion
		public override Object EntityKey
		{
			get
			{
				// A null base key leaves the field null, so it is fetched again on the next call.
				if (_cacheEntityKey == null)// 在缓存中使用
				{
					_cacheEntityKey = base.EntityKey;
				}
				return _cacheEntityKey;
			}
		}
	}
}
