/*
 * Holds one unit of wire data as a byte slice (array, offset, size) and converts primitives and
 * UTF-8 strings to and from bytes. Numbers and booleans go through BitConverter, so their layout
 * follows the machine's byte order. The value getters read from Offset and ignore Size. A null
 * string becomes an empty token, and an empty token reads back as null, so null and the empty
 * string cannot be told apart.
 */
using System;
using System.IO;
using System.Text;

namespace CaltaFen.ROL.Remoting.IO
{
    /// <summary>
    /// 通讯对象
    /// </summary>
    public class Token
    {
        private readonly byte[] _data;
        private readonly int _offset;
        private readonly int _size;

        public int Offset { get { return _offset; } }
        public int Size { get { return _size; } }
        public byte[] Data { get { return _data; } }

        /// <summary>
        /// The array is stored as given, so later changes to it show through the token.
        /// </summary>
        public Token(byte[] data, int offset, int size)
        {
            this._data = data;
            this._offset = offset;
            this._size = size;
        }

        public Token(byte[] data)
            : this(data, 0, data.Length)
        {
        }

        /// <summary>
        /// Produces a 4-byte token; RtcpMessageHandler writes call ids and its 0/1 call-or-reply
        /// flag this way.
        /// </summary>
        public Token(int data)
            : this(BitConverter.GetBytes(data))
        {
        }

        public Token(long data)
            : this(BitConverter.GetBytes(data))
        {
        }

        public Token(double data)
            : this(BitConverter.GetBytes(data))
        {
        }

        public Token(float data)
            : this(BitConverter.GetBytes(data))
        {
        }

        public Token(bool data)
            : this(BitConverter.GetBytes(data))
        {
        }

        public Token(string data)
        {
            if (data == null)
            {
                this._data = new byte[0];
                this._offset = 0;
                this._size = 0;
                return;
            }
            this._data = Encoding.UTF8.GetBytes(data);
            this._offset = 0;
            this._size = this._data.Length;
        }

        /// <summary>
        /// 从流中读取数据
        /// </summary>
        /// <param name="stream"></param>
        public Token(Stream stream)
        {
            this._offset = 0;
            // The buffer is sized to the bytes left after Position. Read may return fewer, and
            // Size then records the number actually read.
            this._size = (int) (stream.Length - stream.Position);
            this._data = new byte[this._size];
            this._size = stream.Read(_data, 0, this._size);
        }

        public int IntegerValue
        {
            get
            {
                // Needs at least 4 bytes from Offset; BitConverter throws when fewer remain.
                return BitConverter.ToInt32(this._data, this._offset);
            }
        }

        public long LongValue
        {
            get
            {
                return BitConverter.ToInt64(this._data, this._offset);
            }
        }

        public float FloatValue
        {
            get
            {
                return BitConverter.ToSingle(this._data, this._offset);
            }
        }

        public double DoubleValue
        {
            get
            {
                return BitConverter.ToDouble(this._data, this._offset);
            }
        }

        public bool BooleanValue
        {
            get
            {
                return BitConverter.ToBoolean(this._data, this._offset);
            }
        }

        public string StringValue
        {
            get
            {
                // Returns null for an empty token, matching the null-string constructor.
                if (this._size <= 0)
                {
                    return null;
                }
                return Encoding.UTF8.GetString(this._data, this._offset, this._size);
            }
        }
    }
}
