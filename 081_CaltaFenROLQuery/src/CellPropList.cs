/*
 * Keeps a grid's per-cell display properties keyed by cell name, together with a header object and
 * a merge list, and converts all of it to and from bytes. SaveToStream writes the header, the
 * merge list and then each cell as length-prefixed BinaryFormatter records, and LoadFromStream
 * reads records until the stream ends, sorting each by its runtime type. Older QueryGridCell
 * records are turned into QueryGridCell2 on load. Find, Remove and Add look names up through
 * TransToKey, which treats a name as a set of ':' or '|' separated parts. The split cache
 * _seqsCache goes stale when keys change, so the methods here that add, remove or reload keys set
 * it to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace CaltaFen.ROL.Query
{
      [Serializable]
    public class CellPropList
    {
        private Dictionary<string, QueryGridCell2> m_Cells = new Dictionary<string, QueryGridCell2>();

        public Dictionary<string, QueryGridCell2> Cells
        {
            get { return m_Cells; }
            set { m_Cells = value; }
        }

        private QueryGridHeadInfo _headinfo = new QueryGridHeadInfo();

        public QueryGridHeadInfo Headinfo
        {
            get { return _headinfo; }
            set { _headinfo = value; }
        }

        private QueryMergeList _mergercells = new QueryMergeList();

        public QueryMergeList MergeCells
        {
            get { return _mergercells; }
            set { _mergercells = value; }
        }
        /// <summary>
        /// Split form of each key in m_Cells, built on the first TransToKey call after it is set to
        /// null.
        /// </summary>
        private Dictionary<string, string[]> _seqsCache;
        /// <summary>
        /// Returns the stored key whose parts equal the parts of name as a set, ignoring their
        /// order, or null if none does. For example, "A:B" finds the stored key "B:A". If several
        /// keys match, the first one in dictionary order wins.
        /// </summary>
        private string TransToKey(string name)
        {
            if (_seqsCache == null)
            {
                _seqsCache = new Dictionary<string, string[]>();
                foreach (string nm in m_Cells.Keys)
                {
                    _seqsCache.Add(nm, nm.Split(new char[] { ':', ':', '|' }));
                }
            }
            // This check comes after the cache is built. With no cells, Add falls through to a
            // plain insert.
            if (m_Cells.Count == 0)
            {
                return null;
            }
            string[] nameSeqs = name.Split(new char[] { ':', ':', '|' });
            foreach (KeyValuePair<string, string[]> kvp in _seqsCache)
            {
                string[] seqs = kvp.Value;
                // Part counts must be equal. Containment is then checked both ways, so "A|A" does
                // not match "A|B", but "A:A:B" does match "A:B:B".
                if (seqs.Length != nameSeqs.Length)
                {
                    continue;
                }
                bool b = true;
                foreach (string tmp in nameSeqs)
                {
                    if (!seqs.Contains(tmp))
                    {
                        b = false;
                        break;
                    }
                }
                if (b)
                {
                    // Reverse check: every stored part must also appear in name.
                    foreach (string tmp in seqs)
                    {
                        if (!nameSeqs.Contains(tmp))
                        {
                            b = false;
                            break;
                        }
                    }
                    if (b)
                    {
                        return kvp.Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each record is four length bytes followed by the serialized object, written in a fixed
        /// order: header, then merge list, then every cell. Only four bytes of the converted length
        /// are written, and LoadFromStream reads exactly four back.
        /// </summary>
        public void SaveToStream(Stream st)
        {
            BinaryFormatter bf = new BinaryFormatter();
            Stream ms = new MemoryStream();
            byte[] bytes = null;
            // A null header is replaced so that a header record is always written first.
            if (_headinfo == null)
            {
                _headinfo = new QueryGridHeadInfo();
            }
            // The same MemoryStream is reused for every record, so it is emptied before each
            // Serialize.
            ms.SetLength(0);
            bf.Serialize(ms, _headinfo);
            bytes = QDataConvert.longToBytes(ms.Length);
            st.Write(bytes, 0, 4);//先写直接的长度
            byte[] bytes1 = new byte[ms.Length];
            // Rewinds so the serialized bytes can be copied out from the start.
            ms.Position = 0;
            ms.Read(bytes1, 0, (int)ms.Length);
            st.Write(bytes1, 0, bytes1.Length);

            ms.SetLength(0);
            bf.Serialize(ms, _mergercells);
            bytes = QDataConvert.longToBytes(ms.Length);
            st.Write(bytes, 0, 4);//先写直接的长度
            bytes1 = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes1, 0, (int)ms.Length);
            st.Write(bytes1, 0, bytes1.Length);

            // Cells are written in dictionary order without their keys. On load, each cell goes
            // back under its own Name.
            foreach (QueryGridCell2 cell in m_Cells.Values)
            {
                ms.SetLength(0);
                bf.Serialize(ms, cell);
                bytes = QDataConvert.longToBytes(ms.Length);
                st.Write(bytes, 0, 4);//先写直接的长度
                bytes1 = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(bytes1, 0, (int)ms.Length);
                st.Write(bytes1, 0, bytes1.Length);
            }
        }

        /// <summary>
        /// All state is reset first, so any record that is missing or fails leaves the default. The
        /// loop compares Position with Length, so st must support seeking. A record that throws
        /// while being deserialized or added is skipped silently, and reading moves on to the next
        /// length prefix.
        /// </summary>
        public void LoadFromStream(Stream st)
        {
            m_Cells.Clear();
            _seqsCache = null;
            _headinfo = new QueryGridHeadInfo();
            _mergercells = new QueryMergeList();
            BinaryFormatter bf = new BinaryFormatter();
            // Limits deserialization to the types accepted by CellPropBinder. Any other type
            // throws and that record is dropped.
            bf.Binder = new CellPropBinder();
            Stream ms = new MemoryStream();
            byte[] bytes = new byte[4];
            while (st.Position != st.Length)
            {
                ms.SetLength(0);
                st.Read(bytes, 0, 4);//先读取长度
                long len = QDataConvert.byteTolong(bytes);
                byte[] bytes1 = new byte[len];
                st.Read(bytes1, 0, (int)len);
                ms.Write(bytes1, 0, (int)len);
                ms.Position = 0;
                try
                {
                    object obj = bf.Deserialize(ms);
                    if (obj is QueryGridHeadInfo)
                    {
                        _headinfo = (QueryGridHeadInfo)obj;
                    }
                    else if (obj is QueryMergeList)
                    {
                        _mergercells = (QueryMergeList)obj;
                    }
                    else if (obj is QueryGridCell)
                    {
                        // An older single-cell record is flattened into QueryGridCell2 by copying
                        // its name and size plus the font, alignment and color fields of its
                        // nested Cell.
                        QueryGridCell cell = (QueryGridCell)obj;
                        QueryGridCell2 cell2 = new QueryGridCell2()
                        {
                            Name = cell.Name
                            ,
                            ColWidth = cell.ColWidth
                            ,
                            RowHeight = cell.RowHeight
                            ,
                            CellData = cell.Cell.CellData
                            ,
                            FontBold = cell.Cell.FontBold
                            ,
                            FontItalic = cell.Cell.FontItalic
                            ,
                            FontName = cell.Cell.FontName
                            ,
                            FontSize = cell.Cell.FontSize
                            ,
                            FontStrikeOut = cell.Cell.FontStrikeOut
                            ,
                            FontUnderLine = cell.Cell.FontUnderLine
                            ,
                            HorzAlign = cell.Cell.HorzAlign
                            ,
                            VertAlign = cell.Cell.VertAlign
                            ,BackColor = cell.Cell.BackColor
                            ,FontColor = cell.Cell.FontColor
                        };
                        // A duplicate Name throws here, and the catch below drops that cell.
                        m_Cells.Add(cell2.Name, cell2);
                    }
                    else if (obj is QueryGridCell2)
                    {
                        QueryGridCell2 cell2 = (QueryGridCell2)obj;
                        m_Cells.Add(cell2.Name, cell2);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Serializes the whole list through SaveToStream into an in-memory buffer and returns its
        /// bytes.
        /// </summary>
        public byte[] GetPropDatas()
        {
            Stream ms = new MemoryStream();
            this.SaveToStream(ms);
            ms.Position = 0;
            byte[] bytes = new byte[ms.Length];
            ms.Read(bytes, 0, (int)ms.Length);
            return bytes;
        }

        /// <summary>
        /// Replaces the current contents with those decoded from Datas. A null argument just
        /// empties everything.
        /// </summary>
        public void SavePropDatas(byte[] Datas)
        {
            if (Datas == null)
            {
                m_Cells.Clear();
                _seqsCache = null;
                _headinfo = new QueryGridHeadInfo();
                _mergercells = new QueryMergeList();
                return;
            }
            Stream ms = new MemoryStream(Datas);
            LoadFromStream(ms);
        }

        /// <summary>
        /// Because the key comes from TransToKey, part order in name does not matter. Returns null
        /// when nothing matches.
        /// </summary>
        public QueryGridCell2 Find(string name)
        {
            string key = TransToKey(name);
            if (key == null) return null;
            return m_Cells[key];
        }

        /// <summary>
        /// Does nothing when no equivalent key exists. After a removal the cache is dropped so it
        /// gets rebuilt.
        /// </summary>
        public void Remove(string name)
        {
            string key = TransToKey(name);
            if (key != null)
            {
                m_Cells.Remove(key);
                _seqsCache = null;
            }
        }

        public void Clear()
        {
            m_Cells.Clear();
            _seqsCache = null;
        }

        /// <summary>
        /// If an equivalent key exists, the cell replaces that entry under the stored key. For
        /// example, with "B:A" stored, Add("A:B", c) overwrites "B:A" and leaves the cache valid.
        /// Otherwise the cell is inserted under name and the cache is reset.
        /// </summary>
        public void Add(string name, QueryGridCell2 cell)
        {
            string key = TransToKey(name);
            if (key != null)
            {
                m_Cells[key] = cell;
            }
            else
            {
                m_Cells.Add(name, cell);
                _seqsCache = null;
            }
        }

        /// <summary>
        /// 只允许反序列化 SaveToStream 写入的类型（表头、合并单元格、单元格）及旧数据的 QueryGridCell
        /// </summary>
        private sealed class CellPropBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type from its full name. A type that is unresolved or not allowed
            /// throws SerializationException, which LoadFromStream catches.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Unexpected type in cell properties: " + typeName);
            }

            /// <summary>
            /// Arrays and List&lt;T&gt; are allowed only when their element type is allowed,
            /// checked recursively. Primitives, strings and the listed grid types are allowed as
            /// well.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type == typeof(string))
                    return true;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return IsAllowed(type.GetGenericArguments()[0]);
                return type == typeof(QueryGridHeadInfo) || type == typeof(QueryMergeList) || type == typeof(QueryMergeCells)
                    || type == typeof(QueryMergeCell) || type == typeof(QueryGridCell2) || type == typeof(QueryGridCell)
                    || type == typeof(QueryCellProp) || type == typeof(com.miletra.grid.CellField);
            }
        }
    }
}
