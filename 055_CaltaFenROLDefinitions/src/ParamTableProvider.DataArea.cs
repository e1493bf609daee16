/*
 * Creates a data-area table under a caller-given name and seeds it with one default row, unless a
 * table of that name already exists. The method builds a dictionary of column definitions keyed by
 * database column name and passes it to DboManager to create the table. It then adds a primary key
 * made from the columns flagged as key, plus unique indexes on the code and title columns. Last,
 * if the table now exists, it inserts a seed row with id -1 through the DAO inside a step-by-step
 * context.
 */
using System.Collections.Generic;
using System.Web;
using System;
using CaltaFen.Framework.Common;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using System.Data.Common;
using CaltaFen.ROL.Authority;
namespace CaltaFen.ROL.Definitions{
    public partial class ParamTableProvider
    {
        private void CreateTableDataArea(string tableName)
        {
            // Returning early leaves an existing table and its rows untouched, so calling this
            // again never adds indexes twice or inserts a second seed row.
            if (DboManager.TableExsist(tableName)) return;
            // Keys must be unique: Dictionary.Add throws ArgumentException if two FieldItems share
            // a ColumnDbName.
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            //1.建立字段
            var fiId = new FieldItem();
            fiId.ColumnDbName = "DA_ID";
            fiId.ColumnName = "编号";
            fiId.DbDataType = DataType.Int;
            fiId.ColumnSize = 0;
            fiId.NumericPrecision = 10;
            fiId.NumericScale = 0;
            fiId.AllowDBNull = true;
            fiId.IsKey = true;
            fields.Add(fiId.ColumnDbName, fiId);

            FieldItem fiOrder = new FieldItem();
            fiOrder.ColumnDbName = "DA_ORDER";
            fiOrder.ColumnName = "顺序";
            // Stored as ten characters so it can hold the seed value '0000000000' inserted below.
            fiOrder.DbDataType = DataType.Char;
            fiOrder.ColumnSize = 10;
            fiOrder.NumericPrecision = 0;
            fiOrder.NumericScale = 0;
            fiOrder.AllowDBNull = true;
            fiOrder.IsKey = false;
            fields.Add(fiOrder.ColumnDbName, fiOrder);

            FieldItem fiCode = new FieldItem();
            fiCode.ColumnDbName = "DA_CODE";
            fiCode.ColumnName = "分区标识";
            fiCode.DbDataType = DataType.Char;
            // Two characters wide; the seed row stores an empty code here.
            fiCode.ColumnSize = 2;
            fiCode.NumericPrecision = 0;
            fiCode.NumericScale = 0;
            fiCode.AllowDBNull = true;
            fiCode.IsKey = false;
            fields.Add(fiCode.ColumnDbName, fiCode);

            FieldItem fiTitle = new FieldItem();
            fiTitle.ColumnDbName = "DA_TITLE";
            fiTitle.ColumnName = "标题";
            fiTitle.DbDataType = DataType.Char;
            fiTitle.ColumnSize = 300;
            fiTitle.NumericPrecision = 0;
            fiTitle.NumericScale = 0;
            fiTitle.AllowDBNull = true;
            fiTitle.IsKey = false;
            fields.Add(fiTitle.ColumnDbName, fiTitle);

            FieldItem fiDesc = new FieldItem();
            fiDesc.ColumnDbName = "DA_DESC";
            fiDesc.ColumnName = "描述";
            fiDesc.DbDataType = DataType.Char;
            fiDesc.ColumnSize = 1000;
            fiDesc.NumericPrecision = 0;
            fiDesc.NumericScale = 0;
            fiDesc.AllowDBNull = true;
            fiDesc.IsKey = false;
            fields.Add(fiDesc.ColumnDbName, fiDesc);

            FieldItem fiActive = new FieldItem();
            fiActive.ColumnDbName = "DA_ACTIVE";
            fiActive.ColumnName = "是否激活、启用";
            fiActive.DbDataType = DataType.Int;
            fiActive.ColumnSize = 0;
            // A precision of 1 fits a single-digit flag; the seed row writes '1' here.
            fiActive.NumericPrecision = 1;
            fiActive.NumericScale = 0;
            fiActive.AllowDBNull = true;
            fiActive.IsKey = false;
            fields.Add(fiActive.ColumnDbName, fiActive);

            FieldItem fiTemp = new FieldItem();
            fiTemp.ColumnDbName = "DA_ISTEMP";
            fiTemp.ColumnName = "是否为临时空间，数据可以删除";
            fiTemp.DbDataType = DataType.Int;
            fiTemp.ColumnSize = 0;
            fiTemp.NumericPrecision = 1;
            fiTemp.NumericScale = 0;
            fiTemp.AllowDBNull = true;
            fiTemp.IsKey = false;
            fields.Add(fiTemp.ColumnDbName, fiTemp);

            FieldItem fiSync = new FieldItem();
            fiSync.ColumnDbName = "DA_KEEP_SYNC";
            fiSync.ColumnName = "是否需要保持表结构最新";
            fiSync.DbDataType = DataType.Int;
            fiSync.ColumnSize = 0;
            fiSync.NumericPrecision = 1;
            fiSync.NumericScale = 0;
            fiSync.AllowDBNull = true;
            fiSync.IsKey = false;
            fields.Add(fiSync.ColumnDbName, fiSync);

            FieldItem fiType = new FieldItem();
            fiType.ColumnDbName = "DA_AREATYPE";
            fiType.ColumnName = "是否为临时空间，数据可以删除";
            fiType.DbDataType = DataType.Int;
            fiType.ColumnSize = 0;
            // Precision 2 allows values up to two digits; the seed row writes '1'.
            fiType.NumericPrecision = 2;
            fiType.NumericScale = 0;
            fiType.AllowDBNull = true;
            fiType.IsKey = false;
            fields.Add(fiType.ColumnDbName, fiType);

            FieldItem fiTableSpace = new FieldItem();
            fiTableSpace.ColumnDbName = "DA_TABLESPACE";
            fiTableSpace.ColumnName = "是否为临时空间，数据可以删除";
            fiTableSpace.DbDataType = DataType.Char;
            fiTableSpace.ColumnSize = 20;
            fiTableSpace.NumericPrecision = 20;
            fiTableSpace.NumericScale = 0;
            fiTableSpace.AllowDBNull = true;
            fiTableSpace.IsKey = false;
            fields.Add(fiTableSpace.ColumnDbName, fiTableSpace);

            FieldItem fiServer = new FieldItem();
            fiServer.ColumnDbName = "SERVERCODE";
            fiServer.ColumnName = "服务器标识";
            fiServer.DbDataType = DataType.Char;
            fiServer.ColumnSize = 20;
            fiServer.NumericPrecision = 0;
            fiServer.NumericScale = 0;
            // This is the only column defined as not nullable.
            fiServer.AllowDBNull = false;
            fiServer.IsKey = false;
            fields.Add(fiServer.ColumnDbName, fiServer);

            FieldItem fiTime = new FieldItem();
            fiTime.ColumnDbName = "UPDATETIME";
            fiTime.ColumnName = "时间戳";
            fiTime.DbDataType = DataType.DateTime;
            fiTime.ColumnSize = 0;
            fiTime.NumericPrecision = 0;
            fiTime.NumericScale = 0;
            fiTime.AllowDBNull = true;
            fiTime.IsKey = false;
            fields.Add(fiTime.ColumnDbName, fiTime);

            //2.创建表
            DboManager.CreateTable(tableName, fields);
            // Only Name is set on this descriptor; AddConstraint receives it to identify the
            // target table for each constraint.
            TableDescribe td = new TableDescribe();
            td.Name = tableName;

            // Collects key column names as a comma list. With DA_ID as the only key this becomes
            // "DA_ID,", and TrimEnd(',') turns it into "DA_ID" before use.
            string pFields = "";
            foreach (KeyValuePair<string, FieldItem> field in fields)
            {
                if (field.Value.IsKey == true)
                {
                    pFields += field.Value.ColumnDbName + ",";
                }
            }
            // No primary key is added when no field is flagged IsKey.
            if (!string.IsNullOrEmpty(pFields))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, td, pFields.TrimEnd(','));

            // Each unique index gets a name derived from the table and column through
            // GetIndexName, so DA_CODE and DA_TITLE get separate indexes and no two rows may share
            // a code or a title.
            if (!string.IsNullOrEmpty(fiCode.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, fiCode.ColumnDbName), ConstraintType.UniqueIndex, td, fiCode.ColumnDbName);
            if (!string.IsNullOrEmpty(fiTitle.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, fiTitle.ColumnDbName), ConstraintType.UniqueIndex, td, fiTitle.ColumnDbName);

            // Checking again means the seed row is inserted only if CreateTable actually produced
            // the table.
            if (DboManager.TableExsist(tableName))
            {
                // The VALUES list follows the column list position by position: -1 goes to DA_ID,
                // and so on. systimestamp fills UPDATETIME from the database clock, and the final
                // '' goes to SERVERCODE. Changing either list means changing the other to match.
                string sql = "insert into " + tableName + " " + "(DA_ID,DA_ORDER,DA_CODE,DA_TITLE,DA_DESC,DA_ACTIVE,DA_ISTEMP,DA_KEEP_SYNC,DA_AREATYPE,DA_TABLESPACE,UPDATETIME" +
                    ",SERVERCODE" + " ) " +
                    " values(" + "-1,'0000000000','','默认数据分区','默认数据分区'"
                    + ",'1','0','0','1','',systimestamp,''" + ")";
                // The insert runs as a DoStep action on the current application context, not as a
                // direct call. GetDAO() is resolved inside the lambda when the step runs.
                AppUtils.CurrentContext
                   .ForStepByStep()
                   .DoStep(e =>
                   {
                       GetDAO().ExecuteNonQuery(sql);
                   });
            }
        }
    }
}
