using System;
using System.Text;
using System.Data;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据读取器代理
    /// 主要是为了屏蔽旧版本的代码
    /// 以便最大程度兼容原始接口
    /// 降低风险
    /// 
    /// 之所以使用类而不是接口
    /// 是因为使用类可以添加隐式转换
    ///   可以尽量的不改动代码
    /// 
    /// </summary>
    public class DataReaderProxy
    {
        /// <summary>
        /// 数据读取器
        /// </summary>
        IDataReader dr;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dr"></param>
        public DataReaderProxy( IDataReader dr )
        {
            // Wraps the reader without taking ownership of it; the caller still has to call Close.
            this.dr = dr;
        }

        /// <summary>
        /// 读取指定列的值
        /// </summary>
        public object this[int i]
        {
            get
            {
                return dr[i];
            }
        }
        /// <summary>
        /// 关闭数据读取器
        /// </summary>
        public void Close()
        {
            dr.Close();
        }

        /// <summary>
        /// 读取下一行
        /// </summary>
        /// <returns></returns>
        public bool Read()
        {
            return dr.Read();
        }

        /// <summary>
        /// 读取int类型列[i]的值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public int GetInt32(int i)
        {
            // The typed getters return a default value for a NULL column: 0, "", DateTime.MinValue
            // or false. This means a stored NULL cannot be told apart from a real zero or empty
            // value.
            if (!dr.IsDBNull(i))
                return dr.GetInt32(i);

            return 0;
        }

        /// <summary>
        /// 读取short类型列[i]的值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public short GetInt16(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetInt16(i);

            return 0;
        }

        /// <summary>
        /// 读取long类型列[i]的值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public long GetInt64(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetInt64(i);

            return 0;
        }

        /// <summary>
        /// 读取string类型列[i]的值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public string GetString(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetString(i);

            return "";
        }

        /// <summary>
        /// 读取float类型列[i]的值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public float GetFloat(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetFloat(i);

            return 0;
        }

        /// <summary>
        /// 读取Guid类型列[i]的值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public Guid GetGuid(int i)
        {
            // Unlike the typed getters above, GetGuid, GetBytes and GetByte pass a NULL column
            // straight through to the reader without a NULL check.
            return dr.GetGuid(i);
        }

        /// <summary>
        /// 读取DateTime类型列[i]的值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public DateTime GetDateTime(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetDateTime(i);

            return DateTime.MinValue;
        }

        /// <summary>
        /// 读取decimal类型值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public decimal GetDecimal(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetDecimal(i);

            return 0;
        }

        /// <summary>
        /// 读取double类型值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public double GetDouble(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetDouble(i);

            return 0;
        }

        /// <summary>
        /// 读取布尔值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public bool GetBoolean(int i)
        {
            if (!dr.IsDBNull(i))
                return dr.GetBoolean(i);
            return false;
        }

        /// <summary>
        /// 读取字节数组
        /// </summary>
        /// <param name="i"></param>
        /// <param name="fieldOffset"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferoffset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return dr.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        /// <summary>
        /// 读取字节
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public byte GetByte(int i)
        {
            return dr.GetByte(i);
        }
        /// <summary>
        /// 读取指定列的值
        /// </summary>
        public object this[string name]
        {
            get
            {
                return dr[name];
            }
        }
    }
}
