/*
 * Keeps per-field metadata in parallel arrays indexed by field position: data type, field
 * definition, data link, and flags for reading, insert-writing and update-writing. The constructor
 * or AppendFields sizes the arrays, internal SetupField overloads fill a slot from a FieldDefine,
 * a DataLinkDefine or a bare FieldType, and SetAccess adjusts the flags. A dictionary maps a field
 * definition ID, or the negated ID of a data link, to the first index registered for it, so
 * IndexOf finds fields without scanning. The public IFieldsInfo members only read this state back.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// 字段信息的实现类。
    /// </summary>
    public class FieldsInfoImpl : IFieldsInfo
    {
        #region 字段和构造函数

        /// <summary>
        /// All six arrays are kept at the same length, and FieldCount reads that length from
        /// _fieldTypes.
        /// </summary>
        private FieldType[] _fieldTypes;
        private FieldDefine[] _fieldDefines;
        private DataLinkDefine[] _fieldDataLinks;
        private bool[] _fieldCanRead;
        private bool[] _fieldCanWriteOnUpdate;
        private bool[] _fieldCanWriteOnInsert;
        /// <summary>
        /// Keys are FieldDefine.ID for plain fields and -DataLink.ID for data-link fields, so both
        /// kinds share one map; each value is a field index.
        /// </summary>
        private Dictionary<int, int> _fieldsSearch;

        //UI标题字段索引。
        internal int _titleFieldIndex = -1;

        internal FieldsInfoImpl(int fieldCount)
        {
            this._fieldTypes = new FieldType[fieldCount];
            this._fieldDefines = new FieldDefine[fieldCount];
            this._fieldDataLinks = new DataLinkDefine[fieldCount];
            this._fieldCanRead = new bool[fieldCount];
            this._fieldCanWriteOnUpdate = new bool[fieldCount];
            this._fieldCanWriteOnInsert = new bool[fieldCount];
            this._fieldsSearch = new Dictionary<int, int>(fieldCount);

            // New slots start readable, while both write flags stay false as the bool array
            // default.
            for (int i = 0; i < fieldCount; i++)
            {
                //初始状态都为true。
                this._fieldCanRead[i] = true;
            }
        }

        #endregion

        #region 内部方法
        internal void AppendFields(int appendCount)
        {
            // Existing slots keep their values and the search map is untouched; for example 5
            // fields plus 3 appended gives new indices 5 to 7, empty but readable, waiting for
            // SetupField.
            int oldFieldCount = this._fieldTypes.Length;
            int newFieldCount = oldFieldCount + appendCount;
            Array.Resize(ref this._fieldTypes, newFieldCount);
            Array.Resize(ref this._fieldDefines, newFieldCount);
            Array.Resize(ref this._fieldDataLinks, newFieldCount);
            Array.Resize(ref this._fieldCanRead, newFieldCount);
            Array.Resize(ref this._fieldCanWriteOnUpdate, newFieldCount);
            Array.Resize(ref this._fieldCanWriteOnInsert, newFieldCount);
            for (int i = oldFieldCount; i < newFieldCount; i++)
            {
                _fieldCanRead[i] = true;
            }
        }

        internal void Reset()
        {
            // Only the search map is cleared; the arrays keep their size and contents, so fields
            // set up again re-register their IDs.
            this._fieldsSearch.Clear();
        }

        /// <summary>
        /// Resets the slot to readable and not writable, and drops any data link previously stored
        /// there.
        /// </summary>
        internal void SetupField(int fieldIndex, FieldDefine fieldDefine)
        {
            _fieldTypes[fieldIndex] = fieldDefine.Type;
            _fieldDefines[fieldIndex] = fieldDefine;
            _fieldDataLinks[fieldIndex] = null;
            _fieldCanRead[fieldIndex] = true;
            _fieldCanWriteOnUpdate[fieldIndex] = false;
            _fieldCanWriteOnInsert[fieldIndex] = false;

            // The first index registered for an ID wins: ID 7 set at index 2 and then at index 5
            // leaves IndexOf returning 2.
            if (!this._fieldsSearch.ContainsKey(fieldDefine.ID))
            {
                this._fieldsSearch[fieldDefine.ID] = fieldIndex;
            }
        }

        internal void SetupField(int fieldIndex, DataLinkDefine dataLink)
        {
            // The type comes from the link's field definition when it has one, otherwise from its
            // expression node's result type via ROLConvert.ToFieldType; a RuntimeInfo that is not
            // a DataLinkRunInfo throws InvalidCastException.
            var runInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
            if (runInfo.FieldDefine != null)
            {
                _fieldTypes[fieldIndex] = runInfo.FieldDefine.Type;
            }
            else
            {
                _fieldTypes[fieldIndex] = ROLConvert.ToFieldType(runInfo.ExpressionNode.GetResultType());
            }
            _fieldDefines[fieldIndex] = runInfo.FieldDefine;
            _fieldDataLinks[fieldIndex] = dataLink;
            _fieldCanRead[fieldIndex] = true;
            _fieldCanWriteOnUpdate[fieldIndex] = false;
            _fieldCanWriteOnInsert[fieldIndex] = false;

            // The negated ID keeps link keys apart from field IDs; link ID 12 is stored under -12.
            if (!this._fieldsSearch.ContainsKey(-dataLink.ID))
            {
                this._fieldsSearch[-dataLink.ID] = fieldIndex;
            }
        }

        /// <summary>
        /// A type-only field gets no search entry, so neither IndexOf overload can find it.
        /// </summary>
        internal void SetupField(int fieldIndex, FieldType dataType)
        {
            _fieldTypes[fieldIndex] = dataType;
            _fieldDefines[fieldIndex] = null;
            _fieldDataLinks[fieldIndex] = null;
            _fieldCanRead[fieldIndex] = true;
            _fieldCanWriteOnUpdate[fieldIndex] = false;
            _fieldCanWriteOnInsert[fieldIndex] = false;
        }

        /// <summary>
        /// The insert flag comes before the update flag in the parameters, although the arrays are
        /// written in the opposite order.
        /// </summary>
        internal void SetAccess(int fieldIndex, bool canRead, bool canWriteOnInsert, bool canWriteOnUpdate)
        {
            _fieldCanRead[fieldIndex] = canRead;
            _fieldCanWriteOnUpdate[fieldIndex] = canWriteOnUpdate;
            _fieldCanWriteOnInsert[fieldIndex] = canWriteOnInsert;
        }
        #endregion

        #region IFieldsInfo 成员

        public int FieldCount
        {
            get { return this._fieldTypes.Length; }
        }

        public FieldType GetDataType(int fieldIndex)
        {
            return _fieldTypes[fieldIndex];
        }

        public FieldDefine GetFieldDefine(int fieldIndex)
        {
            return _fieldDefines[fieldIndex];
        }

        public DataLinkDefine GetDataLink(int fieldIndex)
        {
            return _fieldDataLinks[fieldIndex];
        }

        public int IndexOf(FieldDefine fieldDefine)
        {
            int fieldIndex = 0;
            // Returns -1 when the ID was never registered since the last Reset.
            if (!this._fieldsSearch.TryGetValue(fieldDefine.ID, out fieldIndex))
            {
                fieldIndex = -1;
            }

            return fieldIndex;
        }

        public int IndexOf(DataLinkDefine dataLink)
        {
            int fieldIndex = 0;
            if (!this._fieldsSearch.TryGetValue(-dataLink.ID, out fieldIndex))
            {
                fieldIndex = -1;
            }

            return fieldIndex;
        }

        public bool GetCanRead(int fieldIndex)
        {
            return _fieldCanRead[fieldIndex];
        }

        public bool GetCanWrite(int fieldIndex, bool insertMode)
        {
            // insertMode true selects the insert flag, false the update flag.
            return insertMode ? _fieldCanWriteOnInsert[fieldIndex] : _fieldCanWriteOnUpdate[fieldIndex];
        }

        #endregion
    }
}
