/*
 * Represents a design-time entity row that exists before its values are filled in; every read
 * accessor checks a flag and throws InvalidOperationException until ValidateAll has run once. The
 * first ValidateAll sets the flag, fills default dimension and non-dimension field values, and
 * registers the row with its table through AddEmptyRowAfterSetAllValues. Later calls skip that
 * step and only run the base validation. Writes are allowed before validation, because the write
 * check looks only at the read-only state and the column index. Deleting the row also removes it
 * from the table's empty rows.
 */
using System;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.nodes;
using com.miletra.expression.common;
using com.miletra.expression.data;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
    class DesignEntityEmptyRow : DesignEntityRow, IDesignEntityEmptyRow
    {
        #region fields

        /// <summary>
        /// False until the first ValidateAll whose initialization succeeds; every getter in this
        /// class throws while it is false.
        /// </summary>
        private bool _hasSetRowValues = false;

        #endregion fields

        #region private methods

        private void ThrowExWhenNoSetAllRowsValue()
        {
            if (!_hasSetRowValues)
            {
                throw new System.InvalidOperationException("空行没有进行Validate，不能提供此方法调用");
            }
        }

        #endregion private methods

        #region protected methods

        /// <summary>
        /// Allows a write when the row is not read-only for the given update mode and fieldIndex is
        /// a valid column, so values can be set on a row that has not been validated yet.
        /// </summary>
        protected override void CheckFieldCanWriteAndThrowWhenInvalid(int fieldIndex, UpdateMode updateMode)
        {
            this.CheckIsReadOnlyAndThrowEx(updateMode);
            this.VerifyColumnIndex(fieldIndex);
        }

        #endregion protected methods

        #region all Getter methods

        public override object ResKey
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.ResKey;
            }
        }
        public override string Title
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.Title;
            }
        }
        public override DimValueSet RowKeys
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.RowKeys;
            }
        }
        public override string RowKeyData
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.RowKeyData;
            }
        }
        public override object GetKeyValue(FieldDefine keyField)
        {
            this.ThrowExWhenNoSetAllRowsValue();
            return base.GetKeyValue(keyField);
        }
        public override object RowRecID
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.RowRecID;
            }
        }
        public override string RowCaption
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.RowCaption;
            }
        }
        public override object EntityKey
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.EntityKey;
            }
        }
        public override string EntityKeyData
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.EntityKeyData;
            }
        }
        public override string EntitySelectInfo
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.EntitySelectInfo;
            }
        }
        public override object ParentEntityKey
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.ParentEntityKey;
            }
        }
        public override string[] ParentsEntityKeyDataPath
        {
            get
            {
                this.ThrowExWhenNoSetAllRowsValue();
                return base.ParentsEntityKeyDataPath;
            }
        }
        public override AbstractData GetValue(int columnIndex)
        {
            this.ThrowExWhenNoSetAllRowsValue();
            return base.GetValue(columnIndex);
        }
        public override object InternalGet(int fieldIndex)
        {
            this.ThrowExWhenNoSetAllRowsValue();
            return base.InternalGet(fieldIndex);
        }
        public override AbstractData GetValue(FieldDefine fieldDefine)
        {
            this.ThrowExWhenNoSetAllRowsValue();
            return base.GetValue(fieldDefine);
        }
        public override string GetAsString(int columnIndex)
        {
            this.ThrowExWhenNoSetAllRowsValue();
            return base.GetAsString(columnIndex);
        }
        public override string GetAsString(FieldDefine fieldDefine)
        {
            this.ThrowExWhenNoSetAllRowsValue();
            return base.GetAsString(fieldDefine);
        }
        protected override string InternalGetAsString(int columnIndex, FieldDefine fieldDefine)
        {
            this.ThrowExWhenNoSetAllRowsValue();
            return base.InternalGetAsString(columnIndex, fieldDefine);
        }
        public override object GetRowIdValue()
        {
            this.ThrowExWhenNoSetAllRowsValue();
            return base.GetRowIdValue();
        }

        #endregion all Getter methods

        #region all Setter methods

        public override void ValidateAll()
        {
            this.ValidateAll(false);
        }

        public override void ValidateAll(bool ignoreLogicCheck)
        {
            if (!_hasSetRowValues)
            {
                // Set before the initialization runs, so any overridden getter reached during it
                // does not throw.
                _hasSetRowValues = true;
                try
                {
                    this.InitDimDefaultValue(true);
                    this.InitNonDimFieldDefaultValue();
                    this._entityTable.AddEmptyRowAfterSetAllValues(this);
                }
                catch (Exception)
                {
                    // Reset on failure so the row stays unreadable, and the next ValidateAll
                    // repeats the whole initialization, including registering the row with the
                    // table.
                    _hasSetRowValues = false;
                    throw;
                }
            }
            // Runs on every call, including the first one, right after the initialization above.
            base.ValidateAll(ignoreLogicCheck);
        }
        public override void Delete()
        {
            // Base deletion runs first; if it throws, the row is not removed from the table's
            // empty rows.
            base.Delete();
            this._entityTable.DeleteEmptyRow(this);
        }

        #endregion all Setter methods

        #region interal methods

        protected internal DesignEntityEmptyRow(DesignEntityDataTable entityTable, DimValueSet rowKeys, System.Data.DataRow dataRow)
            : base(entityTable, rowKeys, dataRow)
        {
            
        }

        #endregion interal methods

        #region internal methods

        /// <summary>
        /// Copies rowKeys into the row's existing key set through CopyValues rather than replacing
        /// the reference; a null argument raises NullReferenceException naming the parameter.
        /// </summary>
        internal void SetRowKeysAfterSetAllValue(DimValueSet rowKeys)
        {
            if (rowKeys == null)
            {
                throw new System.NullReferenceException("rowKeys");
            }
            this._rowKeys.CopyValues(rowKeys, true, true);
        }

        #endregion internal methods
    }
}
