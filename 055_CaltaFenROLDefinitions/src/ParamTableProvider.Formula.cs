/*
 * Creates the formula parameter table when it does not yet exist. It builds column definitions in
 * a dictionary keyed by database column name and passes them to DboManager.CreateTable. It then
 * adds a primary key over the columns flagged IsKey and unique constraints on FML_Code and
 * FML_Title. The order matters because the constraints are added to a table that must already have
 * been created. GetParmaryKeyName and GetIndexName derive the constraint names from the table
 * name.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.Framework.Exceptions;
using CaltaFen.ROL;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Defines every column of the formula table, creates the table and attaches its key and
        /// unique constraints; it does nothing if a table with this name is already present.
        /// </summary>
        private void CreateTableFormula(string tableName)
        {
            // The early return makes repeated calls harmless, but an existing table is left as it
            // is even if its columns differ from the definitions below, and no constraints are
            // added to it.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            //创建表结构
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();

            // This is the only column with IsKey set, so the primary key built later covers FML_ID
            // alone; it is a non-null INT with precision 10.
            FieldItem FML_ID = new FieldItem
            {
                ColumnDbName = "FML_ID",
                ColumnName = "主键",
                DbDataType = DataType.INT,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            // Dictionary.Add throws ArgumentException on a duplicate key, so every ColumnDbName
            // added here must be distinct.
            fields.Add(FML_ID.ColumnDbName, FML_ID);

            // The order value is stored as VARCHAR(10) rather than a number, so database
            // comparisons on it are textual.
            FieldItem FML_Order = new FieldItem
            {
                ColumnDbName = "FML_Order",
                ColumnName = "order",
                DbDataType = DataType.VARCHAR,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(FML_Order.ColumnDbName, FML_Order);

            FieldItem FML_Title = new FieldItem
            {
                ColumnDbName = "FML_Title",
                ColumnName = "标题",
                DbDataType = DataType.VARCHAR,
                ColumnSize = 300,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false,
            };
            fields.Add(FML_Title.ColumnDbName, FML_Title);

            // Together with FML_FormID below, this is declared non-null, so every formula row must
            // name the scheme and form it belongs to.
            FieldItem FML_SchemeID = new FieldItem
            {
                ColumnDbName = "FML_SchemeID",
                ColumnName = "公式所属方案ID",
                DbDataType = DataType.INT,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(FML_SchemeID.ColumnDbName, FML_SchemeID);

            FieldItem FML_FormID = new FieldItem
            {
                ColumnDbName = "FML_FormID",
                ColumnName = "公式所属表单ID",
                DbDataType = DataType.INT,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(FML_FormID.ColumnDbName, FML_FormID);

            FieldItem FML_Code = new FieldItem
            {
                ColumnDbName = "FML_Code",
                ColumnName = "代码",
                DbDataType = DataType.VARCHAR,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(FML_Code.ColumnDbName, FML_Code);

            // The expression is mandatory and may hold up to 4000 characters.
            FieldItem FML_Expression = new FieldItem
            {
                ColumnDbName = "FML_Expression",
                ColumnName = "公式表达式",
                DbDataType = DataType.VARCHAR,
                ColumnSize = 4000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(FML_Expression.ColumnDbName, FML_Expression);

            FieldItem FML_Descripton = new FieldItem
            {
                ColumnDbName = "FML_Descripton",
                ColumnName = "公式描述、说明",
                DbDataType = DataType.VARCHAR,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(FML_Descripton.ColumnDbName, FML_Descripton);

            // The size is copied from FML_Expression, so it is 4000 now and follows any change to
            // the expression column's size.
            FieldItem FML_DataItems = new FieldItem
            {
                ColumnDbName = "FML_DataItems",
                ColumnName = "公式相关数据",
                DbDataType = DataType.VARCHAR,
                ColumnSize = FML_Expression.ColumnSize,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(FML_DataItems.ColumnDbName, FML_DataItems);

            FieldItem FML_AdjustItems = new FieldItem
            {
                ColumnDbName = "FML_AdjustItems",
                ColumnName = "平衡调整单元格",
                DbDataType = DataType.VARCHAR,
                ColumnSize = 255,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(FML_AdjustItems.ColumnDbName, FML_AdjustItems);

            // The flag-like INT columns (FML_AutoExecute, FML_UseCalculate, FML_CheckType,
            // FML_UseBalance) use precision 1, limiting each to a single digit, and all of them
            // allow NULL.
            FieldItem FML_AutoExecute = new FieldItem
            {
                ColumnDbName = "FML_AutoExecute",
                ColumnName = "是否自动执行",
                DbDataType = DataType.INT,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(FML_AutoExecute.ColumnDbName, FML_AutoExecute);

            FieldItem FML_UseCalculate = new FieldItem
            {
                ColumnDbName = "FML_UseCalculate",
                ColumnName = "是否用于计算",
                DbDataType = DataType.INT,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(FML_UseCalculate.ColumnDbName, FML_UseCalculate);

            FieldItem FML_CheckType = new FieldItem
            {
                ColumnDbName = "FML_CheckType",
                ColumnName = "审核类型",
                DbDataType = DataType.INT,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(FML_CheckType.ColumnDbName, FML_CheckType);

            FieldItem FML_UseBalance = new FieldItem
            {
                ColumnDbName = "FML_UseBalance",
                ColumnName = "是否用于平衡调整",
                DbDataType = DataType.INT,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(FML_UseBalance.ColumnDbName, FML_UseBalance);

            //多阶段SERVER标识
            FieldItem SERVERCODE = new FieldItem
            {
                ColumnDbName = "SERVERCODE",
                ColumnName = "服务器标识",
                DbDataType = DataType.VARCHAR,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            // SERVERCODE is non-null, so every inserted row must carry a server identifier of up
            // to 20 characters.
            fields.Add(SERVERCODE.ColumnDbName, SERVERCODE);

            // The timestamp column is nullable, so rows can be written without it.
            FieldItem UPDATETIME = new FieldItem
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
            fields.Add(UPDATETIME.ColumnDbName, UPDATETIME);

            // The table must exist before the AddConstraint calls below, which refer to it only by
            // name through tb.
            DboManager.CreateTable(tableName, fields);

            //约束
            TableDescribe tb = new TableDescribe();
            // tb only needs its Name set here, because AddConstraint takes the column list as a
            // separate argument.
            tb.Name = tableName;
            //主键约束
            string strKeys = "";
            // Collects the key columns into a comma-separated list; with only FML_ID flagged,
            // strKeys becomes "FML_ID," and TrimEnd turns it into "FML_ID".
            foreach (var item in fields)
            {
                if (item.Value.IsKey)
                {
                    strKeys += item.Value.ColumnDbName + ",";
                }
            }
            // If no column were flagged as a key, strKeys would stay empty and no primary key
            // constraint would be added.
            if (!string.IsNullOrEmpty(strKeys))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARYKEY, tb, strKeys.TrimEnd(','));
            }

            // ColumnDbName is the literal "FML_Code", so this test passes; the unique constraint
            // stops two rows from sharing a formula code.
            if (!string.IsNullOrEmpty(FML_Code.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, FML_Code.ColumnDbName), ConstraintType.UNIQUE, tb, FML_Code.ColumnDbName);
            }

            if (!string.IsNullOrEmpty(FML_Title.ColumnDbName))
            {
                // A second unique constraint, named from the table and the FML_Title column, so
                // titles must also be distinct across rows.
                DboManager.AddConstraint(GetIndexName(tableName, FML_Title.ColumnDbName), ConstraintType.UNIQUE, tb, FML_Title.ColumnDbName);
            }
        }
    }
}
