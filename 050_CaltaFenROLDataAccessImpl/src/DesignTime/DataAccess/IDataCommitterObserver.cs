using System;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
	/// <summary>
	/// 当历史数据被修改后，DataAccess 将通知变更的观察员；
	/// <para>数据变更的情况包括：数据提交、版本生成、版本回退、删除数据；</para>
	/// </summary>
	public interface IDataCommitterObserver : IDisposable
	{
		/// <summary>
		/// 数据区
		/// </summary>
		string DataAreaCode { get; }

		/// <summary>
		/// 数据更新开始
		/// </summary>
		void BeginUpdates();

		/// <summary>
		/// 数据更新成功，把所有记录的数据更新到数据缓存和其他环节必要的操作。
		/// </summary>
		/// <param name="context"></param>
		void EndUpdates(IContext context);

		/// <summary>
		/// 取消当前的数据更新
		/// </summary>
		void CancelUpdates();

		/// <summary>
		/// 是否需要启用同步锁；
		/// </summary>
		/// <param name="tableUpdateInfos"></param>
		/// <returns></returns>
		bool NeedSyncLock(object tableUpdateInfos);

		/// <summary>
		/// 插入记录后，通知观察员
		/// </summary>
		/// <param name="dao"></param>
		/// <param name="tableDefine"></param>
		/// <param name="masterKeys"></param>
		/// <param name="rowKeys"></param>
		void NotifyRecordInsert(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys);

		/// <summary>
		/// 在修改记录之后，通知观察员
		/// </summary>
		/// <param name="dao"></param>
		/// <param name="tableDefine"></param>
		/// <param name="masterKeys"></param>
		/// <param name="rowKeys"></param>
		void NotifyRecordUpdate(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys);

		/// <summary>
		/// 在删除单条记录之后，通知观察员
		/// </summary>
		/// <param name="dao"></param>
		/// <param name="tableDefine"></param>
		/// <param name="masterKeys"></param>
		/// <param name="rowKeys"></param>
		void NotifyRecordDelete(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys);

		/// <summary>
		/// 删除多行数据之后，通知观察员
		/// </summary>
		/// <param name="dao"></param>
		/// <param name="tableDefine"></param>
		/// <param name="deleteKeys">删除多行数据的条件字段和值</param>
		void NotifyBatchDelete(IDao dao, TableDefine tableDefine, INameValueProvider deleteKeys);

		/// <summary>
		/// 通知观察员某个数据表发生变化；
		/// </summary>
		/// <param name="context"></param>
		/// <param name="tableDefine"></param>
		void NotifyDataChanged(IContext context, TableDefine tableDefine);
	}
}
