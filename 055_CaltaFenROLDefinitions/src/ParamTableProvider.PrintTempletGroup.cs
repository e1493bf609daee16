/*
 * Creates the print-template group table when it is not already in the database. It builds a
 * column map keyed by database column name and passes it to DboManager.CreateTable. It then adds a
 * primary key over the columns marked as key, followed by a second constraint on the title column.
 * The constraints go through DboManager only after the table exists, so the creation step must
 * come first.
 */
using CaltaFen.Framework.Component;
using CaltaFen.Framework.Data;
using CaltaFen.Framework.Extensions;
using CaltaFen.Framework.Helpers;
using CaltaFen.Framework.Json;
using CaltaFen.Framework.Kernel;
using CaltaFen.Framework.Log;
using CaltaFen.Framework.Organization;
using CaltaFen.JavaLibrary.Enumerable;
using CaltaFen.JavaLibrary.Language;
using CaltaFen.JavaLibrary.Util;
using CaltaFen.Library.Business;
using CaltaFen.Library.DAO;
using CaltaFen.Library.DAO.MySql;
using CaltaFen.Library.DAO.SQLite;
using CaltaFen.Library.DAO.SQLServer;
using CaltaFen.Library.Encoding;
using CaltaFen.Library.Security;
using CaltaFen.Library.SQLServer;
using CaltaFen.Library.Utils;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.Nep.Interfaces;
using CaltaFen.Nep.Tools.Contracts;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Model.Entry;
using CaltaFen.ROL.UI.Model.Main;
using CaltaFen.ROL.UI.Model.Personalization;
using CaltaFen.ROL.UI.Model.Portal;
using CaltaFen.ROL.UI.Model.Query;
using CaltaFen.ROL.UI.Model.Template;
using CaltaFen.ROL.UI.Model.ToDo;
using CaltaFen.ROL.UI.Model.WidgetManage;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using JFM = CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 配置表提供接口的实现
    /// </summary>
    public partial class ParamTableProvider
    {
        #region 打印模版

        /// <summary>
        /// Builds the table only on its first run. If a table with this name exists, the method
        /// returns without comparing or adding columns, so new columns added to this method never
        /// reach an existing table.
        /// </summary>
        private void CreateTablePrintTempletGroup(string tableName)
        {
            // Leaving here also skips the constraint calls below. This keeps repeated calls from
            // adding a second primary key to the same table.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }

            // Columns are keyed by ColumnDbName, so Dictionary.Add throws ArgumentException if two
            // entries share a database name. Each new column needs a distinct ColumnDbName.
            Dictionary<string, FieldItem> fieldItems = new Dictionary<string, FieldItem>();
            // PG_ID is the only entry with IsKey set. The primary key built below therefore covers
            // this single integer column.
            FieldItem fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PG_ID";
            fieldItem.ColumnName = "主键";
            fieldItem.DbDataType = JFM.DataType.Int;
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 10;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = false;
            fieldItem.IsKey = true;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            // The order value is stored as a string of up to 10 characters, not as an integer.
            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PG_ORDER";
            fieldItem.ColumnName = "顺序";
            fieldItem.DbDataType = JFM.DataType.VarChar;
            fieldItem.ColumnSize = 10;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            // Unlike most columns here, the parent-group reference is not nullable, so every row
            // must supply a PG_PID.
            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PG_PID";
            fieldItem.ColumnName = "父分组";
            fieldItem.DbDataType = JFM.DataType.Int;
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 10;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = false;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);
            
            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PG_TITLE";
            fieldItem.ColumnName = "标题";
            fieldItem.DbDataType = JFM.DataType.VarChar;
            fieldItem.ColumnSize = 300;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            // This is an integer with precision 1, the same shape as PG_BIG_DATA_CHANGED further
            // down.
            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PG_CURGROUP";
            fieldItem.ColumnName = "当前方案";
            fieldItem.DbDataType = JFM.DataType.Int;
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 1;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            // This column and PT_VERSION use the PT_ prefix rather than PG_. Any code that reads
            // or writes them must use these exact names.
            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PT_DESCRIPTION";
            fieldItem.ColumnName = "描述";
            fieldItem.DbDataType = JFM.DataType.VarChar;
            fieldItem.ColumnSize = 1000;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);
            
            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PT_VERSION";
            fieldItem.ColumnName = "版本";
            fieldItem.DbDataType = JFM.DataType.VarChar;
            fieldItem.ColumnSize = 32;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            
            // PG_PrintData is the only Text column, and it is declared with ColumnSize 0.
            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PG_PrintData";
            fieldItem.ColumnName = "打印数据";
            fieldItem.DbDataType = JFM.DataType.Text;
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            // SERVERCODE is non-nullable and limited to 20 characters, so every insert must
            // provide a value.
            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "SERVERCODE";
            fieldItem.ColumnName = "服务器标识";
            fieldItem.DbDataType = JFM.DataType.VarChar;
            fieldItem.ColumnSize = 20;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = false;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "UPDATETIME";
            fieldItem.ColumnName = "时间戳";
            fieldItem.DbDataType = JFM.DataType.DateTime;
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            
            //适应条件
            fieldItem = new FieldItem();
            // The long display name doubles as the description of the stored format: task IDs
            // separated by semicolons, within 255 characters.
            fieldItem.ColumnDbName = "PG_ActiveCondition";
            fieldItem.ColumnName = "适应条件：存储要隐藏的任务ID，多个ID用半角分号(;)分隔。将来根据需要，扩充为条件公式。";
            fieldItem.DbDataType = JFM.DataType.VarChar;
            fieldItem.ColumnSize = 255;
            fieldItem.NumericPrecision = 0;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            fieldItem = new FieldItem();
            fieldItem.ColumnDbName = "PG_BIG_DATA_CHANGED";
            fieldItem.ColumnName = "大数据变化";
            fieldItem.DbDataType = JFM.DataType.Int;
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 1;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = true;
            fieldItem.IsKey = false;
            fieldItems.Add(fieldItem.ColumnDbName, fieldItem);

            // The table must exist before AddConstraint can refer to it, so creation comes before
            // both constraint calls.
            DboManager.CreateTable(tableName, fieldItems);

            //约束
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            // A trailing comma follows each key column name and is trimmed before use. With only
            // PG_ID marked as key, the string becomes "PG_ID," and is passed as "PG_ID".
            string columnNames = "";
            foreach (var keyValuePair in fieldItems)
            {
                if (keyValuePair.Value.IsKey)
                {
                    columnNames += keyValuePair.Value.ColumnDbName + ",";
                }
            }
            // If no column is marked IsKey, the string stays empty and no primary key is added.
            if (!string.IsNullOrEmpty(columnNames))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, columnNames.TrimEnd(','));
            }

            // The indexer throws KeyNotFoundException if PG_TITLE is ever removed from the map
            // above. ColumnDbName is assigned a non-empty literal, so the check below passes as
            // the code stands.
            FieldItem titleItem = fieldItems["PG_TITLE"];
            if ( !string.IsNullOrEmpty(titleItem.ColumnDbName) )
            {
                // The constraint name comes from GetIndexName for this table and column, and the
                // call passes ConstraintType.Default.
                DboManager.AddConstraint(GetIndexName(tableName, titleItem.ColumnDbName), ConstraintType.Default, table, titleItem.ColumnDbName);
            }
        }

        #endregion
    }

}
