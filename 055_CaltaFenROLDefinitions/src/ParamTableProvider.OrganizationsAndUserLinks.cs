/*
 * Creates three tables on demand: an organization table and two link tables that pair a user key
 * with a role key or with a unit key. Each method does nothing if the table already exists.
 * Otherwise it describes the columns as FieldItem entries keyed by column name and passes them to
 * DboManager.CreateTable. It then gathers the IsKey columns into a comma-separated list for a
 * primary-key constraint. Only the organization table also gets a unique constraint, on its code
 * column.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Library.Common;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Exceptions;
#pragma warning disable 1591

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 本体元数据相关表自动创建类
    /// </summary>
    public partial class ParamTableProvider
    {
        #region 机构表
        private void CreateTableOrganizations(string tableName)
        {
            // An existing table is left exactly as it is, and its columns are not compared with
            // the definitions below, so calling this again does nothing.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            // Keyed by ColumnDbName, so a repeated column name would make Add throw before
            // CreateTable is reached.
            Dictionary<string, FieldItem> arrFields = new Dictionary<string, FieldItem>();
            // OKEY is the only column flagged IsKey, so the primary key built below has this
            // single column.
            FieldItem f1 = new FieldItem { ColumnDbName = "OKEY", ColumnName = "主键", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = false, IsKey = true };
            arrFields.Add(f1.ColumnDbName, f1);

            FieldItem f2 = new FieldItem { ColumnDbName = "OCODE", ColumnName = "机构代码", DbDataType = DataType.String, ColumnSize = 20, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            arrFields.Add(f2.ColumnDbName, f2);

            FieldItem f3 = new FieldItem { ColumnDbName = "OTITLE", ColumnName = "机构名称", DbDataType = DataType.String, ColumnSize = 300, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            arrFields.Add(f3.ColumnDbName, f3);

            FieldItem f4 = new FieldItem { ColumnDbName = "OORDER", ColumnName = "存储顺序", DbDataType = DataType.String, ColumnSize = 10, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            arrFields.Add(f4.ColumnDbName, f4);

            FieldItem f5 = new FieldItem { ColumnDbName = "ODESCRIPTION", ColumnName = "机构描述", DbDataType = DataType.String, ColumnSize = 300, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            arrFields.Add(f5.ColumnDbName, f5);

            // The parent column allows null, so an organization row may be stored without a parent
            // key.
            FieldItem f6 = new FieldItem { ColumnDbName = "OPARENTKEY", ColumnName = "父级机构", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = true, IsKey = false };
            arrFields.Add(f6.ColumnDbName, f6);

            // Constraints are added by separate calls after this one, so the table must already
            // exist when they run.
            DboManager.CreateTable(tableName, arrFields);

            // AddConstraint receives only the table name through this description.
            TableDescribe table = new TableDescribe { Name = tableName };
            string pKey = "";

            // The IsKey columns are joined in the order the dictionary enumerates them, each
            // followed by a comma. Here that gives "OKEY,", and TrimEnd below turns it into
            // "OKEY".
            foreach (KeyValuePair<string, FieldItem> item in arrFields)
            {
                if (item.Value.IsKey)
                {
                    pKey += item.Value.ColumnDbName + ",";
                }
            }

            // This guards against a definition with no IsKey column, where no primary key would be
            // added.
            if (!string.IsNullOrEmpty(pKey))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, pKey.TrimEnd(','));
            }

            // The code column gets its own unique constraint, named by GetIndexName from the table
            // and column names. Two organizations therefore cannot share a code, even though OKEY
            // is the primary key.
            if (!string.IsNullOrEmpty(f2.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, f2.ColumnDbName), ConstraintType.Uniqune, table, f2.ColumnDbName);
            }
        }
        #endregion

        #region 用户角色表
        /// <summary>
        /// The table links users to roles, with one row per user and role pair.
        /// </summary>
        private void CreateTableUsersLink(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            Dictionary<string, FieldItem> arrFields = new Dictionary<string, FieldItem>();
            FieldItem f1 = new FieldItem { ColumnDbName = "ULUKEY", ColumnName = "用户主键", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = false, IsKey = true };
            arrFields.Add(f1.ColumnDbName, f1);

            // Both ULUKEY and ULRKEY are flagged IsKey, so the primary key is composite. If
            // enumeration follows insertion order, pKey is "ULUKEY,ULRKEY," and trims to
            // "ULUKEY,ULRKEY", which blocks a duplicate user and role pair.
            FieldItem f2 = new FieldItem { ColumnDbName = "ULRKEY", ColumnName = "角色主键", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = false, IsKey = true };
            arrFields.Add(f2.ColumnDbName, f2);

            FieldItem f3 = new FieldItem { ColumnDbName = "ULORDER", ColumnName = "存储顺序", DbDataType = DataType.String, ColumnSize = 10, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            arrFields.Add(f3.ColumnDbName, f3);

            // The timestamp column allows null, and nothing in this method supplies a value or
            // default for it.
            FieldItem f4 = new FieldItem { ColumnDbName = "UPDATETIME", ColumnName = "时间戳", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            arrFields.Add(f4.ColumnDbName, f4);

            DboManager.CreateTable(tableName, arrFields);

            TableDescribe table = new TableDescribe { Name = tableName };
            string pKey = "";

            foreach (KeyValuePair<string, FieldItem> item in arrFields)
            {
                if (item.Value.IsKey)
                {
                    pKey += item.Value.ColumnDbName + ",";
                }
            }

            if (!string.IsNullOrEmpty(pKey))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, pKey.TrimEnd(','));
            }
        }
        #endregion

        #region 用户单位表
        /// <summary>
        /// The table links users to units and is built the same way as the user and role table.
        /// </summary>
        private void CreateTableUserEntityLink(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            Dictionary<string, FieldItem> arrFields = new Dictionary<string, FieldItem>();
            FieldItem f1 = new FieldItem { ColumnDbName = "UELUKEY", ColumnName = "用户主键", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = false, IsKey = true };
            arrFields.Add(f1.ColumnDbName, f1);

            // The unit key is a 50-character string rather than Int32, so it joins to a string
            // key. Together with UELUKEY it forms the composite primary key.
            FieldItem f2 = new FieldItem { ColumnDbName = "UELEKEY", ColumnName = "单位主键", DbDataType = DataType.String, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = true };
            arrFields.Add(f2.ColumnDbName, f2);

            FieldItem f3 = new FieldItem { ColumnDbName = "UELORDER", ColumnName = "存储顺序", DbDataType = DataType.String, ColumnSize = 10, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = false };
            arrFields.Add(f3.ColumnDbName, f3);

            FieldItem f4 = new FieldItem { ColumnDbName = "UPDATETIME", ColumnName = "时间戳", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            arrFields.Add(f4.ColumnDbName, f4);

            DboManager.CreateTable(tableName, arrFields);

            TableDescribe table = new TableDescribe { Name = tableName };
            string pKey = "";

            foreach (KeyValuePair<string, FieldItem> item in arrFields)
            {
                if (item.Value.IsKey)
                {
                    pKey += item.Value.ColumnDbName + ",";
                }
            }

            // Only the primary key is added here. No unique index is created, unlike on the
            // organization code.
            if (!string.IsNullOrEmpty(pKey))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, pKey.TrimEnd(','));
            }
        }
        #endregion
    }
}
