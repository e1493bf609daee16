/*
 * Wraps the byte array handed in by FileDataAccess.Find, storing the reference as given.
 */
namespace com.miletra.io
{
    /// <summary>
    /// 文件容器（FileDataAccess）中取出的一个文件的内容。
    /// </summary>
    public class FileData
    {
        private readonly byte[] _data;

        public FileData(byte[] data)
        {
            _data = data;
        }

        /// <summary>文件内容。</summary>
        public byte[] Data
        {
            get { return _data; }
        }
    }
}
