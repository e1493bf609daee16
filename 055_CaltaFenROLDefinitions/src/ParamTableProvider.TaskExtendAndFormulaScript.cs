/*
 * Creates two definition tables on demand: a per-task extension table and a per-task formula
 * script table. Each method returns early when the table already exists. Otherwise it describes
 * the columns as FieldItem entries keyed by their database column name, asks DboManager to create
 * the table, then joins the names of the columns flagged IsKey into a comma-separated list for a
 * primary key constraint. The extension table takes its key name from GetParmaryKeyName. The
 * script table picks one of two fixed key names, depending on whether its name contains "DES_SYS".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务附加信息表，脚本表的创建功能
    /// </summary>
    public partial class ParamTableProvider
    {
        #region CreateTable
        /// <summary>
        /// The method is idempotent: when the table exists it returns without checking columns, so
        /// edits to the definitions below never reach tables that were created earlier.
        /// </summary>
        private void CreateTaskExtendDefineTable(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;
            #region dictionary
            // The dictionary is keyed by ColumnDbName, so a repeated column name would throw at
            // Add, before any database call is made.
            Dictionary<string, FieldItem> dictionary = new Dictionary<string, FieldItem>();
            // The task id is the only column marked IsKey and the only one with AllowDBNull false,
            // so it alone becomes the primary key.
            FieldItem fi10 = new FieldItem
            {
                ColumnDbName = "TED_TASKID",
                ColumnName = "任务Id",
                DbDataType = DataType.Integer,
                ColumnSize = 2,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true,
                IsUnique = true
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            // The variable fi10 is reassigned for each column, but every instance is added to the
            // dictionary before reassignment, so each entry keeps its own object.
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_TASKFILEFIX",
                ColumnName = "文件标识",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_TASKSIGN",
                ColumnName = "任务标识",
                DbDataType = DataType.VarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_PARAVERSION",
                ColumnName = "扩充用，对应的参数版本.",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_SPLITCOUNT",
                ColumnName = "表拆分数.",
                DbDataType = DataType.Integer,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_TOOLVERSION",
                ColumnName = "工具版本.",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_PERIODSTRUCT",
                ColumnName = "扩充用，对应的时期构成,如YYYMM.",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_PERIODTYPE",
                ColumnName = "扩充用，对应的任务类型.",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            // Image columns carry binary content, and their ColumnSize stays 0 because the data
            // type sets their size.
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_JIODATA",
                ColumnName = "扩充用，对应的JIO包文件.",
                DbDataType = DataType.Image,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "TED_DATA",
                ColumnName = "扩充用，保存其他数据.",
                DbDataType = DataType.Image,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "SERVERCODE",
                ColumnName = "服务器级次",
                DbDataType = DataType.VarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            // The timestamp column is nullable, like every column here except the key.
            fi10 = new FieldItem
            {
                ColumnDbName = "UPDATETIME",
                ColumnName = "时间戳",
                DbDataType = DataType.TimeStamp,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            #endregion
            try
            {
                // The table is created before the key is added. If AddConstraint then fails, the
                // table stays without a primary key, and the next call returns at the existence
                // check without retrying the constraint.
                DboManager.CreateTable(tableName, dictionary);
                // Only the name is set on this descriptor; AddConstraint receives it to identify
                // the target table.
                var table = new TableDescribe { Name = tableName };
                List<string> list = new List<string>();
                // This step collects the key columns from the definitions. Here it finds only
                // TED_TASKID, so strKeys is "TED_TASKID". With two key columns A and B it would
                // become "A,B".
                foreach (KeyValuePair<string, FieldItem> item in dictionary)
                {
                    if (item.Value.IsKey)
                    {
                        list.Add(item.Value.ColumnDbName);
                    }
                }
                var strKeys = string.Join(",", list.ToArray());
                // The constraint is skipped when no column is flagged as a key, because that
                // leaves an empty string.
                if (!string.IsNullOrEmpty(strKeys))
                {
                    DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, strKeys);
                }
            }
            catch (Exception)
            {
                // Exceptions from table or constraint creation reach the caller unchanged.
                throw;
            }

        }

        /// <summary>
        /// This method follows the same pattern: a non-null task id as the key and one nullable
        /// binary column for the script content.
        /// </summary>
        private void CreateFormulaScriptDefineTable(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;
            #region dictionary
            Dictionary<string, FieldItem> dictionary = new Dictionary<string, FieldItem>();
            FieldItem fi10 = new FieldItem
            {
                ColumnDbName = "FSD_TASKID",
                ColumnName = "任务Id",
                DbDataType = DataType.Integer,
                ColumnSize = 2,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true,
                IsUnique = true
            };
            dictionary.Add(fi10.ColumnDbName, fi10);
            fi10 = new FieldItem
            {
                ColumnDbName = "FSD_SCRIPT",
                ColumnName = "脚本文件",
                DbDataType = DataType.Image,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(fi10.ColumnDbName, fi10);

            #endregion
            // The steps are ordered as above: the table is created first, then the key list is
            // built, then the constraint is added.
            try
            {
                DboManager.CreateTable(tableName, dictionary);
                var table = new TableDescribe { Name = tableName };
                List<string> list = new List<string>();
                foreach (KeyValuePair<string, FieldItem> item in dictionary)
                {
                    if (item.Value.IsKey)
                    {
                        list.Add(item.Value.ColumnDbName);
                    }
                }
                var strKeys = string.Join(",", list.ToArray());
                if (!string.IsNullOrEmpty(strKeys))
                {
                    string pkName = "";
                    // string.Contains is an ordinal, case-sensitive test. For example,
                    // "DES_SYS_FORMULASCRIPT" yields PK_DES_SYS_FORMULASCRIPT, while
                    // "SYS_FORMULASCRIPT" or a lowercase "des_sys_formulascript" yields
                    // PK_SYS_FORMULASCRIPT. The chosen name does not depend on the rest of
                    // tableName, so any two tables that take the same branch receive the same
                    // constraint name.
                    if (tableName.Contains("DES_SYS"))
                        pkName = "PK_DES_SYS_FORMULASCRIPT";
                    else
                        pkName = "PK_SYS_FORMULASCRIPT";
                    DboManager.AddConstraint(pkName, ConstraintType.PrimaryKey, table, strKeys);
                }
            }
            catch (Exception)
            {
                // As in the extension table method, failures from creation or the constraint step
                // propagate to the caller.
                throw;
            }
        }
        #endregion
    }
}
