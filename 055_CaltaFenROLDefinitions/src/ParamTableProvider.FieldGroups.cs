/*
 * Builds two database tables on demand through DboManager: a field-group table and a link table
 * pairing group ids with field ids. Each method returns at once when its table already exists.
 * Otherwise it describes every column as a FieldItem in a dictionary keyed by database column
 * name, creates the table from that dictionary, and then adds constraints against a TableDescribe
 * that carries only the table name. The primary key is assembled from whichever columns are
 * flagged IsKey, so those flags decide the key.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.Library;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {

        /// <summary>
        /// Creates the field-group table with eight columns, a single-column primary key on FG_ID
        /// and indexes on FG_TITLE and FG_TaskId.
        /// </summary>
        private void CreateTableFieldGroup(string tableName)
        {
            // An existing table is left as it is: no columns are added or altered and no
            // constraints are applied. Changes to the definitions below therefore reach only
            // tables created afterwards.
            if(DboManager.TableExsist(tableName))
                return;


            #region fields
            // Keyed by ColumnDbName, so Add throws ArgumentException if two columns share a
            // database name.
            Dictionary<string, FieldItem> dic = new Dictionary<string, FieldItem>();
            FieldItem id = new FieldItem();
            id.ColumnDbName = "FG_ID";
            id.ColumnName="id";
            // Enum.Parse is case-sensitive here and throws ArgumentException if DataType has no
            // member named exactly "Int". The same holds for "varchar" and "datetime" below.
            id.DbDataType = (DataType)Enum.Parse(typeof(DataType), "Int");
            id.ColumnSize = 0;
            id.NumericPrecision = 10;
            id.NumericScale = 0;
            id.AllowDBNull = true;
            id.IsKey = true;
            dic.Add(id.ColumnDbName, id);

            FieldItem taskId = new FieldItem();
            taskId.ColumnDbName = "FG_TaskId";
            taskId.ColumnName="taskid";
            taskId.DbDataType = (DataType)Enum.Parse(typeof(DataType), "Int");
            taskId.ColumnSize = 0;
            taskId.NumericPrecision = 10;
            taskId.NumericScale = 0;
            taskId.AllowDBNull = true;
            taskId.IsKey = false;
            dic.Add(taskId.ColumnDbName, taskId);

            FieldItem pid = new FieldItem();
            pid.ColumnDbName = "FG_PID";
            pid.ColumnName="父id";
            pid.DbDataType = (DataType)Enum.Parse(typeof(DataType), "Int");
            pid.ColumnSize = 0;
            pid.NumericPrecision = 10;
            pid.NumericScale = 0;
            pid.AllowDBNull = true;
            pid.IsKey = false;
            dic.Add(pid.ColumnDbName, pid);

            FieldItem order = new FieldItem();
            order.ColumnDbName = "FG_ORDER";
            order.ColumnName="顺序";
            order.DbDataType = (DataType)Enum.Parse(typeof(DataType), "varchar");
            // For varchar columns ColumnSize carries the length (10 here, 300 for the title, 1000
            // for the description), and precision and scale stay zero. Int columns instead use
            // precision 10 with size zero.
            order.ColumnSize = 10;
            order.NumericPrecision = 0;
            order.NumericScale = 0;
            order.AllowDBNull = true;
            order.IsKey = false;
            dic.Add(order.ColumnDbName, order);

            FieldItem title = new FieldItem();
            title.ColumnDbName = "FG_TITLE";
            title.ColumnName="标题";
            title.DbDataType = (DataType)Enum.Parse(typeof(DataType), "varchar");
            title.ColumnSize = 300;
            title.NumericPrecision = 0;
            title.NumericScale = 0;
            title.AllowDBNull = true;
            title.IsKey = false;
            dic.Add(title.ColumnDbName, title);

            FieldItem desc = new FieldItem();
            desc.ColumnDbName = "FG_DESC";
            desc.ColumnName="描述";
            desc.DbDataType = (DataType)Enum.Parse(typeof(DataType), "varchar");
            desc.ColumnSize = 1000;
            desc.NumericPrecision = 0;
            desc.NumericScale = 0;
            desc.AllowDBNull = true;
            desc.IsKey = false;
            dic.Add(desc.ColumnDbName, desc);

            FieldItem serverCode = new FieldItem();
            serverCode.ColumnDbName = "SERVERCODE";
            serverCode.ColumnName = "服务器标识";
            serverCode.DbDataType = (DataType)Enum.Parse(typeof(DataType), "varchar");
            serverCode.ColumnSize = 20;
            serverCode.NumericPrecision = 0;
            serverCode.NumericScale = 0;
            // SERVERCODE is the only column of this table declared non-nullable.
            serverCode.AllowDBNull = false;
            serverCode.IsKey = false;
            dic.Add(serverCode.ColumnDbName, serverCode);

            FieldItem update = new FieldItem();
            update.ColumnDbName = "UPDATETIME";
            update.ColumnName = "时间戳";
            update.DbDataType = (DataType)Enum.Parse(typeof(DataType), "datetime");
            update.ColumnSize = 0;
            update.NumericPrecision = 0;
            update.NumericScale = 0;
            update.AllowDBNull = true;
            update.IsKey = false;
            dic.Add(update.ColumnDbName, update);

            #endregion

            // The table must exist before constraints can be added to it, which is why constraint
            // creation follows this call.
            DboManager.CreateTable(tableName, dic);

            TableDescribe td = new TableDescribe();
            td.Name = tableName;

            #region constraints

            //主键
            string keyname = "";
            // Collects the names of IsKey columns as a comma-terminated list. Here only FG_ID is
            // flagged, so keyname becomes "FG_ID," and TrimEnd yields "FG_ID".
            foreach (KeyValuePair<string, FieldItem> kp in dic)
            {
                FieldItem o = kp.Value;
                if (o.IsKey)
                    keyname += o.ColumnDbName + ",";
              
            }
            // If no column were flagged as a key, keyname would stay empty and no primary key
            // constraint would be added.
            if (!string.IsNullOrEmpty(keyname))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), Library.DAO.ConstraintType.Prime, td, keyname.TrimEnd(','));

            //索引
            if(!string.IsNullOrEmpty(title.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, title.ColumnDbName), Library.DAO.ConstraintType.Index, td, title.ColumnDbName);

            // Second index, on the task id column, named from the table and column names in the
            // same way as the title index.
            if(!string.IsNullOrEmpty(taskId.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, taskId.ColumnDbName), Library.DAO.ConstraintType.Index, td, taskId.ColumnDbName);

            #endregion

        }


        /// <summary>
        /// Creates the link table with two Int columns, FG_ID and FD_ID, both flagged as key
        /// columns. The primary key therefore spans the pair, so each group-field pair may appear
        /// only once.
        /// </summary>
        private void CreateTableFieldGroupLink(string tableName)
        {

            if (DboManager.TableExsist(tableName))
                return;

            #region field
            Dictionary<string, FieldItem> dic = new Dictionary<string, FieldItem>();
            FieldItem id = new FieldItem();
            id.ColumnDbName = "FG_ID";
            id.ColumnName="groupId";
            id.DbDataType = (DataType)Enum.Parse(typeof(DataType), "Int");
            id.ColumnSize = 0;
            id.NumericPrecision = 10;
            id.NumericScale = 0;
            id.AllowDBNull = true;
            id.IsKey = true;
            dic.Add(id.ColumnDbName, id);

            FieldItem fid = new FieldItem();
            fid.ColumnDbName = "FD_ID";
            fid.ColumnName="fieldId";
            fid.DbDataType = (DataType)Enum.Parse(typeof(DataType), "Int");
            fid.ColumnSize = 0;
            fid.NumericPrecision = 10;
            fid.NumericScale = 0;
            fid.AllowDBNull = true;
            fid.IsKey = true;
            dic.Add(fid.ColumnDbName, fid);

            #endregion

            DboManager.CreateTable(tableName, dic);


            TableDescribe td = new TableDescribe();
            td.Name = tableName;

            #region constraints

            //主键
            string keyname = "";
            // Both columns are flagged IsKey, so keyname gathers both names, comma-separated with
            // a trailing comma, giving a composite key column list once the comma is trimmed.
            foreach (KeyValuePair<string, FieldItem> kp in dic)
            {
                FieldItem o = kp.Value;
                if (o.IsKey)
                    keyname += o.ColumnDbName + ",";

            }
            // No index is added for this table, so the composite primary key is its only
            // constraint.
            if (!string.IsNullOrEmpty(keyname))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), Library.DAO.ConstraintType.Prime, td, keyname.TrimEnd(','));

            #endregion

        }


    }
}
