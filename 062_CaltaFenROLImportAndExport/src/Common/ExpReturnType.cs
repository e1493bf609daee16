using System;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    /// <summary>
    /// 数据导出Guid的返回值类
    /// </summary>
    public class ExpReturnType
    {
        /// <summary>
        /// Guid
        /// </summary>
        private Guid _guid;
        /// <summary>
        /// 在数据库中创建的文件的Guid
        /// </summary>
        public Guid guid
        {
            // The summary says this is the Guid of a file created in the database; this class only
            // holds it.
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// 导出的数据流
        /// </summary>
        private byte[] _ExportData;

        /// <summary>
        /// 导出的数据流
        /// </summary>
        public byte[] ExportData
        {
            get { return _ExportData; }
            set { _ExportData = value; }
        }

        /// <summary>
        /// 总文件长度
        /// </summary>
        private int _totalCount;

        /// <summary>
        /// 总文件长度
        /// </summary>
        public int TotalCount
        {
            // Stored as int, so a length above int.MaxValue (about 2.1 GB) cannot be represented
            // here.
            get { return _totalCount; }
            set { _totalCount = value; }
        }

        /// <summary>
        /// 导出的长度
        /// </summary>
        private int _readLength;
        /// <summary>
        /// 正在导出的文件长度
        /// </summary>
        public int ReadLength
        {
            // Callers compare this with TotalCount to track progress; nothing here keeps it at or
            // below that value.
            get { return _readLength; }
            set { _readLength = value; }
        }
    }
}
