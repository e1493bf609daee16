/*
 * Both private methods of this partial ParamTableProvider describe a table as a dictionary of
 * FieldItem column definitions keyed by database column name. They pass that dictionary to
 * DboManager.CreateTable, then add a key constraint over whichever columns are flagged IsKey. Each
 * method returns early when DboManager.TableExsist reports that the table already exists. The
 * first method defines a table whose only key is the varchar(20) column RID. The second defines
 * four non-nullable columns, none of them a key.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Authority;
using CaltaFen.JavaLib.Utilities;
using CaltaFen.Library.DAO;
using CaltaFen.JavaLib.Utility;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        #region 创建系统增量更新任务表

        /// <summary>
        /// 创建数据更新表（CaltaFen.ROL.SYS_SYNINCRECORD）
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateTable_SYS_SYNINCRECORD(string tableName)
        {
            // The existence check runs first, so an existing table is left exactly as it is, even
            // if its columns differ from those defined below. Edits to these definitions therefore
            // never reach databases where the table is already present.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Columns are keyed by ColumnDbName, and Dictionary.Add throws ArgumentException on a
            // duplicate key, so every column added here needs a distinct ColumnDbName.
            var fields = new Dictionary<string, FieldItem>();

            // RID is the only column here with IsKey true and AllowDBNull false, which makes it
            // the sole primary-key column in the constraint built below.
            var rid = new FieldItem
            {
                ColumnDbName = "RID",
                ColumnName = "RID",
                DbDataType = DataType.varchar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true,

            };
            fields.Add(rid.ColumnDbName, rid);

            // Numeric columns set ColumnSize to 0 and take their width from NumericPrecision and
            // NumericScale. For example, precision 10 with scale 0 holds whole numbers of up to
            // ten digits. Varchar columns do the reverse: the length is in ColumnSize and the
            // precision is 0.
            var taskid = new FieldItem
            {
                ColumnDbName = "TASKID",
                ColumnName = "TASKID",
                DbDataType = DataType.number,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,

            };
            fields.Add(taskid.ColumnDbName, taskid);

            var recordid = new FieldItem
            {
                ColumnDbName = "RECORDID",
                ColumnName = "RECORDID",
                DbDataType = DataType.varchar,
                ColumnSize = 60,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,

            };
            fields.Add(recordid.ColumnDbName, recordid);

            // Precision 1 with scale 0 allows a single digit, 0 to 9. SYNRESULT and ISINCREMENT
            // use the same width.
            var syndirection = new FieldItem
            {
                ColumnDbName = "SYNDIRECTION",
                ColumnName = "SYNDIRECTION",
                DbDataType = DataType.number,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,

            };
            fields.Add(syndirection.ColumnDbName, syndirection);

            var synresult = new FieldItem
            {
                ColumnDbName = "SYNRESULT",
                ColumnName = "SYNRESULT",
                DbDataType = DataType.number,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(synresult.ColumnDbName, synresult);

            var targetserver = new FieldItem
            {
                ColumnDbName = "TARGETSERVER",
                ColumnName = "TARGETSERVER",
                DbDataType = DataType.varchar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(targetserver.ColumnDbName, targetserver);

            var servercode = new FieldItem
            {
                ColumnDbName = "SERVERCODE",
                ColumnName = "SERVERCODE",
                DbDataType = DataType.varchar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(servercode.ColumnDbName, servercode);

            // SYNTIME uses DataType.timestamp while UPDATETIME uses DataType.datetime. DboManager
            // decides which concrete database type each of these becomes.
            var syntime = new FieldItem
            {
                ColumnDbName = "SYNTIME",
                ColumnName = "SYNTIME",
                DbDataType = DataType.timestamp,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(syntime.ColumnDbName, syntime);

            // Precision 2 gives SYNCHTYPE two digits, 0 to 99, unlike the single-digit flag
            // columns around it.
            var synchtype = new FieldItem
            {
                ColumnDbName = "SYNCHTYPE",
                ColumnName = "SYNCHTYPE",
                DbDataType = DataType.number,
                ColumnSize = 0,
                NumericPrecision = 2,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(synchtype.ColumnDbName, synchtype);

            var isincrement = new FieldItem
            {
                ColumnDbName = "ISINCREMENT",
                ColumnName = "ISINCREMENT",
                DbDataType = DataType.number,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(isincrement.ColumnDbName, isincrement);

            var period = new FieldItem
            {
                ColumnDbName = "PERIOD",
                ColumnName = "PERIOD",
                DbDataType = DataType.varchar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(period.ColumnDbName, period);

            var updatetime = new FieldItem
            {
                ColumnDbName = "UPDATETIME",
                ColumnName = "UPDATETIME",
                DbDataType = DataType.datetime,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(updatetime.ColumnDbName, updatetime);

            // ENTITYKEYS is a clob with ColumnSize 0, so no length limit is set for this column.
            var entitykeys = new FieldItem
            {
                ColumnDbName = "ENTITYKEYS",
                ColumnName = "ENTITYKEYS",
                DbDataType = DataType.clob,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(entitykeys.ColumnDbName, entitykeys);


            // The table must exist before AddConstraint can attach a key to it, so creation comes
            // before the key step.
            DboManager.CreateTable(tableName, fields);
            // The TableDescribe carries only the table name, which is all the AddConstraint call
            // below is given about the table.
            var td = new TableDescribe
            {
                Name = tableName,
            };
            // Builds a comma-separated list of key column names. With the fields above, only RID
            // is a key, so cols becomes "RID,", and TrimEnd turns it into "RID". Several key
            // columns would produce a composite key, listed in dictionary enumeration order.
            var cols = "";
            foreach (var fi in fields)
            {
                if (fi.Value.IsKey)
                {
                    cols = cols + fi.Value.ColumnDbName + ",";
                }
            }
            // Skips the constraint entirely when no column is flagged as a key, because an empty
            // column list would not form a valid key.
            if (!string.IsNullOrEmpty(cols))
            {
                // The constraint name comes from GetParmaryKeyName(tableName), so it is derived
                // from the table name and not chosen per call.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Key, td, cols.TrimEnd(','));
            }

        }

        /// <summary>
        /// Creates a history table with a varchar(50) table name, a varchar(100) key value, a
        /// one-digit numeric type and a datetime timestamp, all declared non-nullable. Like the
        /// method above, it does nothing if the table already exists.
        /// </summary>
        private void CreateTableSYS_PARAMDELETEHISTORY(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            var fields = new Dictionary<string, FieldItem>();

            // The local variable rid here holds the PD_TABLENAME column. Every column in this
            // method has IsKey false.
            var rid = new FieldItem
            {
                ColumnDbName = "PD_TABLENAME",
                ColumnName = "PD_TABLENAME",
                DbDataType = DataType.varchar,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false,

            };
            fields.Add(rid.ColumnDbName, rid);

            var key = new FieldItem
            {
                ColumnDbName = "PD_KEYVALUE",
                ColumnName = "PD_KEYVALUE",
                DbDataType = DataType.varchar,
                ColumnSize = 100,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false,

            };
            fields.Add(key.ColumnDbName, key);

            var paratype = new FieldItem
            {
                ColumnDbName = "PD_PARATYPE",
                ColumnName = "PD_PARATYPE",
                DbDataType = DataType.number,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false,
            };
            fields.Add(paratype.ColumnDbName, paratype);

            var synresult = new FieldItem
            {
                ColumnDbName = "PD_TIMESTAMP",
                ColumnName = "PD_TIMESTAMP",
                DbDataType = DataType.datetime,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false,
            };
            fields.Add(synresult.ColumnDbName, synresult);

            // No field in this method is flagged IsKey, so the table is created without any key.
            DboManager.CreateTable(tableName, fields);
            var td = new TableDescribe
            {
                Name = tableName,
            };
            // Because no field is a key, cols stays empty and the check below skips AddConstraint.
            var cols = "";
            foreach (var fi in fields)
            {
                if (fi.Value.IsKey)
                {
                    cols = cols + fi.Value.ColumnDbName + ",";
                }
            }
            // With the four columns above, this guard is always false, so no key constraint is
            // added unless a column is later flagged IsKey.
            if (!string.IsNullOrEmpty(cols))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Key, td, cols.TrimEnd(','));
            }

        }

        #endregion
    }
}
