/*
 * Creates a 24-column database table under a caller-supplied name, but only when DboManager
 * reports that no table of that name exists yet. The method builds a dictionary of FieldItem
 * column descriptors keyed by their database column name and passes it to DboManager.CreateTable.
 * It then adds constraints on the new table: a primary key over every column flagged IsKey, and
 * single-column indexes on TD_Code, TD_TITLE and TD_TaskId. Constraint names come from the class's
 * GetParmaryKeyName and GetIndexName helpers. The calls must run in this order, because each
 * constraint refers to the table CreateTable has just made.
 */
using CaltaFen.Library.DAO;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Idempotent setup step: the first call creates the table and its constraints, and later
        /// calls with the same name do nothing. The column list is fixed inside the method, so the
        /// caller chooses only the table name.
        /// </summary>
        private void CreateTableTableDefine(string tableName)
        {
            // An existing table is left exactly as it is, so columns added to this list later will
            // not reach databases where the table already exists.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Keyed by ColumnDbName, so Add would throw if two descriptors shared a database name;
            // the 24 names below are all distinct.
            Dictionary<string, FieldItem> dictionary = new Dictionary<string, FieldItem>();
            // TD_ID is the only column with IsKey set, so it alone makes up the primary key built
            // after CreateTable.
            FieldItem item = new FieldItem();
            item.ColumnDbName = "TD_ID";
            item.ColumnName = "Id";
            item.DbDataType = DataType.Integer;
            item.ColumnSize = 0;
            // For Integer columns ColumnSize stays 0 and the width comes from NumericPrecision: 10
            // digits for id-like columns, 1 digit for the single-digit columns further down.
            item.NumericPrecision = 10;
            item.NumericScale = 0;
            item.AllowDBNull = true;
            item.IsKey = true;
            dictionary.Add(item.ColumnDbName, item);
            FieldItem item2 = new FieldItem();
            item2.ColumnDbName = "TD_TaskId";
            item2.ColumnName = "taskid";
            item2.DbDataType = DataType.Integer;
            item2.ColumnSize = 0;
            item2.NumericPrecision = 10;
            item2.NumericScale = 0;
            item2.AllowDBNull = true;
            item2.IsKey = false;
            dictionary.Add(item2.ColumnDbName, item2);
            FieldItem item3 = new FieldItem();
            item3.ColumnDbName = "TD_TITLE";
            item3.ColumnName = "Title";
            item3.DbDataType = DataType.VarChar;
            // 0x12c is 300, the VarChar length for TD_TITLE, which also receives an index further
            // down.
            item3.ColumnSize = 0x12c;
            item3.NumericPrecision = 0;
            item3.NumericScale = 0;
            item3.AllowDBNull = true;
            item3.IsKey = false;
            dictionary.Add(item3.ColumnDbName, item3);
            FieldItem item4 = new FieldItem();
            item4.ColumnDbName = "TD_ORDER";
            item4.ColumnName = "order";
            item4.DbDataType = DataType.VarChar;
            item4.ColumnSize = 10;
            item4.NumericPrecision = 0;
            item4.NumericScale = 0;
            item4.AllowDBNull = true;
            item4.IsKey = false;
            dictionary.Add(item4.ColumnDbName, item4);
            FieldItem item5 = new FieldItem();
            item5.ColumnDbName = "TD_Code";
            // From here on, ColumnName holds descriptive text rather than a short identifier like
            // "Id" or "Title"; only ColumnDbName is used as the dictionary key and in the
            // constraints.
            item5.ColumnName = "存储表代码，只要不存在冲突，就是表名";
            item5.DbDataType = DataType.VarChar;
            item5.ColumnSize = 20;
            item5.NumericPrecision = 0;
            item5.NumericScale = 0;
            item5.AllowDBNull = true;
            item5.IsKey = false;
            dictionary.Add(item5.ColumnDbName, item5);
            FieldItem item6 = new FieldItem();
            item6.ColumnDbName = "TD_DESC";
            item6.ColumnName = "描述信息";
            item6.DbDataType = DataType.VarChar;
            // 0x3e8 is 1000, the widest column in the table.
            item6.ColumnSize = 0x3e8;
            item6.NumericPrecision = 0;
            item6.NumericScale = 0;
            item6.AllowDBNull = true;
            item6.IsKey = false;
            dictionary.Add(item6.ColumnDbName, item6);
            FieldItem item7 = new FieldItem();
            item7.ColumnDbName = "TD_TABLE_NAME";
            item7.ColumnName = "上次发布后的表名";
            item7.DbDataType = DataType.VarChar;
            item7.ColumnSize = 20;
            item7.NumericPrecision = 0;
            item7.NumericScale = 0;
            item7.AllowDBNull = true;
            item7.IsKey = false;
            dictionary.Add(item7.ColumnDbName, item7);
            FieldItem item8 = new FieldItem();
            item8.ColumnDbName = "TD_TABLE_KIND";
            item8.ColumnName = "表内数据种类";
            item8.DbDataType = DataType.Integer;
            item8.ColumnSize = 0;
            // Precision 1 limits TD_TABLE_KIND to one digit, 0 to 9, as with the other precision-1
            // integer columns below.
            item8.NumericPrecision = 1;
            item8.NumericScale = 0;
            item8.AllowDBNull = true;
            item8.IsKey = false;
            dictionary.Add(item8.ColumnDbName, item8);
            FieldItem item9 = new FieldItem();
            item9.ColumnDbName = "TD_USE_DATAAREAS";
            item9.ColumnName = "是否分区存储";
            item9.DbDataType = DataType.Integer;
            item9.ColumnSize = 0;
            item9.NumericPrecision = 1;
            item9.NumericScale = 0;
            item9.AllowDBNull = true;
            item9.IsKey = false;
            dictionary.Add(item9.ColumnDbName, item9);
            FieldItem item10 = new FieldItem();
            item10.ColumnDbName = "TD_Allow_Balance";
            item10.ColumnName = "允许差额汇总";
            item10.DbDataType = DataType.Integer;
            item10.ColumnSize = 0;
            item10.NumericPrecision = 1;
            item10.NumericScale = 0;
            item10.AllowDBNull = true;
            item10.IsKey = false;
            dictionary.Add(item10.ColumnDbName, item10);
            FieldItem item11 = new FieldItem();
            item11.ColumnDbName = "TD_HUGEREC";
            item11.ColumnName = "浮动行多不多";
            item11.DbDataType = DataType.Integer;
            item11.ColumnSize = 0;
            item11.NumericPrecision = 1;
            item11.NumericScale = 0;
            item11.AllowDBNull = true;
            item11.IsKey = false;
            dictionary.Add(item11.ColumnDbName, item11);
            FieldItem item12 = new FieldItem();
            item12.ColumnDbName = "TD_OWN_GRPID";
            item12.ColumnName = "上级指标分组ID";
            item12.DbDataType = DataType.Integer;
            item12.ColumnSize = 0;
            item12.NumericPrecision = 10;
            item12.NumericScale = 0;
            item12.AllowDBNull = true;
            item12.IsKey = false;
            dictionary.Add(item12.ColumnDbName, item12);
            FieldItem item13 = new FieldItem();
            item13.ColumnDbName = "TD_GATHER_TYPE";
            item13.ColumnName = "记录汇总方式";
            item13.DbDataType = DataType.Integer;
            item13.ColumnSize = 0;
            item13.NumericPrecision = 1;
            item13.NumericScale = 0;
            item13.AllowDBNull = true;
            item13.IsKey = false;
            dictionary.Add(item13.ColumnDbName, item13);
            FieldItem item14 = new FieldItem();
            item14.ColumnDbName = "TD_ROWID";
            item14.ColumnName = "行标识字段，不存在为0";
            item14.DbDataType = DataType.Integer;
            item14.ColumnSize = 0;
            item14.NumericPrecision = 10;
            item14.NumericScale = 0;
            item14.AllowDBNull = true;
            item14.IsKey = false;
            dictionary.Add(item14.ColumnDbName, item14);
            FieldItem item15 = new FieldItem();
            item15.ColumnDbName = "TD_PERIODID";
            item15.ColumnName = "时期值字段，没有时期为0";
            item15.DbDataType = DataType.Integer;
            item15.ColumnSize = 0;
            item15.NumericPrecision = 10;
            item15.NumericScale = 0;
            item15.AllowDBNull = true;
            item15.IsKey = false;
            dictionary.Add(item15.ColumnDbName, item15);
            FieldItem item16 = new FieldItem();
            item16.ColumnDbName = "TD_BIZKEY_FDS";
            item16.ColumnName = "业务主键字段数目，包括顺序号字段";
            item16.DbDataType = DataType.VarChar;
            // 0xff is 255 characters; TD_DictStruct and TD_DIMENSION_LIST use the same length.
            item16.ColumnSize = 0xff;
            item16.NumericPrecision = 0;
            item16.NumericScale = 0;
            item16.AllowDBNull = true;
            item16.IsKey = false;
            dictionary.Add(item16.ColumnDbName, item16);
            FieldItem item17 = new FieldItem();
            item17.ColumnDbName = "TD_VERSION";
            item17.ColumnName = "版本标记，参数同步依据";
            item17.DbDataType = DataType.VarChar;
            // 0x20 gives TD_VERSION 32 characters.
            item17.ColumnSize = 0x20;
            item17.NumericPrecision = 0;
            item17.NumericScale = 0;
            item17.AllowDBNull = true;
            item17.IsKey = false;
            dictionary.Add(item17.ColumnDbName, item17);
            FieldItem item18 = new FieldItem();
            item18.ColumnDbName = "TD_NEED_SYNC";
            item18.ColumnName = "发布后是否已经修改，是否需要同步";
            item18.DbDataType = DataType.Integer;
            item18.ColumnSize = 0;
            item18.NumericPrecision = 1;
            item18.NumericScale = 0;
            item18.AllowDBNull = true;
            item18.IsKey = false;
            dictionary.Add(item18.ColumnDbName, item18);
            FieldItem item19 = new FieldItem();
            item19.ColumnDbName = "TD_DictStruct";
            item19.ColumnName = "字典树形结构";
            item19.DbDataType = DataType.VarChar;
            item19.ColumnSize = 0xff;
            item19.NumericPrecision = 0;
            item19.NumericScale = 0;
            item19.AllowDBNull = true;
            item19.IsKey = false;
            dictionary.Add(item19.ColumnDbName, item19);
            FieldItem item20 = new FieldItem();
            item20.ColumnDbName = "TD_SupportDataVer";
            item20.ColumnName = "支持数据多版本";
            item20.DbDataType = DataType.Integer;
            // Unlike the other integer columns, this one sets ColumnSize to 1 as well as precision
            // 1.
            item20.ColumnSize = 1;
            item20.NumericPrecision = 1;
            item20.NumericScale = 0;
            item20.AllowDBNull = true;
            item20.IsKey = false;
            dictionary.Add(item20.ColumnDbName, item20);
            FieldItem item21 = new FieldItem();
            item21.ColumnDbName = "SERVERCODE";
            item21.ColumnName = "服务器标识";
            item21.DbDataType = DataType.VarChar;
            item21.ColumnSize = 20;
            item21.NumericPrecision = 0;
            item21.NumericScale = 0;
            // SERVERCODE, TD_DIMENSION_NAME and TD_DIMENSION_LIST are the only columns with
            // AllowDBNull false, so every insert must supply values for these three.
            item21.AllowDBNull = false;
            item21.IsKey = false;
            dictionary.Add(item21.ColumnDbName, item21);
            FieldItem item22 = new FieldItem();
            item22.ColumnDbName = "TD_DIMENSION_NAME";
            item22.ColumnName = "维度名称";
            item22.DbDataType = DataType.VarChar;
            item22.ColumnSize = 20;
            item22.NumericPrecision = 0;
            item22.NumericScale = 0;
            item22.AllowDBNull = false;
            item22.IsKey = false;
            dictionary.Add(item22.ColumnDbName, item22);
            FieldItem item23 = new FieldItem();
            item23.ColumnDbName = "TD_DIMENSION_LIST";
            item23.ColumnName = "维度列表";
            item23.DbDataType = DataType.VarChar;
            item23.ColumnSize = 0xff;
            item23.NumericPrecision = 0;
            item23.NumericScale = 0;
            item23.AllowDBNull = false;
            item23.IsKey = false;
            dictionary.Add(item23.ColumnDbName, item23);
            FieldItem item24 = new FieldItem();
            item24.ColumnDbName = "UPDATETIME";
            item24.ColumnName = "时间戳";
            // UPDATETIME is the only DateTime column; it needs no size, precision or scale.
            item24.DbDataType = DataType.DateTime;
            item24.ColumnSize = 0;
            item24.NumericPrecision = 0;
            item24.NumericScale = 0;
            item24.AllowDBNull = true;
            item24.IsKey = false;
            dictionary.Add(item24.ColumnDbName, item24);
            // The table must exist before the constraints below are added, since each one names
            // the table through des.
            DboManager.CreateTable(tableName, dictionary);
            // This describer carries only the table name; each AddConstraint call uses it to
            // identify the target table.
            TableDescribe des = new TableDescribe {
                Name = tableName
            };
            // Builds a comma-separated list of the key columns; it stays empty if no descriptor is
            // flagged IsKey.
            string str = "";
            foreach (KeyValuePair<string, FieldItem> pair in dictionary)
            {
                // With the current list only TD_ID passes this test, so str ends as "TD_ID,".
                if (pair.Value.IsKey)
                {
                    str = str + pair.Value.ColumnDbName + ",";
                }
            }
            // Skipped when no column is a key, so a table without a primary key would still be
            // created.
            if (!string.IsNullOrEmpty(str))
            {
                // Removing the trailing comma turns "TD_ID," into "TD_ID" before the primary key
                // is added.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, des, str.TrimEnd(new char[] { ',' }));
            }
            // ColumnDbName was assigned a literal above, so this check passes and the TD_Code
            // index is always added.
            if (!string.IsNullOrEmpty(item5.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, item5.ColumnDbName), ConstraintType.Index, des, item5.ColumnDbName);
            }
            // Second index, on the 300-character TD_TITLE column.
            if (!string.IsNullOrEmpty(item3.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, item3.ColumnDbName), ConstraintType.Index, des, item3.ColumnDbName);
            }
            // Third index, on the integer TD_TaskId column; all three indexes use names built by
            // GetIndexName from the table and column name.
            if (!string.IsNullOrEmpty(item2.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, item2.ColumnDbName), ConstraintType.Index, des, item2.ColumnDbName);
            }
        }
    }
}
