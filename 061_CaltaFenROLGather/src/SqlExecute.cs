/*
 * Runs generated SQL statements through the context's Dao, either at once or after buffering them
 * in a list. ExecSql chooses by ExecType: immediate execution, a per-table mode, or a cache mode
 * that flushes once the buffer grows past MaxSqlCount or when forced. ForceExec and ClearBuffer
 * act on the same buffer, and each statement is logged before it runs when LogOn is set. The
 * static CommitSql and CommitBulkInsert helpers skip the buffer and run one statement as a step on
 * a context passed in.
 */
namespace CaltaFen.ROL.Gather
{
    using System.Collections.Generic;

    using CaltaFen.Nep;
    using CaltaFen.Nep.DA;
    using CaltaFen.Nep.Extensions;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.StaticNames;

    /// <summary>
    /// 执行Sql管理
    /// </summary>
    class SqlExecute
    {
        /// <summary>
        /// Holds statements not yet run. It is emptied only by ExecSql after a flush or by
        /// ClearBuffer.
        /// </summary>
        private readonly List<string> _sqlBuffer;
        /// <summary>
        /// Starts at 0 and changes only in the per-table mode. It is the id passed along when
        /// buffered statements are flushed.
        /// </summary>
        private int _curTableId;
        private IContext _context;

        /// <summary>
        /// 是否启用日志
        /// </summary>
        public bool LogOn { get; set; }

        /// <summary>
        /// 执行类型，默认为立刻执行
        /// </summary>
        public SqlExceType ExecType = SqlExceType.se_ExecImmediately;

        /// <summary>
        /// 最大待执行条数
        /// </summary>
        public int MaxSqlCount = 10;

        /// <summary>
        /// 构造方法，
        /// </summary>
        /// <param name="context">上下文</param>
        public SqlExecute(IContext context)
        {
            _context = context;
            _sqlBuffer = new List<string>();
        }

        /// <summary>
        /// 执行Sql语句，SE_ExecClassified：按不同的表分类执行；SE_Cache：缓存方式，多条执行
        /// </summary>
        /// <param name="tableId">表id</param>
        /// <param name="sqls">待执行sql语句</param>
        /// <param name="forceExec">强制执行：当前待执行的sql和已经缓存的sql全部执行</param>
        public void ExecSql(int tableId, string[] sqls, bool forceExec)
        {
            if (ExecType == SqlExceType.se_ExecImmediately)
            {
                DoExecSql(tableId, sqls);
                return;
            }

            // Statements are added before any flush decision, so a flush in either buffered mode
            // includes the ones from this call.
            _sqlBuffer.AddRange(sqls);
            if (ExecType == SqlExceType.se_ExecClassified)
            {
                if (_curTableId != 0 || _curTableId != tableId)
                {
                    DoExecSql(_curTableId, _sqlBuffer.ToArray());
                    _sqlBuffer.Clear();
                }
                _curTableId = tableId;
                return;
            }

            // Cache mode flushes once the buffer passes MaxSqlCount, or at once when forceExec is
            // set. For example, with the default 10 it flushes at 11 or more.
            if (forceExec || _sqlBuffer.Count > MaxSqlCount)
            {
                DoExecSql(_curTableId, _sqlBuffer.ToArray());
                _sqlBuffer.Clear();
            }
        }

        /// <summary>
        /// 强制执行
        /// </summary>
        public void ForceExec()
        {
            // Runs the buffer with table id 0 but leaves it filled. Without ClearBuffer, the same
            // statements run again at the next flush.
            if (_sqlBuffer.Count > 0)
            {
                DoExecSql(0, _sqlBuffer.ToArray());
            }
        }

        /// <summary>
        /// 清空待执行的Sql
        /// </summary>
        public void ClearBuffer()
        {
            _sqlBuffer.Clear();
        }

        private void DoExecSql(int tableId, string[] sqls)
        {
            if (sqls == null || sqls.Length == 0)
            {
                return;
            }

            // Statements run one at a time in buffer order. An exception stops the rest and skips
            // the Clear the caller would do next, so the buffer keeps them.
            foreach (string sql in sqls)
            {
                WriteLog(tableId, sql);
                _context.Dao.ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="tableId">表id</param>
        /// <param name="sql">Sql语句</param>
        private void WriteLog(int tableId, string sql)
        {
            if (!LogOn)
                return;
            _context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.lk_Execute, "执行汇总sql", sql, _context == null ? 0 : Context.GetRolContext(_context).UserID, "数据汇总"));
        }

        public static int CommitSql(IContext context, string sql, IDaParameter[] paras)
        {
            // Unlike ExecSql, these helpers use the context passed in rather than the instance's
            // one. They return the int produced by the step that runs ExecuteNonQuery.
            return context.ForStepByStep().DoStep(t => t.Dao.ExecuteNonQuery(sql, paras));
        }

        public static int CommitSql(IContext context, string sql)
        {
            return context.ForStepByStep().DoStep(t => t.Dao.ExecuteNonQuery(sql));
        }

        public static int CommitBulkInsert(IContext context, string sql, BulkValuesParameter[] paraArr)
        {
            return context.ForStepByStep().DoStep(t => t.Dao.ForBulkOps().ExecuteNonQuery(sql, paraArr));
        }
    }
}
