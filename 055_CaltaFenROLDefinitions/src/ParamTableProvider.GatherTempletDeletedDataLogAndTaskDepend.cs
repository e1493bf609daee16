/*
 * Builds three database tables on demand: each method returns at once if the named table already
 * exists, otherwise it fills a dictionary of FieldItem column definitions, passes it to
 * DboManager.CreateTable, and then adds one constraint on a TableDescribe that carries only the
 * table name. The gather-templet and task-depend tables get a primary key made from the columns
 * flagged IsKey. The deleted-data log table gets a unique constraint instead. The methods share no
 * state beyond DboManager and the constraint-name helpers GetParmaryKeyName and GetIndexName.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.StaticNames;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Returns early when the table exists, so calling it again is harmless, but an existing
        /// table keeps its old columns even if the definitions below have changed.
        /// </summary>
        private void CreateTableGatherTemplet(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            // The dictionary is keyed by ColumnDbName, so if two DaoTableGatherTemplets constants
            // held the same value, Add would throw ArgumentException before any table is created.
            Dictionary<string, FieldItem> dicField = new Dictionary<string, FieldItem>();

            // The key column is a whole number of up to 10 digits (precision 10, scale 0) and may
            // not be null.
            FieldItem fd = new FieldItem();
            fd.ColumnDbName = DaoTableGatherTemplets.GT_ID;
            fd.ColumnName = "主键";
            fd.DbDataType = DataType.Num;
            fd.ColumnSize = 0;
            fd.NumericPrecision = 10;
            fd.NumericScale = 0;
            fd.AllowDBNull = false;
            fd.IsKey = true;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableGatherTemplets.GT_Order;
            fd.ColumnName = "order";
            // The order value is held as text of at most 10 characters, not as a number.
            fd.DbDataType = DataType.Str;
            fd.ColumnSize = 10;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = true;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableGatherTemplets.GT_TaskId;
            fd.ColumnName = "所属任务Id";
            fd.DbDataType = DataType.Num;
            fd.ColumnSize = 0;
            fd.NumericPrecision = 10;
            fd.NumericScale = 0;
            fd.AllowDBNull = false;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableGatherTemplets.GT_Name;
            fd.ColumnName = "标题";
            fd.DbDataType = DataType.Str;
            fd.ColumnSize = 300;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = true;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableGatherTemplets.GT_XML;
            fd.ColumnName = "XML";
            // The XML column is a Clob, so ColumnSize stays 0 and no length limit is given.
            fd.DbDataType = DataType.Clob;
            fd.ColumnSize = 0;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = true;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableGatherTemplets.GT_Description;
            fd.ColumnName = "描述";
            fd.DbDataType = DataType.Str;
            fd.ColumnSize = 1000;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = true;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableGatherTemplets.GT_User;
            fd.ColumnName = "用户";
            fd.DbDataType = DataType.Num;
            fd.ColumnSize = 10;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = true;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableGatherTemplets.GT_IsDefault;
            fd.ColumnName = "是否是默认模板";
            fd.DbDataType = DataType.Num;
            fd.ColumnSize = 0;
            // Precision 1 with scale 0 allows a single digit, enough for a flag such as 0 or 1.
            fd.NumericPrecision = 1;
            fd.NumericScale = 0;
            fd.AllowDBNull = true;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            // The table must exist before AddConstraint runs, because the constraint is added to
            // it by name through td.
            DboManager.CreateTable(tableName, dicField);

            TableDescribe td = new TableDescribe();
            td.Name = tableName;

            string strPrimaryField = "";
            // This joins the columns flagged IsKey into a comma list. Only the GT_ID column is
            // flagged here, so the list holds that one name and a trailing comma, which TrimEnd
            // removes.
            foreach (KeyValuePair<string, FieldItem> kv in dicField)
            {
                if (kv.Value.IsKey)
                {
                    strPrimaryField += kv.Value.ColumnDbName + ",";
                }
            }

            // Without this check, a definition set with no key column would ask for a primary key
            // over an empty column list.
            if (!string.IsNullOrEmpty(strPrimaryField))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, td, strPrimaryField.TrimEnd(','));
            }
        }

        #region DataProtect
        /// <summary>
        /// Column names here are plain strings rather than DAO constants, so any code that reads
        /// this table must use the same literals.
        /// </summary>
        private void CreateTableDeletedDataLog(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            Dictionary<string, FieldItem> dicField = new Dictionary<string, FieldItem>();

            FieldItem fd = new FieldItem();
            fd.ColumnDbName = "dd_tablename";
            fd.ColumnName = "所删数据行所在表的表名";
            fd.DbDataType = DataType.Str;
            // The table name is limited to 64 characters, and the row identity text to 256
            // characters.
            fd.ColumnSize = 64;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = false;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = "dd_rowidinfo";
            fd.ColumnName = "所删数据行的标识信息";
            fd.DbDataType = DataType.Str;
            fd.ColumnSize = 256;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = false;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);


            fd = new FieldItem();
            fd.ColumnDbName = "dd_verbegindate";
            fd.ColumnName = "所删数据行的版本信息";
            // The version column uses DateTime and may be null, while the deletion time below uses
            // DateTimeEx and may not.
            fd.DbDataType = DataType.DateTime;
            fd.ColumnSize = 0;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = true;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = "dd_deletedtime";
            fd.ColumnName = "时间戳，表示数据行删除时的时间";
            fd.DbDataType = DataType.DateTimeEx;
            fd.ColumnSize = 0;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = false;
            fd.IsKey = false;
            // The default is the database expression SYSTIMESTAMP, so an insert that leaves this
            // column out gets the time of the insert.
            fd.Defaultvalue = "SYSTIMESTAMP";
            dicField.Add(fd.ColumnDbName, fd);

            DboManager.CreateTable(tableName, dicField);

            TableDescribe td = new TableDescribe();
            td.Name = tableName;

            string strPrimaryField = "";
            foreach (KeyValuePair<string, FieldItem> kv in dicField)
            {
                if (kv.Value.IsKey)
                {
                    strPrimaryField += kv.Value.ColumnDbName + ",";
                }
            }

            // At this point fd still refers to the last FieldItem added, dd_deletedtime, so the
            // unique constraint is placed on that column. Its name comes from GetIndexName, built
            // from the table name and that column.
            if (!string.IsNullOrEmpty(fd.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, fd.ColumnDbName), ConstraintType.Unique, td, fd.ColumnDbName);
            }
        }

        #endregion

        #region 任务的执行依赖

        /// <summary>
        /// Stores execution dependencies for tasks, keyed by task and function type.
        /// </summary>
        private void CreateTableTaskDepend(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            Dictionary<string, FieldItem> dicField = new Dictionary<string, FieldItem>();

            FieldItem fd = new FieldItem();
            // TSK_ID and DTS_FUNTYPE are both flagged IsKey, so the table allows only one row for
            // each pair of task and function type. For example, task 5 with function type 2 can
            // appear once, while task 5 with function type 3 is a separate row.
            fd.ColumnDbName = DaoTableTaskDepends.TSK_ID;
            fd.ColumnName = "任务、主键";
            fd.DbDataType = DataType.Num;
            fd.ColumnSize = 0;
            fd.NumericPrecision = 10;
            fd.NumericScale = 0;
            fd.AllowDBNull = false;
            fd.IsKey = true;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableTaskDepends.DTS_FUNTYPE;
            fd.ColumnName = "功能类型、主键";
            fd.DbDataType = DataType.Num;
            fd.ColumnSize = 0;
            fd.NumericPrecision = 10;
            fd.NumericScale = 0;
            fd.AllowDBNull = false;
            fd.IsKey = true;
            dicField.Add(fd.ColumnDbName, fd);

            fd = new FieldItem();
            fd.ColumnDbName = DaoTableTaskDepends.DTS_DATA;
            fd.ColumnName = "值";
            fd.DbDataType = DataType.Str;
            // The dependency value is required text of at most 2000 characters.
            fd.ColumnSize = 2000;
            fd.NumericPrecision = 0;
            fd.NumericScale = 0;
            fd.AllowDBNull = false;
            fd.IsKey = false;
            dicField.Add(fd.ColumnDbName, fd);

            DboManager.CreateTable(tableName, dicField);

            TableDescribe td = new TableDescribe();
            td.Name = tableName;

            string strPrimaryField = "";
            foreach (KeyValuePair<string, FieldItem> kv in dicField)
            {
                if (kv.Value.IsKey)
                {
                    strPrimaryField += kv.Value.ColumnDbName + ",";
                }
            }

            // The key columns together form one composite primary key.
            if (!string.IsNullOrEmpty(strPrimaryField))
            {
                // The list of key columns holds both key names in the order the dictionary
                // enumerates them, for example "A,B," trimmed to "A,B". The constraint name comes
                // from GetParmaryKeyName, the same helper the gather-templet table uses.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, td, strPrimaryField.TrimEnd(','));
            }
        }


        #endregion
    }
}
