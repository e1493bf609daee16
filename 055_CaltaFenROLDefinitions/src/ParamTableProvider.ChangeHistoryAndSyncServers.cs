/*
 * Creates five database tables, each by its own private method that takes the table name and does
 * nothing if DboManager reports the table already exists. Each method builds a dictionary of
 * FieldItem column definitions keyed by ColumnDbName and hands it to DboManager.CreateTable. It
 * then joins the names of the columns flagged IsKey into a comma list and adds a PRIMARY
 * constraint named by GetParmaryKeyName. The methods share nothing but DboManager and
 * GetParmaryKeyName, so they can be called in any order. Within a method, the table is always
 * created before its constraint is added.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.UserManage;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {

        /// <summary>
        /// Creates a table with a composite key of AD_TABLENAME and AD_KEYVALUE plus a required
        /// timestamp column. When the table already exists nothing is checked or altered, so column
        /// changes made here only reach databases where the table is still missing.
        /// </summary>
        private void CreateTable_SYS_AUTHORITYDELHISTORY(string tableName)
        {
            // 如果该表中不存在指定的数据实体表，则执行创表的操作
            if (!DboManager.TableExsist(tableName))
            {
                #region

                // 创建表
                Dictionary<string, FieldItem> sqlColumns = new Dictionary<string, FieldItem>();

                // Both key columns are declared non-null, matching their use in the primary key
                // built at the end of this method.
                FieldItem sqlItem_AD_TABLENAME = new FieldItem()
                {
                    ColumnDbName = "AD_TABLENAME",
                    ColumnName = "AD_TABLENAME",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 50,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = true
                };
                // Entries are keyed by ColumnDbName, so two columns with the same database name
                // would make Dictionary.Add throw ArgumentException before CreateTable is ever
                // reached.
                sqlColumns.Add(sqlItem_AD_TABLENAME.ColumnDbName, sqlItem_AD_TABLENAME);

                FieldItem sqlItem_AD_KEYVALUE = new FieldItem()
                {
                    ColumnDbName = "AD_KEYVALUE",
                    ColumnName = "AD_KEYVALUE",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 200,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = true
                };
                sqlColumns.Add(sqlItem_AD_KEYVALUE.ColumnDbName, sqlItem_AD_KEYVALUE);

                // ColumnDbName is UPDATETIME while ColumnName is AD_UPDATETIME; the dictionary key
                // and the key-list loop both use ColumnDbName, so UPDATETIME is the database name
                // this code passes on.
                FieldItem sqlItem_AD_UPDATETIME = new FieldItem()
                {
                    ColumnDbName = "UPDATETIME",
                    ColumnName = "AD_UPDATETIME",
                    DbDataType = DataType.DATETIME,
                    ColumnSize = 0,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = false
                };
                sqlColumns.Add(sqlItem_AD_UPDATETIME.ColumnDbName, sqlItem_AD_UPDATETIME);

                // The table is created first because the constraint below is added to it by name
                // afterwards.
                DboManager.CreateTable(tableName, sqlColumns);

                TableDescribe tableInfo = new TableDescribe()
                {
                    Name = tableName
                };
                // Gathers the ColumnDbName of each IsKey column followed by a comma, in the order
                // the dictionary enumerates them; here that gives "AD_TABLENAME,AD_KEYVALUE," and
                // TrimEnd(',') then yields "AD_TABLENAME,AD_KEYVALUE".
                string fieldKeyDbName = "";
                foreach (var tempSqlColumn in sqlColumns)
                {
                    if (tempSqlColumn.Value.IsKey) fieldKeyDbName += tempSqlColumn.Value.ColumnDbName + ",";
                }
                // Skips the constraint when no column is flagged IsKey, so AddConstraint is never
                // called with an empty column list.
                if (!string.IsNullOrEmpty(fieldKeyDbName))
                {
                    DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY, tableInfo, fieldKeyDbName.TrimEnd(','));
                }

                #endregion
            }
        }


        /// <summary>
        /// Creates a table whose only key column is RID, with nullable TABLENAME, KEYVALUE and
        /// OPTYPE columns and a required UPDATETIME column.
        /// </summary>
        private void CreateTable_SYS_ENUMOPERATIONHISTORY(string tableName)
        {
            // 如果该表中不存在指定的数据实体表，则执行创表的操作
            if (!DboManager.TableExsist(tableName))
            {
                #region
                // 创建表
                Dictionary<string, FieldItem> sqlColumns = new Dictionary<string, FieldItem>();

                FieldItem sqlItem_rid = new FieldItem()
                {
                    ColumnDbName = "RID",
                    ColumnName = "RID",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 20,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = true
                };
                sqlColumns.Add(sqlItem_rid.ColumnDbName, sqlItem_rid);

                FieldItem sqlItem_TABLENAME = new FieldItem()
                {
                    ColumnDbName = "TABLENAME",
                    ColumnName = "TABLENAME",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 50,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                sqlColumns.Add(sqlItem_TABLENAME.ColumnDbName, sqlItem_TABLENAME);

                FieldItem sqlItem_KEYVALUE = new FieldItem()
                {
                    ColumnDbName = "KEYVALUE",
                    ColumnName = "KEYVALUE",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 200,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                sqlColumns.Add(sqlItem_KEYVALUE.ColumnDbName, sqlItem_KEYVALUE);

                // OPTYPE is an INT declared with NumericPrecision 1 and ColumnSize 0; turning
                // these settings into a concrete column type is left to DboManager.CreateTable.
                FieldItem sqlItem_OPTYPE= new FieldItem()
                {
                    ColumnDbName = "OPTYPE",
                    ColumnName = "OPTYPE",
                    DbDataType = DataType.INT,
                    ColumnSize = 0,
                    NumericPrecision = 1,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                sqlColumns.Add(sqlItem_OPTYPE.ColumnDbName, sqlItem_OPTYPE);

                FieldItem sqlItem_UPDATETIME = new FieldItem()
                {
                    ColumnDbName = "UPDATETIME",
                    ColumnName = "UPDATETIME",
                    DbDataType = DataType.DATETIME,
                    ColumnSize = 0,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = false
                };
                sqlColumns.Add(sqlItem_UPDATETIME.ColumnDbName, sqlItem_UPDATETIME);

                DboManager.CreateTable(tableName, sqlColumns);


                TableDescribe tableInfo = new TableDescribe()
                {
                    Name = tableName
                };
                string fieldKeyDbName = "";
                foreach (var tempSqlColumn in sqlColumns)
                {
                    // Only RID is flagged IsKey, so the list becomes "RID," and after trimming the
                    // primary key covers that single column.
                    if (tempSqlColumn.Value.IsKey) fieldKeyDbName += tempSqlColumn.Value.ColumnDbName + ",";
                }
                if (!string.IsNullOrEmpty(fieldKeyDbName))
                {
                    DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY, tableInfo, fieldKeyDbName.TrimEnd(','));
                }
                #endregion
            }
        }

        /// <summary>
        /// Creates a table keyed jointly on the integer SERVERID and the string ENTITYKEY, so a
        /// given entity key can appear once for each server id.
        /// </summary>
        private void CreateTableSYS_SERVERROOTENTITYKEY(string tableName)
        {
            // 如果该表中不存在指定的数据实体表，则执行创表的操作
            if (!DboManager.TableExsist(tableName))
            {
                #region
                // 创建表
                Dictionary<string, FieldItem> sqlColumns = new Dictionary<string, FieldItem>();

                // INT columns here set NumericPrecision 10 with ColumnSize 0, whereas VARCHAR
                // columns set ColumnSize and leave precision at 0.
                FieldItem sqlItem_ServerId = new FieldItem()
                {
                    ColumnDbName = "SERVERID",
                    ColumnName = "SERVERID",
                    DbDataType = DataType.INT,
                    ColumnSize = 0,
                    NumericPrecision = 10,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = true
                };
                sqlColumns.Add(sqlItem_ServerId.ColumnDbName, sqlItem_ServerId);



                FieldItem sqlItem_EntityKey = new FieldItem()
                {
                    ColumnDbName = "ENTITYKEY",
                    ColumnName = "ENTITYKEY",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 50,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = true
                };
                sqlColumns.Add(sqlItem_EntityKey.ColumnDbName, sqlItem_EntityKey);
                DboManager.CreateTable(tableName, sqlColumns);



                TableDescribe tableInfo = new TableDescribe()
                {
                    Name = tableName
                };
                string fieldKeyDbName = "";
                foreach (var tempSqlColumn in sqlColumns)
                {
                    // Both columns are keys, so the trimmed list is "SERVERID,ENTITYKEY" and the
                    // primary key is composite.
                    if (tempSqlColumn.Value.IsKey) fieldKeyDbName += tempSqlColumn.Value.ColumnDbName + ",";
                }
                if (!string.IsNullOrEmpty(fieldKeyDbName))
                {
                    DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY, tableInfo, fieldKeyDbName.TrimEnd(','));
                }
                #endregion
            }
        }

        /// <summary>
        /// Creates a two-column table in which no column is flagged IsKey, so it ends up with no
        /// primary key at all.
        /// </summary>
        private void CreateTableSYS_SYNCHRONIZESERVER(string tableName)
        {
            // 如果该表中不存在指定的数据实体表，则执行创表的操作
            if (!DboManager.TableExsist(tableName))
            {
                #region
                // 创建表
                Dictionary<string, FieldItem> sqlColumns = new Dictionary<string, FieldItem>();

                // The variable names are the same as in the previous method, but the columns
                // actually defined are SYNCHRONIZEID and SERVERCODE, as ColumnDbName shows.
                FieldItem sqlItem_ServerId = new FieldItem()
                {
                    ColumnDbName = "SYNCHRONIZEID",
                    ColumnName = "SYNCHRONIZEID",
                    DbDataType = DataType.INT,
                    ColumnSize = 0,
                    NumericPrecision = 10,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = false
                };
                sqlColumns.Add(sqlItem_ServerId.ColumnDbName, sqlItem_ServerId);


                // SERVERCODE is the only nullable column in this table; SYNCHRONIZEID must always
                // be supplied.
                FieldItem sqlItem_EntityKey = new FieldItem()
                {
                    ColumnDbName = "SERVERCODE",
                    ColumnName = "SERVERCODE",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 20,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                sqlColumns.Add(sqlItem_EntityKey.ColumnDbName, sqlItem_EntityKey);
                DboManager.CreateTable(tableName, sqlColumns);



                TableDescribe tableInfo = new TableDescribe()
                {
                    Name = tableName
                };
                string fieldKeyDbName = "";
                foreach (var tempSqlColumn in sqlColumns)
                {
                    if (tempSqlColumn.Value.IsKey) fieldKeyDbName += tempSqlColumn.Value.ColumnDbName + ",";
                }
                // With no IsKey column, fieldKeyDbName stays empty, so this branch is skipped and
                // no constraint is added to this table.
                if (!string.IsNullOrEmpty(fieldKeyDbName))
                {
                    DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY, tableInfo, fieldKeyDbName.TrimEnd(','));
                }
                #endregion
            }
        }

        /// <summary>
        /// Creates a table whose primary key spans both of its columns, SYNCHRONIZERECORDID and the
        /// 600-character SYNCHRONIZATIONIDS, so rows are unique only as a pair.
        /// </summary>
        private void CreateTableSYS_TEMPSYNCHRONIZEID(string tableName)
        {
            // 如果该表中不存在指定的数据实体表，则执行创表的操作
            if (!DboManager.TableExsist(tableName))
            {
                #region
                // 创建表
                Dictionary<string, FieldItem> sqlColumns = new Dictionary<string, FieldItem>();
                FieldItem sqlItem_ServerId = new FieldItem()
                {
                    ColumnDbName = "SYNCHRONIZERECORDID",
                    ColumnName = "SYNCHRONIZERECORDID",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 50,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = true
                };
                sqlColumns.Add(sqlItem_ServerId.ColumnDbName, sqlItem_ServerId);
                // Both columns are non-null and part of the key, so every inserted row must supply
                // both values.
                FieldItem sqlItem_EntityKey = new FieldItem()
                {
                    ColumnDbName = "SYNCHRONIZATIONIDS",
                    ColumnName = "SYNCHRONIZATIONIDS",
                    DbDataType = DataType.VARCHAR,
                    ColumnSize = 600,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = true
                };
                sqlColumns.Add(sqlItem_EntityKey.ColumnDbName, sqlItem_EntityKey);
                DboManager.CreateTable(tableName, sqlColumns);
                TableDescribe tableInfo = new TableDescribe()
                {
                    Name = tableName
                };
                string fieldKeyDbName = "";
                foreach (var tempSqlColumn in sqlColumns)
                {
                    if (tempSqlColumn.Value.IsKey) fieldKeyDbName += tempSqlColumn.Value.ColumnDbName + ",";
                }
                if (!string.IsNullOrEmpty(fieldKeyDbName))
                {
                    // Here the trimmed list is "SYNCHRONIZERECORDID,SYNCHRONIZATIONIDS", which
                    // gives a composite key over every column of the table.
                    DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY, tableInfo, fieldKeyDbName.TrimEnd(','));
                }
                #endregion
            }
        }
    }
}
