/*
 * Creates the task-group table when it is missing. It describes seven columns as FieldItem entries
 * keyed by database column name and hands them to DboManager.CreateTable. It then adds a primary
 * key built from the columns flagged IsKey, and a unique constraint on the code column. An
 * existing table is returned from untouched, so edits to these definitions never alter a table
 * that already exists.
 */
using System;
using System.Collections.Generic;

using CaltaFen.Nep.Core;
using CaltaFen.Nep.Extensions;
using CaltaFen.Nep.Password;

using CaltaFen.Library.DAO;
using CaltaFen.JavaLib.Extensions;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
         private void CreateTableTaskGroup(string tableName)
        {
            // The early return lets the method be called repeatedly; only the first call against a
            // database without the table creates anything.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Keyed by ColumnDbName, so Dictionary.Add throws if two columns share a database
            // name.
            Dictionary<string, FieldItem> columns = new Dictionary<string, FieldItem>();

            // IsKey = true is the only flag the primary-key loop below reads, so this column alone
            // becomes the key.
            FieldItem columnMain = new FieldItem()
            {
                ColumnDbName = "TG_TaskGroupId",
                ColumnName = "主键",
                DbDataType = DataType.Int,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            columns.Add(columnMain.ColumnDbName, columnMain);

            // The unique constraint added at the end covers this column, so code values must be
            // distinct across rows.
            FieldItem columnCode = new FieldItem()
            {
                ColumnDbName = "TG_Code",
                ColumnName = "代码",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            columns.Add(columnCode.ColumnDbName, columnCode);

            FieldItem columnTitle = new FieldItem()
            {
                ColumnDbName = "TG_Title",
                ColumnName = "标题",
                DbDataType = DataType.VarChar,
                ColumnSize = 300,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            columns.Add(columnTitle.ColumnDbName, columnTitle);

            FieldItem columnDescription = new FieldItem()
            {
                ColumnDbName = "TG_Description",
                ColumnName = "描述",
                DbDataType = DataType.VarChar,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            columns.Add(columnDescription.ColumnDbName, columnDescription);

            // Declared non-nullable, so every row must supply a parent id.
            FieldItem columnParent = new FieldItem()
            {
                ColumnDbName = "TG_ParentId",
                ColumnName = "上级分组",
                DbDataType = DataType.Int,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            columns.Add(columnParent.ColumnDbName, columnParent);

            FieldItem columnRunOrder = new FieldItem()
            {
                ColumnDbName = "TG_RunOrder",
                ColumnName = "执行顺序",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            columns.Add(columnRunOrder.ColumnDbName, columnRunOrder);   

            // Stored as text of up to 10 characters, unlike TG_RunOrder, which is an integer.
            FieldItem columnOrder = new FieldItem()
            {
                ColumnDbName = "TG_Order",
                ColumnName = "序号",
                DbDataType = DataType.VarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            columns.Add(columnOrder.ColumnDbName, columnOrder);

            DboManager.CreateTable(tableName, columns);
            // Only the name is set; the descriptor just identifies the table for AddConstraint.
            TableDescribe td = new TableDescribe();
            td.Name = tableName;
            string parmaryKeyColumn = "";
            // Joins every key column name followed by a comma; one key gives "TG_TaskGroupId,",
            // which TrimEnd reduces to "TG_TaskGroupId", while two keys would give a composite
            // list "A,B".
            foreach (KeyValuePair<string, FieldItem> p in columns)
            {
                if (p.Value.IsKey)
                {
                    parmaryKeyColumn += p.Value.ColumnDbName + ",";
                }
            }
            // With no column flagged IsKey the string stays empty and no primary key is added.
            if(!string.IsNullOrEmpty(parmaryKeyColumn))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PK, td, parmaryKeyColumn.TrimEnd(','));

            // The constraint name comes from GetIndexName with the table and column names.
            if (!string.IsNullOrEmpty(columnCode.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, columnCode.ColumnDbName), ConstraintType.UN, td, columnCode.ColumnDbName);
        }
    }
}
