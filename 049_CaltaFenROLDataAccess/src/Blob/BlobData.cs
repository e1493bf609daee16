/*
 * Keeps a binary field value both as raw bytes and as a model decoded by subclasses, and converts
 * between the two lazily. LoadData stores bytes and calls DecodeDataBytes. Subclasses report model
 * edits through BlobDataChanged, and the next read of DataBytes calls EncodeDataBytes to rebuild
 * the bytes. BlobDataWithInfoHeader adds a fixed-width length prefix followed by a JSON info
 * object, which subclasses write with EncodeHeadInfo and read back with DecodeHeadInfo.
 */
using System;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.DataAccess.Blob
{
    public class BlobData : IDisposable
    {
        #region Readonly & Constant

        /// <summary>
        /// Shared sentinel for no data. It is stored in place of null or empty arrays and
        /// recognized by reference, so DataBytes can return null for it.
        /// </summary>
        private static readonly byte[] EmptyData = new byte[0];

        #endregion

        #region Fields

        private byte[] _data = EmptyData;
        /// <summary>
        /// Set when the decoded model has changed since the bytes were last built.
        /// </summary>
        private bool _needEncode;

        #endregion

        #region Property

        public bool Modified { get; private set; }

        public byte[] DataBytes
        {
            get
            {
                if (_needEncode)
                {
                    var data = EncodeDataBytes();
                    // Cleared only after encoding, because encoding may itself raise change
                    // notifications that set this flag again.
                    _needEncode = false;
                    _data = data ?? EmptyData;
                }
                return ReferenceEquals(EmptyData, _data) ? null : _data;
            }
            set
            {
                var newData = value ?? EmptyData;
                // Null is treated as empty. Identical bytes are ignored unless an encode is
                // pending, so setting the same value leaves Modified unchanged.
                if (_needEncode || !BytesEqual(_data, newData))
                {
                    LoadData(newData);
                    // Must follow LoadData, which resets Modified to false.
                    Modified = true;
                }
            }
        }

        #endregion

        #region Method

        public void LoadData(byte[] data)
        {
            _data = data == null || data.Length == 0 ? EmptyData : data;
            DecodeDataBytes(_data);
            // Reset after decoding, so notifications fired while a subclass rebuilds its model
            // don't leave freshly loaded data marked as modified or pending encode.
            Modified = false;
            _needEncode = false;
        }

        protected void BlobDataChanged(object sender)
        {
            _needEncode = true;
            Modified = true;
        }

        #endregion

        #region Over writable members

        protected virtual byte[] EncodeDataBytes()
        {
            return null;
        }

        protected virtual void DecodeDataBytes(byte[] newData)
        {
        }

        #endregion

        #region 重载Object类的一些方法

        public override int GetHashCode()
        {
            var data = DataBytes;
            var hashCode = 0;
            if (data == null)
            {
                return hashCode;
            }
            for (int i = 0, n = data.Length; i < n; i++)
            {
                hashCode <<= 5 + data[i];
            }
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            return obj is BlobData && Equals((BlobData)obj);
        }

        public bool Equals(BlobData other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Compares the stored arrays directly, without encoding any pending change first.
            return BytesEqual(_data, other._data);
        }

        public static bool BytesEqual(byte[] data1, byte[] data2)
        {
            if (data1.Length != data2.Length)
            {
                return false;
            }
            for (int i = 0, n = data1.Length; i < n; i++)
            {
                if (data1[i] != data2[i])
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region IDisposable 成员

        public virtual void Dispose()
        {
            _data = null;
        }

        #endregion
    }

    public class BlobDataWithInfoHeader : BlobData
    {
        #region Fields

        protected JsonObject _infoData = new JsonObject();

        #endregion

        #region Method

        /// <summary>
        /// HeaderFormat is a const, so it is usable here even though it is declared later. For 0
        /// this gives the 24-character prefix HeaderLength:0000000000, which serves as a
        /// placeholder and as the number of bytes to read when decoding.
        /// </summary>
        private static readonly string HeaderData = 0.ToString(HeaderFormat);

        private const string HeaderFormat = "'HeaderLength:'0000000000','";

        protected byte[] EncodeHeadInfo()
        {
            // The zero placeholder goes first so the total length, which includes the prefix
            // itself, can be measured before the real prefix is written.
            var fileHeadData = HeaderData + (string)_infoData;
            var fileInfoData = System.Text.Encoding.UTF8.GetBytes(fileHeadData);
            // The prefix is ASCII and ten digits wide, so it always takes 24 bytes and overwrites
            // the placeholder exactly. For example, a 2-byte JSON text gives a total of 26 and the
            // prefix HeaderLength:0000000026,.
            var headData = fileInfoData.Length.ToString(HeaderFormat);
            var headDataBytes = System.Text.Encoding.UTF8.GetBytes(headData);

            for (int i = 0, n = headDataBytes.Length; i < n; i++)
            {
                fileInfoData[i] = headDataBytes[i];
            }

            return fileInfoData;
        }

        protected int DecodeHeadInfo(byte[] newData)
        {
            var headerLength = 0;

            //没有头部信息，创建一个默认的信息数据
            if (newData.Length == 0)
            {
                _infoData = new JsonObject();
                return headerLength;
            }

            var byteData = System.Text.Encoding.UTF8.GetBytes(HeaderData);

            if (newData.Length >= byteData.Length)
            {
                var headData = System.Text.Encoding.UTF8.GetString(newData, 0, byteData.Length);
                var startIndex = headData.IndexOf(':');
                var endIndex = headData.IndexOf(',');
                if (startIndex > 0 && endIndex > startIndex)
                {
                    headerLength = Convert.ToInt32(headData.Substring(startIndex + 1, endIndex - startIndex - 1));
                }
            }

            // Short data, a missing colon or comma, or a stated length below 24 all end here. A
            // stated length beyond the data makes the GetString below throw.
            if (headerLength < HeaderData.Length)
            {
                throw new ArgumentException("二进制字段数据无效，没有匹配的头部信息");
            }

            //解析附加信息。
            var jsonInfoData = System.Text.Encoding.UTF8.GetString(newData, 0, headerLength);
            // Drops the prefix up to its comma, leaving only the JSON text.
            jsonInfoData = jsonInfoData.Substring(jsonInfoData.IndexOf(',') + 1);
            _infoData = (JsonObject)jsonInfoData;

            return headerLength;
        }

        #endregion

        public override void Dispose()
        {
            _infoData = null;
            base.Dispose();
        }
    }
}
