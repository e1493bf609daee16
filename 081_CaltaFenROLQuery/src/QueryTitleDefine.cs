/*
 * Stores one block title with its font settings. The four style flags share the single byte in
 * _packedProperties, one bit each: underline 0x1, strike-out 0x2, bold 0x4 and italic 0x8.
 * PackedPropertiesStr converts that byte to text and back through QueryArrayUtil. Clone copies
 * every public writable property by reflection.
 */
using System;
using System.Reflection;



namespace CaltaFen.ROL.Query
{
    [Serializable]
    public class QueryTitleDefine : IQueryTitle
    {       
        public QueryTitleDefine()
        {
            // Each new instance takes an id from QueryResConst.NewId; Clone then overwrites it
            // with the source's Id, because Id is writable.
            this.Id = QueryResConst.NewId();
        }

        private int _id;
        private string _title;
        private string _Context;
        private QueryTitleAlign _Align;
        private int _BlockId;
        private string _FontName;
        private int _FontSize;
        private string _FontColor;
        /// <summary>
        /// Starts as one zero byte, so a new title has all four style flags off.
        /// </summary>
        private byte[] _packedProperties = new byte[1];

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Context
        {
            get { return _Context; }
            set { _Context = value; }
        }

        public QueryTitleAlign Align
        {
            get { return _Align; }
            set { _Align = value; }
        }

        public int BlockId
        {
            get { return _BlockId; }
            set { _BlockId = value; }
        }

        public string FontName
        {
            get { return _FontName; }
            set { _FontName = value; }
        }

        public int FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; }
        }

        public string FontColor
        {
            get { return _FontColor; }
            set { _FontColor = value; }
        }

        public bool FontUnderline
        {
            get { return (_packedProperties[0] & 0x1) != 0; }
            set
            {
                // Setting ORs the bit in; clearing ANDs with a mask that holds every other bit
                // (0xfe), so the other flags survive. For example, 0x5 (underline and bold)
                // becomes 0x4.
                if (value)
                    _packedProperties[0] = (byte)(_packedProperties[0] | 0x1);
                else
                    _packedProperties[0] = (byte)(_packedProperties[0] & 0xfe);
            }
        }

        public bool FontStrikeOut
        {
            get { return (_packedProperties[0] & 0x2) != 0; }
            set
            {
                // Uses the same pattern on bit 0x2, cleared with mask 0xfd.
                if (value)
                    _packedProperties[0] = (byte)(_packedProperties[0] | 0x2);
                else
                    _packedProperties[0] = (byte)(_packedProperties[0] & 0xfd);
            }
        }

        public bool FontBold
        {
            get { return (_packedProperties[0] & 0x4) != 0; }
            set
            {
                // Uses bit 0x4, cleared with mask 0xfb.
                if (value)
                    _packedProperties[0] = (byte)(_packedProperties[0] | 0x4);
                else
                    _packedProperties[0] = (byte)(_packedProperties[0] & 0xfb);
            }
        }

        public bool FontItalic
        {
            get { return (_packedProperties[0] & 0x08) != 0; }
            set
            {
                // Uses bit 0x08, cleared with mask 0xf7.
                if (value)
                    _packedProperties[0] = (byte)(_packedProperties[0] | 0x08);
                else
                    _packedProperties[0] = (byte)(_packedProperties[0] & 0xf7);
            }
        }

        public string PackedPropertiesStr
        {
            get
            {
                // QueryArrayUtil serialises the byte with ';' as separator, the same character the
                // setter splits on.
                return QueryArrayUtil.JoinByteArr(_packedProperties, ';'.ToString());
            }
            set
            {
                // Null or empty text leaves the current flags unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                byte[] datas = QueryArrayUtil.SplitByteArr(value , ';');
                // Text that splits into more than one byte is ignored, since only one byte of
                // flags exists.
                if (datas.Length > 1)
                {
                    return;
                }
                // A new zeroed byte is made before copying, so text that yields no bytes turns all
                // flags off.
                _packedProperties = new byte[1];
                Array.Copy( datas,_packedProperties, datas.Length);
            }
        }



        public QueryTitleDefine Clone()
        {
            QueryTitleDefine clone = new QueryTitleDefine();
            // GetProperties lists the public instance properties, and each writable one is copied,
            // including every flag and PackedPropertiesStr. The clone keeps its own flag byte,
            // because the setters write into the clone's array.
            foreach (PropertyInfo property in typeof(QueryTitleDefine).GetProperties())
            {
                if (property.CanWrite)
                {
                    property.SetValue(clone, property.GetValue(this, null), null);
                }
            }
            return clone;
        }

    }
}
