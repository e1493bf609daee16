/*
 * Mirror of JavaReader: each multi-byte number is converted to bytes with BitConverter, reversed
 * into big-endian order on little-endian machines, and written raw. Bytes and booleans use the
 * inherited single-byte writes. Strings carry a 4-byte byte length so that JavaReader.ReadString
 * can read them back, including null.
 */
using System;
using System.IO;
using System.Text;

namespace com.miletra.io
{
    /// <summary>
    /// 按 Java 数据流的格式写出：数值为高位在前（big-endian），字符串为 4 字节长度（null 写为 -1）
    /// 加上按 <see cref="TextEncoding"/> 编码的字节。由 <see cref="JavaReader"/> 读回。
    /// </summary>
    public class JavaWriter : BinaryWriter
    {
        public JavaWriter(Stream output, Encoding encoding)
            : this(output, encoding, false)
        {
        }

        public JavaWriter(Stream output, Encoding encoding, bool leaveOpen)
            : base(output, encoding, leaveOpen)
        {
            TextEncoding = encoding;
        }

        /// <summary>读写字符串所用的字符集。</summary>
        public Encoding TextEncoding { get; private set; }

        private void WriteBigEndian(byte[] data)
        {
            if (BitConverter.IsLittleEndian)
            {
                // The arrays come fresh from BitConverter.GetBytes, so reversing them in place
                // affects nothing else; for example, 258 is written as 00 00 01 02.
                Array.Reverse(data);
            }
            base.Write(data);
        }

        public override void Write(short value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public override void Write(ushort value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public override void Write(int value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public override void Write(uint value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public override void Write(long value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public override void Write(float value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public override void Write(double value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// 写出字符串：字节长度，再写字节；null 只写长度 -1。
        /// </summary>
        public override void Write(string value)
        {
            if (value == null)
            {
                // This calls the Int32 overload, so a null string takes exactly four bytes, FF FF
                // FF FF.
                Write(-1);
                return;
            }
            byte[] data = TextEncoding.GetBytes(value);
            // The length is the encoded byte count: in UTF-8, "ab" is written as 00 00 00 02
            // followed by two bytes, and a non-ASCII character adds more than one byte.
            Write(data.Length);
            base.Write(data);
        }

        /// <summary>
        /// 写出字符串的字节，不带长度（定长数据，如记录头的标志）。
        /// </summary>
        public void WriteStringData(string value)
        {
            // With no length written, the reader must already know the byte count, which depends
            // on the encoding and not on value.Length.
            base.Write(TextEncoding.GetBytes(value));
        }
    }
}
