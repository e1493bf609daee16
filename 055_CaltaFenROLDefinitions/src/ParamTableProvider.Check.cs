/*
 * Creates the database table that stores data-check results when the named table does not exist
 * yet. It describes fourteen columns as field definitions, hands them to the database manager to
 * create the table, and then adds a primary key as a separate step. The key columns are taken from
 * whichever field definitions are flagged as keys, so the column list alone decides the key.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using System.Data.Common;
using CaltaFen.Nep.License;
using CaltaFen.Nep;
using CaltaFen.Nep.Utility;
using CaltaFen.ROL.Definitions.Formula;
using System.IO.Compression;
using CaltaFen.Library.Compression;
using CaltaFen.Library.DAO;
namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// 检查数据检查类型保存表是否存在，如果不存在则创建
        /// </summary>
        private void CreateTableCheck(string tableName)
        {
            // An existing table makes the method return at once, so this method leaves it
            // untouched even if its columns differ from the definitions below.
            if (DboManager.TableExsist(tableName))
                return;
            // Definitions are keyed by database column name, and Dictionary.Add throws on a
            // repeated key, so each column name added here must be unique.
            Dictionary<string, FieldItem> b_tableName_Fields = new Dictionary<string, FieldItem>();
            // CHECK_GUID is the only column marked as a key: a 32-character string that cannot be
            // null.
            FieldItem item_CHECK_GUID=new FieldItem { ColumnDbName = "CHECK_GUID", ColumnName = "审核ID", DbDataType = DataType.String, ColumnSize = 32, NumericPrecision = 0, NumericScale = 0, AllowDBNull = false, IsKey = true };
            b_tableName_Fields.Add(item_CHECK_GUID.ColumnDbName, item_CHECK_GUID);
            FieldItem item_CHECK_DESC = new FieldItem { ColumnDbName = "CHECK_DESC", ColumnName = "审核描述", DbDataType = DataType.String, ColumnSize = 1000, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_CHECK_DESC.ColumnDbName, item_CHECK_DESC);
            // Int32 columns here set ColumnSize to 0 and give a NumericPrecision instead, while
            // string columns set ColumnSize and leave precision at 0.
            FieldItem item_CHECK_TASKID = new FieldItem { ColumnDbName = "CHECK_TASKID", ColumnName = "任务ID", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_CHECK_TASKID.ColumnDbName, item_CHECK_TASKID);
            FieldItem item_CHECK_TIME = new FieldItem { ColumnDbName = "CHECK_TIME", ColumnName = "审核时间", DbDataType = DataType.DateTime, ColumnSize = 0, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_CHECK_TIME.ColumnDbName, item_CHECK_TIME);
            // FML_SCHEMEID is one of only three columns that disallow null, together with
            // CHECK_GUID and CHECK_USERID.
            FieldItem item_FML_SCHEMEID = new FieldItem { ColumnDbName = "FML_SCHEMEID", ColumnName = "公式方案ID", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 10, NumericScale = 0, AllowDBNull = false, IsKey = false };
            b_tableName_Fields.Add(item_FML_SCHEMEID.ColumnDbName, item_FML_SCHEMEID);
            FieldItem item_FML_SCHEMETITLE = new FieldItem { ColumnDbName = "FML_SCHEMETITLE", ColumnName = "公式方案标题", DbDataType = DataType.String, ColumnSize = 300, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_FML_SCHEMETITLE.ColumnDbName, item_FML_SCHEMETITLE);
            FieldItem item_ENTITY_STATIC = new FieldItem { ColumnDbName = "ENTITY_STATIC", ColumnName = "实体统计信息", DbDataType = DataType.String, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_ENTITY_STATIC.ColumnDbName, item_ENTITY_STATIC);
            FieldItem item_FORM_STATIC = new FieldItem { ColumnDbName = "FORM_STATIC", ColumnName = "报表统计信息", DbDataType = DataType.String, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_FORM_STATIC.ColumnDbName, item_FORM_STATIC);
            FieldItem item_CHECK_PERIOD = new FieldItem { ColumnDbName = "CHECK_PERIOD", ColumnName = "审核的任务时期", DbDataType = DataType.String, ColumnSize = 50, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_CHECK_PERIOD.ColumnDbName, item_CHECK_PERIOD);
            FieldItem item_CHECK_FMLTYPE = new FieldItem { ColumnDbName = "CHECK_FMLTYPE", ColumnName = "审核类型信息", DbDataType = DataType.String, ColumnSize = 10, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_CHECK_FMLTYPE.ColumnDbName, item_CHECK_FMLTYPE);
            FieldItem item_FML_VERSION = new FieldItem { ColumnDbName = "FML_VERSION", ColumnName = "公式版本", DbDataType = DataType.String, ColumnSize = 32, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_FML_VERSION.ColumnDbName, item_FML_VERSION);
            // CHECK_USERID is declared with precision 12, whereas the other Int32 columns use 10.
            FieldItem item_CHECK_USERID = new FieldItem { ColumnDbName = "CHECK_USERID", ColumnName = "用户ID", DbDataType = DataType.Int32, ColumnSize = 0, NumericPrecision = 12, NumericScale = 0, AllowDBNull = false, IsKey = false };
            b_tableName_Fields.Add(item_CHECK_USERID.ColumnDbName, item_CHECK_USERID);
            FieldItem item_CHECK_DATAAREACODE = new FieldItem { ColumnDbName = "CHECK_DATAAREACODE", ColumnName = "审核数据分区", DbDataType = DataType.String, ColumnSize = 2, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_CHECK_DATAAREACODE.ColumnDbName, item_CHECK_DATAAREACODE);
            FieldItem item_FML_SCHEMEIDS = new FieldItem { ColumnDbName = "FML_SCHEMEIDS", ColumnName = "多公式方案ID", DbDataType = DataType.String, ColumnSize = 300, NumericPrecision = 0, NumericScale = 0, AllowDBNull = true, IsKey = false };
            b_tableName_Fields.Add(item_FML_SCHEMEIDS.ColumnDbName, item_FML_SCHEMEIDS);
            // The table is created without constraints first, and the primary key is added to it
            // afterwards.
            DboManager.CreateTable(tableName, b_tableName_Fields);
            // The descriptor carries only the table name and is used solely to tell AddConstraint
            // which table the key belongs to.
            var b_tableNameDesc = new TableDescribe() { Name = tableName };
            // Key column names are joined into a comma-separated list so that a key spanning
            // several columns would still work.
            string primaryFields = "";
            foreach (var item in b_tableName_Fields)
            {
                if (item.Value.IsKey)
                {
                    // With the current definitions only CHECK_GUID is flagged, so the list becomes
                    // "CHECK_GUID," and the trim below turns it into "CHECK_GUID".
                    primaryFields += item.Value.ColumnDbName + ",";
                }
            }
            // If no field were flagged as a key, the list stays empty and no primary key
            // constraint is added.
            if (!string.IsNullOrEmpty(primaryFields))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, b_tableNameDesc, primaryFields.TrimEnd(','));
        }
    }
}
