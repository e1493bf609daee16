using System;
using System.Collections.Generic;
using CaltaFen.Nep.DA;

namespace CaltaFen.Nep.DA
{
	/// <summary>
	/// 临时表删除器。
	/// 绑定到活动事务的完成事件上，事件出现时，则删除所记录的临时表。
	/// </summary>
	public sealed class TempTableDropper
	{
		/// <summary>
		/// 要删除的临时表的名称集合。
		/// </summary>
		private readonly List<String> _tempTableNames;

		/// <summary>
		/// 构造一个临时表删除器。
		/// </summary>
		/// <param name="capacity">初始化临时表名称集合时需要的容量。</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// capacity 不是正整数。
		/// </exception>
		public TempTableDropper(Int32 capacity)
		{
			// Zero is rejected as well as negatives, though List accepts zero.
			if(capacity <= 0)
			{
				throw new ArgumentOutOfRangeException("capacity", capacity, "指定的容量不是正整数");
			}
			_tempTableNames = new List<String>(capacity);
		}

		/// <summary>
		/// 构造一个临时表删除器，并填充初始的临时表集合。
		/// </summary>
		/// <param name="tempTableName">
		/// 要删除的临时表的名称。
		/// 不允许为空引用或空字符串。
		/// </param>
		/// <exception cref="ArgumentException">
		/// tempTableName 为空引用或空字符串。
		/// </exception>
		public TempTableDropper(String tempTableName)
		{
			if(String.IsNullOrEmpty(tempTableName))
			{
				throw new ArgumentException("指定的临时表的名称为空引用或空字符串", "tempTableName");
			}
			_tempTableNames = new List<String>();
			_tempTableNames.Add(tempTableName);
		}

		/// <summary>
		/// 构造一个临时表删除器，并填充初始的临时表集合。
		/// </summary>
		/// <param name="tempTableNames">要删除的临时表的名称集合。</param>
		/// <exception cref="ArgumentNullException">
		/// tempTableNames 为空引用
		/// </exception>
		public TempTableDropper(IEnumerable<String> tempTableNames)
		{
			if(tempTableNames == null)
			{
				throw new ArgumentNullException("tempTableNames");
			}
			_tempTableNames = new List<String>();
			// Entries are not checked here; null or empty names are skipped later when dropping.
			_tempTableNames.AddRange(tempTableNames);
		}

		/// <summary>
		/// 要删除的临时表表名集合的元素数量。
		/// </summary>
		public Int32 TempTableCount
		{
			get
			{
				return _tempTableNames.Count;
			}
		}

		/// <summary>
		/// 追加临时表表名到集合中。
		/// </summary>
		/// <param name="tempTableName">
		/// 要删除的临时表的名称。
		/// 不允许为空引用或空字符串。
		/// </param>
		/// <exception cref="ArgumentException">
		/// tempTableName 为空引用或空字符串。
		/// </exception>
		public void AddTempTable(String tempTableName)
		{
			if(String.IsNullOrEmpty(tempTableName))
			{
				throw new ArgumentException("指定的临时表的名称为空引用或空字符串", "tempTableName");
			}
			_tempTableNames.Add(tempTableName);
		}

		/// <summary>
		/// 批量追加临时表表名到集合中。
		/// </summary>
		/// <param name="tempTableNames">要删除的临时表的名称集合。</param>
		/// <exception cref="ArgumentNullException">
		/// tempTableNames 为空引用
		/// </exception>
		public void AddTempTables(IEnumerable<String> tempTableNames)
		{
			if(tempTableNames == null)
			{
				throw new ArgumentNullException("tempTableNames");
			}
			_tempTableNames.AddRange(tempTableNames);
		}

		/// <summary>
		/// 当活动事务完成时删除临时表。
		/// </summary>
		public void DropTempTablesOnTransactionCompleted(IDao dao)
		{
			if(dao == null)
			{
				throw new ArgumentNullException("dao");
			}
			
			// Each call adds another subscription, so calling twice on the same dao drops the
			// tables twice.
			dao.OnTransactionCompleted += DropTempTables;
		}
		
		/// <summary>
		/// Drops in reverse order of registration, so later tables, which may depend on earlier
		/// ones, go first.
		/// </summary>
		private void DropTempTables(IContext ctx, TransactionCompletedEventArgs transactionCompletedEventArgs)
		{
			IDdlOps ddlOps = transactionCompletedEventArgs.DdlOps;
			List<String> tempTableNames = _tempTableNames;
			Int32 count = tempTableNames.Count;
			MultiInnersException mix = new MultiInnersException("删除临时表异常");
			for(Int32 i = count - 1; i >= 0; i--)
			{
				String tempTableName = tempTableNames[i];
				if(!String.IsNullOrEmpty(tempTableName))
				{
					// A failed drop does not stop the rest; all failures are collected and
					// rethrown together as one exception.
					try
					{
						ddlOps.DoDrop(String.Concat("DROP TABLE ", tempTableName));
					}
					catch(Exception e)
					{
						mix.Add(e);
					}
				}
			}
			if(mix.InnerExceptionCount > 0)
			{
				throw mix;
			}
		}
	}
}
