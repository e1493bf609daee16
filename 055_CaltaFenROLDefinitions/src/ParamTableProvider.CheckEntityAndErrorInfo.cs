/*
 * Creates two related tables on first use: a per-entity check summary with error, prompt and
 * warning counts, and a detail table holding one row per check error. Each method returns at once
 * if DboManager.TableExsist reports the table, so an existing table is never altered. Otherwise it
 * fills a dictionary of FieldItem column definitions keyed by ColumnDbName and passes it to
 * DboManager.CreateTable. It then rebuilds the primary key list from the columns flagged IsKey and
 * adds it as a constraint named by GetParmaryKeyName.
 */
using CaltaFen.Library.DAO;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {

        #region 审核表

        /// <summary>
        /// Builds the check summary table: CHECK_ID and ENTITY_KEY together form a composite key,
        /// so one check can hold one row per entity key.
        /// </summary>
        private void CreateTableCheckEntity(string tableName)
        {
            // Returning here means neither the columns nor the constraint are touched when the
            // table already exists.
            if (DboManager.TableExsist(tableName))
                return;
            // keyma sets the width of ENTITY_KEY; the error table uses the same 200, so any key
            // stored in one fits in the other.
            int keyma = 200;
            //初始化字段
            Dictionary<string, FieldItem> drf = new Dictionary<string, FieldItem>();
            //表单主键
            FieldItem d1 = new FieldItem()
            {
                ColumnDbName = "CHECK_ID",
                ColumnName = "审核ID",
                DbDataType = DataType.DbCharacter,
                ColumnSize = 32,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };

            //表单主键
            FieldItem d2 = new FieldItem()
            {
                ColumnDbName = "ENTITY_KEY",
                ColumnName = "实体Key",
                DbDataType = DataType.DbCharacter,
                ColumnSize = keyma,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };

            // Nullable, so a row can be written before any data version is known.
            FieldItem d3 = new FieldItem()
            {
                ColumnDbName = "DATA_VERSION",
                ColumnName = "数据版本号",
                DbDataType = DataType.DbCharacter,
                ColumnSize = 32,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            FieldItem d4 = new FieldItem()
            {
                ColumnDbName = "ENTITY_TITLE",
                ColumnName = "实体标题",
                DbDataType = DataType.DbCharacter,
                ColumnSize = 300,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            // For Integer columns ColumnSize is 0 and NumericPrecision carries the width; all
            // three count columns allow null, so a row need not have its counts filled.
            FieldItem d6 = new FieldItem()
            {
                ColumnDbName = "ERRORCOUNT",
                ColumnName = "实体错误个数",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 20,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            FieldItem d7 = new FieldItem()
            {
                ColumnDbName = "PROMPTCOUNT",
                ColumnName = "实体提示个数",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 20,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            FieldItem d8 = new FieldItem()
            {
                ColumnDbName = "WARNNINGCOUNT",
                ColumnName = "实体警告个数",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 20,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            // Dictionary.Add throws on a duplicate ColumnDbName, and it does so before CreateTable
            // runs, so a clash leaves no table behind.
            drf.Add(d1.ColumnDbName, d1);
            drf.Add(d2.ColumnDbName, d2);
            drf.Add(d3.ColumnDbName, d3);
            drf.Add(d4.ColumnDbName, d4);
            drf.Add(d6.ColumnDbName, d6);
            drf.Add(d7.ColumnDbName, d7);
            drf.Add(d8.ColumnDbName, d8);
            // The table must exist before AddConstraint below can attach its primary key.
            DboManager.CreateTable(tableName, drf);
            //创建约束
            TableDescribe table = new TableDescribe()
            {
                Name = tableName
            };
            // Keys are joined in the dictionary's enumeration order with a trailing comma, e.g.
            // "CHECK_ID,ENTITY_KEY," for d1 and d2.
            string pkeys = "";
            foreach (var item in drf)
            {
                if (item.Value.IsKey)
                {
                    pkeys += item.Value.ColumnDbName + ",";
                }
            }

            // Empty only when no column is flagged IsKey; in that case the table is left without a
            // primary key.
            if (!string.IsNullOrEmpty(pkeys))
            {
                // TrimEnd strips the last comma, turning "CHECK_ID,ENTITY_KEY," into
                // "CHECK_ID,ENTITY_KEY".
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primarykey, table, pkeys.TrimEnd(','));
            }
        }


        #endregion

        #region 审核错误表

        /// <summary>
        /// Builds the error detail table, keyed only by ERROR_GUID, so one check and one entity can
        /// have any number of error rows.
        /// </summary>
        private void CreateTableCheckErrorInfo(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;
            int keyma = 200;
            // a sizes DATAKEYINFO and c sizes ERROR_DATA.
            int a = 200;
            int c = 2000;
            //初始化字段          
            Dictionary<string, FieldItem> drf = new Dictionary<string, FieldItem>();
            // Same name and width as the summary table's CHECK_ID, but not a key here, so many
            // error rows can share one check id.
            FieldItem d1 = new FieldItem()
            {
                ColumnDbName = "CHECK_ID",
                ColumnName = "审核ID",
                DbDataType = DataType.DbCharacter,
                ColumnSize = 32,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };

            //表单主键
            FieldItem d1a = new FieldItem()
            {
                ColumnDbName = "ERROR_GUID",
                ColumnName = "错误ID",
                DbDataType = DataType.DbCharacter,
                ColumnSize = 32,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };

            // Required, and capped at a, i.e. 200 characters.
            FieldItem d1b = new FieldItem()
            {
                ColumnDbName = "DATAKEYINFO",
                ColumnName = "审核键值信息",
                DbDataType = DataType.DbCharacter,
                ColumnSize = a,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };

            // Required and not a key; its width keyma matches ENTITY_KEY in the summary table.
            FieldItem d2 = new FieldItem()
            {
                ColumnDbName = "ENTITY_KEY",
                ColumnName = "审核实体Key",
                DbDataType = DataType.DbCharacter,
                ColumnSize = keyma,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };

            // The only long text column that may be null; it holds up to c, i.e. 2000 characters.
            FieldItem d2b = new FieldItem()
            {
                ColumnDbName = "ERROR_DATA",
                ColumnName = "错误数据描述",
                DbDataType = DataType.DbCharacter,
                ColumnSize = c,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            // Required and the widest column at 4000 characters, so every error row must carry its
            // formula text.
            FieldItem d2e = new FieldItem()
            {
                ColumnDbName = "ERROR_EXPR",
                ColumnName = "错误公式",
                DbDataType = DataType.DbCharacter,
                ColumnSize = 4000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };

            // Integer with precision 10, narrower than the precision 20 used for the summary
            // counts.
            FieldItem d2f = new FieldItem()
            {
                ColumnDbName = "ERROR_ORDER",
                ColumnName = "错误顺序",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            // Optional text of up to 2000 characters, the same width as ERROR_DATA.
            FieldItem d2x = new FieldItem()
            {
                ColumnDbName = "FML_EXPLAIN",
                ColumnName = "公式说明",
                DbDataType = DataType.DbCharacter,
                ColumnSize = 2000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            // Integer with precision 10, like ERROR_ORDER, and nullable, so an error row need not
            // name a formula.
            FieldItem d2y = new FieldItem()
            {
                ColumnDbName = "FML_ID",
                ColumnName = "公式Id",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            // Optional and short, at most 30 characters.
            FieldItem d2z = new FieldItem()
            {
                ColumnDbName = "WILDCARDNUMINFO",
                ColumnName = "行列通配值",
                DbDataType = DataType.DbCharacter,
                ColumnSize = 30,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };

            // All ten definitions must go in before CreateTable, which receives only what is in
            // drf.
            drf.Add(d1.ColumnDbName, d1);
            drf.Add(d1a.ColumnDbName, d1a);
            drf.Add(d1b.ColumnDbName, d1b);
            drf.Add(d2.ColumnDbName, d2);

            drf.Add(d2b.ColumnDbName, d2b);
            drf.Add(d2e.ColumnDbName, d2e);
            drf.Add(d2f.ColumnDbName, d2f);
            drf.Add(d2x.ColumnDbName, d2x);
            drf.Add(d2y.ColumnDbName, d2y);
            drf.Add(d2z.ColumnDbName, d2z);

            DboManager.CreateTable(tableName, drf);
            //创建约束
            TableDescribe table = new TableDescribe()
            {
                Name = tableName
            };
            // Only d1a is flagged IsKey, so this builds "ERROR_GUID," and the constraint below
            // gets "ERROR_GUID".
            string pkeys = "";
            foreach (var item in drf)
            {
                if (item.Value.IsKey)
                {
                    pkeys += item.Value.ColumnDbName + ",";
                }
            }
            if (!string.IsNullOrEmpty(pkeys))
            {
                // The key name comes from GetParmaryKeyName(tableName), so each table's primary
                // key name is derived from its own table name.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primarykey, table, pkeys.TrimEnd(','));
            }
        }

        #endregion


    }
}
