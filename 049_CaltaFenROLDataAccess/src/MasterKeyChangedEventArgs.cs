/*
 * Immutable event data for a change to one dimension value in a master-key filter, passed to
 * IMasterKeyChangedListener.OnMasterKeyChanged. The constructor checks its arguments and stores
 * them in readonly fields, and the properties only return those fields.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>维度筛选条件发生变化时 <see cref="IMasterKeyChangedListener.OnMasterKeyChanged"/> 所用的第二参数类型。</summary>
	public sealed class MasterKeyChangedEventArgs
	{
		private readonly string _dataAreaCode;
		private readonly bool _isDesignTimeData;
		private readonly TaskDefine _task;
		private readonly com.miletra.expression.common.INameValueProvider _restrictingMasterKeys;
		private readonly TableDefine _table;
		private readonly string _dimensionName;
		private readonly object _oldValue;
		private readonly object _newValue;

		/// <summary>
		/// task, table, oldValue and newValue must be non-null and dimensionName must be non-empty;
		/// dataAreaCode is not checked and may be null.
		/// </summary>
		public MasterKeyChangedEventArgs(string dataAreaCode, bool isDesignTimeData, TaskDefine task, com.miletra.expression.common.INameValueProvider restrictingMasterKeys, TableDefine table, string dimensionName, object oldValue, object newValue)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			if (string.IsNullOrEmpty(dimensionName))
			{
				throw new ArgumentException("指定的维度名为空引用或空字符串。", "dimensionName");
			}
			// Null old and new values are rejected, so listeners receive both values non-null.
			if (oldValue == null)
			{
				throw new ArgumentNullException("oldValue");
			}
			if (newValue == null)
			{
				throw new ArgumentNullException("newValue");
			}
			this._dataAreaCode = dataAreaCode;
			this._isDesignTimeData = isDesignTimeData;
			this._task = task;
			// A null restriction becomes the shared empty provider, so RestrictingMasterKeys is
			// never null.
			this._restrictingMasterKeys = restrictingMasterKeys ?? com.miletra.expression.common.EmptyNameValueProvider.Instance;
			this._table = table;
			this._dimensionName = dimensionName;
			this._oldValue = oldValue;
			this._newValue = newValue;
		}

		public string DataAreaCode
		{
			get
			{
				return _dataAreaCode;
			}
		}

		public bool IsDesignTimeData
		{
			get
			{
				return _isDesignTimeData;
			}
		}

		public TaskDefine Task
		{
			get
			{
				return _task;
			}
		}

		public com.miletra.expression.common.INameValueProvider RestrictingMasterKeys
		{
			get
			{
				return _restrictingMasterKeys;
			}
		}

		public TableDefine Table
		{
			get
			{
				return _table;
			}
		}

		public string DimensionName
		{
			get
			{
				return _dimensionName;
			}
		}

		public object OldValue
		{
			get
			{
				return _oldValue;
			}
		}

		public object NewValue
		{
			get
			{
				return _newValue;
			}
		}
	}
}
