/*
 * Design-time commit observer whose only active hook is EndUpdates. That method looks up the
 * DataChangeTracerList in the ROL context and calls OnDataCommit on it, logging any exception as a
 * warning instead of letting it escape. The begin, cancel and per-record notifications do nothing,
 * NeedSyncLock returns true for any argument, and Dispose releases nothing.
 */
using System;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
    public class DataCommitterDefaultObserver : IDataCommitterObserver, IDisposable
    {
        public string DataAreaCode
        {
            // Returns an empty code, which EndUpdates also passes as the area code of its log
            // entry.
            get
            {
                return string.Empty;
            }
        }

        public void BeginUpdates()
        {
        }

        public void EndUpdates(IContext context)
        {
                var dataChangeTracerList = Context.GetRolContext(context).Get<DataChangeTracerList>();
                // With no tracer list in the context, there is nothing to notify.
                if (dataChangeTracerList != null)
                {
                    try
                    {
                        dataChangeTracerList.OnDataCommit();
                    }
                    catch (Exception exception)
                    {
                        // The exception is not rethrown. It becomes a WARNING entry carrying the
                        // full exception text and the context's user ID, and that entry is handed
                        // to LogOutsideTransaction.
                        var msg = LogUtils.NewLogInfo(LogKind.WARNING, @"数据数据变更侦听器事务提交处理发生异常", exception.ToString(), Context.GetRolContext(context).UserID, @"数据管理", 0, this.DataAreaCode);
                        context.LogOutsideTransaction(msg);
                    }
                }
        }

        public void CancelUpdates()
        {
        }

        public bool NeedSyncLock(object tableUpdateInfos)
        {
            // The argument is ignored.
            return true; //无条件配置，一定需要
        }
        /// <summary>
        /// 接受新记录添加的通知，设计时不做处理
        /// </summary>
        /// <param name="dao">数据访问对象</param>
        /// <param name="tableDefine">提交数据的主表定义</param>
        /// <param name="masterKeys">行主键值</param>
        /// <param name="rowKeys">业务主键的值</param>
        public void NotifyRecordInsert(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys)
        {
        }
        /// <summary>
        /// 接受更新记录的通知，设计时不做处理
        /// </summary>
        /// <param name="dao">数据访问对象</param>
        /// <param name="tableDefine">提交数据的主表定义</param>
        /// <param name="masterKeys">行主键值</param>
        /// <param name="rowKeys">业务主键的值</param>
        public void NotifyRecordUpdate(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys)
        {
        }
        /// <summary>
        /// 接受要删除记录的通知，设计时不做处理
        /// </summary>
        /// <param name="dao">数据访问对象</param>
        /// <param name="tableDefine">提交数据的主表定义</param>
        /// <param name="masterKeys">行主键值</param>
        /// <param name="rowKeys">业务主键的值</param>
        public void NotifyRecordDelete(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys)
        {
        }
        /// <summary>
        /// 批量删除记录的通知，设计时不做处理
        /// </summary>
        /// <param name="dao">数据访问对象</param>
        /// <param name="tableDefine">要删除的表</param>
        /// <param name="deleteKeys">主表上要删除的行所在的范围</param>
        public void NotifyBatchDelete(IDao dao, TableDefine tableDefine, INameValueProvider deleteKeys)
        {
        }

        /// <summary>
        /// Does nothing at design time, like the record notifications above.
        /// </summary>
        public void NotifyDataChanged(IContext context, TableDefine tableDefine)
        {
        }

        public void Dispose()
        {

        }
    }
}
