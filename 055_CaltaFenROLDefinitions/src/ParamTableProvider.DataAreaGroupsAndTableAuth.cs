/*
 * Builds three physical tables on demand, each only when DboManager reports it absent: a data area
 * group table, a link table pairing groups with areas, and a table authorization table. Each
 * method describes its columns as FieldItem entries keyed by database column name and passes them
 * to DboManager.CreateTable. It then joins the columns flagged IsKey into a primary key constraint
 * on a TableDescribe that names the same table. The group table also gets an index on its title
 * column.
 */
using System.Collections.Generic;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数表物理表创建工具
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Creates the group table. DG_ID is its only key column, and SERVERCODE is its only column
        /// declared not null.
        /// </summary>
        private void CreateTableDataAreaGroup(string tableName)
        {
            // Returning early leaves an existing table and its constraints untouched. No columns
            // are compared, so a table with different columns is not altered.
            if (DboManager.TableExsist(tableName))
                return;

            // Keys are the database column names, so adding a second column with the same name
            // throws ArgumentException before anything is created.
            var dic = new Dictionary<string, FieldItem>();

            FieldItem item = new FieldItem();
            item.ColumnDbName = "DG_ID";
            item.ColumnName = "id";
            item.DbDataType = DataType.Int;
            item.ColumnSize = 0;
            // Integer columns use precision 10 and size 0, while string columns set ColumnSize and
            // leave precision at 0.
            item.NumericPrecision = 10;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = true;
            dic.Add(item.ColumnDbName, item);
            FieldItem item11 = new FieldItem();
            item11.ColumnDbName = "DG_PID";
            item11.ColumnName = "父id";
            item11.DbDataType = DataType.Int;
            item11.ColumnSize = 0;
            item11.NumericPrecision = 10;
            item11.NumericScale = 0;
            item11.AllowDBNull = true;
            item11.IsKey = false;
            dic.Add(item11.ColumnDbName, item11);
            FieldItem item2 = new FieldItem();
            item2.ColumnDbName = "DG_ORDER";
            item2.ColumnName = "顺序";
            item2.DbDataType = DataType.String;
            // The ordering value is declared as a string of size 10, not as a numeric column.
            item2.ColumnSize = 10;
            item2.NumericPrecision = 0;
            item2.NumericScale = 0;
            item2.AllowDBNull = true;
            item2.IsKey = false;
            dic.Add(item2.ColumnDbName, item2);
            FieldItem item3 = new FieldItem();
            item3.ColumnDbName = "DG_TITLE";
            item3.ColumnName = "标题";
            item3.DbDataType = DataType.String;
            item3.ColumnSize = 300;
            item3.NumericPrecision = 0;
            item3.NumericScale = 0;
            item3.AllowDBNull = true;
            item3.IsKey = false;
            dic.Add(item3.ColumnDbName, item3);
            FieldItem item4 = new FieldItem();
            item4.ColumnDbName = "DG_DESC";
            item4.ColumnName = "描述";
            item4.DbDataType = DataType.String;
            item4.ColumnSize = 1000;
            item4.NumericPrecision = 0;
            item4.NumericScale = 0;
            item4.AllowDBNull = true;
            item4.IsKey = false;
            dic.Add(item4.ColumnDbName, item4);
            FieldItem item5 = new FieldItem();
            item5.ColumnDbName = "SERVERCODE";
            item5.ColumnName = "服务器标识";
            item5.DbDataType = DataType.String;
            item5.ColumnSize = 20;
            item5.NumericPrecision = 0;
            item5.NumericScale = 0;
            item5.AllowDBNull = false;
            item5.IsKey = false;
            dic.Add(item5.ColumnDbName, item5);
            FieldItem item6 = new FieldItem();
            item6.ColumnDbName = "UPDATETIME";
            item6.ColumnName = "时间戳";
            item6.DbDataType = DataType.DateTime;
            item6.ColumnSize = 0;
            item6.NumericPrecision = 0;
            item6.NumericScale = 0;
            item6.AllowDBNull = true;
            item6.IsKey = false;
            dic.Add(item6.ColumnDbName, item6);

            // Constraints refer to existing columns, so the table is created before any key or
            // index is added.
            DboManager.CreateTable(tableName, dic);

            TableDescribe t = new TableDescribe() { Name = tableName } ;
            string paryKeyName = "";
            // Collects every IsKey column into a comma-terminated list in the dictionary's
            // enumeration order. Here only DG_ID qualifies, giving "DG_ID,", which TrimEnd turns
            // into "DG_ID".
            foreach (var kv in dic)
            {
                if (kv.Value.IsKey)
                    paryKeyName += kv.Value.ColumnDbName + ",";
            }
            // An empty list means no column was flagged as a key, and then no primary key
            // constraint is added.
            if (!string.IsNullOrEmpty(paryKeyName))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Paryma, t, paryKeyName.TrimEnd(','));
            }
            //不同数据库 主键的规则不一样,他写成PK是有原因的.不能随意变更
            // PK----表名----列名(构成的形式)

            if(!string.IsNullOrEmpty(item3.ColumnDbName))
            {
                // Indexes DG_TITLE, with a name that GetIndexName builds from the table and column
                // names.
                DboManager.AddConstraint(GetIndexName(tableName, item3.ColumnDbName), ConstraintType.Index, t, item3.ColumnDbName);
            }
        }
        /// <summary>
        /// Creates the link table. Both of its columns are flagged as keys, so together they form a
        /// composite primary key.
        /// </summary>
        private void CreateDataAreaGroupLink(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;

            var dic = new Dictionary<string, FieldItem>();

            FieldItem item = new FieldItem();
            item.ColumnDbName = "DG_ID";
            item.ColumnName = "groupId";
            item.DbDataType = DataType.Int;
            item.ColumnSize = 0;
            item.NumericPrecision = 10;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = true;
            dic.Add(item.ColumnDbName, item);
            FieldItem item11 = new FieldItem();
            item11.ColumnDbName = "DA_ID";
            item11.ColumnName = "fieldId";
            item11.DbDataType = DataType.Int;
            item11.ColumnSize = 0;
            item11.NumericPrecision = 10;
            item11.NumericScale = 0;
            item11.AllowDBNull = true;
            item11.IsKey = true;
            dic.Add(item11.ColumnDbName, item11); 
            DboManager.CreateTable(tableName, dic);

            TableDescribe t = new TableDescribe() { Name = tableName };
            string paryKeyName = "";
            // Both columns qualify, so the list becomes "DG_ID,DA_ID," and the constraint receives
            // "DG_ID,DA_ID".
            foreach (var kv in dic)
            {
                if (kv.Value.IsKey)
                    paryKeyName += kv.Value.ColumnDbName + ",";
            }
            if (!string.IsNullOrEmpty(paryKeyName))
            {
                // This key name is fixed rather than taken from GetParmaryKeyName. Any table name
                // containing DES_SYS (the match is case-sensitive) gets PK_DES_SYS_DTAREAGPLNK,
                // and every other table name gets PK_SYS_DTAREAGPLNK.
                var prumaName = "PK_SYS_DTAREAGPLNK";
                if (tableName.Contains("DES_SYS"))
                {
                    prumaName= "PK_DES_SYS_DTAREAGPLNK";
                }
                DboManager.AddConstraint(prumaName, ConstraintType.Paryma, t, paryKeyName.TrimEnd(','));
            }
        }
        /// <summary>
        /// Creates the table authorization table. It holds a table id, an authorization mode, a
        /// path list string of size 255, a required server code and a timestamp.
        /// </summary>
        private void CreateTableTableAuth(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;

            var dic = new Dictionary<string, FieldItem>();

            // TA_TABLEID is the only key column here, and it and SERVERCODE are the two columns
            // declared not null.
            FieldItem item5 = new FieldItem();
            item5.ColumnDbName = "TA_TABLEID";
            item5.ColumnName = "表ID";
            item5.DbDataType = DataType.Int;
            item5.ColumnSize = 0;
            item5.NumericPrecision = 10;
            item5.NumericScale = 0;
            item5.AllowDBNull = false;
            item5.IsKey = true;
            dic.Add(item5.ColumnDbName, item5);
            FieldItem item = new FieldItem();
            item.ColumnDbName = "TA_AUTH_MODE";
            item.ColumnName = "授权模式";
            item.DbDataType = DataType.Int;
            item.ColumnSize = 0;
            // The other integer columns in this file use precision 10, but the mode is declared
            // with precision 1.
            item.NumericPrecision = 1;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = false;
            dic.Add(item.ColumnDbName, item);
            FieldItem item11 = new FieldItem();
            item11.ColumnDbName = "TA_DRIVE_FDS";
            item11.ColumnName = "权限继承路径列表";
            item11.DbDataType = DataType.String;
            item11.ColumnSize = 255;
            item11.NumericPrecision = 0;
            item11.NumericScale = 0;
            item11.AllowDBNull = true;
            item11.IsKey = false;
            dic.Add(item11.ColumnDbName, item11); 
            
            FieldItem item12 = new FieldItem();
            item12.ColumnDbName = "SERVERCODE";
            item12.ColumnName = "服务器标识";
            item12.DbDataType = DataType.String;
            item12.ColumnSize = 20;
            item12.NumericPrecision = 0;
            item12.NumericScale = 0;
            item12.AllowDBNull = false;
            item12.IsKey = false;
            dic.Add(item12.ColumnDbName, item12);
            FieldItem item111 = new FieldItem();
            item111.ColumnDbName = "UPDATETIME";
            item111.ColumnName = "时间戳";
            item111.DbDataType = DataType.DateTime;
            item111.ColumnSize = 0;
            item111.NumericPrecision = 0;
            item111.NumericScale = 0;
            item111.AllowDBNull = true;
            item111.IsKey = false;
            dic.Add(item111.ColumnDbName, item111);

            DboManager.CreateTable(tableName, dic);

            TableDescribe t = new TableDescribe() { Name = tableName };
            string paryKeyName = "";
            foreach (var kv in dic)
            {
                if (kv.Value.IsKey)
                    paryKeyName += kv.Value.ColumnDbName + ",";
            }
            // Only TA_TABLEID is flagged, so the constraint receives "TA_TABLEID". Unlike the
            // group table, no index is added afterwards.
            if (!string.IsNullOrEmpty(paryKeyName))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Paryma, t, paryKeyName.TrimEnd(','));
            }
            //不同数据库 主键的规则不一样,他写成PK是有原因的.不能随意变更
            // PK----表名----列名(构成的形式)
           
        }

    }
}
