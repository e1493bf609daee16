/*
 * Wraps a data reader behind IDaReader and forwards every call unchanged. Reading rows, moving
 * between result sets and releasing the reader all act on the wrapped instance, and the wrapper
 * keeps no state beyond that reference.
 */
using System;
using System.Data;

namespace CaltaFen.Nep.DA.Impl
{
    /// <summary>
    /// <c>DaReader</c> 类包装由 <c>Dao.ExecReader</c> 返回的数据读取器，作为 <see cref="IDaReader"/> 交给调用者；
    /// 每个成员都直接转给被包装的读取器。
    /// </summary>
    internal class DaReader : IDaReader
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, so no member needs its own null
        /// check.
        /// </summary>
        private readonly IDataReader _dataReader;

        /// <summary>
        /// 初始化 <c>DaReader</c> 类的新实例
        /// </summary>
        /// <param name="dataReader">被包装的数据读取器</param>
        internal DaReader(IDataReader dataReader)
        {
            // A missing reader fails here at once with ArgumentNullException rather than later on
            // the first Read.
            if (dataReader == null) throw new ArgumentNullException("dataReader");
            this._dataReader = dataReader;
        }

        #region IDataReader 成员

        public int Depth { get { return _dataReader.Depth; } }

        public bool IsClosed { get { return _dataReader.IsClosed; } }

        public int RecordsAffected { get { return _dataReader.RecordsAffected; } }

        /// <summary>
        /// Ends reading on the wrapped reader. Dispose below also releases it, which is what a
        /// using block calls.
        /// </summary>
        public void Close()
        {
            _dataReader.Close();
        }

        public DataTable GetSchemaTable()
        {
            return _dataReader.GetSchemaTable();
        }

        /// <summary>
        /// Moves to the next result set of a batch and returns false when none is left.
        /// </summary>
        public bool NextResult()
        {
            return _dataReader.NextResult();
        }

        /// <summary>
        /// Returns false once the rows are exhausted. DaoQuery.Query loops on this and reads fields
        /// only while it is true.
        /// </summary>
        public bool Read()
        {
            return _dataReader.Read();
        }

        #endregion

        #region IDataRecord 成员

        public int FieldCount { get { return _dataReader.FieldCount; } }

        public object this[int i] { get { return _dataReader[i]; } }

        /// <summary>
        /// Lookup by column name. DaoQuery's Str, Int, Dbl and Date read every value through this
        /// indexer.
        /// </summary>
        public object this[string name] { get { return _dataReader[name]; } }

        public bool GetBoolean(int i) { return _dataReader.GetBoolean(i); }

        public byte GetByte(int i) { return _dataReader.GetByte(i); }

        /// <summary>
        /// Copies up to length bytes of field i, starting at fieldOffset, into buffer at
        /// bufferoffset, and returns the count the wrapped reader reports.
        /// </summary>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return _dataReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i) { return _dataReader.GetChar(i); }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return _dataReader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        public IDataReader GetData(int i) { return _dataReader.GetData(i); }

        public string GetDataTypeName(int i) { return _dataReader.GetDataTypeName(i); }

        public DateTime GetDateTime(int i) { return _dataReader.GetDateTime(i); }

        public decimal GetDecimal(int i) { return _dataReader.GetDecimal(i); }

        public double GetDouble(int i) { return _dataReader.GetDouble(i); }

        public Type GetFieldType(int i) { return _dataReader.GetFieldType(i); }

        public float GetFloat(int i) { return _dataReader.GetFloat(i); }

        public Guid GetGuid(int i) { return _dataReader.GetGuid(i); }

        public short GetInt16(int i) { return _dataReader.GetInt16(i); }

        public int GetInt32(int i) { return _dataReader.GetInt32(i); }

        public long GetInt64(int i) { return _dataReader.GetInt64(i); }

        public string GetName(int i) { return _dataReader.GetName(i); }

        public int GetOrdinal(string name) { return _dataReader.GetOrdinal(name); }

        public string GetString(int i) { return _dataReader.GetString(i); }

        public object GetValue(int i) { return _dataReader.GetValue(i); }

        public int GetValues(object[] values) { return _dataReader.GetValues(values); }

        /// <summary>
        /// The typed getters above hand DBNull handling to the wrapped reader, so test a nullable
        /// column here first.
        /// </summary>
        public bool IsDBNull(int i) { return _dataReader.IsDBNull(i); }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// 释放被包装的读取器，同时关闭它
        /// </summary>
        public void Dispose()
        {
            _dataReader.Dispose();
        }

        #endregion
    }
}
