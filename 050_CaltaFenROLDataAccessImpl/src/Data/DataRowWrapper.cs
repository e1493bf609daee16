/*
 * Static helpers move field values between ADO.NET DataRow cells and the values the data layer and
 * expression engine use. Every read turns DBNull into null. Key reads also narrow long values that
 * fit into int, and typed reads wrap the cell in expression data objects, giving each type's NULL
 * instance for an empty cell. Blob fields can be kept outside the row, which depends on
 * BlobFilesUtils' transfer type and FieldKeyInfos. In that case the column holds a serialized
 * BlobFiles container: reads convert it with GetLocalBlobFiles, and writes convert it with
 * GetDbBlobFiles and pass the old and new file sets to the BlobFileTransaction of the current
 * context. FillKeyFields and ReFillKeyFields fill a row's dimension key columns from the context's
 * dimension values and the query table's restriction.
 */
using System;
using System.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
using CaltaFen.ROL.DataAccess.Blob;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.executors;
using com.miletra.expression;
using CaltaFen.ROL.Definitions;
using System.Security.Cryptography;
using CaltaFen.Nep.Special;
using CaltaFen.Nep;
using CaltaFen.ROL.ScriptProvider;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// Holds no state; every member is static, so calls from different rows share nothing but the
    /// context and transaction objects they look up.
    /// </summary>
    public class DataRowWrapper
    {
        /// <summary>
        /// 读取大字段的值
        /// </summary>
        /// <param name="dataRow">数据行</param>
        /// <param name="colIndex">列索引</param>
        /// <param name="fieldKeyInfos">字段的关键信息</param>
        /// <returns></returns>
        private static object ReadBlobField(DataRow dataRow, int colIndex, FieldKeyInfos fieldKeyInfos)
        {
            // A null row returns null before the transfer type or the key infos are looked at, so
            // CheckFieldKeyInfos is never reached for it.
            if (dataRow == null)
            {
                return null;
            }
            // The transfer type is read once and handed to GetLocalBlobFiles below, so the
            // conversion uses the same setting the caller's IsSaveInDb check saw.
            BlobFileTransferEnum type = BlobFilesUtils.GetTransferType();
            FieldKeyInfos.CheckFieldKeyInfos(fieldKeyInfos);
            // A non-DBNull cell is cast to byte[] below, so this column must hold raw bytes; any
            // other stored type throws InvalidCastException.
            object value = dataRow[colIndex];
            if (value == DBNull.Value)
            {
                return null;
            }
            // The stored bytes are parsed as a BlobFiles container, and the using block disposes
            // it once the converted copy has been taken.
            using (BlobFiles blobFiles = new BlobFiles { DataBytes = (byte[])value })
            {
                // An empty container is reported as null, just like a DBNull cell, so callers
                // cannot tell the two apart.
                if (blobFiles.FileCount == 0)
                {
                    return null;
                }
                // The container is converted from its stored form to the local form, and its bytes
                // are read before the inner using block disposes it.
                using (BlobFiles newBlobFiles = BlobFilesUtils.GetLocalBlobFiles(blobFiles, type))
                {
                    byte[] bytes = newBlobFiles.DataBytes;
                    return bytes;
                }
            }
        }

        /// <summary>
        /// 读取大字段的值
        /// </summary>
        /// <param name="dataRow">数据行</param>
        /// <param name="colIndex">列索引</param>
        /// <param name="dataVersion">数据请求版本</param>
        /// <param name="fieldKeyInfos">字段的关键信息</param>
        /// <returns></returns>
        private static object ReadBlobField(DataRow dataRow, int colIndex, DataRowVersion dataVersion, FieldKeyInfos fieldKeyInfos)
        {
            // Same steps as the overload above, except that the cell is read for the requested
            // DataRowVersion, for example Original to see the value before an edit.
            if (dataRow == null)
            {
                return null;
            }
            BlobFileTransferEnum type = BlobFilesUtils.GetTransferType();
            FieldKeyInfos.CheckFieldKeyInfos(fieldKeyInfos);
            // Asking for a version the row does not have, such as Original on a newly added row,
            // makes DataRow throw instead of returning null.
            object value = dataRow[colIndex, dataVersion];
            if (value == DBNull.Value)
            {
                return null;
            }
            using (BlobFiles blobFiles = new BlobFiles { DataBytes = (byte[])value })
            {
                if (blobFiles.FileCount == 0)
                {
                    return null;
                }
                using (BlobFiles newBlobFiles = BlobFilesUtils.GetLocalBlobFiles(blobFiles, type))
                {
                    return newBlobFiles.DataBytes;
                }
            }
        }

        /// <summary>
        /// 写入大字段的值
        /// </summary>
        /// <param name="dataRow">用于写入的数据行</param>
        /// <param name="colIndex">字段列表的索引</param>
        /// <param name="value">值（写入后的值会被转为数据库的值）</param>
        /// <param name="fieldKeyInfos">字段的关键信息</param>
        private static void WriteBlobField(DataRow dataRow, int colIndex, ref object value, FieldKeyInfos fieldKeyInfos)
        {
            // The transfer type decides between the two paths below, inline bytes or a file set
            // recorded in the transaction.
            BlobFileTransferEnum type = BlobFilesUtils.GetTransferType();
            // Inline path: the value is reduced to its raw bytes or DBNull. Nothing is recorded in
            // the file transaction, and the old cell is not read.
            if (BlobFilesUtils.IsSaveInDb(type) || !FieldKeyInfos.IsBlobField(fieldKeyInfos))
            {
                if (value != null)
                {
                    // WriteFieldValue only calls this method with a BlobData, so here the bytes
                    // are stored in the column unchanged.
                    value = ((BlobData)value).DataBytes;
                }
                else
                {
                    value = DBNull.Value;
                }
                return;
            }
            // bClear means the column ends up DBNull and the transaction receives null as the new
            // file set.
            bool bClear = false;
            // blobFiles is the caller's own object, and the finally block disposes it whether the
            // write succeeds or fails.
            BlobFiles blobFiles = value as BlobFiles;
            BlobFiles dbBlobFiles = null;
            try
            {
                if (value == null)
                {
                    bClear = true;
                }
                else
                {
                    if (blobFiles == null)
                    {
                        // A BlobData that is not a BlobFiles cannot be turned into a stored file
                        // set, so it is rejected and the message names its runtime type.
                        throw new ArgumentException(string.Format("类型【{0}】不是BlobFiles类型。", value.GetType()));
                    }
                    if (blobFiles.FileCount == 0)
                    {
                        // An empty container counts as clearing the field: the column becomes
                        // DBNull and no new files reach the transaction.
                        blobFiles = null;
                        bClear = true;
                    }
                }
                if (bClear)
                {
                    value = DBNull.Value;
                }
                else
                {
                    FieldKeyInfos.CheckFieldKeyInfos(fieldKeyInfos);
                    // The relative path comes from the key infos and is written into the incoming
                    // files before GetDbBlobFiles builds the stored form with the same path, so
                    // both agree on where the files live.
                    string relativePath = fieldKeyInfos.GetRelativePath();
                    BlobFilesUtils.ModifyRelativePath(blobFiles, relativePath);
                    using (BlobFiles newBlobFiles = BlobFilesUtils.GetDbBlobFiles(blobFiles, relativePath))
                    {
                        value = newBlobFiles.DataBytes;
                    }
                }
                // The old cell is still intact here, because WriteFieldValue assigns the new value
                // only after this method returns. That order lets the transaction see what is
                // being replaced.
                object oldValue = dataRow[colIndex];
                if (oldValue != DBNull.Value)
                {
                    BlobFiles oldBlobFiles = new BlobFiles { DataBytes = (byte[])dataRow[colIndex] };
                    // The previous content is converted to its stored form. An empty result is
                    // turned into null, so the transaction treats the field as having had no
                    // files.
                    dbBlobFiles = BlobFilesUtils.GetDbBlobFiles(oldBlobFiles);
                    if (dbBlobFiles.FileCount == 0)
                    {
                        dbBlobFiles = null;
                    }
                }
                // Without a BlobFileTransaction in the current context, only the column changes
                // and the file sets are not recorded anywhere.
                CustomTransaction cusTran = AppUtils.CurrentContext.GetCustomTransaction(typeof(BlobFileTransaction));
                if (cusTran != null)
                {
                    // The old stored set is passed before the new local set; either one may be
                    // null after the clearing and empty checks above.
                    cusTran.WriteValue(fieldKeyInfos, dbBlobFiles, blobFiles);
                }
            }
            finally
            {
                // Because the BlobFiles passed in is disposed here, callers must not use that
                // object after writing it.
                if (blobFiles != null)
                {
                    blobFiles.Dispose();
                }
                if (dbBlobFiles != null)
                {
                    dbBlobFiles.Dispose();
                }
            }
        }

        /// <summary>
        /// 删除指定字段值
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="colIndex"></param>
        /// <param name="fieldKeyInfos"></param>
        public static void DeleteFieldValue(DataRow dataRow, int colIndex, FieldKeyInfos fieldKeyInfos)
        {
            // Inline blobs and non-blob fields need no file cleanup, so they return at once; the
            // row itself is never changed by this method.
            if (BlobFilesUtils.IsSaveInDb() || !FieldKeyInfos.IsBlobField(fieldKeyInfos))
            {
                return;
            }
            FieldKeyInfos.CheckFieldKeyInfos(fieldKeyInfos);
            // The transaction is looked up before the cell is read. When it is null the method
            // only parses and disposes the old content.
            CustomTransaction cusTran = AppUtils.CurrentContext.GetCustomTransaction(typeof(BlobFileTransaction));
            object oldValue = dataRow[colIndex];
            BlobFiles dbBlobFiles = null;
            try
            {
                // Unlike WriteBlobField, the stored bytes are passed to the transaction as they
                // are, without a GetDbBlobFiles conversion.
                if (oldValue != null && oldValue != DBNull.Value)
                {
                    BlobFiles blobFiles = new BlobFiles { DataBytes = (byte[])oldValue };
                    dbBlobFiles = blobFiles;
                    // An empty container is passed as null, so DeleteValue receives either a set
                    // with files or nothing.
                    if (dbBlobFiles.FileCount == 0)
                    {
                        dbBlobFiles = null;
                    }
                }
                if (cusTran != null)
                {
                    // DeleteValue receives the stored files, while the cell keeps its bytes;
                    // clearing the column is left to the caller.
                    cusTran.DeleteValue(fieldKeyInfos, dbBlobFiles);
                }
            }
            finally
            {
                if (dbBlobFiles != null)
                {
                    dbBlobFiles.Dispose();
                }
            }
        }

        public static void DeleteAll(INameValueProvider masterKeys)
        {
        }

        #region

        /// <summary>
        /// 获取行数据并封装为ExpressionData
        /// </summary>
        /// <param name="fieldType">字段类型</param>
        /// <param name="dataRow">数据行</param>
        /// <param name="colIndex">列索引</param>
        /// <returns></returns>
        public static AbstractData ReadNormalFieldValue(FieldType fieldType, DataRow dataRow, int colIndex)
        {
            // A null row is handled like a DBNull cell, so every known type returns its NULL
            // instance and an unknown type still throws.
            object value = dataRow != null ? dataRow[colIndex] : null;
            if (ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            switch (fieldType)
            {
                case FieldType.Float:
                    if (value == null)
                    {
                        return FloatData.NULL;
                    }
                    return new FloatData(Convert.ToDouble(value));

                case FieldType.NVarchar:
                case FieldType.Text:
                    if (value == null)
                    {
                        return StringData.NULL;
                    }
                    return new StringData(Convert.ToString(value));

                case FieldType.Int:
                    if (value == null)
                    {
                        return IntData.NULL;
                    }
                    return new IntData(Convert.ToInt32(value));

                // Bits are read through Convert.ToByte: true or 1 gives 1 and so true, 0 gives
                // false, and any stored value from 1 to 255 counts as true; values outside that
                // range throw OverflowException.
                case FieldType.Bit:
                    if (value == null)
                    {
                        return BoolData.NULL;
                    }
                    return new BoolData(Convert.ToByte(value) > 0);

                case FieldType.Date:
                    if (value == null)
                    {
                        return DateData.NULL;
                    }
                    return new DateData(Convert.ToDateTime(value));

                case FieldType.DateTime:
                    if (value == null)
                    {
                        return DateTimeData.NULL;
                    }
                    return new DateTimeData(Convert.ToDateTime(value));

                // Binary cells are wrapped unchanged, with no blob conversion; ImageFile and
                // AffixFile are handled only by the four-argument ReadFieldValue.
                case FieldType.Binary:
                    if (value == null)
                    {
                        return ObjectData.NULL;
                    }
                    return new ObjectData(value);

                case FieldType.Currency:
                    if (value == null)
                    {
                        return CurrencyData.NULL;
                    }
                    return new CurrencyData(Convert.ToDecimal(value));
                // Long cells are wrapped as they are and, unlike the key reads, are not narrowed
                // to int.
                case FieldType.Long:
                    if (value == null)
                    {
                        return ObjectData.NULL;
                    }
                    return new ObjectData(value);
                // Any type not listed, including ImageFile and AffixFile, throws DataTypeError
                // even when the cell is empty.
                default:
                    throw new DataTypeError();
            }
        }

        #endregion

        /// <summary>
        /// 读取字段的值
        /// </summary>
        /// <param name="dataRow">从该数据行读取</param>
        /// <param name="colIndex">字段的索引</param>
        /// <returns></returns>
        public static object ReadNormalFieldValue(DataRow dataRow, int colIndex)
        {
            object value = dataRow != null ? dataRow[colIndex] : null;
            if (ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            // A long cell becomes an int when it fits. For example, 42L gives "42", Int32.TryParse
            // succeeds and the result is int 42. 3000000000L fails that parse, so the Int64 parse
            // stores the same long again. The result type therefore depends on the magnitude.
            if (value is long)
            {
                int intValue;
                string sValue = value.ToString();
                if (Int32.TryParse(sValue, out intValue))
                {
                    value = intValue;
                }
                long longValue;
                // The int check stops the Int64 parse from overwriting a value already narrowed to
                // int.
                if (!(value is int) && Int64.TryParse(sValue, out longValue))
                {
                    value = longValue;
                }
            }
            return value;
        }

        /// <summary>
        /// 读取字段的值
        /// </summary>
        /// <param name="dataRow">从该数据行读取</param>
        /// <param name="colIndex">字段的索引</param>
        /// <param name="fieldKeyInfos">字段的关键信息</param>
        /// <returns></returns>
        public static object ReadFieldValue(DataRow dataRow, int colIndex, FieldKeyInfos fieldKeyInfos)
        {
            object value = null;
            // Externally stored blob fields return their local-form bytes or null, while every
            // other field returns the raw cell without long-to-int narrowing.
            if (!BlobFilesUtils.IsSaveInDb() && FieldKeyInfos.IsBlobField(fieldKeyInfos))
            {
                value = ReadBlobField(dataRow, colIndex, fieldKeyInfos);
            }
            else
            {
                value = dataRow != null ? dataRow[colIndex] : null;
            }
            // Only the plain branch can produce DBNull; ReadBlobField already maps empty cells and
            // empty containers to null.
            if (ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            return value;
        }

        /// <summary>
        /// 读取字段的值
        /// </summary>
        /// <param name="dataRow">从该数据行读取</param>
        /// <param name="colIndex">字段的索引</param>
        /// <returns></returns>
        public static object ReadKeyFieldValue(DataRow dataRow, int colIndex)
        {
            object value = dataRow != null ? dataRow[colIndex] : null;
            if (ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            // Same long-to-int narrowing as ReadNormalFieldValue(DataRow, int), so a key column
            // gives int or long depending on the stored number.
            if (value is long)
            {
                int intValue;
                string sValue = value.ToString();
                if (Int32.TryParse(sValue, out intValue))
                {
                    value = intValue;
                }
                long longValue;
                if (!(value is int) && Int64.TryParse(sValue, out longValue))
                {
                    value = longValue;
                }
            }
            return value;
        }

        /// <summary>
        /// 读取字段的值
        /// </summary>
        /// <param name="dataRow">从该数据行读取</param>
        /// <param name="columnName">字段名</param>
        /// <returns></returns>
        public static object ReadKeyFieldValue(DataRow dataRow, string columnName)
        {
            // Lookup is by column name; a name the table lacks makes DataRow throw
            // ArgumentException.
            object value = dataRow != null ? dataRow[columnName] : null;
            if (ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            if (value is long)
            {
                int intValue;
                string sValue = value.ToString();
                if (Int32.TryParse(sValue, out intValue))
                {
                    value = intValue;
                }
                long longValue;
                if (!(value is int) && Int64.TryParse(sValue, out longValue))
                {
                    value = longValue;
                }
            }
            return value;
        }

        /// <summary>
        /// 读取字段的值
        /// </summary>
        /// <param name="dataRow">从该数据行读取</param>
        /// <param name="colIndex">字段的索引</param>
        /// <param name="dataVersion">数据行版本</param>
        /// <param name="fieldKeyInfos">字段的关键信息</param>
        /// <returns></returns>
        public static object ReadFieldValue(DataRow dataRow, int colIndex, DataRowVersion dataVersion, FieldKeyInfos fieldKeyInfos)
        {
            object value = null;
            // Same choice as the three-argument ReadFieldValue, with both branches reading the
            // requested row version.
            if (!BlobFilesUtils.IsSaveInDb() && FieldKeyInfos.IsBlobField(fieldKeyInfos))
            {
                value = ReadBlobField(dataRow, colIndex, dataVersion, fieldKeyInfos);
            }
            else
            {
                value = dataRow != null ? dataRow[colIndex, dataVersion] : null;
            }
            if (ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            return value;
        }

        /// <summary>
        /// 读取字段的值
        /// </summary>
        /// <param name="dataRow">从该数据行读取</param>
        /// <param name="colIndex">字段的索引</param>
        /// <param name="dataVersion">数据行版本</param>
        /// <returns></returns>
        public static object ReadKeyFieldValue(DataRow dataRow, int colIndex, DataRowVersion dataVersion)
        {
            // Version-aware form of the key read: the cell is taken from the requested
            // DataRowVersion, then narrowed the same way.
            object value = dataRow != null ? dataRow[colIndex, dataVersion] : null;
            if (ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            if (value is long)
            {
                int intValue;
                string sValue = value.ToString();
                if (Int32.TryParse(sValue, out intValue))
                {
                    value = intValue;
                }
                long longValue;
                if (!(value is int) && Int64.TryParse(sValue, out longValue))
                {
                    value = longValue;
                }
            }
            return value;
        }


        /// <summary>
        /// 比较值是否有变化
        /// </summary>
        /// <param name="dataRow">从该数据行读取</param>
        /// <param name="colIndex">指定字段列表的索引</param>
        /// <param name="value">新值</param>
        /// <returns></returns>
        public static bool IsFieldValueChanged(DataRow dataRow, int colIndex, object value)
        {
            // The new value is compared with the raw cell through its own Equals, so the types
            // must match: int 5 against a stored long 5 counts as changed, and byte arrays compare
            // by reference. Null against DBNull is unchanged, any non-null value against DBNull is
            // changed, and a null row throws.
            return (value != null && !value.Equals(dataRow[colIndex])) || (value == null && dataRow.IsNull(colIndex) == false);
        }
        /// <summary>
        /// 比较值是否有变化
        /// </summary>
        /// <param name="dataRow">从该数据行读取</param>
        /// <param name="colIndex">指定字段列表的索引</param>
        /// <param name="value">新值</param>
        /// <param name="oldValue">过去值</param>
        /// <returns></returns>
        public static bool IsFieldValueChanged(DataRow dataRow, int colIndex, object value, out object oldValue)
        {
            // oldValue is the raw cell, so an empty column gives DBNull.Value rather than null.
            oldValue = dataRow[colIndex];
            return (value != null && !value.Equals(oldValue)) || (value == null && dataRow.IsNull(colIndex) == false);
        }

        /// <summary>
        /// 写入字段值
        /// </summary>
        /// <param name="dataRow">用于写入的数据行</param>
        /// <param name="colIndex">字段列表的索引</param>
        /// <param name="value">值（写入后的值会被转为数据库的值）</param>
        /// <param name="fieldKeyInfos">字段的关键信息</param>
        public static void WriteFieldValue(DataRow dataRow, int colIndex, object value, FieldKeyInfos fieldKeyInfos)
        {
            // WriteBlobField replaces value by reference with bytes or DBNull, and reads the old
            // cell before the assignment below overwrites it.
            if (value is BlobData)
            {
                WriteBlobField(dataRow, colIndex, ref value, fieldKeyInfos);
            }
            // Non-blob nulls become DBNull because a DataRow cell cannot hold null.
            if (value == null)
            {
                value = DBNull.Value;
            }
            dataRow[colIndex] = value;
        }


        /// <summary>
        /// 写入字段值
        /// </summary>
        /// <param name="dataRow">用于写入的数据行</param>
        /// <param name="colIndex">字段列表的索引</param>
        /// <param name="value">值（写入后的值会被转为数据库的值）</param>
        public static void WriteKeyFieldValue(DataRow dataRow, int colIndex, object value)
        {
            // Key columns skip all blob handling; the value is stored as given, with only null
            // mapped to DBNull.
            if (value == null)
            {
                value = DBNull.Value;
            }
            dataRow[colIndex] = value;
        }

        #region

        /// <summary>
        /// 获取行数据并封装为ExpressionData
        /// </summary>
        /// <param name="fieldType">字段类型</param>
        /// <param name="dataRow">数据行</param>
        /// <param name="colIndex">列索引</param>
        /// <param name="fieldKeyInfos">字段的关键信息</param>
        /// <returns></returns>
        public static AbstractData ReadFieldValue(FieldType fieldType, DataRow dataRow, int colIndex, FieldKeyInfos fieldKeyInfos)
        {
            // Extends the typed read above with ImageFile and AffixFile, which turn the column
            // into a BlobFiles object.
            object value = dataRow != null ? dataRow[colIndex] : null;
            if (ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            switch (fieldType)
            {
                case FieldType.Float:
                    if (value == null)
                    {
                        return FloatData.NULL;
                    }
                    return new FloatData(Convert.ToDouble(value));

                case FieldType.NVarchar:
                case FieldType.Text:
                    if (value == null)
                    {
                        return StringData.NULL;
                    }
                    return new StringData(Convert.ToString(value));

                case FieldType.Int:
                    if (value == null)
                    {
                        return IntData.NULL;
                    }
                    return new IntData(Convert.ToInt32(value));

                case FieldType.Bit:
                    if (value == null)
                    {
                        return BoolData.NULL;
                    }
                    return new BoolData(Convert.ToByte(value)>0);

                case FieldType.Date:
                    if (value == null)
                    {
                        return DateData.NULL;
                    }
                    return new DateData(Convert.ToDateTime(value));

                case FieldType.DateTime:
                    if (value == null)
                    {
                        return DateTimeData.NULL;
                    }
                    return new DateTimeData(Convert.ToDateTime(value));

                case FieldType.Binary:
                    if (value == null)
                    {
                        return ObjectData.NULL;
                    }
                    return new ObjectData(value);

                case FieldType.Currency:
                    if (value == null)
                    {
                        return CurrencyData.NULL;
                    }
                    return new CurrencyData(Convert.ToDecimal(value));
                case FieldType.Long:
                    if (value == null)
                    {
                        return ObjectData.NULL;
                    }
                    return new ObjectData(value);
                case FieldType.ImageFile:
                    {
                        // The raw cell is checked first, so an empty column returns NULL without
                        // going through the blob read.
                        if (value == null)
                        {
                            return ObjectData.NULL;
                        }
                        BlobFiles blobFiles = null;
                        // For external storage the cell is read again through ReadBlobField,
                        // converted to local form and parsed anew. Otherwise the stored bytes are
                        // parsed directly.
                        if (!BlobFilesUtils.IsSaveInDb() && FieldKeyInfos.IsBlobField(fieldKeyInfos))
                        {
                            object s = ReadBlobField(dataRow, colIndex, fieldKeyInfos);
                            if (s == null)
                            {
                                return ObjectData.NULL;
                            }
                            else
                            {
                                blobFiles = new BlobFiles { DataBytes = (byte[])s };
                            }
                        }
                        else
                        {
                            blobFiles = new BlobFiles { DataBytes = (byte[])value };
                        }
                        // Empty containers give ObjectData.NULL, so the caller never receives a
                        // BlobFiles with zero files.
                        if (blobFiles.FileCount == 0)
                        {
                            return ObjectData.NULL;
                        }
                        // The container is not disposed here; it leaves inside the ObjectData, and
                        // whoever holds that owns it.
                        return new ObjectData(blobFiles);
                    }
                // Same steps as ImageFile; the two types share storage and conversion.
                case FieldType.AffixFile:
                    {
                        if (value == null)
                        {
                            return ObjectData.NULL;
                        }
                        BlobFiles blobFiles = null;
                        if (!BlobFilesUtils.IsSaveInDb() && FieldKeyInfos.IsBlobField(fieldKeyInfos))
                        {
                            object s = ReadBlobField(dataRow, colIndex, fieldKeyInfos);
                            if (s == null)
                            {
                                return ObjectData.NULL;
                            }
                            else
                            {
                                blobFiles = new BlobFiles { DataBytes = (byte[])s };
                            }
                        }
                        else
                        {
                            blobFiles = new BlobFiles { DataBytes = (byte[])value };
                        }
                        if (blobFiles.FileCount == 0)
                        {
                            return ObjectData.NULL;
                        }
                        return new ObjectData(blobFiles);
                    }
                default:
                    throw new DataTypeError();
            }
        }


        /// <summary>
        /// 获取行数据并封装为ExpressionData
        /// </summary>
        /// <param name="expressionType">ExpressionData数据类型</param>
        /// <param name="dataRow">数据行</param>
        /// <param name="colIndex">列索引</param>
        /// <param name="fieldKeyInfos">字段的关键信息</param>
        /// <returns></returns>
        public static AbstractData ReadFieldValue(Int32 expressionType, DataRow dataRow, int colIndex, FieldKeyInfos fieldKeyInfos)
        {
            // The expression type code is mapped to a FieldType, so both overloads apply the same
            // conversion rules.
            return ReadFieldValue(ROLConvert.ToFieldType(expressionType), dataRow, colIndex, fieldKeyInfos);
        }

        #endregion

        #region    系统默认字段的赋值

        internal static void FillKeyFields(DefinitionsCache cache, TableUpdateInfo tableUpdateInfo,DataRow dataRow,
            ExprExecContext context, bool generateRowID)
        {
            INameValueProvider dimValues = context.CurrentDimValues;
            // Table metadata is found by the query table's name and supplies the row ID generator
            // and the dimension fields.
            TableRunInfo tableInfo = cache.DataDefinitions.GetTableInfo(tableUpdateInfo.QueryTable.TableName);

            if (generateRowID)
            {
                // A negative RowIDColIndex means the table has no row ID column, so nothing is
                // generated even when generateRowID is true.
                if (tableUpdateInfo.RowIDColIndex >= 0)
                {
                    WriteKeyFieldValue(dataRow, tableUpdateInfo.RowIDColIndex, tableInfo.NewRowID());
                }
            }

            // colIndex walks DimFields in step with DimFieldsColIndexes, so both must have the
            // same order and length.
            int colIndex = 0;
            foreach (FieldDefine fieldDefine in tableInfo.DimFields)
            {
                String dimName = tableInfo.GetDimensionName(fieldDefine.FieldName);
                // The dimension's value is looked up from the query table's restriction together
                // with the context's current dimension values.
                object tempObjValue = NameValueSet.GetValue(dimName, tableUpdateInfo.QueryTable.DimensionRestriction, dimValues);
                // Sum-merge and no-strict markers are compared by reference and treated as having
                // no value, so no column value is written from them.
                if ((tempObjValue == DimValueSet.SumMergeDimValue) || (tempObjValue == DimValueSet.NoStrictDimValue)) // 汇总
                {
                    tempObjValue = null;
                }
                if (tempObjValue != null)
                {
                    // The period value is cast to string before PeriodModifier rewrites it, so a
                    // non-string period value throws InvalidCastException.
                    if (dimName.Equals("时期") && tableUpdateInfo.QueryTable.PeriodModifier != null)
                    {
                        tempObjValue = tableUpdateInfo.QueryTable.PeriodModifier.modify((string)tempObjValue);
                    }
                    WriteKeyFieldValue(dataRow, tableUpdateInfo.DimFieldsColIndexes[colIndex], tempObjValue);
                }
                else
                {
                    // Fallback when the dimension has no value: only a default expression with no
                    // query fields and no statistic data is evaluated, otherwise the column is
                    // left as it was.
                    Expression defValueExpr = cache.GetFieldDefaultValue(fieldDefine.ID);
                    if (defValueExpr != null && defValueExpr.QueryFields.Count == 0 && !defValueExpr.ContainsStatisticData)
                    {
                        tempObjValue = defValueExpr.GetResult(context).AsObject;
                        WriteKeyFieldValue(dataRow, tableUpdateInfo.DimFieldsColIndexes[colIndex], tempObjValue);
                    }
                }
                // The index moves forward on every field, written or not, to stay aligned with
                // DimFieldsColIndexes.
                colIndex++;
            }
        }

        // 为重算多处调用的新的方法，与FillKeyFields区别在于重算不会先倒出最原始数据，然后会出现空指针异常
        internal static void ReFillKeyFields(DefinitionsCache cache, TableUpdateInfo tableUpdateInfo, DataRow dataRow,
            ExprExecContext context)
        {
            // Same dimension filling as FillKeyFields, but with no row ID generation and no
            // default-expression fallback, so dimensions without a value leave their columns
            // unchanged.
            INameValueProvider dimValues = context.CurrentDimValues;
            TableRunInfo tableInfo = cache.DataDefinitions.GetTableInfo(tableUpdateInfo.QueryTable.TableName);


            int colIndex = 0;
            foreach (FieldDefine fieldDefine in tableInfo.DimFields)
            {
                String dimName = tableInfo.GetDimensionName(fieldDefine.FieldName);
                object tempObjValue = NameValueSet.GetValue(dimName, tableUpdateInfo.QueryTable.DimensionRestriction, dimValues);
                if ((tempObjValue == DimValueSet.SumMergeDimValue) || (tempObjValue == DimValueSet.NoStrictDimValue)) // 汇总
                {
                    tempObjValue = null;
                }
                if (tempObjValue != null)
                {
                    if (dimName.Equals("时期") && tableUpdateInfo.QueryTable.PeriodModifier != null)
                    {
                        tempObjValue = tableUpdateInfo.QueryTable.PeriodModifier.modify((string)tempObjValue);
                    }
                    WriteKeyFieldValue(dataRow, tableUpdateInfo.DimFieldsColIndexes[colIndex], tempObjValue);
                }
                // The index moves forward on every field, keeping DimFields and
                // DimFieldsColIndexes aligned.
                colIndex++;
            }
        }
        #endregion
    }
}
