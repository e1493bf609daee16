/*
 * Creates, only when it is absent, a database table whose columns describe server entries:
 * address, service paths, credentials, key range, flags and a code prefix. CreateTableServer fills
 * a dictionary of FieldItem column descriptions keyed by database column name and hands the whole
 * set to DboManager.CreateTable. It then joins the columns flagged IsKey into a comma-separated
 * list and adds a primary-key constraint named by GetParmaryKeyName. The creation and the
 * constraint are separate calls made in that order, so the key is added only after the table
 * exists.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数定义功能实现
    /// </summary>
    public partial class ParamTableProvider
    {
        #region Table Work
        /// <summary>
        /// The same tableName is used for the existence check, the creation and the constraint, so
        /// all three act on one table.
        /// </summary>
        private void CreateTableServer(string tableName)
        {
            // Returns before building anything when the table is reported present. Calling this
            // repeatedly neither recreates the table nor re-adds the key, and an existing table
            // with different columns is left unchanged.
            if (DboManager.TableExsist(tableName)) return;
            // Keyed by ColumnDbName. Dictionary.Add throws ArgumentException on a duplicate key,
            // so every new column needs a distinct database name or the method fails before any
            // table is created.
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            // One variable is reused for every column. Each Add stores the current object before
            // the next new FieldItem replaces the reference, so earlier entries are unaffected.
            FieldItem tempKeyField;

            #region 字段信息
            // This is the only column with IsKey true and AllowDBNull false. NumericPrecision 10
            // with NumericScale 0 gives a whole number of up to ten digits, and it alone ends up
            // in the primary key.
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "SID",
                ColumnName = "ID",
                DbDataType = DataType.NumericDataType,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);

            // String columns use ColumnSize as their length and leave precision and scale at 0.
            // Numeric columns do the reverse, with ColumnSize 0.
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "CODE",
                ColumnName = "代码",
                DbDataType = DataType.StringDataType,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "TITLE",
                ColumnName = "名称",
                DbDataType = DataType.StringDataType,
                ColumnSize = 100,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);


            tempKeyField = new FieldItem()
            {
                ColumnDbName = "USERCODE",
                ColumnName = "验证用户名",
                DbDataType = DataType.StringDataType,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);
            // Holds text of up to 50 characters and is nullable, like USERCODE.
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "USERPWD",
                ColumnName = "验证密码",
                DbDataType = DataType.StringDataType,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);

            tempKeyField = new FieldItem()
            {
                ColumnDbName = "SDESCRIPTION",
                ColumnName = "服务器描述",
                DbDataType = DataType.StringDataType,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);

            // Order is kept as a string of up to 10 characters, not as a numeric column.
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "SORDER",
                ColumnName = "顺序",
                DbDataType = DataType.StringDataType,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);

            // KEYSTART and KEYEND are the only columns with an empty ColumnName. Both are nullable
            // integers of up to ten digits.
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "KEYSTART",
                ColumnName = "",
                DbDataType = DataType.NumericDataType,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);

            tempKeyField = new FieldItem()
            {
                ColumnDbName = "KEYEND",
                ColumnName = "",
                DbDataType = DataType.NumericDataType,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);

            tempKeyField = new FieldItem()
            {
                ColumnDbName = "IP",
                ColumnName = "ip地址",
                DbDataType = DataType.StringDataType,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "SERVERURL",
                ColumnName = "服务路径",
                DbDataType = DataType.StringDataType,
                ColumnSize = 100,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);
            // Precision 1 and scale 0 limit ISUSED, and likewise SISOPEN and ISLOCAL, to a single
            // whole digit such as 0 or 1.
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "ISUSED",
                ColumnName = "是否分配",
                DbDataType = DataType.NumericDataType,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "SISOPEN",
                ColumnName = "是否开放",
                DbDataType = DataType.NumericDataType,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "ISLOCAL",
                ColumnName = "本机标志",
                DbDataType = DataType.NumericDataType,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "ENTITYCODEPREFIX",
                ColumnName = "单位代码前缀",
                DbDataType = DataType.StringDataType,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);

            // Same length of 100 as SERVERURL, so any value that fits one column fits the other.
            tempKeyField = new FieldItem()
            {
                ColumnDbName = "BACKUP_SERVERURL",
                ColumnName = "备份服务地址",
                DbDataType = DataType.StringDataType,
                ColumnSize = 100,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(tempKeyField.ColumnDbName, tempKeyField);
            #endregion

            //创建表
            DboManager.CreateTable(tableName, fields);

            //增加主键
            var tableDescribe = new TableDescribe { Name = tableName };
            // Starts empty. An empty string after the loop is what signals that no key column
            // exists.
            string pkfieldname = string.Empty;
            // Enumerates in the dictionary's order and appends each key column followed by a
            // comma. With the columns above only SID qualifies, giving "SID,".
            foreach (var item in fields)
            {
                if (item.Value.IsKey)
                {
                    pkfieldname += item.Value.ColumnDbName + ",";
                }
            }
            // Skips the constraint when no column is marked IsKey, leaving the table without a
            // primary key.
            if (!string.IsNullOrEmpty(pkfieldname))
            {
                // TrimEnd strips the trailing comma, so "SID," becomes "SID", and two key columns
                // would give "SID,CODE". The constraint name comes from GetParmaryKeyName for this
                // table, and tableDescribe carries only the table name.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tableDescribe, pkfieldname.TrimEnd(new char[] { ',' }));
            }
        }
        #endregion
    }
}
