/*
 * Creates two database tables on demand through DboManager: one for formula checks and one for
 * error explanations tied to a formula id. Each method first asks DboManager whether the table
 * exists and returns early if it does; otherwise it builds a dictionary of FieldItem column
 * definitions keyed by database column name and passes it to DboManager.CreateTable. After
 * creating the formula check table, the code collects the columns flagged IsKey and adds a primary
 * key constraint named by GetParmaryKeyName.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Builds the formula check table, whose rows are identified by the pair CHECK_ID and
        /// FML_ID.
        /// </summary>
        private void CreateTableCheckFormula(string tableName)
        {
            // The early return means an existing table is left exactly as it is, so changes to the
            // column definitions below only take effect where the table does not exist yet.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            // FML_DESC is capped at 200 characters; FML_FORMTITLE uses its own width of 300.
            const int DESC_COLUMN_SIZE = 200;
            // Used as the precision of FML_KIND, a character column declared with size 0; how
            // DboManager turns size and precision into a column width is decided there.
            const int PRECISION_LEVEL_SIZE = 1;
            // Keyed by ColumnDbName, so Dictionary.Add throws ArgumentException if the same column
            // name is added twice.
            Dictionary<string, FieldItem> items = new Dictionary<string, FieldItem>();
            // One of two columns with IsKey set; together with FML_ID it forms the composite
            // primary key.
            FieldItem checkId = new FieldItem
            {
                ColumnDbName = "CHECK_ID",
                ColumnName = "审核ID",
                DbDataType = DataType.Character,
                ColumnSize = 32,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            items.Add(checkId.ColumnDbName, checkId);

            // A precision of 10 with scale 0 declares a whole number of up to ten digits.
            FieldItem formulaId = new FieldItem
            {
                ColumnDbName = "FML_ID",
                ColumnName = "公式ID",
                DbDataType = DataType.FixedLengthInteger,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            items.Add(formulaId.ColumnDbName, formulaId);

            FieldItem formulaDesc = new FieldItem
            {
                ColumnDbName = "FML_DESC",
                ColumnName = "公式说明",
                DbDataType = DataType.Character,
                ColumnSize = DESC_COLUMN_SIZE,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(formulaDesc.ColumnDbName, formulaDesc);

            FieldItem formId = new FieldItem
            {
                ColumnDbName = "FML_FORMID",
                ColumnName = "表单ID",
                DbDataType = DataType.FixedLengthInteger,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(formId.ColumnDbName, formId);

            // FML_FORMTITLE and FML_KIND are the only nullable columns here; the other four
            // require a value on every insert.
            FieldItem formTitle = new FieldItem
            {
                ColumnDbName = "FML_FORMTITLE",
                ColumnName = "表单标题",
                DbDataType = DataType.Character,
                ColumnSize = 300,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            items.Add(formTitle.ColumnDbName, formTitle);
            FieldItem formKind = new FieldItem
            {
                ColumnDbName = "FML_KIND",
                ColumnName = "公式类型",
                DbDataType = DataType.Character,
                ColumnSize = 0,
                NumericPrecision = PRECISION_LEVEL_SIZE,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            items.Add(formKind.ColumnDbName, formKind);

            // The table must exist before AddConstraint runs, because the constraint is attached
            // to it by name through formulaTable.
            DboManager.CreateTable(tableName, items);
            TableDescribe formulaTable = new TableDescribe { Name = tableName };
            // Joins the key column names with commas: with CHECK_ID and FML_ID flagged, the loop
            // yields "CHECK_ID,FML_ID," in the dictionary's enumeration order, and TrimEnd strips
            // the final comma.
            string keys = "";
            foreach (var item in items)
            {
                if (item.Value.IsKey)
                {
                    keys += item.Value.ColumnDbName + ",";
                }
            }
            // Skips the constraint when no column is flagged as a key.
            if (!string.IsNullOrEmpty(keys))
            {
                // The constraint name is derived from the table name by GetParmaryKeyName.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, formulaTable, keys.TrimEnd(','));
            }
        }

        /// <summary>
        /// Builds the table of error explanations, each row tied to a formula through FML_ID; every
        /// column is declared non-nullable.
        /// </summary>
        private void CreateTableCheckErrorExplain(string tableName)
        {
            // 表不存在，则创建表
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            // Column widths: UCODE 50, DATAKEYINFO 200, ADDTIME 30 and ERROR_DESC 800 characters.
            const int UCODE_COLUMN_SIZE = 50;
            const int DESC_COLUMN_SIZE = 200;
            const int ADD_TIME_COLUMN_SIZE = 30;
            const int ERROR_DESC_COLUMN_SIZE = 800;

            Dictionary<string, FieldItem> items = new Dictionary<string, FieldItem>();
            FieldItem keyInfo = new FieldItem
            {
                ColumnDbName = "DATAKEYINFO",
                ColumnName = "键值信息",
                DbDataType = DataType.Character,
                ColumnSize = DESC_COLUMN_SIZE,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(keyInfo.ColumnDbName, keyInfo);

            // ENTITY_KEY uses a literal width of 200, the same as DESC_COLUMN_SIZE.
            FieldItem entityKey = new FieldItem
            {
                ColumnDbName = "ENTITY_KEY",
                ColumnName = "实体Key",
                DbDataType = DataType.Character,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(entityKey.ColumnDbName, entityKey);

            // Declared with the same integer type and precision as FML_ID in the formula check
            // table, so formula ids from both tables share one format.
            FieldItem forumKey = new FieldItem
            {
                ColumnDbName = "FML_ID",
                ColumnName = "公式Id",
                DbDataType = DataType.FixedLengthInteger,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(forumKey.ColumnDbName, forumKey);
            FieldItem errorDesc = new FieldItem
            {
                ColumnDbName = "ERROR_DESC",
                ColumnName = "出错说明",
                DbDataType = DataType.Character,
                ColumnSize = ERROR_DESC_COLUMN_SIZE,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(errorDesc.ColumnDbName, errorDesc);

            // WILDCARDNUMINFO is set to 30 characters with a literal rather than a named constant.
            FieldItem wildcardNumInfo = new FieldItem
            {
                ColumnDbName = "WILDCARDNUMINFO",
                ColumnName = "通配信息",
                DbDataType = DataType.Character,
                ColumnSize = 30,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(wildcardNumInfo.ColumnDbName, wildcardNumInfo);

            FieldItem uCode = new FieldItem
            {
                ColumnDbName = "UCODE",
                ColumnName = "用户Code",
                DbDataType = DataType.Character,
                ColumnSize = UCODE_COLUMN_SIZE,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(uCode.ColumnDbName, uCode);

            // ADDTIME is a character column, so insert code supplies the add time as text, while
            // UPDATETIME below is a real time type.
            FieldItem addTime = new FieldItem
            {
                ColumnDbName = "ADDTIME",
                ColumnName = "出错说明添加时间",
                DbDataType = DataType.Character,
                ColumnSize = ADD_TIME_COLUMN_SIZE,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            items.Add(addTime.ColumnDbName, addTime);

            // Because the column is non-nullable and has the database-side default SYSTIMESTAMP,
            // an insert that omits UPDATETIME gets the current database time.
            FieldItem updateTime = new FieldItem
            {
                ColumnDbName = "UPDATETIME",
                ColumnName = "",
                DbDataType = DataType.TimeWithTimeZone,
                ColumnSize = 6,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false,
                Defaultvalue = "SYSTIMESTAMP"
            };
            items.Add(updateTime.ColumnDbName, updateTime);
            // The table is created with every column collected above.
            DboManager.CreateTable(tableName, items);

            TableDescribe dictTable = new TableDescribe();
            dictTable.Name = tableName;
            string keys = "";
            foreach (var item in items)
            {
                if (item.Value.IsKey)
                {
                    keys += item.Value.ColumnDbName + ",";
                }
            }
        }
    }
}
