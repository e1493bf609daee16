/*
 * Creates, only when they do not yet exist, two tables: one for form groups and one linking groups
 * to forms. Each builder lists its columns as FieldItem entries in a dictionary keyed by database
 * column name, passes that dictionary to DboManager.CreateTable, and then adds a primary-key
 * constraint on every column flagged IsKey. The group table also gets one single-column index on
 * each of its code, title and task id columns. Both builders share the non-null SERVERCODE column
 * and the UPDATETIME column.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        #region 表单分组

        /// <summary>
        /// 创建数据表结构--表单分组
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateTableFormGroup(string tableName)
        {
            // An existing table is left exactly as it is, so columns added here later never reach
            // tables already created; the constraint and index steps below are skipped as well.
            if (DboManager.TableExsist(tableName))
                return;

            // Keyed by ColumnDbName, so adding two fields with the same database name throws
            // ArgumentException before any table is created.
            Dictionary<String, FieldItem> fields = new Dictionary<String, FieldItem>();

            // Decimal with precision 10 and scale 0 holds whole numbers of up to 10 digits, at
            // most 9,999,999,999. The same shape is used for the task id and parent id columns.
            FieldItem field = new FieldItem();
            field.ColumnDbName = "fmgp_id";
            field.ColumnName = "id";
            field.DbDataType = DataType.Decimal;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;//int型，主键可以为Null
            field.IsKey = true;// 设置为主键
            fields.Add(field.ColumnDbName, field);

            //task集合
            field = new FieldItem();
            field.ColumnDbName = "FMGP_TaskId";
            field.ColumnName = "taskid";
            field.DbDataType = DataType.Decimal;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);
            // The field variable is reassigned for every column, so this reference keeps the task
            // id item reachable for the index step at the end; titleField and codeField do the
            // same.
            FieldItem taskIdField = field;

            field = new FieldItem();
            field.ColumnDbName = "fmgp_parentid";
            field.ColumnName = "父id";
            field.DbDataType = DataType.Decimal;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            // The sequence is stored as text of at most 10 characters, not as a number.
            field = new FieldItem();
            field.ColumnDbName = "fmgp_order";
            field.ColumnName = "顺序";
            field.DbDataType = DataType.NVarChar;
            field.ColumnSize = 10;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "fmgp_title";
            field.ColumnName = "标题";
            field.DbDataType = DataType.NVarChar;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);
            FieldItem titleField = field;

            field = new FieldItem();
            field.ColumnDbName = "fmgp_code";
            field.ColumnName = "代码";
            field.DbDataType = DataType.NVarChar;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);
            FieldItem codeField = field;

            field = new FieldItem();
            field.ColumnDbName = "fmgp_desc";
            field.ColumnName = "描述";
            field.DbDataType = DataType.NVarChar;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            field = new FieldItem();
            // The only column here with AllowDBNull false, so every inserted row must supply a
            // server code.
            field.ColumnDbName = "SERVERCODE";
            field.ColumnName = "服务器标识";
            field.DbDataType = DataType.NVarChar;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //update是保留字，不允许作为数据表字段名，修改为updatetime
            field = new FieldItem();
            field.ColumnDbName = "UPDATETIME";
            field.ColumnName = "时间戳";
            field.DbDataType = DataType.DateTime;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            field = new FieldItem();
            // Widest column in this table: NVarChar of 4000 characters.
            field.ColumnDbName = "fmgp_fetchcondition";
            field.ColumnName = "取数条件";
            field.DbDataType = DataType.NVarChar;
            field.ColumnSize = 4000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull =true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);
           
            //创建数据表结构

            DboManager.CreateTable(tableName, fields);

            // Only the table name is filled in; this descriptor is what AddConstraint receives to
            // identify the table.
            TableDescribe td = new TableDescribe();
            td.Name = tableName;
            //在服务器端创建“主键约束”
            string fieldNames = string.Empty;
            // Joins every key column name with a trailing comma. In this table only fmgp_id is a
            // key, so the string becomes "fmgp_id," and is trimmed to "fmgp_id".
            foreach (var kvp in fields)
            {
                if (kvp.Value.IsKey)
                {
                    fieldNames += kvp.Value.ColumnDbName + ","; 
                }
            }
            // Skipping on an empty string avoids a primary-key constraint with no columns. The
            // constraint name comes from GetParmaryKeyName for this table.
            if (!string.IsNullOrEmpty(fieldNames))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, td, fieldNames.TrimEnd(','));
            //创建索引
            if (!string.IsNullOrEmpty(codeField.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, codeField.ColumnDbName), ConstraintType.Index, td, codeField.ColumnDbName);
            // Each indexed column gets its own index, named by GetIndexName from the table and
            // column names, rather than one composite index.
            if (!string.IsNullOrEmpty(titleField.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, titleField.ColumnDbName), ConstraintType.Index, td, titleField.ColumnDbName);
            if (!string.IsNullOrEmpty(taskIdField.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, taskIdField.ColumnDbName), ConstraintType.Index, td, taskIdField.ColumnDbName);
        }
        #endregion
        #region

        /// <summary>
        /// 创建数据表结构--表单分组组合关系
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateTableFormGroupLink(string tableName)
        {
            // Same rule as the group table: if the table already exists, nothing is created or
            // altered.
            if (DboManager.TableExsist(tableName))
                return;

            // Holds the same kind of FieldItem dictionary as the group table, but only for the two
            // ids that make up the link.
            Dictionary<String, FieldItem> fields = new Dictionary<String, FieldItem>();

            FieldItem field = new FieldItem();
            // Both id columns are keys and non-null, so together they form a composite primary
            // key. As a result, each group–form pair can appear only once.
            field.ColumnDbName = "gl_groupId";
            field.ColumnName = "表单分组ID";
            field.DbDataType = DataType.Decimal;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;// 设置为主键
            fields.Add(field.ColumnDbName, field);

            field = new FieldItem();
            field.ColumnDbName = "gl_formId";
            field.ColumnName = "表单ID";
            field.DbDataType = DataType.Decimal;
            field.ColumnSize = 0;
            field.NumericPrecision = 10;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;// 设置为主键
            fields.Add(field.ColumnDbName, field);

            field = new FieldItem();
            // Same definition as in the group table: NVarChar(20) and required.
            field.ColumnDbName = "SERVERCODE";
            field.ColumnName = "服务器标识";
            field.DbDataType = DataType.NVarChar;
            field.ColumnSize = 20;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //update是保留字，不允许作为数据表字段名，修改为updatetime
            field = new FieldItem();
            field.ColumnDbName = "UPDATETIME";
            field.ColumnName = "时间戳";
            field.DbDataType = DataType.DateTime;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //创建数据表结构
            DboManager.CreateTable(tableName, fields);

            // Only the primary key is added to this table; no extra indexes are created.
            TableDescribe td = new TableDescribe();
            td.Name = tableName;
            //在服务器端创建“主键约束”
            string fieldNames = string.Empty;
            // With two key columns the string builds to "gl_groupId,gl_formId,". After trimming,
            // "gl_groupId,gl_formId" is the column list of the composite key.
            foreach (var kvp in fields)
            {
                if (kvp.Value.IsKey)
                {
                    fieldNames += kvp.Value.ColumnDbName + ",";
                }
            }
            // The column list follows the dictionary's enumeration order, so it decides the column
            // order inside the composite primary key.
            if (!string.IsNullOrEmpty(fieldNames))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, td, fieldNames.TrimEnd(','));
        }
        #endregion
    }
}
