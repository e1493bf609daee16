/*
 * Creates a database table of synchronization records and a matching sequence, each only when it
 * is not already present. The table method builds its column definitions in a dictionary keyed by
 * database column name. It passes them to DboManager.CreateTable and then derives a primary-key
 * constraint from whichever columns are flagged as keys. The sequence method takes no table name
 * and always targets one fixed sequence name.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;


using CaltaFen.JavaLib;
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions.Log;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        #region SYS_SYNINCRECORD
        /// <summary>
        /// Builds the schema for the table named by tableName; the primary key can only be added
        /// after CreateTable succeeds, so the order of the last steps matters.
        /// </summary>
        private void CreateTableSYS_SYNCHRONIZERECORD(string tableName)
        {
            // When the table already exists the method leaves it untouched, so changed column
            // definitions below are never applied to an existing table and no constraint is added.
            if (DboManager.TableExsist(tableName))
                return;
            // Keys are ColumnDbName values; Add throws if two columns share a database name.
            var columns = new Dictionary<string, FieldItem>();
            // SID is the only column with IsKey true and the only one with AllowDBNull false, so
            // it alone forms the primary key.
            var id = new FieldItem() { ColumnDbName = "SID", ColumnName = "ID", DbDataType = DataType.VarChar, ColumnSize = 60, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = true };
            columns.Add(id.ColumnDbName, id);
            var title = new FieldItem() { ColumnDbName = "TITLE", ColumnName = "标题", DbDataType = DataType.VarChar, ColumnSize = 100, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(title.ColumnDbName, title);
            // Integer columns carry their width in NumericPrecision and leave ColumnSize at 0;
            // here the precision is 2.
            var SYNCHRONIZETYPE = new FieldItem() { ColumnDbName = "SYNCHRONIZETYPE", ColumnName = "同步类型", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 2, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(SYNCHRONIZETYPE.ColumnDbName, SYNCHRONIZETYPE);
            var ISINCREMENT = new FieldItem() { ColumnDbName = "ISINCREMENT", ColumnName = "是否增量同步", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 1, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(ISINCREMENT.ColumnDbName, ISINCREMENT);
            var ONLYUPLOADEDDATA = new FieldItem() { ColumnDbName = "ONLYUPLOADEDDATA", ColumnName = "只同步上报的数据。仅在同步类型为数据上报时有效", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 1, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(ONLYUPLOADEDDATA.ColumnDbName, ONLYUPLOADEDDATA);
            var ENTITYSELECT = new FieldItem() { ColumnDbName = "ENTITYSELECT", ColumnName = "选择单位同步。仅在同步类型为数据上报时有效", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 1, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(ENTITYSELECT.ColumnDbName, ENTITYSELECT);
            var TARGETSERVER = new FieldItem() { ColumnDbName = "TARGETSERVER", ColumnName = "目标服务器", DbDataType = DataType.VarChar, ColumnSize = 20, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(TARGETSERVER.ColumnDbName, TARGETSERVER);
            var STARTTIME = new FieldItem() { ColumnDbName = "STARTTIME", ColumnName = "开始时间", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(STARTTIME.ColumnDbName, STARTTIME);
            var ENDTIME = new FieldItem() { ColumnDbName = "ENDTIME", ColumnName = "结束时间", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(ENDTIME.ColumnDbName, ENDTIME);
            var SYNCHRONIZERECORDSTATE = new FieldItem() { ColumnDbName = "SYNCHRONIZERECORDSTATE", ColumnName = "当前状态", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 2, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(SYNCHRONIZERECORDSTATE.ColumnDbName, SYNCHRONIZERECORDSTATE);
            var USERID = new FieldItem() { ColumnDbName = "USERID", ColumnName = "用户ID", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(USERID.ColumnDbName, USERID);
            // Ntext has no fixed length, so ColumnSize stays 0.
            var SYNCHRONIZERECORDRESULT = new FieldItem() { ColumnDbName = "SYNCHRONIZERECORDRESULT", ColumnName = "同步结果", DbDataType = DataType.Ntext, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(SYNCHRONIZERECORDRESULT.ColumnDbName, SYNCHRONIZERECORDRESULT);
            var SYNCHMODE = new FieldItem() { ColumnDbName = "SYNCHMODE", ColumnName = "同步模式", DbDataType = DataType.Int, ColumnSize = 0, NumericPrecision = 2, NumericScale = 0, AllowDBNull = true, IsKey = false };
            columns.Add(SYNCHMODE.ColumnDbName, SYNCHMODE);
            DboManager.CreateTable(tableName, columns);
            var td = new TableDescribe() { Name = tableName };
            // Collects key column names as a comma-terminated list; with only SID flagged this
            // becomes "SID," and is trimmed to "SID" below.
            var pks = "";
            foreach (var item in columns)
                if (item.Value.IsKey)
                    pks = pks + item.Value.ColumnDbName + ",";
            // With no key column the list stays empty and no primary-key constraint is created.
            if (!string.IsNullOrEmpty(pks))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, td, pks.TrimEnd(','));

        }

        /// <summary>
        /// Creates the sequence named on the next lines; its name is fixed and does not depend on
        /// the table created above.
        /// </summary>
        private void CreateSEQ_SYS_SYNINCRECORD()
        {
            var seq = new SequenceDescribe();
            seq.Name = "SEQ_SYS_SYNINCRECORD";
            // Returns early if the sequence exists, so repeated calls do not attempt to create it
            // again.
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
                return;
            DboManager.CreateSequence(seq);

        }
        #endregion
    }
}
