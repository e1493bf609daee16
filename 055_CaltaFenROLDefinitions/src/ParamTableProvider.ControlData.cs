/*
 * Creates permission-control tables on demand. Each of the two private methods checks whether the
 * named table exists, describes five columns as FieldItem entries keyed by database column name,
 * and creates the table through DboManager. It then adds a primary-key constraint over the columns
 * flagged as keys. The two methods differ only in RESOURCEKEY, which is a 10-digit Int in one and
 * NVarChar(50) in the other. The constraint step must follow CreateTable because it targets the
 * table just created.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 处理业务系统参数的动态表供数
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// 创建资源主键为整型的权限控制数据表(表已存在时不处理)
        /// </summary>
        /// <param name="tableName">数据库数据表名</param>
        private void CreateTableControlDataI(string tableName)
        {
            // Returning early makes repeated calls harmless: an existing table is left as it is,
            // even if its columns differ from those defined below, and no constraint is added to
            // it.
            if (DboManager.TableExsist(tableName))
                return;
            // Entries are keyed by ColumnDbName, and Dictionary.Add throws on a duplicate key, so
            // each column name may appear only once.
            Dictionary<string, FieldItem> fieldInfos = new Dictionary<string, FieldItem>();

            // ACTORKEY is one of three key columns; all of them set AllowDBNull to false, as a
            // primary-key column cannot hold nulls.
            FieldItem ACTORKEY = new FieldItem()
            {
                ColumnDbName = "ACTORKEY",
                ColumnName = "参与者主键",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldInfos.Add(ACTORKEY.ColumnDbName, ACTORKEY);


            // In this variant the resource key is numeric: ColumnSize 0 with precision 10 and
            // scale 0 describes a plain Int column.
            FieldItem RESOURCEKEY = new FieldItem()
            {
                ColumnDbName = "RESOURCEKEY",
                ColumnName = "资源主键",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldInfos.Add(RESOURCEKEY.ColumnDbName, RESOURCEKEY);


            // RESOURCETYPEKEY is text of up to 50 characters and is also part of the key. The same
            // resource key can therefore appear once for each actor and resource type.
            FieldItem RESOURCETYPEKEY = new FieldItem()
            {
                ColumnDbName = "RESOURCETYPEKEY",
                ColumnName = " 资源类别主键",
                DbDataType = DataType.NVarChar,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldInfos.Add(RESOURCETYPEKEY.ColumnDbName, RESOURCETYPEKEY);


            // CONTROLSTRING is neither a key nor required and holds at most 20 characters.
            FieldItem CONTROLSTRING = new FieldItem()
            {
                ColumnDbName = "CONTROLSTRING",
                ColumnName = " 权限字符串",
                DbDataType = DataType.NVarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldInfos.Add(CONTROLSTRING.ColumnDbName, CONTROLSTRING);


            // UPDATETIME uses the TimeStamp type, so size, precision and scale are all left at 0.
            FieldItem UPDATETIME = new FieldItem()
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
            fieldInfos.Add(UPDATETIME.ColumnDbName, UPDATETIME);

            // CreateTable only receives the IsKey flags; the composite primary key is added as a
            // separate constraint afterwards.
            DboManager.CreateTable(tableName, fieldInfos);
            TableDescribe tableDescribe = new TableDescribe() { Name = tableName };
            string Pakey = "";
            // Each key column name is appended with a trailing comma. For the three keys above
            // this gives "ACTORKEY,RESOURCEKEY,RESOURCETYPEKEY,", and TrimEnd(',') below reduces
            // it to "ACTORKEY,RESOURCEKEY,RESOURCETYPEKEY".
            foreach (var item in fieldInfos)
            {
                if (item.Value.IsKey)
                {
                    Pakey += item.Value.ColumnDbName + ",";
                }
            }
            // Skips the constraint when no field is flagged as a key. With the three key columns
            // defined here, the string is never empty.
            if (!string.IsNullOrEmpty(Pakey))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PK, tableDescribe, Pakey.TrimEnd(','));
        }

        /// <summary>
        /// 创建资源主键为字符型的权限控制数据表(表已存在时不处理)
        /// </summary>
        /// <param name="tableName">数据库数据表名</param>
        private void CreateTableControlDataS(string tableName)
        {
            // The same early return as the integer variant: an existing table is not altered.
            if (DboManager.TableExsist(tableName))
                return;
            Dictionary<string, FieldItem> fieldInfos = new Dictionary<string, FieldItem>();

            FieldItem ACTORKEY = new FieldItem()
            {
                ColumnDbName = "ACTORKEY",
                ColumnName = "参与者主键",
                DbDataType = DataType.Int,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldInfos.Add(ACTORKEY.ColumnDbName, ACTORKEY);


            // This is the only column that differs from CreateTableControlDataI. RESOURCEKEY is
            // NVarChar(50) with precision 0, so resource identifiers can be strings of up to 50
            // characters.
            FieldItem RESOURCEKEY = new FieldItem()
            {
                ColumnDbName = "RESOURCEKEY",
                ColumnName = "资源主键",
                DbDataType = DataType.NVarChar,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldInfos.Add(RESOURCEKEY.ColumnDbName, RESOURCEKEY);


            FieldItem RESOURCETYPEKEY = new FieldItem()
            {
                ColumnDbName = "RESOURCETYPEKEY",
                ColumnName = " 资源类别主键",
                DbDataType = DataType.NVarChar,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            fieldInfos.Add(RESOURCETYPEKEY.ColumnDbName, RESOURCETYPEKEY);


            FieldItem CONTROLSTRING = new FieldItem()
            {
                ColumnDbName = "CONTROLSTRING",
                ColumnName = " 权限字符串",
                DbDataType = DataType.NVarChar,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldInfos.Add(CONTROLSTRING.ColumnDbName, CONTROLSTRING);


            FieldItem UPDATETIME = new FieldItem()
            {
                ColumnDbName = "UPDATETIME",
                ColumnName = " 时间戳",
                DbDataType = DataType.TimeStamp,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fieldInfos.Add(UPDATETIME.ColumnDbName, UPDATETIME);

            // Table creation and the primary-key step follow the same order as in
            // CreateTableControlDataI.
            DboManager.CreateTable(tableName, fieldInfos);
            TableDescribe tableDescribe = new TableDescribe() { Name = tableName };
            string Pakey = "";
            foreach (var item in fieldInfos)
            {
                if (item.Value.IsKey)
                {
                    Pakey += item.Value.ColumnDbName + ",";
                }
            }
            // TrimEnd removes only the trailing comma, so the inner separators between key column
            // names stay in place.
            if (!string.IsNullOrEmpty(Pakey))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PK, tableDescribe, Pakey.TrimEnd(','));
        }
    }
}
