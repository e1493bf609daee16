/*
 * Overrides BinaryReader's multi-byte reads to reverse the bytes on little-endian machines, and
 * replaces ReadString's length format with a 4-byte big-endian length. Single-byte reads such as
 * ReadByte and ReadBoolean are inherited unchanged. Every overridden read goes through
 * ReadExactly, so short input throws StreamException instead of yielding a partial value.
 */
using System;
using System.IO;
using System.Text;

namespace com.miletra.io
{
    /// <summary>
    /// 按 Java 数据流的格式读取：数值为高位在前（big-endian），字符串为 4 字节长度（-1 表示 null）
    /// 加上按 <see cref="TextEncoding"/> 编码的字节。与 <see cref="JavaWriter"/> 写出的数据对应。
    /// </summary>
    public class JavaReader : BinaryReader
    {
        /// <summary>
        /// With this constructor leaveOpen is false, so disposing the reader also closes the
        /// stream.
        /// </summary>
        public JavaReader(Stream input, Encoding encoding)
            : this(input, encoding, false)
        {
        }

        public JavaReader(Stream input, Encoding encoding, bool leaveOpen)
            : base(input, encoding, leaveOpen)
        {
            TextEncoding = encoding;
        }

        /// <summary>读写字符串所用的字符集。</summary>
        public Encoding TextEncoding { get; private set; }

        private byte[] ReadExactly(int count)
        {
            byte[] data = ReadBytes(count);
            // BinaryReader.ReadBytes returns a shorter array at the end of the stream instead of
            // throwing; this check turns that case into an error.
            if (data.Length < count)
            {
                throw new StreamException("数据不完整");
            }
            return data;
        }

        private byte[] ReadBigEndian(int count)
        {
            byte[] data = ReadExactly(count);
            // Example: input bytes 00 00 01 02 become 02 01 00 00 on a little-endian machine,
            // which BitConverter reads as the Int32 258.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(data);
            }
            return data;
        }

        public override short ReadInt16()
        {
            return BitConverter.ToInt16(ReadBigEndian(2), 0);
        }

        public override ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(ReadBigEndian(2), 0);
        }

        public override int ReadInt32()
        {
            return BitConverter.ToInt32(ReadBigEndian(4), 0);
        }

        public override uint ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadBigEndian(4), 0);
        }

        public override long ReadInt64()
        {
            return BitConverter.ToInt64(ReadBigEndian(8), 0);
        }

        public override float ReadSingle()
        {
            return BitConverter.ToSingle(ReadBigEndian(4), 0);
        }

        public override double ReadDouble()
        {
            return BitConverter.ToDouble(ReadBigEndian(8), 0);
        }

        /// <summary>
        /// 读取 <see cref="JavaWriter.Write(string)"/> 写出的字符串；写入的是 null 时返回 null。
        /// </summary>
        public override string ReadString()
        {
            int length = ReadInt32();
            // Any negative length, not only -1, yields null; a length of 0 yields the empty
            // string.
            if (length < 0)
            {
                return null;
            }
            // The length counts bytes, not characters, so multi-byte text decodes correctly only
            // with the encoding it was written in.
            return TextEncoding.GetString(ReadExactly(length));
        }

        /// <summary>
        /// 读取 length 个字节的定长字符串（不带长度），如记录头的标志。
        /// </summary>
        public string ReadStringData(int length)
        {
            // No length is read, so the caller must already know the byte count, for example for a
            // fixed-width value written by WriteStringData.
            return TextEncoding.GetString(ReadExactly(length));
        }
    }
}
