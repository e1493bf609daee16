using System.Diagnostics.CodeAnalysis;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data {
    /// <summary>
    /// 数据通知
    /// </summary>
    public class DataChangesNotifier : IDataChangesNotifier {

        #region 构造函数
        /// <summary>
        /// 初始化数据变更通知器的新实例
        /// </summary>
        public DataChangesNotifier() {}
        #endregion

        #region 对外暴露的属性
        /// <summary>
        /// 当前操作的上下文环境
        /// </summary>
        public IContext Context { get; private set; }

        /// <summary>
        /// 当前操作的数据库实例
        /// </summary>
        public ROLDatabase Database { get; private set; }
        #endregion

        #region 实现通知接口
        /// <summary>
        /// 开始数据更新
        /// </summary>
        /// <remarks>
        /// 此方法用于指示：接下来我们将开始一个批量的数据更新操作。
        /// 必须与 <see cref="EndUpdates()"/> 或 <see cref="CancelUpdates()"/> 配对使用
        /// </remarks>
        public void BeginUpdates() {
            // Database and Context are never assigned in the shown code, so all these calls need
            // them set before use and fail after Dispose.
            Database.BeginUpdates();
        }

        /// <summary>
        /// 结束数据更新
        /// </summary>
        /// <remarks>
        /// 与接口 <see cref="BeginUpdates"/> 配套使用的结束数据更新方法
        /// </remarks>
        public void EndUpdates() {
            // The context is passed only at the end, where the batch of notices is applied.
            Database.EndUpdates(Context);
        }

        /// <summary>
        /// 取消数据更新
        /// </summary>
        /// <remarks>
        /// 取消本次批量的数据更新。
        /// </remarks>
        public void CancelUpdates() {
            Database.CancelUpdates();
        }

        /// <summary>
        /// 通知数据插入
        /// </summary>
        /// <param name="tableDefine">数据表信息</param>
        /// <param name="rowKeys">键名值集合</param>
        public void NotifyRecordInsert(TableDefine tableDefine, INameValueProvider rowKeys) {
            // The third argument is always null here; the key values alone identify the row.
            Database.NotifyRecordInsert(Context.Dao, tableDefine, null, rowKeys);
        }

        /// <summary>
        /// 通知数据更新
        /// </summary>
        /// <param name="tableDefine">数据表信息</param>
        /// <param name="rowKeys">键名值集合</param>
        public void NotifyRecordUpdate(TableDefine tableDefine, INameValueProvider rowKeys) {
            Database.NotifyRecordUpdate(Context.Dao, tableDefine, null, rowKeys);
        }

        /// <summary>
        /// 通知数据删除
        /// </summary>
        /// <param name="tableDefine">数据表信息</param>
        /// <param name="rowKeys">键名值集合</param>
        public void NotifyRecordDelete(TableDefine tableDefine, INameValueProvider rowKeys) {
            // The final true is passed on every single-row delete, the same as for batch deletes.
            Database.NotifyRecordDelete(Context.Dao, tableDefine, null, rowKeys, true);
        }

        /// <summary>
        /// 通知批量的数据删除
        /// </summary>
        /// <param name="tableDefine">数据表信息</param>
        /// <param name="deleteKeys">主表或明细表（允许是复数的键），用于指示要删除的键集合</param>
        public void NotifyBatchDelete(TableDefine tableDefine, INameValueProvider deleteKeys) {
            Database.NotifyBatchDelete(Context.Dao, tableDefine, deleteKeys, true);
        }

        /// <summary>
        /// 通知全部数据变更
        /// </summary>
        /// <param name="tableDefine">数据表信息</param>
        /// <remarks>
        /// 使用此方法来通知可能是内部刷新了表内的所有数据（可能是全部更新，也可能是删除了所有数据）。
        /// </remarks>
        public void NotifyDataChanged(TableDefine tableDefine) {
            // Whole-table notice for changes that cannot be listed by row key.
            Database.NotifyDataChanged(Context, tableDefine);
        }
        #endregion

        #region 释放资源
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose() {
            // Only drops the references; the database and context are not disposed here.
            Context = null;
            Database = null;
        }
        #endregion
    }
}
