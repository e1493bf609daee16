/*
 * Creates the print template table when it is missing. Each column is described as a FieldItem and
 * stored under its database column name, and DboManager builds the table from that dictionary. A
 * primary key is then added over the columns flagged IsKey, and an index is added on the title
 * column. CreateTable has to run before both constraint calls, because they act on the finished
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    #region 打印模版建表
    /// <summary>
    /// 打印模版
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// 创建打印模版表
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateTablePrintTemplet(string tableName)
        {
            // An existing table is returned from unchanged, even if its columns differ from those
            // below, and no constraints are added to it.
            if (DboManager.TableExsist(tableName))
                return;
            // Entries are keyed by ColumnDbName, so Dictionary.Add throws if two columns share a
            // database name.
            var columns = new Dictionary<string, FieldItem>();
            FieldItem item;
            // The one item variable is reused, so each column needs a new FieldItem, because the
            // dictionary keeps the reference that was added.
            item = new FieldItem();
            item.ColumnDbName = "PT_ID";
            item.ColumnName = "主键";
            item.DbDataType = DataType.Int;
            // Int columns leave ColumnSize at 0 and set their width through NumericPrecision,
            // while Text columns set ColumnSize.
            item.ColumnSize = 0;
            item.NumericPrecision = 10;
            item.NumericScale = 0;
            item.AllowDBNull = false;
            item.IsKey = true;
            columns.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "PT_ORDER";
            item.ColumnName = "顺序";
            item.DbDataType = DataType.Text;
            item.ColumnSize = 10;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "PT_GROUP_ID";
            item.ColumnName = "方案id";
            item.DbDataType = DataType.Int;
            item.ColumnSize = 0;
            item.NumericPrecision = 10;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "PT_TITLE";
            item.ColumnName = "标题";
            item.DbDataType = DataType.Text;
            item.ColumnSize = 300;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);
            // Holds a reference to the PT_TITLE item, since item is pointed at other columns
            // afterwards and the index at the end needs the title's name.
            var titleItem = item;
            item = new FieldItem();
            item.ColumnDbName = "PT_FORM_ID";
            item.ColumnName = "对应表单id";
            item.DbDataType = DataType.Int;
            item.ColumnSize = 0;
            item.NumericPrecision = 10;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "PT_PRINT_DATA";
            item.ColumnName = "打印模版二进制数据";
            // Image columns hold binary data, so no size or precision is given.
            item.DbDataType = DataType.Image;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);
            item = new FieldItem();
            item.ColumnDbName = "PT_PPRINT_LABELS";
            item.ColumnName = "模版标签";
            item.DbDataType = DataType.Image;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);

            item = new FieldItem();
            item.ColumnDbName = "SERVERCODE";
            item.ColumnName = "服务器标识";
            item.DbDataType = DataType.Text;
            item.ColumnSize = 20;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            // This and PT_ID are the only two columns that reject nulls.
            item.AllowDBNull = false;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);

            item = new FieldItem();
            item.ColumnDbName = "UPDATETIME";
            item.ColumnName = "时间戳";
            item.DbDataType = DataType.DateTimeNew;
            item.ColumnSize = 0;
            item.NumericPrecision = 0;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);

            item = new FieldItem();
            item.ColumnDbName = "PT_BIG_DATA_CHANGED";
            item.ColumnName = "大数据变化";
            item.DbDataType = DataType.Int;
            item.ColumnSize = 0;
            item.NumericPrecision = 1;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            columns.Add(item.ColumnDbName, item);

            DboManager.CreateTable(tableName, columns);
            // Builds a comma-separated list of key columns. Only PT_ID is flagged, so the loop
            // yields "PT_ID,", and TrimEnd turns it into "PT_ID".
            var textname = "";
            foreach (var column in columns)
            {
                if (column.Value.IsKey)
                {
                    textname = textname + column.Value.ColumnDbName + ",";
                }
            }
            // Only the table name is set on the TableDescribe passed to both constraint calls.
            TableDescribe td = new TableDescribe();
            td.Name = tableName;
            // If no column were flagged IsKey, the list would be empty and no primary key would be
            // added.
            if (!string.IsNullOrEmpty(textname))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, td, textname.TrimEnd(','));

            // Adds a plain index on PT_TITLE, named by GetIndexName from the table and column
            // names.
            if (!string.IsNullOrEmpty(titleItem.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, titleItem.ColumnDbName), ConstraintType.Index, td, titleItem.ColumnDbName);
        }
        #endregion
    }
  
}
