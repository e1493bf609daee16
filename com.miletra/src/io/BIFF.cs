/*
 * Builds and parses one tagged record at a time in a reusable MemoryStream. To write, call Reset,
 * set Ident, write fields through Writer, then call writeBIFF. To read, call readBIFF, then read
 * the fields back through Reader in the order they were written. Reader and Writer are created
 * lazily and cached on the same buffer, so they share its position.
 */
using System.IO;
using System.Text;

namespace com.miletra.io
{
    /// <summary>
    /// 带标记的二进制记录：一个字节的标识（Ident）、数据长度与数据。记录的数据先写入
    /// <see cref="DataStream"/>（经 <see cref="Writer"/>），再由 <see cref="writeBIFF"/> 整条写出；
    /// <see cref="readBIFF"/> 读入一条记录后由 <see cref="Reader"/> 从数据开头读。
    /// 版本 1 的长度占 2 个字节，版本 2 起占 4 个字节。
    /// </summary>
    public class BIFF
    {
        /// <summary>
        /// Holds only the data of the current record; the ident and length are not stored in it.
        /// </summary>
        private MemoryStream _data = new MemoryStream();
        private Encoding _encoding = Encoding.UTF8;
        private JavaReader _reader;
        private JavaWriter _writer;

        /// <summary>记录的标识。</summary>
        public byte Ident { get; set; }

        /// <summary>记录数据的字节数。</summary>
        public int Size
        {
            get { return (int)_data.Length; }
        }

        /// <summary>记录的数据。</summary>
        public MemoryStream DataStream
        {
            get { return _data; }
        }

        /// <summary>记录中字符串的字符集。</summary>
        public Encoding TextEncoding
        {
            get { return _encoding; }
            set
            {
                _encoding = value;
                // Dropping the cached reader and writer makes the next access create new ones with
                // the new encoding.
                _reader = null;
                _writer = null;
            }
        }

        /// <summary>从记录数据中读。</summary>
        public JavaReader Reader
        {
            get
            {
                if (_reader == null)
                {
                    _reader = new JavaReader(_data, _encoding, true);
                }
                return _reader;
            }
        }

        /// <summary>向记录数据中写。</summary>
        public JavaWriter Writer
        {
            get
            {
                if (_writer == null)
                {
                    _writer = new JavaWriter(_data, _encoding, true);
                }
                return _writer;
            }
        }

        /// <summary>清空标识与数据，以写下一条记录。</summary>
        public void Reset()
        {
            Ident = 0;
            // Length and position both go to zero, so new writes start at the beginning and Size
            // counts only the new record.
            _data.SetLength(0);
            _data.Position = 0;
        }

        /// <summary>
        /// 从 reader 读入一条记录（标识、长度、数据）到 biff，数据的读位置回到开头。
        /// </summary>
        public static void readBIFF(int version, BIFF biff, JavaReader reader)
        {
            biff.Reset();
            biff.Ident = reader.ReadByte();
            // Version 1 uses a big-endian UInt16, so the length ranges from 0 to 65535; later
            // versions use a signed Int32, and a negative value is rejected.
            int size = version <= 1 ? reader.ReadUInt16() : reader.ReadInt32();
            if (size < 0)
            {
                throw new StreamException("错误的记录长度");
            }
            // ReadBytes returns fewer bytes when the input ends, so the length check catches a
            // truncated record.
            byte[] data = reader.ReadBytes(size);
            if (data.Length < size)
            {
                throw new StreamException("数据不完整");
            }
            biff._data.Write(data, 0, data.Length);
            // Rewinding lets Reader start at the first data byte; without it, reads would begin at
            // the end of the data.
            biff._data.Position = 0;
        }

        /// <summary>
        /// 把 biff 整条记录（标识、长度、数据）写到 writer。
        /// </summary>
        public static void writeBIFF(int version, BIFF biff, JavaWriter writer)
        {
            // The writer may hold bytes that have not yet reached _data; flushing first makes Size
            // and the buffer complete.
            if (biff._writer != null)
            {
                biff._writer.Flush();
            }
            int size = biff.Size;
            writer.Write(biff.Ident);
            if (version <= 1)
            {
                // Example: a record with Ident 5 and 3 data bytes takes 1 + 2 + 3 = 6 bytes in
                // version 1, and 1 + 4 + 3 = 8 bytes in later versions.
                if (size > ushort.MaxValue)
                {
                    throw new StreamException("记录过长");
                }
                writer.Write((ushort)size);
            }
            else
            {
                writer.Write(size);
            }
            // GetBuffer returns the whole internal array, which can be longer than the data, so
            // only size bytes are written.
            writer.Write(biff._data.GetBuffer(), 0, size);
        }
    }
}
