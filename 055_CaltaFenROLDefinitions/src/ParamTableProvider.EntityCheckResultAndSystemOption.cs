/*
 * Defines the columns of two parameter tables and creates each table only if it is missing, then
 * adds a primary key built from the columns flagged as keys. Each method first asks DboManager
 * whether the table exists and returns at once if it does, so these definitions never alter an
 * existing table. Otherwise it fills a dictionary of FieldItem column descriptions keyed by
 * database column name and passes it to DboManager.CreateTable. Only after that does it add the
 * primary key constraint, named by GetParmaryKeyName, on a TableDescribe that carries just the
 * table name.
 */
#region

using System.Collections.Generic;
using CaltaFen.Framework.Database;
using CaltaFen.Library;
using CaltaFen.Library.DAO;

#endregion

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    ///     参数表的建立机制
    /// </summary>
    public partial class ParamTableProvider
    {

        #region 检查并创建实体/数量核对/结果

        /// <summary>
        ///     检查并创建表
        ///     实体/数量核对/结果
        /// </summary>
        /// <param name="tableName">表名</param>
        private void CreateTableEntityCheckResult(string tableName)
        {
            // Because of this early return, changes to the column list below only reach databases
            // where the table does not exist yet; an existing table keeps whatever columns it
            // already has.
            if (DboManager.TableExsist(tableName)) return;

            // The dictionary is keyed by ColumnDbName, so adding two fields with the same database
            // name makes Dictionary.Add throw ArgumentException before any table is created.
            var fieldsDictionary = new Dictionary<string, FieldItem>();
            // This is an integer key column. Int columns here use ColumnSize 0 with
            // NumericPrecision 10 and scale 0, except S_CONTROLLABLE, while VarChar columns carry
            // a ColumnSize instead.
            var checkIdField = new FieldItem
            {
                ColumnDbName = "ENTITYCOUNTCHECKID",
                ColumnName = "核对记录编号",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldsDictionary.Add(checkIdField.ColumnDbName, checkIdField);

            // This is one of four key columns. Together with ENTITYCOUNTCHECKID, RESULTTYPE and
            // ERRORREASONID it forms a composite primary key, allowing one row per combination of
            // check, company, result type and error reason.
            var companyCodeField = new FieldItem
            {
                ColumnDbName = "COMPANYCODE",
                ColumnName = "单位代码",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldsDictionary.Add(companyCodeField.ColumnDbName, companyCodeField);

            // The title is required but not part of the key, so two rows that differ only in title
            // would collide on the key.
            var companyTitleField = new FieldItem
                        {
                            ColumnDbName = "COMPANYTITLE",
                            ColumnName = "单位名称",
                            DbDataType = DataType.VarChar,
                            ColumnSize = 300,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = false,
                            IsKey = false
                        };
            fieldsDictionary.Add(companyTitleField.ColumnDbName, companyTitleField);

            // RESULTTYPE is marked IsKey, so the same check and company can hold separate rows for
            // different result types.
            var resultTypeField = new FieldItem
                          {
                              ColumnDbName = "RESULTTYPE",
                              ColumnName = "结果类型",
                              DbDataType = DataType.Int,
                              ColumnSize = 0,
                              NumericPrecision = 10,
                              NumericScale = 0,
                              AllowDBNull = false,
                              IsKey = true
                          };
            fieldsDictionary.Add(resultTypeField.ColumnDbName, resultTypeField);


            // REASONID and LASTYEARCODE below are the only nullable columns in this table.
            var reasonIdField = new FieldItem
            {
                ColumnDbName = "REASONID",
                ColumnName = "原因代码",
                DbDataType = DataType.VarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldsDictionary.Add(reasonIdField.ColumnDbName, reasonIdField);

            var lastYearCodeField = new FieldItem
            {
                ColumnDbName = "LASTYEARCODE",
                ColumnName = "行年代码",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldsDictionary.Add(lastYearCodeField.ColumnDbName, lastYearCodeField);


            // ERRORREASONID differs from REASONID in being required and part of the key, although
            // both are VarChar of length 10.
            var errorReasonIdField = new FieldItem
            {
                ColumnDbName = "ERRORREASONID",
                ColumnName = "错误原因代码",
                DbDataType = DataType.VarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldsDictionary.Add(errorReasonIdField.ColumnDbName, errorReasonIdField);

            // The table is created before the constraint is added, because the constraint refers
            // to columns of this table.
            DboManager.CreateTable(tableName, fieldsDictionary);
            // Only Name is filled in; it is all that AddConstraint receives to identify the table.
            var tb = new TableDescribe
            {
                Name = tableName
            };
            var pKeyStr = "";
            // The key columns are joined in the dictionary's enumeration order, each followed by a
            // comma. Here that yields "ENTITYCOUNTCHECKID,COMPANYCODE,RESULTTYPE,ERRORREASONID,"
            // with one trailing comma.
            foreach (var keyValuePair in fieldsDictionary)
            {
                if (keyValuePair.Value.IsKey)
                {
                    pKeyStr += keyValuePair.Value.ColumnDbName + ",";
                }
            }

            // This skips the constraint when no field is marked IsKey, so a definition with no key
            // columns would produce a table with no primary key.
            if (!string.IsNullOrEmpty(pKeyStr))
            {
                // TrimEnd(',') strips the trailing comma left by the loop, turning "A,B," into
                // "A,B" for the column list.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Parmary, tb,
                    pKeyStr.TrimEnd(','));
            }
        }

        #endregion

        #region 检查并创建系统选项

        /// <summary>
        ///     检查并创建表
        ///     系统选项
        /// </summary>
        /// <param name="tableName">表名</param>
        private void CreateTableSystemOption(string tableName)
        {
            // As with the entity check table, an existing table is left untouched, so new or
            // changed columns below do not reach it.
            if (DboManager.TableExsist(tableName)) return;

            // This follows the same build pattern as the entity check table: one FieldItem per
            // column, keyed by ColumnDbName.
            var fieldsDictionary = new Dictionary<string, FieldItem>();
            // S_ID is the sole key column, a VarChar of 36 characters, and the only non-nullable
            // column in this table.
            var optionIdField = new FieldItem
            {
                ColumnDbName = "S_ID",
                ColumnName = "系统选项id",
                DbDataType = DataType.VarChar,
                ColumnSize = 36,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldsDictionary.Add(optionIdField.ColumnDbName, optionIdField);

            var groupField = new FieldItem
            {
                ColumnDbName = "S_GROUP",
                ColumnName = "系统选项分组",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldsDictionary.Add(groupField.ColumnDbName, groupField);

            var codeField = new FieldItem
                        {
                            ColumnDbName = "S_CODE",
                            ColumnName = "系统选项代码",
                            DbDataType = DataType.VarChar,
                            ColumnSize = 50,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false
                        };
            fieldsDictionary.Add(codeField.ColumnDbName, codeField);

            var titleField = new FieldItem
                          {
                              ColumnDbName = "S_TITLE",
                              ColumnName = "系统选项名称",
                              DbDataType = DataType.VarChar,
                              ColumnSize = 50,
                              NumericPrecision = 0,
                              NumericScale = 0,
                              AllowDBNull = true,
                              IsKey = false
                          };
            fieldsDictionary.Add(titleField.ColumnDbName, titleField);

            var valueField = new FieldItem
            {
                ColumnDbName = "S_VALUE",
                ColumnName = "系统选项值",
                DbDataType = DataType.VarChar,
                ColumnSize = 300,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldsDictionary.Add(valueField.ColumnDbName, valueField);

            // S_MAX and S_MIN are nullable integers that only store limits; this method adds no
            // constraint relating them to S_VALUE.
            var maxField = new FieldItem
            {
                ColumnDbName = "S_MAX",
                ColumnName = "系统选项允许最大值",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldsDictionary.Add(maxField.ColumnDbName, maxField);

            var minField = new FieldItem
            {
                ColumnDbName = "S_MIN",
                ColumnName = "系统选项允许最小值",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldsDictionary.Add(minField.ColumnDbName, minField);

            // S_ORDER is a VarChar of length 10 rather than an Int, so sorting on it compares
            // text; for example, "10" sorts before "9".
            var orderField = new FieldItem
                         {
                             ColumnDbName = "S_ORDER",
                             ColumnName = "存储顺序",
                             DbDataType = DataType.VarChar,
                             ColumnSize = 10,
                             NumericPrecision = 0,
                             NumericScale = 0,
                             AllowDBNull = true,
                             IsKey = false
                         };
            fieldsDictionary.Add(orderField.ColumnDbName, orderField);


            // This column uses NumericPrecision 1, the only Int column in this file not given
            // precision 10.
            var controllableField = new FieldItem
            {
                ColumnDbName = "S_CONTROLLABLE",
                ColumnName = "是否允许用户控制",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldsDictionary.Add(controllableField.ColumnDbName, controllableField);


            // The table is created first and keyed afterwards, in the same order as the entity
            // check table.
            DboManager.CreateTable(tableName, fieldsDictionary);
            var tb = new TableDescribe
            {
                Name = tableName
            };
            // With S_ID as the only key field, the loop yields "S_ID," and TrimEnd leaves "S_ID".
            var pKeyStr = "";
            foreach (var keyValuePair in fieldsDictionary)
            {
                if (keyValuePair.Value.IsKey)
                {
                    pKeyStr += keyValuePair.Value.ColumnDbName + ",";
                }
            }

            if (!string.IsNullOrEmpty(pKeyStr))
            {
                // The constraint name is whatever GetParmaryKeyName returns for tableName, shared
                // with the entity check method's naming.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Parmary, tb,
                    pKeyStr.TrimEnd(','));
            }
        }
        #endregion
    }
}
