/*
 * Reads all text lines from a ReadWriteStream's underlying stream the first time lines() is
 * called, then caches them. Reading starts at the stream's current position and detects the
 * encoding from a byte order mark, defaulting to UTF-8. Reset drops both the cached lines and the
 * stream, so any later lines() call throws instead of re-reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace com.miletra.io.inifile
{
    /// <summary>
    /// ini 文件文本的缓冲：从 ReadWriteStream 的当前位置读出全部文本行（UTF-8，有 BOM 时按 BOM）。
    /// 流不被关闭。
    /// </summary>
    public class StreamIniBuffer
    {
        private ReadWriteStream _stream;

        /// <summary>
        /// Null until the first lines() call, and null again after Reset.
        /// </summary>
        private List<string> _lines;

        public StreamIniBuffer(ReadWriteStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            _stream = stream;
        }

        /// <summary>文本的各行；第一次取时从流中读出。</summary>
        public IList<string> lines()
        {
            if (_lines == null)
            {
                // Reached only when nothing is cached; after Reset the stream reference is null,
                // so this throws.
                if (_stream == null || _stream.BaseStream == null)
                {
                    throw new StreamException("缓冲已释放");
                }
                _lines = new List<string>();
                // The reader is never disposed, so the underlying stream stays open for its owner.
                StreamReader reader = new StreamReader(_stream.BaseStream, Encoding.UTF8, true);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    _lines.Add(line);
                }
            }
            // The same list instance is returned on every call, so changes a caller makes to it
            // show up in later calls.
            return _lines;
        }

        /// <summary>放开读出的文本和流。</summary>
        public void Reset()
        {
            _lines = null;
            _stream = null;
        }
    }
}
