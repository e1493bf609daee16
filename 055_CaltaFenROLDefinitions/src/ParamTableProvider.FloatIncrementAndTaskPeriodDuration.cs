/*
 * Creates two database tables on demand through DboManager: a log of insert, update and delete
 * operations on floating rows, and a table of task periods with start, end and write windows. Both
 * methods follow the same path. They return at once if the table exists, describe each column as a
 * FieldItem in a dictionary keyed by column name, and create the table. They then add a composite
 * primary key built from every IsKey column, followed by single-column nonclustered indexes. An
 * existing table is never altered, so new columns here reach only newly created tables.
 */
using CaltaFen.Library.DAO;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        #region 辅助创建浮动表与记录表和任务时间区间表
        /// <summary>
        /// Creates the floating-row operation log under tableName, or does nothing when a table of
        /// that name already exists.
        /// </summary>
        private void CreateFloatTableIncrementTable(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;
            // Keyed by ColumnDbName, so Dictionary.Add throws if two fields share a column name;
            // each column added below must have a distinct ColumnDbName.
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            FieldItem item = null;
            #region 增加字段
            //数据版本ID
            item = new FieldItem();
            item.ColumnDbName = "VERSION_ID";
            item.ColumnName = "数据版本ID（联合主键之一）";
            item.DbDataType = DataType.INT32;
            item.ColumnSize = 2;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = true;
            fields.Add(item.ColumnDbName, item);

            //表ID
            item = new FieldItem();
            item.ColumnDbName = "FORM_ID";
            item.ColumnName = "表单ID（联合主键之二）";
            item.DbDataType = DataType.INT32;
            item.ColumnSize = 2;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = true;
            fields.Add(item.ColumnDbName, item);

            //数据区域ID
            item = new FieldItem();
            item.ColumnDbName = "DATAREGION_ID";
            item.ColumnName = "数据区域ID（联合主键之三）";
            item.DbDataType = DataType.INT32;
            item.ColumnSize = 2;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = true;
            fields.Add(item.ColumnDbName, item);

            //浮动行记录
            item = new FieldItem();
            // ROW_KEYS identifies the floating row inside a version, form and data region, and is
            // limited to 200 characters.
            item.ColumnDbName = "ROW_KEYS";
            item.ColumnName = "浮动行记录主键（联合主键之四）";
            item.DbDataType = DataType.STRING;
            item.ColumnSize = 200;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = true;
            fields.Add(item.ColumnDbName, item);

            //操作类型(0:未知操作,1:插入,2:修改,3:删除)
            item = new FieldItem();
            // The operation code is stored as an integer; the caption lists 0 to 3, and nothing
            // here restricts the stored value to that range.
            item.ColumnDbName = "OPERATE_TYPE";
            item.ColumnName = "操作类型(0:未知操作,1:插入,2:修改,3:删除)";
            item.DbDataType = DataType.INT32;
            item.ColumnSize = 1;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);

            //操作前的原始数据
            item = new FieldItem();
            // ColumnSize is not set for this TEXT column, so it keeps whatever FieldItem holds by
            // default; it is the only nullable payload column besides the timestamp.
            item.ColumnDbName = "ORIGINAL_DATA";
            item.ColumnName = "操作前的原始数据";
            item.DbDataType = DataType.TEXT;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);

            item = new FieldItem();
            item.ColumnDbName = "DATA_FROM_VERID";
            item.ColumnName = "用于存储该记录是从那个版本增加的";
            item.DbDataType = DataType.INT32;
            item.ColumnSize = 2;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            // Marking DATA_FROM_VERID as a key puts it in the primary key too, so the key covers
            // five columns: the four captioned as composite-key parts plus this one.
            item.IsKey = true;
            fields.Add(item.ColumnDbName, item);

            item = new FieldItem();
            item.ColumnDbName = "UPDATETIME";
            item.ColumnName = "时间戳";
            item.DbDataType = DataType.TIMESTAMP;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);
            #endregion
            try
            {
                // The table must exist before AddConstraint runs, because the TableDescribe passed
                // to it carries only the table name.
                DboManager.CreateTable(tableName, fields);
                TableDescribe table = new TableDescribe();
                table.Name = tableName;
                List<string> keys = new List<string>();
                // Gathers the names of the IsKey fields in the dictionary's enumeration order;
                // that order becomes the column order of the primary key.
                foreach (var v in fields)
                {
                    if (v.Value.IsKey)
                        keys.Add(v.Key);
                }
                // For example, the five key columns become one comma-separated string such as
                // "VERSION_ID,FORM_ID,...,DATA_FROM_VERID"; the empty check matters only if no
                // field were marked as a key.
                string pkFields = string.Join(",", keys.ToArray());
                if (!string.IsNullOrEmpty(pkFields))
                    DboManager.AddConstraint("PK_" + tableName, ConstraintType.PrimaryKey, table, pkFields);
                // Each of the four lookup columns gets its own single-column index, even though
                // all four are already in the primary key; DATA_FROM_VERID gets none.
                foreach (string indexColumn in new string[] { "VERSION_ID", "FORM_ID", "DATAREGION_ID", "ROW_KEYS" })
                {
                    // The index name is built from the column alone, for example
                    // IDX_FLOAT_ROW_KEYS, so it does not change with tableName.
                    DboManager.AddConstraint("IDX_FLOAT_" + indexColumn, ConstraintType.NONCLUSTERED, table, indexColumn);
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack. If CreateTable succeeds but a later constraint
                // fails, the table stays in place, and a later call returns at the existence check
                // without adding the missing constraints.
                throw;
            }
        }
        /// <summary>
        /// Creates the task period table under tableName with a composite key of task and period
        /// code, or returns if a table of that name already exists.
        /// </summary>
        private void CreateTaskPeriodDurationTable(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            FieldItem item = new FieldItem();
            #region 增加字段
            item.ColumnDbName = "TASK_ID";
            item.ColumnName = "任务Id";
            item.DbDataType = DataType.INT32;
            item.ColumnSize = 2;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = true;
            // Neither key column is unique on its own; only the composite primary key is.
            item.IsUnique = false;
            fields.Add(item.ColumnDbName, item);
            // The key field items are kept so their column names can be indexed after the table is
            // created.
            FieldItem taskIdItem = item;
            item = new FieldItem();
            item.ColumnDbName = "PERIOD_CODE";
            item.ColumnName = "时期CODE";
            item.DbDataType = DataType.STRING;
            item.ColumnSize = 20;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = true;
            item.IsUnique = false;
            fields.Add(item.ColumnDbName, item);
            FieldItem periodCodeItem = item;
            item = new FieldItem();
            // START_DATE and END_DATE bound the period and, like the write window columns, may not
            // be null.
            item.ColumnDbName = "START_DATE";
            item.ColumnName = "开始时间";
            item.DbDataType = DataType.TIMESTAMP;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "END_DATE";
            item.ColumnName = "结束时间";
            item.DbDataType = DataType.TIMESTAMP;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "WRITE_TYPE";
            // WRITE_TYPE is nullable; WRITE_START_DATE and WRITE_END_DATE are still required on
            // every row, whatever the write type.
            item.ColumnName = "填报类型(0:允许填报,1:不允许填报,2:按日期填报)";
            item.DbDataType = DataType.INT32;
            item.ColumnSize = 2;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "WRITE_START_DATE";
            item.ColumnName = "填报开始时间";
            item.DbDataType = DataType.TIMESTAMP;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "WRITE_END_DATE";
            item.ColumnName = "填报结束时间";
            item.DbDataType = DataType.TIMESTAMP;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);
            item = new FieldItem();
            // SERVERCODE is an optional string of at most 20 characters.
            item.ColumnDbName = "SERVERCODE";
            item.ColumnName = "服务器级次";
            item.DbDataType = DataType.STRING;
            item.ColumnSize = 20;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "UPDATETIME";
            item.ColumnName = "时间戳";
            item.DbDataType = DataType.TIMESTAMP;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            fields.Add(item.ColumnDbName, item);
            #endregion
            try
            {
                DboManager.CreateTable(tableName, fields);
                TableDescribe table = new TableDescribe();
                table.Name = tableName;
                List<string> keys = new List<string>();
                foreach (var v in fields)
                {
                    if (v.Value.IsKey)
                        keys.Add(v.Key);
                }
                // With TASK_ID and PERIOD_CODE as the only key fields, this yields a two-column
                // key list, so the primary-key branch always runs here.
                string pkFields = string.Join(",", keys.ToArray());
                if (!string.IsNullOrEmpty(pkFields))
                {
                    // The primary key name does not include tableName. Any table whose name
                    // contains "DES_SYS" (case-sensitive) gets PK_DES_SYS_TSKPERDUR, and every
                    // other table gets PK_SYS_TSKPERDUR.
                    string pkName = "PK_SYS_TSKPERDUR";
                    if (tableName.Contains("DES_SYS"))
                    {
                        pkName = "PK_DES_SYS_TSKPERDUR";
                    }
                    DboManager.AddConstraint(pkName, ConstraintType.PrimaryKey, table, pkFields);
                }
                // Both key columns also get their own nonclustered index, named by GetIndexName
                // from the table and column names. The checks hold because both ColumnDbName
                // values are set to fixed literals above.
                if (!string.IsNullOrEmpty(taskIdItem.ColumnDbName))
                {
                    DboManager.AddConstraint(GetIndexName(tableName, taskIdItem.ColumnDbName), ConstraintType.NONCLUSTERED, table, taskIdItem.ColumnDbName);
                }
                if (!string.IsNullOrEmpty(periodCodeItem.ColumnDbName))
                {
                    DboManager.AddConstraint(GetIndexName(tableName, periodCodeItem.ColumnDbName), ConstraintType.NONCLUSTERED, table, periodCodeItem.ColumnDbName);
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, as in the floating table method, so any creation or
                // constraint failure reaches the caller.
                throw;
            }
        }
        #endregion
    }
}
