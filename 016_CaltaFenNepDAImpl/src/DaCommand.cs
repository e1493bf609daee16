/*
 * Wraps a provider DbCommand for a data-access object. Setting the SQL text validates it first,
 * each execute prepares the command once, and execution is handed to the owning Dao. Parameters
 * live in a nested collection that is created on first use. That collection keeps the command's
 * DbParameterCollection alongside its own array of DaParameter wrappers. Add appends to both, and
 * RemoveAt by index takes the same position from both, so an index refers to matching entries in
 * each. Changing CommandText clears the prepared flag, which makes the next execute prepare again.
 */
using System;
using System.Data;
using System.Data.Common;

namespace CaltaFen.Nep.DA.Impl
{
    /// <summary>
    /// <c>DaCommand</c> 类表示由 <c>Dao.CreateCommand</c> 方法创建的数据库命令
    /// </summary>
    internal class DaCommand : IDaCommand, IDisposable
    {
        /// <summary>
        /// Owning data-access object; every Execute method and both CreateParameter overloads
        /// delegate to it.
        /// </summary>
        private readonly Dao _dao;
        private readonly DbCommand _dbCommand;
        /// <summary>
        /// Stays null until InnerGetDaoParameterCollection first runs, which happens when
        /// parameters are passed to the constructor or Parameters is read.
        /// </summary>
        private DaParameterCollection _dataParameterCollection;
        /// <summary>
        /// True once _dbCommand.Prepare has run for the current CommandText; the CommandText setter
        /// resets it.
        /// </summary>
        private bool _prepared;

        /// <summary>
        /// 初始化 <c>DaCommand</c> 类的新实例
        /// </summary>
        /// <param name="dao">拥有当前命令对象的 <see cref="IDao"/> 对象</param>
        /// <param name="dbCommand">当前命令对象引用的基本数据库命令</param>
        /// <param name="daParameters">与当前命令关联的参数对象数组</param>
        internal DaCommand(Dao dao, DbCommand dbCommand, IDaParameter[] daParameters)
        {
            if (dao == null) throw new ArgumentNullException("dao");
            if (dbCommand == null) throw new ArgumentNullException("dbCommand");
            // The command must already be bound to a connection, otherwise construction fails with
            // the property path as the parameter name.
            if (dbCommand.Connection == null) throw new ArgumentNullException("dbCommand.Connection");

            this._dao = dao;
            this._dbCommand = dbCommand;

            // Parameters are configured only after both fields are set, because the collection is
            // built from _dbCommand and _dao.
            ConfigParameters(daParameters);
        }

        /// <summary>
        /// 配置指定的参数对象数组
        /// </summary>
        /// <param name="daParameters">准备配置到命令中的参数对象数组, 可为 null 或长度为 0</param>
        private void ConfigParameters(IDaParameter[] daParameters)
        {
            // A null or empty array leaves the collection uncreated, so a command with no
            // parameters allocates nothing here.
            if ((daParameters != null) && (daParameters.Length > 0))
            {
                DaParameterCollection daParameterCollection = InnerGetDaoParameterCollection();
                DaParameter daParameter;
                foreach (IDaParameter curDaParameter in daParameters)
                {
                    // Each element must be a DaParameter, or the cast throws InvalidCastException;
                    // a null element passes the cast and then makes Add throw
                    // ArgumentNullException.
                    daParameter = (DaParameter)curDaParameter;
                    daParameterCollection.Add(daParameter);
                }
            }
        }

        /// <summary>
        /// 内部方法, 获取当前命令的参数对象的集合对象
        /// </summary>
        /// <returns><see cref="IDaParameterCollection"/></returns>
        private DaParameterCollection InnerGetDaoParameterCollection()
        {
            // 如果查询参数集合为 null 则延迟创建它的实例
            DaParameterCollection collection = _dataParameterCollection;
            if (collection == null)
            {
                collection = new DaParameterCollection(_dbCommand, _dao);

                _dataParameterCollection = collection;
            }
            return collection;
        }

        #region IDaCommand 成员

        /// <summary>
        /// 获取或设置执行 SQL 语句
        /// </summary>
        public string CommandText
        {
            get { return _dbCommand.CommandText; }
            set
            {
                // The text is checked by Dao.CheckDmlSql before it reaches the command, so text
                // rejected by the check is never stored.
                Dao.CheckDmlSql(value);
                _dbCommand.CommandText = value;
                // New text makes any earlier preparation stale, so the next execute prepares
                // again.
                _prepared = false;
            }
        }

        /// <summary>
        /// 获取或设置命令执行超时时间（以秒为单位）
        /// </summary>
        public int CommandTimeout
        {
            get { return _dbCommand.CommandTimeout; }
            set { _dbCommand.CommandTimeout = value; }
        }

        /// <summary>
        /// 获取或设置解释传递给数据库的命令类型
        /// </summary>
        /// <remarks>暂时不支持设置为存储过程类型</remarks>
        /// <exception cref="System.NotSupportedException">如果设置设置为存储过程类型</exception>
        /// <exception cref="PropertyValueException">
        /// 为命令类型属性分配的值为空引用
        /// </exception>
        public DaCommandType CommandType
        {
            // The provider's CommandType is mapped back to a DaCommandType through ValueOf on
            // every read.
            get { return DaCommandType.ValueOf(_dbCommand.CommandType); }
            set
            {
                if (value == null) throw new PropertyValueException("为命令类型属性分配的值为空引用");
                // StoredProcedure is refused, so only the other command types are ever passed to
                // the underlying command.
                if (value == DaCommandType.StoredProcedure)
                {
                    throw new NotSupportedException("暂时不支持的命令类型：" + DaCommandType.StoredProcedure);
                }

                _dbCommand.CommandType = value.Value;
            }
        }

        /// <summary>
        /// 获取参数对象的集合对象
        /// </summary>
        /// <returns><see cref="IDaParameterCollection"/></returns>
        public IDaParameterCollection Parameters
        {
            get { return InnerGetDaoParameterCollection(); }
        }

        /// <summary>
        /// 准备命令的执行
        /// </summary>
        public void Prepare()
        {
            // Prepare reaches the provider only once per CommandText; repeated executions with
            // unchanged text skip it.
            if (_prepared == false)
            {
                _dbCommand.Prepare();
                _prepared = true;
            }
        }

        /// <summary>
        /// 取消此命令的执行
        /// </summary>
        public void Cancel()
        {
            _dbCommand.Cancel();
        }

        /// <summary>
        /// 创建一个新的参数对象实例
        /// </summary>
        public IDaParameter CreateParameter()
        {
            return _dao.CreateParameter();
        }
        /// <summary>
        /// 创建一个新的参数对象实例
        /// </summary>
        public IDaParameter CreateParameter(string parameterName, DbType dbType, object parameterValue)
        {
            return _dao.CreateParameter(parameterName, dbType, parameterValue);
        }

        /// <summary>
        /// 执行一个SQL语句，返回实际受影响的行数
        /// </summary>
        public int ExecuteNonQuery()
        {
            // Each execute prepares first and then hands the raw DbCommand, not this wrapper, to
            // the Dao.
            Prepare();
            return _dao.ExecNonQuery(_dbCommand);
        }

        /// <summary>
        /// 执行一个SQL语句，并且返回一个与数据库相连接的，仅能向前读取的结果集
        /// </summary>
        public IDaReader ExecuteReader()
        {
            Prepare();
            // The reader produced by the Dao is wrapped in a DaReader before it is returned.
            return new DaReader(_dao.ExecReader(_dbCommand));
        }

        /// <summary>
        /// 执行一个SQL语句，返回第一行第一列的结果，也就是 System.Object
        /// </summary>
        public object ExecuteScalar()
        {
            Prepare();
            return _dao.ExecScalar(_dbCommand);
        }

        /// <summary>
        /// 执行一个SQL语句，返回 System.Data.DataSet
        /// </summary>
        /// <returns>返回 System.Data.DataSet</returns>
        public DataSet ExecuteDataSet()
        {
            Prepare();
            return _dao.ExecDataSet(_dbCommand);
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The connection reference is cleared before the command is disposed; this method does
            // not close or dispose the connection itself.
            if (_dbCommand.Connection != null) _dbCommand.Connection = null;
            _dbCommand.Dispose();
        }
        #endregion

        /// <summary>
        /// <c>DaParameterCollection</c> 类表示与某个 SQL 语句或存储过程相关联的一组参数
        /// </summary>
        /// <remarks>
        /// 此类的所有公共成员均不是线程安全的（索引器不在内）
        /// </remarks>
        /// <seealso cref="IDaParameterCollection"/>
        /// <seealso cref="IDaParameter"/>
        protected class DaParameterCollection : IDaParameterCollection
        {
            /// <summary>
            /// Wrapper array kept in step with _dbpc; only the first _pcount slots are in use, and
            /// it starts with 8 slots.
            /// </summary>
            private DaParameter[] _parameters = new DaParameter[DefaultCapacity];
            private const int DefaultCapacity = 8;

            private readonly DbParameterCollection _dbpc;
            private readonly Dao _dao;
            /// <summary>
            /// Number of live entries in _parameters, which is also the bound for every index
            /// check.
            /// </summary>
            private int _pcount;

            internal DaParameterCollection(DbCommand dbCommand, Dao dao)
            {
                if (dbCommand == null) throw new ArgumentNullException("dbCommand");
                if (dao == null) throw new ArgumentNullException("dao");

                // The command's own parameter collection is held, so changes made through it reach
                // the command directly.
                this._dbpc = dbCommand.Parameters;
                this._dao = dao;
            }

            private void AddDaParameterWithoutCheck(DaParameter daParameter)
            {
                DaParameter[] newDaParameters = _parameters;
                int oldCount = _pcount;

                // A full array doubles in size: the 9th Add copies 8 entries into a new 16-slot
                // array before storing the new one.
                if (newDaParameters.Length == oldCount)
                {
                    newDaParameters = new DaParameter[oldCount << 1];
                    Array.Copy(_parameters, 0, newDaParameters, 0, oldCount);
                    _parameters = newDaParameters;
                }

                newDaParameters[oldCount] = daParameter;
                _pcount++;
            }

            private void RemoveDaParameterWithoutCheck(int index)
            {
                // 这里避免使用 Array.Copy 的 sourceIndex + length = 数组上限, 并且 copyIndex + length 大于目标数组上限的边界条件

                int last = _pcount - 1;
                // Example: with _pcount 5, removing index 1 gives last 4 and copies 3 entries from
                // slots 2..4 into 1..3, then clears slot 4; removing the last entry skips the
                // copy.
                if (index < last)
                {
                    Array.Copy(_parameters, index + 1, _parameters, index, last - index);
                }
                _parameters[last] = null;
                _pcount--;
            }

            private int LocateDaParameter(string parameterName, out DaParameter daParameter)
            {
                if (_pcount > 0)
                {
                    int count = _pcount;
                    DaParameter[] parameters = _parameters;
                    for (int index = 0; index < count; index++)
                    {
                        // Names are compared ordinal and case-insensitive, and the first match
                        // wins; with no match the method returns -1 and a null parameter.
                        if (string.Equals(parameterName, parameters[index].ParameterName, StringComparison.OrdinalIgnoreCase))
                        {
                            daParameter = parameters[index];
                            return index;
                        }
                    }
                }
                daParameter = null;
                return -1;
            }


            internal DaParameter GetParameter(int index)
            {
                // Both the index and the count appear in the message, for example index 3 with 2
                // parameters.
                if ((index < 0) || (index >= _pcount)) throw new ArgumentOutOfRangeException(string.Format("索引超出了合适的范围，索引值：{0}，参数总个数：{1}", index,_pcount));
                return _parameters[index];
            }

            internal void SetParameter(int index, DaParameter daParameter)
            {
                if ((index < 0) || (index >= _pcount)) throw new ArgumentOutOfRangeException(string.Format("索引超出了合适的范围，索引值：{0}，参数总个数：{1}", index, _pcount));
                if (daParameter == null) throw new ArgumentNullException("daParameter");

                // Replacement happens at the same position in both collections, so their positions
                // stay matched.
                _dbpc[index] = daParameter.DbParameter;
                _parameters[index] = daParameter;
            }


            internal DaParameter GetParameter(string parameterName)
            {
                DaParameter daParameter;
                // A missing name returns null rather than throwing, because the index from
                // LocateDaParameter is ignored.
                LocateDaParameter(parameterName, out daParameter);
                return daParameter;
            }

            internal void SetParameter(string parameterName, DaParameter daParameter)
            {
                if (daParameter == null) throw new ArgumentNullException("daParameter");
                // The key must match the parameter's own name (case-insensitive), so one name
                // cannot be stored under another.
                if (!string.Equals(parameterName, daParameter.ParameterName, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("提供的参数名与提供的参数对象的参数名不匹配");

                // The provider indexer is set by name and then read back. The wrapper array is
                // updated only if the provider now holds this exact DbParameter.
                _dbpc[parameterName] = daParameter.DbParameter;

                DbParameter dbParameter = _dbpc[parameterName];
                if ((dbParameter != null) && (dbParameter == daParameter.DbParameter))
                {
                    int count = _pcount;
                    DaParameter[] parameters = _parameters;
                    for (int index = 0; index < count; index++)
                    {
                        if (string.Equals(
                            parameterName,
                            parameters[index].ParameterName,
                            StringComparison.OrdinalIgnoreCase)
                            )
                        {
                            // An existing wrapper with the same name is replaced in place;
                            // otherwise the new wrapper is appended below.
                            parameters[index] = daParameter;
                            return;
                        }
                    }
                    AddDaParameterWithoutCheck(daParameter);
                }
            }
            #region IDaoParameterCollection 成员

            public IDaParameter this[int index]
            {
                get { return GetParameter(index); }
                // The value must be a DaParameter, or the cast throws InvalidCastException.
                set { SetParameter(index, (DaParameter)value); }
            }

            public IDaParameter this[string parameterName]
            {
                get { return GetParameter(parameterName); }
                set { SetParameter(parameterName, (DaParameter)value); }
            }

            #endregion

            internal void Add(DaParameter daParameter)
            {
                if (daParameter == null) throw new ArgumentNullException("daParameter");

                // The provider collection is updated first, so if its Add throws, the wrapper
                // array and count are left unchanged.
                _dbpc.Add(daParameter.DbParameter);
                AddDaParameterWithoutCheck(daParameter);
            }

            #region IDaoParameterCollection 成员

            public void Add(IDaParameter daParameter)
            {
                Add((DaParameter)daParameter);
            }

            public void Add(string parameterName, DbType dbType, object parameterValue)
            {
                // The parameter is built by the Dao and then added through the same path as an
                // explicitly created one.
                Add((DaParameter)_dao.CreateParameter(parameterName, dbType, parameterValue));
            }

            public void Clear()
            {
                _dbpc.Clear();
                _pcount = 0;
                // Clear replaces the array with a fresh 8-slot one, so a grown array is not kept.
                _parameters = new DaParameter[DefaultCapacity];
            }

            public bool Contains(string parameterName)
            {
                DaParameter temp;
                return LocateDaParameter(parameterName, out temp) >= 0;
            }

            public void CopyTo(Array array, int index)
            {
                // Only live entries are copied, and an empty collection copies nothing, even when
                // index is at the end of the target array.
                if (_pcount > 0)
                {
                    // 这样写是为了避免系统抛出 ArgumentException 异常
                    Array.Copy(_parameters, 0, array, index, _pcount);
                }
            }

            /// <summary>
            /// Reports the wrapper count, which matches the provider collection while both are
            /// changed through this class.
            /// </summary>
            public int Count
            {
                get { return _pcount; }
            }

            /// <summary>
            /// Returns -1 when no parameter has the name, using the same case-insensitive match as
            /// Contains.
            /// </summary>
            public int IndexOf(string parameterName)
            {
                DaParameter temp;
                return LocateDaParameter(parameterName, out temp);
            }

            public void RemoveAt(int index)
            {
                // The range is checked before either collection is touched, so a bad index changes
                // nothing.
                if ((index < 0) || (index >= _pcount)) throw new ArgumentOutOfRangeException(string.Format("索引超出了合适的范围，索引值：{0}，参数总个数：{1}", index, _pcount));

                _dbpc.RemoveAt(index);
                RemoveDaParameterWithoutCheck(index);
            }

            public void RemoveAt(string parameterName)
            {
                DaParameter temp;
                int index = LocateDaParameter(parameterName, out temp);
                if (index >= 0)
                {
                    // The provider entry is removed by name, while the wrapper is removed at the
                    // index found by the case-insensitive search.
                    _dbpc.RemoveAt(parameterName);
                    RemoveDaParameterWithoutCheck(index);
                }
            }

            #endregion
        }
    }
}
