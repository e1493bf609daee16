/*
 * Creates the storage for synchronization groups through DboManager: the group table, the table
 * linking tasks to groups, and two sequences. Each creator checks first whether its object exists
 * and returns if it does, so rerunning creates nothing twice. Each table creator describes its
 * columns as FieldItems keyed by database column name, calls CreateTable, then adds a primary key
 * built from the columns marked IsKey. CreateTable has to run before AddConstraint, because the
 * constraint is added to the table it made.
 */
using System;
using System.Collections.Generic;
using _dao = CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 表单参数表表供者
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// 创建同步分组表
        /// </summary>
        /// <param name="tableName"></param>
        void CreateTableSYS_SYNCHRONIZATIONGROUP(string tableName)
        {
            // An existing table is left as it is, even if its columns differ from the ones below.
            if (DboManager.TableExsist(tableName))
                return;

            // Dictionary.Add throws on a duplicate key, so each database column name can appear
            // only once.
            var fields = new Dictionary<string, FieldItem>();
            FieldItem item;

            #region SID       
            // SID is the table's only key column and does not allow nulls.
            item = new FieldItem
            {
                ColumnDbName = "SID",
                ColumnName = "ID",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            }; fields.Add(item.ColumnDbName, item);
            #endregion

            #region CODE      
            item = new FieldItem
            {
                ColumnDbName = "CODE",
                ColumnName = "代码",
                DbDataType = DataType.NVarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            }; fields.Add(item.ColumnDbName, item);
            #endregion

            #region TITLE      
            item = new FieldItem
            {
                ColumnDbName = "TITLE",
                ColumnName = "名称",
                DbDataType = DataType.NVarChar,
                ColumnSize = 100,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            }; fields.Add(item.ColumnDbName, item);
            #endregion

            #region ISSCHEDULTASK      
            // Declared with NumericPrecision 1, while the ID columns use 10.
            item = new FieldItem
            {
                ColumnDbName = "ISSCHEDULTASK",
                ColumnName = "配置为计划任务",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            }; fields.Add(item.ColumnDbName, item);
            #endregion

            #region PARENTGROUPID      
            // Nullable, so a row need not name a parent group; no foreign key is added for it.
            item = new FieldItem
            {
                ColumnDbName = "PARENTGROUPID",
                ColumnName = "父分组ID",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            }; fields.Add(item.ColumnDbName, item);
            #endregion

            #region SORDER      
            // SORDER is text, so ordering by it compares strings: "10" sorts before "9".
            item = new FieldItem
            {
                ColumnDbName = "SORDER",
                ColumnName = "顺序",
                DbDataType = DataType.NVarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            }; fields.Add(item.ColumnDbName, item);
            #endregion

            // This must run before AddConstraint, which adds the key to the table created here.
            DboManager.CreateTable(tableName, fields);

            // Only the name is set; it is all AddConstraint is given about the table here.
            var tableDescribe = new TableDescribe()
            {
                Name = tableName
            };

            //创建主键约束
            string keys = "";
            foreach (var kv in fields)
            {
                if (kv.Value.IsKey)
                    keys += kv.Value.ColumnDbName + ",";
            }

            // For this table keys is "SID,", which TrimEnd turns into "SID"; with no key columns,
            // no constraint is added.
            if (!System.String.IsNullOrEmpty(keys))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tableDescribe, keys.TrimEnd(','));
        }

        /// <summary>
        /// 创建同步任务表
        /// </summary>
        /// <param name="tableName"></param>
        void CreateTableSYS_SYNCHRONIZATIONLINK(string tableName)
        {
            // Returns without change when the table already exists.
            if (DboManager.TableExsist(tableName))
                return;

            var fields = new Dictionary<string, FieldItem>();
            FieldItem item;

            #region SYNCHRONIZATIONID       
            // Both IDs are key columns, so together they form the primary key.
            item = new FieldItem
            {
                ColumnDbName = "SYNCHRONIZATIONID",
                ColumnName = "同步任务ID",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fields.Add(item.ColumnDbName, item);
            #endregion

            #region SYNCHRONIZATIONGROUPID      
            // With the composite key, a task can belong to several groups but appear only once in
            // each group.
            item = new FieldItem
            {
                ColumnDbName = "SYNCHRONIZATIONGROUPID",
                ColumnName = "同步任务分组ID",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fields.Add(item.ColumnDbName, item);
            #endregion

            #region SORDER      
            item = new FieldItem
            {
                ColumnDbName = "SORDER",
                ColumnName = "顺序",
                DbDataType = DataType.NVarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            }; fields.Add(item.ColumnDbName, item);
            #endregion

            DboManager.CreateTable(tableName, fields);
            var tableDescribe = new TableDescribe()
            {
                Name = tableName
            };

            //创建主键约束
            string keys = "";
            foreach (var kv in fields)
            {
                if (kv.Value.IsKey)
                    keys += kv.Value.ColumnDbName + ",";
            }

            // Here the key list is "SYNCHRONIZATIONID,SYNCHRONIZATIONGROUPID", in the order the
            // columns were added.
            if (!System.String.IsNullOrEmpty(keys))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tableDescribe, keys.TrimEnd(','));
        }

        /// <summary>
        /// 创建记录序列
        /// </summary>
        void CreateSeqSYNCHRONIZERECORD()
        {
            // Only the name is set; every other sequence setting keeps the SequenceDescribe
            // default.
            var seq = new SequenceDescribe();
            seq.Name = "SEQ_SYNCHRONIZERECORD";

            // Checked by name and object type, so a table with the same name does not count as the
            // sequence existing.
            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(seq);
        }

        /// <summary>
        /// 创建日志序列
        /// </summary>
        void CreateSeqSynchLog()
        {
            // Follows the same check-then-create steps as CreateSeqSYNCHRONIZERECORD, under a
            // different sequence name.
            var seq = new SequenceDescribe();
            seq.Name = "SEQ_SYNCHLOG";

            if (DboManager.ObjectExsist(seq.Name, DataBaseObjectType.Sequence))
                return;

            DboManager.CreateSequence(seq);
        }
    }
}
