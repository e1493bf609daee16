/*
 * Implements a data access object that is tied to one transaction, built on an Enterprise Library
 * Database. The first read of the Transaction property opens a connection and a ReadCommitted
 * transaction. Every DML command built by CreateDbCommand is bound to that connection and run
 * through the Exec helpers, which log each failure and wrap it in DaException. Close is the single
 * end point: it commits or rolls back, closes the connection, raises the completion handlers with
 * a DdlOps instance and then destroys that DdlOps, gathering every failure into one
 * MultiInnersException that is thrown at the end. DDL runs through the nested DdlOps on a
 * connection of its own whose commands carry no transaction. Bulk non-query work is left to
 * derived classes through IBulkOps.
 */
#region Using Directives

using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using CaltaFen.Nep.DA.Impl.Log;
using CaltaFen.Nep.Special;
using CaltaFen.Nep.Util;
using Microsoft.Practices.EnterpriseLibrary.Data;
using StringBuilder = System.Text.StringBuilder;

#endregion Using Directives

namespace CaltaFen.Nep.DA.Impl
{
    internal abstract class Dao
        : DaoBase, IBulkOps
    {
        #region 数据库帐户
        /// <summary>
        /// Keys searched for in an upper-cased copy of the connection string. They are tried in
        /// array order, so "USER ID=" wins over "UID=" when both appear.
        /// </summary>
        private static readonly string[] UidTokens = new string[] { "USER ID=", "UID=" };

        /// <summary>
        /// Cached result of ParseConnectionUserId. Null means not parsed yet, while an empty string
        /// is a parsed result meaning no account was found.
        /// </summary>
        private string _connectionUserId;
        /// <summary>
        /// Returns the text after the first matching key up to the next ';' or the end of the
        /// string, trimmed. For example "Data Source=x;User Id= app ;Password=y" gives "app". The
        /// key is located in the upper-cased copy but the value is cut from the original, so its
        /// case is kept. ToUpper maps character by character, so indexes in the copy line up with
        /// the original.
        /// </summary>
        private static string ParseConnectionUserId(string connectionString)
        {
            string cs = connectionString;
            if (string.IsNullOrEmpty(cs))
                return string.Empty;

            foreach (string token in UidTokens)
            {
                int leftIndex = cs.ToUpper().IndexOf(token);
                if (leftIndex >= 0)
                {
                    int rightIndex = cs.IndexOf(';', leftIndex + token.Length);
                    if (rightIndex < 0)
                        rightIndex = cs.Length;
                    string uid = cs.Substring(leftIndex + token.Length, rightIndex - leftIndex - token.Length).Trim();
                    return uid;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 与连接字符串关联的数据库登录帐户，无法获得时为空字符串。
        /// </summary>
        protected string ConnectionUserId
        {
            // Parses Db.ConnectionString on the first read and caches the result, empty string
            // included, so later reads skip the parse.
            get
            {
                string id = _connectionUserId;
                if (id == null)
                {
                    id = ParseConnectionUserId(Db.ConnectionString);
                    _connectionUserId = id;
                }

                return id;
            }
        }

        /// <summary>
        /// 获取与当前连接的数据库一致的数据库登录帐户。
        /// </summary>
        public override string UserId
        {
            // The account comes from the connection string text; the server is not queried.
            get { return ConnectionUserId; }
        }
        #endregion

        internal readonly Database Db;
        /// <summary>
        /// Tags every log entry written by this object. It is also the key used to look up a
        /// companion custom transaction on commit or rollback.
        /// </summary>
        internal readonly long XId;

        internal Dao(Database database, long xid)
        {
            if (database == null)
                throw new ArgumentNullException("database");
            Db = database;
            XId = xid;
        }

        int index;
        /// <summary>
        /// Set on the first read of Transaction and cleared by Close. After Close, Transaction
        /// throws ObjectDisposedException instead of opening a new transaction.
        /// </summary>
        private DbTransaction _transaction;
        #region IDaoBase 成员
        #region 事务操作
        /// <summary>
        /// Builds a new exception on each read, so each throw site gets its own instance. It is
        /// thrown when the provider returns no command.
        /// </summary>
        internal static Exception DatabaseError
        {
            get { return new DaException("数据库访问组件未能正常提供服务", null); }
        }

        /// <summary>
        /// 完成当前事务，并启动下一个事务。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="action">提交或回滚当前事务。</param>
        [Obsolete("此提交方法不可用。")]
        public override void CompleteTransaction(IContext context, TransactionAction action)
        {
            // Commits or rolls back, then at once begins a new transaction on the same connection,
            // which stays open. If completion throws, _transaction keeps the old transaction, and
            // the error is logged under the matching operation and rethrown inside a
            // MultiInnersException.
            DbTransaction transaction = _transaction;
            DbConnection connection = _transaction.Connection;
            long xid = this.XId;
            MultiInnersException errors = null;

            index++;
            try
            {
                DbTransactionComplete(action, transaction, xid);
                _transaction = connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                if (errors == null)
                    errors = new MultiInnersException();
                errors.Add(ex);
                // The log operation follows the action. An unrecognised action is collected and
                // rethrown but not logged, because neither branch matches it.
                if (action == TransactionAction.Commit)
                    DaLog.LogFailure(xid, DaOp.Commit, "commit", ex, StackTrace.ToString(true, 1));
                else if (action == TransactionAction.Rollback)
                    DaLog.LogFailure(xid, DaOp.Rollback, "rollback", ex, StackTrace.ToString(true, 1));
                throw errors;
            }
        }

        /// <summary>
        /// Completes the database transaction first and only then the companion transaction
        /// registered under xid, if a manager exists. If the database step throws, the companion is
        /// neither completed nor removed.
        /// </summary>
        private static void DbTransactionComplete(TransactionAction action, DbTransaction transaction, long xid)
        {
            // The factory may return null, in which case there is no companion to complete or
            // remove.
            ICustomTransactionManager customeTransactionManager = CustomTransactionFactory.GetBlobFileTransaction();
            var transSubstitute = customeTransactionManager == null ? null : customeTransactionManager.QueryTransaction(xid);

            if (action == TransactionAction.Commit)
            {
                transaction.Commit();
                DaLog.LogSuccess(xid, DaOp.Commit, "commit");
                if (transSubstitute != null)
                    transSubstitute.Commit();
            }
            else if (action == TransactionAction.Rollback)
            {
                transaction.Rollback();
                DaLog.LogSuccess(xid, DaOp.Rollback, "rollback");
                if (transSubstitute != null)
                    transSubstitute.RollBack();
            }
            else
                throw new ArgumentException("无法识别的事务操作：" + action, "action");
            // Reached only when both the database and the companion steps succeeded, so a
            // companion whose completion threw stays registered.
            if (customeTransactionManager != null && transSubstitute != null)
                customeTransactionManager.RemoveTransactionAfterCommitRollback(transSubstitute);
        }
        #endregion

        /// <summary>
        /// Volatile flag that lets Close run only once; Transaction also checks it to refuse reuse
        /// after Close.
        /// </summary>
        private volatile bool _disposed;
        protected internal override void Close(IContext context, TransactionAction action)
        {
            // A second Close returns with no error and no event, so handlers are raised at most
            // once.
            if (_disposed)
                return;
            _disposed = true;

            MultiInnersException errors = null;

            // complete is false when no transaction was ever opened, that is when no DML ran.
            // Handlers are then raised only if ForDdlOps had been used.
            bool complete = CompleteTransaction(XId, _transaction, action, ref errors);
            // Cleared even when completion failed, so Transaction can never hand out the finished
            // transaction.
            _transaction = null;

            DdlOps ddlOps = _ddlOps;
            if (complete || ddlOps != null)
            {
                // A DdlOps instance is created here only so the event args are never null; on a
                // database type with none (e.g. Sqlite) handlers get null, and one that needs it
                // fails and is collected like any other.
                if (ddlOps == null)
                {
                    try
                    {
                        ddlOps = NewDdlOps();
                    }
                    catch (NotSupportedException)
                    {
                    }
                }
                // Handlers run after the connection has been closed, so they learn the outcome but
                // cannot use the transaction.
                RaiseTransactionCompletedEvent(context, new DaoTransactionCompletedEventArgs(ddlOps, action), ref errors);
            }

            if (ddlOps != null)
            {
                // Cleared before Destroy, so a throwing Destroy still leaves no DdlOps attached to
                // this object.
                _ddlOps = null;
                try
                {
                    ddlOps.Destroy();
                }
                catch (Exception ex)
                {
                    if (errors == null)
                        errors = new MultiInnersException();
                    errors.Add(ex);
                }
            }

            // Failures from completion, connection close, handlers and DdlOps teardown are thrown
            // together, and only after every step has run.
            if (errors != null)
                throw errors;
        }

        /// <summary>
        /// Returns true whenever a transaction existed, even if commit or rollback failed; failures
        /// are added to errors rather than thrown. The connection is read before completion because
        /// a provider may return null from Transaction.Connection once the transaction has ended.
        /// It is closed in finally whatever the outcome.
        /// </summary>
        private static bool CompleteTransaction(long xid, DbTransaction transaction, TransactionAction action, ref MultiInnersException errors)
        {
            if (transaction == null)
                return false;

            DbConnection connection = transaction.Connection;
            try
            {
                DbTransactionComplete(action, transaction, xid);
            }
            catch (Exception ex)
            {
                if (errors == null)
                    errors = new MultiInnersException();
                errors.Add(ex);
                if (action == TransactionAction.Commit)
                    DaLog.LogFailure(xid, DaOp.Commit, "commit", ex, StackTrace.ToString(true, 1));
                else if (action == TransactionAction.Rollback)
                    DaLog.LogFailure(xid, DaOp.Rollback, "rollback", ex, StackTrace.ToString(true, 1));
            }
            finally
            {
                try
                {
                    connection.Close();
                    DaLog.LogSuccess(xid, DaOp.CloseConnection, "close connection");
                }
                catch (Exception ex)
                {
                    DaLog.LogFailure(xid, DaOp.CloseConnection, "close connection", ex, StackTrace.ToString(true, 1));
                    if (errors == null)
                        errors = new MultiInnersException();
                    errors.Add(ex);
                }
            }
            return true;
        }

        /// <summary>
        /// Node of a singly linked list of handlers, kept in subscription order.
        /// </summary>
        private class TransactionCompletedHandlerEntry
        {
            internal readonly TransactionCompletedHandler Handler;
            internal TransactionCompletedHandlerEntry Next;
            internal TransactionCompletedHandlerEntry(TransactionCompletedHandler handler)
            {
                Handler = handler;
            }
        }

        /// <summary>
        /// Carries the DdlOps passed in by Close, which may be null. One instance is shared by all
        /// handlers in a single raise.
        /// </summary>
        private class DaoTransactionCompletedEventArgs
            : TransactionCompletedEventArgs
        {
            private readonly DdlOps _ddlOps;
            internal DaoTransactionCompletedEventArgs(DdlOps ddlOps, TransactionAction transactionAction)
                : base(transactionAction)
            {
                _ddlOps = ddlOps;
            }

            public override IDdlOps DdlOps { get { return _ddlOps; } }
        }

        /// <summary>
        /// Head and tail of the handler list. Both are null when the list is empty, and _tail
        /// always points at the last node.
        /// </summary>
        private TransactionCompletedHandlerEntry _head;
        private TransactionCompletedHandlerEntry _tail;

        /// <summary>
        /// Calls the handlers in subscription order. A handler that throws does not stop the rest;
        /// its exception is collected.
        /// </summary>
        private void RaiseTransactionCompletedEvent(IContext context, DaoTransactionCompletedEventArgs eventArgs, ref MultiInnersException errors)
        {
            for (TransactionCompletedHandlerEntry p = _head; p != null; p = p.Next)
            {
                try
                {
                    p.Handler(context, eventArgs);
                }
                catch (Exception ex)
                {
                    if (errors == null)
                        errors = new MultiInnersException();
                    errors.Add(ex);
                }
            }
        }

        public sealed override event TransactionCompletedHandler OnTransactionCompleted
        {
            add
            {
                // Null is ignored. A delegate added twice is appended twice and will be called
                // twice.
                if (value == null)
                    return;

                if (_tail == null)
                    _head = _tail = new TransactionCompletedHandlerEntry(value);
                else
                {
                    TransactionCompletedHandlerEntry tail = _tail;
                    _tail = tail.Next = new TransactionCompletedHandlerEntry(value);
                }
            }
            remove
            {
                if (value == null)
                    return;
                TransactionCompletedHandlerEntry node = _head;
                TransactionCompletedHandlerEntry prevNode = null;
                while (node != null)
                {
                    // Uses delegate equality rather than reference identity, and only the first
                    // match is unlinked, so a handler added twice needs two removes.
                    if (node.Handler.Equals(value))
                    {
                        if (prevNode == null)
                            _head = node.Next;
                        else
                            prevNode.Next = node.Next;

                        // Removing the last node moves _tail back to its predecessor, or to null
                        // when the list becomes empty.
                        if (_tail == node)
                            _tail = prevNode;
                        break;
                    }
                    prevNode = node;
                    node = node.Next;
                }
            }
        }
        #endregion

        #region 命令序列生成方法
        /// <summary>
        /// 命令序列
        /// </summary>
        /// <param name="sql">参数化后的 SQL 语句字符串。</param>
        /// <param name="daParameters">参数列表。</param>
        /// <returns></returns>
        public override IDaCommand CreateCommand(string sql, int timeout, params IDaParameter[] daParameters)
        {
            // The DbCommand is built without parameters, and DaCommand receives them separately.
            // Building it still runs the DML check and opens the transaction if none is open yet.
            return new DaCommand(this, CreateDbCommand(sql, timeout, null), daParameters);
        }

        /// <summary>
        /// 使用关联的 System.Data.Common.DbProviderFactory 创建唯一的每个数据访问对象
        /// 关联的参数对象。
        /// 派生类可使用工厂来创建具有特定于数据源的属性和行为的类的实例，这是一种资源分配。
        /// 派生类应该为每个类创建工厂和一组方法来创建配备了数据源的类的实例。
        /// 例如，SqlClientFactory 实例具有创建强类型对象，如 SqlConnection、SqlCommand 及 SqlParameter，
        /// 并且OleDbFactory 具有相同的方法，创建诸如 OleDbConnection、OleDbCommand
        /// 和 OleDbParameter 的对象。
        /// </summary>
        /// <returns></returns>
        protected DbParameter CreateDbParameter()
        {
            // Parameters come from the configured provider factory, so they are of the same
            // provider type as the commands built from Db.
            return Db.DbProviderFactory.CreateParameter();
        }

        /// <summary>
        /// 创建参数。
        /// </summary>
        /// <returns>参数引用。</returns>
        public override IDaParameter CreateParameter()
        {
            return new DaParameter(CreateDbParameter());
        }

        /// <summary>
        /// 创建参数。
        /// </summary>
        /// <returns>参数引用。</returns>
        public override IDaParameter CreateParameter(string parameterName, DbType dbType, object parameterValue)
        {
            var param = new DaParameter(CreateDbParameter());
            param.ParameterName = parameterName;
            param.DbType = dbType;
            param.Value = parameterValue;
            return param;
        }
        #endregion

        #region 数据操作：执行标量、非查询、返回数据集、数据阅览器的方法。
        /// <summary>
        /// 执行第一行第一列的数据操作。
        /// </summary>
        /// <param name="sql">参数化后的 SQL 语句字符串。</param>
        /// <param name="daParameters">参数列表。</param>
        /// <returns>返回数据表第一行第一列的只读值。</returns>
        public sealed override object ExecuteScalar(string sql, int timeout, params IDaParameter[] daParameters)
        {
            // The command is disposed on return, after the scalar value has been read.
            using (DbCommand command = CreateDbCommand(sql, timeout, daParameters))
                return ExecScalar(command);
        }

        /// <summary>
        /// 执行第一行第一列的数据操作。
        /// </summary>
        /// <param name="daCommand">命令序列实例。</param>
        /// <returns>返回数据表第一行第一列的只读值。</returns>
        public sealed override object ExecuteScalar(IDaCommand daCommand)
        {
            if (daCommand == null)
                throw new ArgumentNullException("daCommand");
            // Overloads taking IDaCommand hand the work to the command itself; only the null check
            // happens here.
            return daCommand.ExecuteScalar();
        }

        /// <summary>
        /// 执行非数据查询的数据操作。
        /// </summary>
        /// <param name="sql">参数化后的 SQL 语句字符串。</param>
        /// <param name="daParameters">参数列表。</param>
        /// <returns>如果是插入、更新、删除操作，则返回所影响的行数，否则返回 -1 。</returns>
        public sealed override int ExecuteNonQuery(string sql, int timeout, params IDaParameter[] daParameters)
        {
            using (DbCommand command = CreateDbCommand(sql, timeout, daParameters))
                return ExecNonQuery(command);
        }

        /// <summary>
        /// 执行非数据查询的数据操作。
        /// </summary>
        /// <param name="daCommand">命令序列实例。</param>
        /// <returns>如果是插入、更新、删除操作，则返回所影响的行数，否则返回 -1 。</returns>
        public sealed override int ExecuteNonQuery(IDaCommand daCommand)
        {
            if (daCommand == null)
                throw new ArgumentNullException("daCommand");
            return daCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// 执行数据查询的数据操作，返回数据集。
        /// </summary>
        /// <param name="sql">参数化后的 SQL 语句字符串。</param>
        /// <param name="daParameters">参数列表。</param>
        /// <returns>所查询到的数据集。</returns>
        public sealed override DataSet ExecuteDataSet(string sql, int timeout, params IDaParameter[] daParameters)
        {
            // The DataSet is filled completely before the command is disposed.
            using (DbCommand command = CreateDbCommand(sql, timeout, daParameters))
                return ExecDataSet(command);
        }

        /// <summary>
        /// 执行数据查询的数据操作，返回数据集。
        /// </summary>
        /// <param name="daCommand">命令序列实例。</param>
        /// <returns>所查询到的数据集。</returns>
        public sealed override DataSet ExecuteDataSet(IDaCommand daCommand)
        {
            if (daCommand == null)
                throw new ArgumentNullException("daCommand");
            return daCommand.ExecuteDataSet();
        }

        /// <summary>
        /// 使用数据库操作器执行一个命令并返回只读数据集。
        /// </summary>
        /// <param name="command">指定要执行的命令 SQL 。</param>
        /// <returns>返回的数据访问器的实例。</returns>
        /// <remarks>
        /// 没有关闭连接。
        /// </remarks>
        public sealed override IDaReader ExecuteReader(string sql, int timeout, params IDaParameter[] daParameters)
        {
            // The command is disposed once ExecReader returns, but the reader is not closed here
            // and stays open on the transaction's connection.
            using (DbCommand command = CreateDbCommand(sql, timeout, daParameters))
                return new DaReader(ExecReader(command));
        }

        /// <summary>
        /// 使用数据库操作器执行一个命令并返回只读数据集。
        /// </summary>
        /// <param name="command">指定要执行的命令的实例。</param>
        /// <returns>按照规定，使用完这个数据访问器请关闭以释放资源。</returns>
        /// <returns>返回的数据访问器的实例。</returns>
        /// <remarks>
        /// 没有关闭连接。
        /// </remarks>
        public sealed override IDaReader ExecuteReader(IDaCommand daCommand)
        {
            if (daCommand == null)
                throw new ArgumentNullException("daCommand");
            return daCommand.ExecuteReader();
        }
        #endregion

        #region 大量数据操作

        /// <returns>返回此实例。</returns>
        /// <remarks>派生类通过扩展接口实现的。</remarks>
        public sealed override IBulkOps ForBulkOps()
        {
            // Returning this object means bulk operations use the same transaction as every other
            // call on it.
            return this;
        }
        #endregion

        /// <summary>
        /// 关联的事务。
        /// </summary>
        protected DbTransaction Transaction
        {
            get
            {
                // On first use this opens one connection with a ReadCommitted transaction. After
                // that the same transaction is returned until Close clears it, and any read after
                // Close throws ObjectDisposedException.
                DbTransaction transaction = _transaction;
                if (transaction == null)
                {
                    if (_disposed)
                        throw new ObjectDisposedException("IDao", "数据访问对象已销毁，不再可用。");
                    DbConnection connection = Db.CreateConnection();
                    try
                    {
                        connection.Open();
                        transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted);
                        DaLog.LogSuccess(XId, DaOp.OpenConnection, "open connection");
                    }
                    catch (Exception ex)
                    {
                        // On an open failure the connection is closed and any close error is
                        // ignored. The original failure is logged and rethrown as
                        // NotConnectedException.
                        if (connection != null)
                        {
                            try
                            {
                                connection.Close();
                            }
                            catch
                            { }
                        }
                        DaLog.LogFailure(XId, DaOp.OpenConnection, "open connection", ex, StackTrace.ToString(true, 1));
                        throw new NotConnectedException(ex);
                    }

                    // Publishes the new transaction only if the field is still null. If another
                    // thread published first, this call throws instead of going on with a second
                    // connection.
                    if (Interlocked.CompareExchange(ref _transaction, transaction, null) != null)
                        // 可能会存在此异常，用来帮助检查程序是否共享了不应该共享的对象，多个线程同时访问了。
                        throw new ObjectAlreadyExistsException("数据库连接已经创建，请检查程序是否共享了不应被共享的对象。");
                }
                else if (_disposed)
                    throw new ObjectDisposedException("IDao", "数据访问对象已销毁，不再可用。");

                return transaction;
            }
        }

        protected DbCommand CreateDbCommand(string sql, int timeout, IDaParameter[] daParameters)
        {
            // Rejects DDL and transaction-control text before any command or connection is
            // created.
            CheckDmlSql(sql);
            DbCommand command = Db.GetSqlStringCommand(sql);
            if (command == null)
                throw DatabaseError;

            command.CommandTimeout = timeout;

            // Reading Transaction here opens the connection and transaction if this is the first
            // command.
            if (Transaction != null && Transaction.Connection != null)
                command.Connection = Transaction.Connection;
            if (daParameters != null && daParameters.Length > 0)
            {
                DbParameterCollection collection = command.Parameters;
                foreach (IDaParameter param in daParameters)
                {
                    // Each parameter must be a DaParameter. A null entry casts to null and is
                    // rejected below; any other IDaParameter type makes the cast throw
                    // InvalidCastException.
                    DaParameter daParam = (DaParameter)param;
                    if (daParam == null)
                        throw new ArgumentException("数据访问参数列表中包含空引用", "daParameters");

                    // The wrapped DbParameter itself is added, not a copy.
                    collection.Add(daParam.DbParameter);
                }
            }
            return command;
        }

        /// <summary>
        /// Checks by substring on the upper-cased text, so keywords are matched anywhere. For
        /// example a column named COMMIT_FLAG is rejected because "COMMIT" appears, while
        /// CREATE_TIME passes because "CREATE" is not followed by a space there.
        /// </summary>
        internal static void CheckDmlSql(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                throw new ArgumentException("SQL 语句为空引用或空字符串");
            string sqlUpper = sql.ToUpper();
            if (sqlUpper.Contains("CREATE ") || sqlUpper.Contains("DROP ") || sqlUpper.Contains("ALTER ")
                || sqlUpper.Contains("TRUNCATE ") || sqlUpper.Contains("COMMENT ON"))
                throw new ArgumentException("DDL 操作请使用专用的方法");
            if (sqlUpper.Contains("COMMIT") || sqlUpper.Contains("ROLLBACK"))
                throw new ArgumentException("不支持在 DML 操作中直接控制事务");
        }

        /// <summary>
        /// Runs the command in the open transaction. Success is logged with the SQL text; any
        /// exception is logged and rethrown wrapped in DaException.
        /// </summary>
        internal int ExecNonQuery(DbCommand command)
        {
            try
            {
                int num = Db.ExecuteNonQuery(command, Transaction);
                DaLog.LogSuccess(XId, DaOp.NonQuery, command.CommandText);
                return num;
            }
            catch (Exception ex)
            {
                DaLog.LogFailure(XId, DaOp.NonQuery, command.CommandText, ex, StackTrace.ToString(true, 1));
                throw new DaException(ex);
            }
        }

        /// <summary>
        /// Unlike ExecNonQuery, the query helpers log only failures.
        /// </summary>
        internal DataSet ExecDataSet(DbCommand query)
        {
            try
            {
                DataSet dataSet = Db.ExecuteDataSet(query, Transaction);
                return dataSet;
            }
            catch (Exception ex)
            {
                DaLog.LogFailure(XId, DaOp.QueryDataSet, query.CommandText, ex, StackTrace.ToString(true, 1));
                throw new DaException(ex);
            }
        }

        internal IDataReader ExecReader(DbCommand query)
        {
            try
            {
                IDataReader rd = Db.ExecuteReader(query, Transaction);
                return rd;
            }
            catch (Exception ex)
            {
                DaLog.LogFailure(XId, DaOp.QueryReader, query.CommandText, ex, StackTrace.ToString(true, 1));
                throw new DaException(ex);
            }
        }

        internal object ExecScalar(DbCommand query)
        {
            try
            {
                object obj2 = Db.ExecuteScalar(query, Transaction);
                return obj2;
            }
            catch (Exception ex)
            {
                DaLog.LogFailure(XId, DaOp.QueryScalar, query.CommandText, ex, StackTrace.ToString(true, 1));
                throw new DaException(ex);
            }
        }
        /// <summary>
        /// 数据操作类型。
        /// </summary>
        public sealed override DatabaseType DatabaseType { get { return DatabaseProfileManager.GetDatabaseType(Db.GetDbExtensionInstance().DatabaseProfile.DatabaseType); } }

        /// <summary>
        /// Both this token and DatabaseType come from the provider extension's profile. The type is
        /// mapped through DatabaseProfileManager, which throws for a type it does not map.
        /// </summary>
        public sealed override string DatabaseParameterToken { get { return Db.GetDbExtensionInstance().DatabaseProfile.ParameterToken; } }

        #region 数据定义。
        /// <summary>
        /// Runs DDL on a connection of its own that is opened on the first command and kept until
        /// Destroy; its commands are given no transaction. Each statement kind is checked by its
        /// leading keyword before it runs.
        /// </summary>
        internal class DdlOps : IDdlOps
        {
            private readonly Database _db;
            private readonly long _xid;
            private readonly int _commandTimeout;
            private volatile bool _disposed;
            private DbConnection _dbConnection;

            private const string OpAlter = "ALTER ";

            private const string OpCreate = "CREATE ";

            private const string OpDrop = "DROP ";

            private const string _OraOpComment = "COMMENT ON ";
            /// <summary>
            /// Prefix required of comment statements; MySqlDdlOps overrides it.
            /// </summary>
            protected virtual string OpComment { get { return _OraOpComment; } }

            private const string DropTableSql = "DROP TABLE ";

            internal DdlOps(Database database, long xid, int commandTimeout)
            {
                _db = database;
                _xid = xid;
                _commandTimeout = commandTimeout;
            }

            /// <summary>
            /// Does nothing on a second call. It marks the object disposed first, so DbConnection
            /// refuses to reopen afterwards.
            /// </summary>
            internal void Destroy()
            {
                if (_disposed)
                    return;
                _disposed = true;
                DbConnection connection = _dbConnection;
                if (connection != null)
                {
                    connection.Close();
                    _dbConnection = null;
                }
            }

            private DbConnection DbConnection
            {
                // Opens the connection lazily. On failure it closes the half-open connection and
                // throws NotConnectedException, leaving the field null so that a later call tries
                // again.
                get
                {
                    DbConnection connection = _dbConnection;
                    if (connection == null)
                    {
                        if (_disposed)
                            throw new ObjectDisposedException("IDdlOps", "DDL操作对象已销毁，不再可用。");
                        connection = _db.CreateConnection();
                        try
                        {
                            connection.Open();
                        }
                        catch (Exception ex)
                        {
                            if (connection != null)
                            {
                                try
                                {
                                    connection.Close();
                                }
                                catch
                                { }
                            }
                            throw new NotConnectedException(ex);
                        }
                        _dbConnection = connection;
                    }
                    return connection;
                }
            }

            private void ExecuteDdl(string sql, DaOp daOp, int timeout)
            {
                using (DbCommand command = _db.GetSqlStringCommand(sql))
                {
                    if (command == null)
                        throw Dao.DatabaseError;

                    command.CommandTimeout = timeout;
                    command.Connection = DbConnection;
                    try
                    {
                        // -1, the usual result for a statement that affects no rows, is logged as
                        // success. Any other count is only logged as a warning and is not treated
                        // as a failure.
                        if (command.ExecuteNonQuery() == -1)
                            DaLog.LogSuccess(_xid, daOp, sql);
                        else
                            DaLog.LogWarning(_xid, daOp, sql, "Invalid result.");
                    }
                    catch (Exception ex)
                    {
                        DaLog.LogFailure(_xid, daOp, sql, ex, StackTrace.ToString(true, 1));
                        throw new DaException(ex);
                    }
                }
            }

            private static void CheckSql(string sql, string op)
            {
                // Case-insensitive prefix test with no trimming, so leading whitespace fails. For
                // example "drop table t" passes for "DROP ", but " DROP TABLE t" does not.
                if (string.IsNullOrEmpty(sql) || !sql.ToUpper().StartsWith(op))
                    throw new ArgumentException("SQL 语句不是 " + op + "语句", "sql");
            }

            private static void CheckTableName(string tableName)
            {
                foreach (char ch in tableName)
                {
                    // Only letters, digits and the characters _ . $ # " ` are accepted, so spaces,
                    // semicolons and single quotes are rejected before the name is appended to
                    // DROP TABLE.
                    if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.' && ch != '$' && ch != '#' && ch != '"' && ch != '`')
                        throw new ArgumentException("表名称包含非法字符", "tableName");
                }
            }

            /// <summary>
            /// 执行标准的 Alter ddl 语句。
            /// </summary>
            /// <param name="sql">Create ALTER 语句。</param>
            public void DoAlter(string sql)
            {
                CheckSql(sql, OpAlter);

                ExecuteDdl(sql, DaOp.Alter, _commandTimeout);
            }

            /// <summary>
            /// 执行标准的 Alter ddl 语句。
            /// </summary>
            /// <param name="sql">Create ALTER 语句。</param>
            /// <param name="timeout">等候命令的时间（以秒为单位）。</param>
            public void DoAlter(string sql, int timeout)
            {
                CheckSql(sql, OpAlter);
                // Negative timeouts are rejected. The overloads without a timeout use the value
                // given at construction.
                if (timeout < 0)
                    throw new ArgumentOutOfRangeException("timeout");

                ExecuteDdl(sql, DaOp.Alter, timeout);
            }

            /// <summary>
            /// 执行标准的 create 数据定义语句。
            /// </summary>
            /// <param name="sql">create 语句。</param>
            public void DoCreate(string sql)
            {
                CheckSql(sql, OpCreate);

                ExecuteDdl(sql, DaOp.Create, _commandTimeout);
            }

            /// <summary>
            /// 执行标准的 create ddl 语句。
            /// </summary>
            /// <param name="sql">create 语句。</param>
            /// <param name="timeout">等候命令的时间（以秒为单位）。</param>
            public void DoCreate(string sql, int timeout)
            {
                CheckSql(sql, OpCreate);

                if (timeout < 0)
                    throw new ArgumentOutOfRangeException("timeout");

                ExecuteDdl(sql, DaOp.Create, timeout);
            }

            /// <summary>
            /// 执行标准的 drop ddl 语句。
            /// </summary>
            /// <param name="sql">drop 语句。</param>
            public void DoDrop(string sql)
            {
                CheckSql(sql, OpDrop);

                ExecuteDdl(sql, DaOp.Drop, _commandTimeout);
            }

            /// <summary>
            /// 执行标准的 drop ddl 语句。
            /// </summary>
            /// <param name="sql">drop 语句。</param>
            /// <param name="timeout">等候命令的时间（以秒为单位）。</param>
            public void DoDrop(string sql, int timeout)
            {
                CheckSql(sql, OpDrop);
                if (timeout < 0)
                    throw new ArgumentOutOfRangeException("timeout");

                ExecuteDdl(sql, DaOp.Drop, timeout);
            }

            /// <summary>
            /// 执行标准的 comment ddl 语句。
            /// </summary>
            /// <param name="sql">comment 语句</param>
            public void DoComment(string sql)
            {
                // The required prefix depends on the database type through OpComment.
                CheckSql(sql, OpComment);

                ExecuteDdl(sql, DaOp.Comment, _commandTimeout);
            }

            /// <summary>
            /// 执行标准的 comment ddl 语句。
            /// </summary>
            /// <param name="sql">comment 语句</param>
            /// <param name="timeout">等候命令的时间（以秒为单位）。</param>
            public void DoComment(string sql, int timeout)
            {
                CheckSql(sql, OpComment);
                if (timeout < 0)
                    throw new ArgumentOutOfRangeException("timeout");

                ExecuteDdl(sql, DaOp.Comment, timeout);
            }

            /// <summary>
            /// 执行删除数据表记录，清空数据表的操作。
            /// </summary>
            /// <param name="sql">Truncate Table语句</param>
            [Obsolete("TruncateTable 会提交事务，并且删除的数据无法恢复，谨慎使用。")]
            internal void DoTruncateTable(string sql)
            {
                // Skips the keyword check and goes straight to ExecuteDdlEx.
                ExcuteNoQuery(sql);
            }

            /// <summary>
            /// 删除数据表。
            /// </summary>
            /// <param name="tableName">要删除的数据表名称。</param>
            public void DropTable(string tableName)
            {
                // Null or empty is rejected before CheckTableName, which would fail on null.
                if (string.IsNullOrEmpty(tableName))
                    throw new ArgumentException("表名称为空引用或空字符串", "tableName");
                CheckTableName(tableName);

                // For example DropTable("SCH.T1") runs "DROP TABLE SCH.T1".
                ExecuteDdl(DropTableSql + tableName, DaOp.Drop, _commandTimeout);
            }

            /// <summary>
            /// 删除数据表。
            /// </summary>
            /// <param name="tableName">要删除的数据表名称。</param>
            /// <param name="timeout">等候命令的时间（以秒为单位）。</param>
            public void DropTable(string tableName, int timeout)
            {
                if (string.IsNullOrEmpty(tableName))
                    throw new ArgumentException("表名称为空引用或空字符串", "tableName");
                CheckTableName(tableName);
                if (timeout < 0)
                    throw new ArgumentOutOfRangeException("timeout");

                ExecuteDdl(DropTableSql + tableName, DaOp.Drop, timeout);
            }

            /// <summary>
            /// 执行操作，没有给予参数
            /// </summary>
            /// <param name="sql">dll语句</param>
            /// <param name="timeout"></param>
            internal void ExcuteNoQuery(string sql, int timeout)
            {
                // Only emptiness is checked; any statement text is accepted.
                if (string.IsNullOrEmpty(sql))
                    throw new ArgumentException("SQL 语句不是合法的ddl语句", "sql");

                ExecuteDdlEx(sql, timeout);
            }

            /// <summary>
            /// 执行操作，没有给予参数
            /// </summary>
            /// <param name="sql">dll语句</param>
            internal void ExcuteNoQuery(string sql)
            {
                if (string.IsNullOrEmpty(sql))
                    throw new ArgumentException("SQL 语句不是合法的ddl语句", "sql");

                ExecuteDdlEx(sql, _commandTimeout);
            }
            /// <summary>
            /// 执行命令，没有异常处理
            /// </summary>
            /// <param name="sql"></param>
            /// <param name="timeout"></param>
            private void ExecuteDdlEx(string sql, int timeout)
            {
                // Behaves like ExecuteDdl, but every outcome is logged under DaOp.DdlOps.
                using (DbCommand command = _db.GetSqlStringCommand(sql))
                {
                    if (command == null)
                        throw Dao.DatabaseError;
                    command.CommandTimeout = timeout;
                    command.Connection = DbConnection;
                    try
                    {
                        if (command.ExecuteNonQuery() == -1)
                            DaLog.LogSuccess(_xid, DaOp.DdlOps, sql);
                        else
                        {
                            DaLog.LogWarning(_xid, DaOp.DdlOps, sql, "Invalid result.");
                        }
                    }
                    catch (Exception ex)
                    {
                        DaLog.LogFailure(_xid, DaOp.DdlOps, sql, ex, StackTrace.ToString(true, 1));
                        throw new DaException(ex);
                    }
                }
            }
        }



        /// <summary>
        /// Same as DdlOps, except that comment statements must start with "COMMENT" without "ON".
        /// </summary>
        internal class MySqlDdlOps : DdlOps
        {
            private const string _MysqlOpComment = "COMMENT";
            protected override string OpComment { get { return _MysqlOpComment; } }

            internal MySqlDdlOps(Database database, long xid, int commandTimeout) :
                base(database, xid, commandTimeout)
            {
            }
        }

        #endregion 数据定义。

        /// <summary>
        /// Created on the first ForDdlOps call and reused until Close destroys it.
        /// </summary>
        DdlOps _ddlOps;
        public sealed override IDdlOps ForDdlOps()
        {
            DdlOps ddlOps = _ddlOps;
            if (ddlOps == null)
            {
                ddlOps = NewDdlOps();
                _ddlOps = ddlOps;
            }
            return ddlOps;
        }

        private DdlOps NewDdlOps()
        {
            // Only Oracle and MySql are supported; any other type, Sqlite included, throws
            // NotSupportedException. Close swallows that exception, but ForDdlOps passes it to the
            // caller.
            switch (this.DatabaseType)
            {
                case DatabaseType.Oracle:
                    return new DdlOps(Db, XId, DefaultCommandTimeout);
                case DatabaseType.MySql:
                    return new MySqlDdlOps(Db, XId, DefaultCommandTimeout);
                default:
                    throw new NotSupportedException("不支持其他数据库类型。");
            }
        }

        #region IBulkOps 成员
        public int ExecuteNonQuery(string sql, params BulkValuesParameter[] bulkValuesParameters)
        {
            // Uses DefaultCommandTimeout; the overload that takes a timeout is supplied by the
            // derived class.
            return ExecuteNonQuery(sql, DefaultCommandTimeout, bulkValuesParameters);
        }

        public abstract int ExecuteNonQuery(string sql, int timeout, params BulkValuesParameter[] bulkValuesParameters);
        #endregion
    }
}
