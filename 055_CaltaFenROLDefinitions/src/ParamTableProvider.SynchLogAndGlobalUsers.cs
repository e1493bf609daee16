/*
 * Creates database objects only when they are missing: two tables, a sync log and a global user
 * table, and three named sequences. Each table method builds a dictionary of column definitions
 * keyed by database column name and passes it to DboManager.CreateTable. It then joins the columns
 * flagged IsKey into a comma-separated list and adds a primary key constraint named by
 * GetParmaryKeyName. Each sequence method sets only a fixed name on a SequenceDescribe and creates
 * the sequence if no sequence of that name exists. Every method checks for existence first, so
 * calling it again changes nothing.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.Library.XMLOper;
using CaltaFen.Library.Extension;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Authority;
using CaltaFen.Library;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.Framework;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 各种系统参数表，主要是系统相关表
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Builds the six-column sync log table. If a table with this name already exists, it
        /// returns at once and leaves that table's columns and keys as they are.
        /// </summary>
        private void CreateTableSynchLog(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;

            // Keyed by ColumnDbName. Dictionary.Add throws on a duplicate key, so each column name
            // may appear only once.
            Dictionary<string, FieldItem> d = new Dictionary<string, FieldItem>();

            var f1 = new FieldItem()
            {
                ColumnDbName = "SL_SYNCHID",
                ColumnName = "同步记录号",
                DbDataType = DataType.NCHAR,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };

            d.Add(f1.ColumnDbName, f1);

            // SL_TIME is also flagged IsKey, so the primary key added below covers two columns:
            // sync ID and log time.
            var f2 = new FieldItem()
            {
                ColumnDbName = "SL_TIME",
                ColumnName = "日志记录时间",
                DbDataType = DataType.DATETIME,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };

            d.Add(f2.ColumnDbName, f2);

            var f3 = new FieldItem()
            {
                ColumnDbName = "SL_INFO",
                ColumnName = "日志内容",
                DbDataType = DataType.NCHAR,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            d.Add(f3.ColumnDbName, f3);

            var f4 = new FieldItem()
            {
                ColumnDbName = "SL_SERVERCODE",
                ColumnName = "操作服务器code",
                DbDataType = DataType.NCHAR,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            d.Add(f4.ColumnDbName, f4);

            // The boolean columns carry a NumericPrecision of 1 with no size, while the text
            // columns rely on ColumnSize instead.
            var f5 = new FieldItem()
            {
                ColumnDbName = "SL_ISIMPORTLOG",
                ColumnName = "是数据导入操作日志",
                DbDataType = DataType.BOOL,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            d.Add(f5.ColumnDbName, f5);

            var f6 = new FieldItem()
            {
                ColumnDbName = "SL_ISERROR",
                ColumnName = "是否异常",
                DbDataType = DataType.BOOL,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            d.Add(f6.ColumnDbName, f6);


            // The table must exist before the constraint call below, because AddConstraint works
            // on the table named in t.
            DboManager.CreateTable(tableName, d);

            var t = new TableDescribe() { Name = tableName};
            // Gathers key column names with a trailing comma after each. For this table c becomes
            // "SL_SYNCHID,SL_TIME,", and TrimEnd gives "SL_SYNCHID,SL_TIME". The column order
            // follows the dictionary's enumeration.
            var c = "";
            foreach (var fd in d)
            {
                if(fd.Value.IsKey)
                {
                    c += fd.Value.ColumnDbName + ",";
                }
            }

            // If no column were flagged IsKey, c would stay empty and the table would be left
            // without a primary key.
            if(!string.IsNullOrEmpty(c))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, t, c.TrimEnd(','));
            }
        }

        /// <summary>
        /// Builds the five-column global user table with the same pattern as the sync log table. It
        /// returns early if the table exists, and only U_ID is flagged as a key.
        /// </summary>
        private void CreateTable_SYS_GLOBALUSERS(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;

            Dictionary<string, FieldItem> d = new Dictionary<string, FieldItem>();

            // U_ID is the only non-nullable column. UKEY, UCODE, SERVERCODE and UPDATETIME all
            // allow nulls.
            var f1 = new FieldItem()
            {
                ColumnDbName = "U_ID",
                ColumnName = "全局用户ID",
                DbDataType = DataType.INT32,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };

            d.Add(f1.ColumnDbName, f1);

            var f2 = new FieldItem()
            {
                ColumnDbName = "UKEY",
                ColumnName = "全局用户key",
                DbDataType = DataType.INT32,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            d.Add(f2.ColumnDbName, f2);

            var f3 = new FieldItem()
            {
                ColumnDbName = "UCODE",
                ColumnName = "全局用户编码",
                DbDataType = DataType.NCHAR,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            d.Add(f3.ColumnDbName, f3);

            var f4 = new FieldItem()
            {
                ColumnDbName = "SERVERCODE",
                ColumnName = "全局用户所在服务器编码",
                DbDataType = DataType.NCHAR,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            d.Add(f4.ColumnDbName, f4);

            var f5 = new FieldItem()
            {
                ColumnDbName = "UPDATETIME",
                ColumnName = "时间戳",
                DbDataType = DataType.DATETIME,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            d.Add(f5.ColumnDbName, f5);

            // Runs only after all five definitions are in d. Creating the table first lets the
            // constraint below refer to it.
            DboManager.CreateTable(tableName, d);
            var t = new TableDescribe() { Name = tableName };
            var c = "";
            foreach (var fd in d)
            {
                if (fd.Value.IsKey)
                {
                    c += fd.Value.ColumnDbName + ",";
                }
            }

            // Here only U_ID is a key, so the constraint is added on the single column "U_ID"
            // after the trailing comma is trimmed.
            if (!string.IsNullOrEmpty(c))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, t, c.TrimEnd(','));
            }
        }

        /// <summary>
        /// Creates the sequence SEQ_SYS_GLOBALUSERS unless an object of that name and type SEQUENCE
        /// already exists. Only the name is set, so any other sequence settings are left to
        /// CreateSequence.
        /// </summary>
        private void Create_SYS_SEQ_GUID()
        {
            var c = new SequenceDescribe();
            c.Name = "SEQ_SYS_GLOBALUSERS";
            if (DboManager.ObjectExsist(c.Name, DataBaseObjectType.SEQUENCE))
                return;

            DboManager.CreateSequence(c);
        }

        /// <summary>
        /// Same check-then-create pattern, for the sequence SEQ_SYS_ENUMOPERATIONHISTORY.
        /// </summary>
        private void Create_SEQ_SSYS_ENUMOPERATIONHISTORY()
        {
            var c = new SequenceDescribe();
            c.Name = "SEQ_SYS_ENUMOPERATIONHISTORY";
            if (DboManager.ObjectExsist(c.Name, DataBaseObjectType.SEQUENCE))
                return;

            DboManager.CreateSequence(c);
        }

        #region 创建序列
        /// <summary>
        /// Same check-then-create pattern, for the sequence SEQ_SYS_TASKDEPENDENCE. Checking first
        /// keeps repeated calls from trying to create the sequence a second time.
        /// </summary>
        private void CreateSeqTaskDepend()
        {
            var s = new SequenceDescribe();
            s.Name = "SEQ_SYS_TASKDEPENDENCE";
            if (DboManager.ObjectExsist(s.Name, DataBaseObjectType.SEQUENCE))
                return;

            DboManager.CreateSequence(s);
        }
        #endregion
    }
}
