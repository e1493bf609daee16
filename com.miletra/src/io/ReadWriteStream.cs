/*
 * Holds a non-null stream reference until Reset clears it; nothing here reads, writes, flushes or
 * disposes the stream.
 */
using System;
using System.IO;

namespace com.miletra.io
{
    /// <summary>
    /// 包装一个可读写的流，供读写缓冲（如 inifile.StreamIniBuffer）使用。流仍归调用方所有：
    /// Reset 只放开对它的引用，不关闭它。
    /// </summary>
    public class ReadWriteStream
    {
        private Stream _stream;

        public ReadWriteStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            _stream = stream;
        }

        /// <summary>被包装的流；Reset 之后为 null。</summary>
        public Stream BaseStream
        {
            get { return _stream; }
        }

        /// <summary>放开被包装的流。</summary>
        public void Reset()
        {
            // After this call BaseStream returns null, so callers must check it before use; the
            // stream itself is left open.
            _stream = null;
        }
    }
}
