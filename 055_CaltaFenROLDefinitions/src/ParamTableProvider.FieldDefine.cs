/*
 * Creates a database table with a fixed set of 29 columns, but only when a table of that name does
 * not already exist, and then adds a primary key and two indexes to it. Each column is described
 * by a FieldItem. All of them go into one dictionary keyed by their database column name, and that
 * dictionary is handed to DboManager.CreateTable. After the table exists, the same dictionary is
 * scanned for IsKey columns to build the primary key. Indexes are then added on FD_CODE and
 * FD_TITLE, using names from GetParmaryKeyName and GetIndexName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Does nothing when the table already exists, so an existing table is never altered.
        /// Columns added to this list later only appear in tables created after the change, and
        /// databases that already have the table keep their old shape.
        /// </summary>
        private void CreateTableFieldDefine(string tableName)
        {
            // This existence check is the only guard. If it passes, neither the columns nor the
            // constraints below are touched.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // The dictionary is keyed by ColumnDbName, and Dictionary.Add throws ArgumentException
            // on a duplicate key. Every new FieldItem therefore needs a ColumnDbName not used by
            // any other entry, or table creation fails before CreateTable is reached.
            Dictionary<string, FieldItem> finfos = new Dictionary<string, FieldItem>();

            // FD_ID is the only entry with IsKey set to true, so it alone becomes the primary key
            // below. Precision 10 with scale 0 holds whole numbers of up to ten digits, for
            // example 9999999999. It is also one of only two columns with AllowDBNull false.
            FieldItem feInfo1 = new FieldItem();
            // ColumnDbName is the physical name used for the dictionary key and the constraint
            // column lists. ColumnName holds separate descriptive text.
            feInfo1.ColumnDbName = "FD_ID";
            feInfo1.ColumnName = "主键";
            feInfo1.DbDataType = DataType.Numeric;
            feInfo1.ColumnSize = 0;
            feInfo1.NumericPrecision = 10;
            feInfo1.NumericScale = 0;
            feInfo1.IsKey = true;
            feInfo1.AllowDBNull = false; finfos.Add(feInfo1.ColumnDbName, feInfo1);
            FieldItem feInfo2 = new FieldItem();
            feInfo2.ColumnDbName = "FD_TITLE";
            feInfo2.ColumnName = "标题";
            // String columns set ColumnSize to their length and leave precision and scale at 0.
            // Numeric columns do the reverse, with ColumnSize 0, which is the pattern every entry
            // here follows.
            feInfo2.DbDataType = DataType.String;
            // FD_TITLE allows up to 300 characters and is also indexed at the end of this method.
            feInfo2.ColumnSize = 300;
            feInfo2.NumericPrecision = 0;
            feInfo2.NumericScale = 0;
            feInfo2.IsKey = false;
            feInfo2.AllowDBNull = true; finfos.Add(feInfo2.ColumnDbName, feInfo2);
            FieldItem feInfo3 = new FieldItem();
            feInfo3.ColumnDbName = "FD_CODE";
            feInfo3.ColumnName = "代码";
            feInfo3.DbDataType = DataType.String;
            // FD_CODE is limited to 20 characters and gets its own index below.
            feInfo3.ColumnSize = 20;
            feInfo3.NumericPrecision = 0;
            feInfo3.NumericScale = 0;
            feInfo3.IsKey = false;
            feInfo3.AllowDBNull = true; finfos.Add(feInfo3.ColumnDbName, feInfo3);
            FieldItem feInfo4 = new FieldItem();
            feInfo4.ColumnDbName = "FD_DESC";
            feInfo4.ColumnName = "描述信息";
            feInfo4.DbDataType = DataType.String;
            feInfo4.ColumnSize = 1000;
            feInfo4.NumericPrecision = 0;
            feInfo4.NumericScale = 0;
            feInfo4.IsKey = false;
            feInfo4.AllowDBNull = true; finfos.Add(feInfo4.ColumnDbName, feInfo4);
            FieldItem feInfo5 = new FieldItem();
            feInfo5.ColumnDbName = "FD_TYPE";
            feInfo5.ColumnName = "类型";
            feInfo5.DbDataType = DataType.Numeric;
            feInfo5.ColumnSize = 0;
            // Precision 3 with scale 0 allows whole numbers of up to three digits, for example
            // 999.
            feInfo5.NumericPrecision = 3;
            feInfo5.NumericScale = 0;
            feInfo5.IsKey = false;
            feInfo5.AllowDBNull = true; finfos.Add(feInfo5.ColumnDbName, feInfo5);
            FieldItem feInfo6 = new FieldItem();
            feInfo6.ColumnDbName = "FD_SIZE";
            feInfo6.ColumnName = "长度或精度";
            feInfo6.DbDataType = DataType.Numeric;
            feInfo6.ColumnSize = 0;
            // FD_SIZE and FD_DIGITS both use precision 5, so they hold values up to 99999.
            feInfo6.NumericPrecision = 5;
            feInfo6.NumericScale = 0;
            feInfo6.IsKey = false;
            feInfo6.AllowDBNull = true; finfos.Add(feInfo6.ColumnDbName, feInfo6);
            FieldItem feInfo7 = new FieldItem();
            feInfo7.ColumnDbName = "FD_NULLABLE";
            feInfo7.ColumnName = "是否可以为空";
            feInfo7.DbDataType = DataType.Numeric;
            feInfo7.ColumnSize = 0;
            // Precision 1 with scale 0 limits a value to a single digit. Several flag-like columns
            // below share this shape.
            feInfo7.NumericPrecision = 1;
            feInfo7.NumericScale = 0;
            feInfo7.IsKey = false;
            feInfo7.AllowDBNull = true; finfos.Add(feInfo7.ColumnDbName, feInfo7);
            FieldItem feInfo8 = new FieldItem();
            feInfo8.ColumnDbName = "FD_FIXEDSIZE";
            feInfo8.ColumnName = "文字类型是否固定长度";
            feInfo8.DbDataType = DataType.Numeric;
            feInfo8.ColumnSize = 0;
            feInfo8.NumericPrecision = 1;
            feInfo8.NumericScale = 0;
            feInfo8.IsKey = false;
            feInfo8.AllowDBNull = true; finfos.Add(feInfo8.ColumnDbName, feInfo8);
            FieldItem feInfo9 = new FieldItem();
            feInfo9.ColumnDbName = "FD_GLBUNIQUE";
            feInfo9.ColumnName = "该列的值是否全表唯一，只适合字符或者整数";
            feInfo9.DbDataType = DataType.Numeric;
            feInfo9.ColumnSize = 0;
            feInfo9.NumericPrecision = 1;
            feInfo9.NumericScale = 0;
            feInfo9.IsKey = false;
            feInfo9.AllowDBNull = true; finfos.Add(feInfo9.ColumnDbName, feInfo9);
            FieldItem feInfo10 = new FieldItem();
            feInfo10.ColumnDbName = "FD_TEMP";
            feInfo10.ColumnName = "是否为临时计算列，没有对应的数据库存储";
            feInfo10.DbDataType = DataType.Numeric;
            feInfo10.ColumnSize = 0;
            feInfo10.NumericPrecision = 1;
            feInfo10.NumericScale = 0;
            feInfo10.IsKey = false;
            feInfo10.AllowDBNull = true; finfos.Add(feInfo10.ColumnDbName, feInfo10);
            FieldItem feInfo11 = new FieldItem();
            feInfo11.ColumnDbName = "FD_ISMONEY";
            feInfo11.ColumnName = "是金额数据，需要进行金额转换";
            feInfo11.DbDataType = DataType.Numeric;
            feInfo11.ColumnSize = 0;
            feInfo11.NumericPrecision = 1;
            feInfo11.NumericScale = 0;
            feInfo11.IsKey = false;
            feInfo11.AllowDBNull = true; finfos.Add(feInfo11.ColumnDbName, feInfo11);
            FieldItem feInfo12 = new FieldItem();
            feInfo12.ColumnDbName = "FD_NEEDSYNC";
            feInfo12.ColumnName = "发布以后是否有修改，是否需要同步";
            feInfo12.DbDataType = DataType.Numeric;
            feInfo12.ColumnSize = 0;
            feInfo12.NumericPrecision = 1;
            feInfo12.NumericScale = 0;
            feInfo12.IsKey = false;
            feInfo12.AllowDBNull = true; finfos.Add(feInfo12.ColumnDbName, feInfo12);
            FieldItem feInfo13 = new FieldItem();
            feInfo13.ColumnDbName = "FD_DIGITS";
            feInfo13.ColumnName = "小数部分位数";
            feInfo13.DbDataType = DataType.Numeric;
            feInfo13.ColumnSize = 0;
            feInfo13.NumericPrecision = 5;
            feInfo13.NumericScale = 0;
            feInfo13.IsKey = false;
            feInfo13.AllowDBNull = true; finfos.Add(feInfo13.ColumnDbName, feInfo13);
            FieldItem feInfo14 = new FieldItem();
            feInfo14.ColumnDbName = "FD_VALUETYPE";
            feInfo14.ColumnName = "指标值类型";
            feInfo14.DbDataType = DataType.Numeric;
            feInfo14.ColumnSize = 0;
            // FD_VALUETYPE uses the same three-digit shape as FD_TYPE.
            feInfo14.NumericPrecision = 3;
            feInfo14.NumericScale = 0;
            feInfo14.IsKey = false;
            feInfo14.AllowDBNull = true; finfos.Add(feInfo14.ColumnDbName, feInfo14);
            FieldItem feInfo15 = new FieldItem();
            feInfo15.ColumnDbName = "FD_GATHERTYPE";
            feInfo15.ColumnName = "指标汇总类型";
            feInfo15.DbDataType = DataType.Numeric;
            feInfo15.ColumnSize = 0;
            // Precision 2 allows whole numbers of up to two digits, for example 99.
            feInfo15.NumericPrecision = 2;
            feInfo15.NumericScale = 0;
            feInfo15.IsKey = false;
            feInfo15.AllowDBNull = true; finfos.Add(feInfo15.ColumnDbName, feInfo15);
            FieldItem feInfo16 = new FieldItem();
            feInfo16.ColumnDbName = "FD_ALLOWTMPCODE";
            feInfo16.ColumnName = "是否允许未定义编码";
            feInfo16.DbDataType = DataType.Numeric;
            feInfo16.ColumnSize = 0;
            feInfo16.NumericPrecision = 1;
            feInfo16.NumericScale = 0;
            feInfo16.IsKey = false;
            feInfo16.AllowDBNull = true; finfos.Add(feInfo16.ColumnDbName, feInfo16);
            FieldItem feInfo17 = new FieldItem();
            feInfo17.ColumnDbName = "FD_ALLOWMULTSEL";
            feInfo17.ColumnName = "是否允许多选";
            feInfo17.DbDataType = DataType.Numeric;
            feInfo17.ColumnSize = 0;
            feInfo17.NumericPrecision = 1;
            feInfo17.NumericScale = 0;
            feInfo17.IsKey = false;
            feInfo17.AllowDBNull = true; finfos.Add(feInfo17.ColumnDbName, feInfo17);
            FieldItem feInfo18 = new FieldItem();
            feInfo18.ColumnDbName = "FD_LEAFONLY";
            feInfo18.ColumnName = "是否允许非叶子节点引用";
            feInfo18.DbDataType = DataType.Numeric;
            feInfo18.ColumnSize = 0;
            feInfo18.NumericPrecision = 1;
            feInfo18.NumericScale = 0;
            feInfo18.IsKey = false;
            feInfo18.AllowDBNull = true; finfos.Add(feInfo18.ColumnDbName, feInfo18);
            FieldItem feInfo19 = new FieldItem();
            feInfo19.ColumnDbName = "FD_SHOWFORMAT";
            feInfo19.ColumnName = "显示格式";
            feInfo19.DbDataType = DataType.String;
            feInfo19.ColumnSize = 300;
            feInfo19.NumericPrecision = 0;
            feInfo19.NumericScale = 0;
            feInfo19.IsKey = false;
            feInfo19.AllowDBNull = true; finfos.Add(feInfo19.ColumnDbName, feInfo19);
            FieldItem feInfo20 = new FieldItem();
            feInfo20.ColumnDbName = "FD_DEF_VALUE";
            feInfo20.ColumnName = "默认值";
            feInfo20.DbDataType = DataType.String;
            feInfo20.ColumnSize = 300;
            feInfo20.NumericPrecision = 0;
            feInfo20.NumericScale = 0;
            feInfo20.IsKey = false;
            feInfo20.AllowDBNull = true; finfos.Add(feInfo20.ColumnDbName, feInfo20);
            FieldItem feInfo21 = new FieldItem();
            feInfo21.ColumnDbName = "FD_VERTITY";
            feInfo21.ColumnName = "指标校验表达式";
            feInfo21.DbDataType = DataType.String;
            // FD_VERTITY and FD_CALC are the widest columns at 4000 characters each.
            feInfo21.ColumnSize = 4000;
            feInfo21.NumericPrecision = 0;
            feInfo21.NumericScale = 0;
            feInfo21.IsKey = false;
            feInfo21.AllowDBNull = true; finfos.Add(feInfo21.ColumnDbName, feInfo21);
            FieldItem feInfo22 = new FieldItem();
            feInfo22.ColumnDbName = "FD_CALC";
            feInfo22.ColumnName = "计算表达式";
            feInfo22.DbDataType = DataType.String;
            feInfo22.ColumnSize = 4000;
            feInfo22.NumericPrecision = 0;
            feInfo22.NumericScale = 0;
            feInfo22.IsKey = false;
            feInfo22.AllowDBNull = true; finfos.Add(feInfo22.ColumnDbName, feInfo22);
            FieldItem feInfo23 = new FieldItem();
            feInfo23.ColumnDbName = "FD_OWN_TABLEID";
            feInfo23.ColumnName = "所在存储表";
            feInfo23.DbDataType = DataType.Numeric;
            feInfo23.ColumnSize = 0;
            // FD_OWN_TABLEID and FD_REF_Field use the same precision 10, scale 0 shape as FD_ID,
            // so they can hold any value FD_ID can.
            feInfo23.NumericPrecision = 10;
            feInfo23.NumericScale = 0;
            feInfo23.IsKey = false;
            feInfo23.AllowDBNull = true; finfos.Add(feInfo23.ColumnDbName, feInfo23);
            FieldItem feInfo24 = new FieldItem();
            feInfo24.ColumnDbName = "FD_REF_Field";
            feInfo24.ColumnName = "引用指标";
            feInfo24.DbDataType = DataType.Numeric;
            feInfo24.ColumnSize = 0;
            feInfo24.NumericPrecision = 10;
            feInfo24.NumericScale = 0;
            feInfo24.IsKey = false;
            feInfo24.AllowDBNull = true; finfos.Add(feInfo24.ColumnDbName, feInfo24);
            FieldItem feInfo25 = new FieldItem();
            feInfo25.ColumnDbName = "FD_TABLE_NAME";
            feInfo25.ColumnName = "上次发布成功的表名";
            feInfo25.DbDataType = DataType.String;
            // FD_TABLE_NAME and FD_FIELD_NAME allow only 20 characters each, the same length as
            // FD_CODE and SERVERCODE.
            feInfo25.ColumnSize = 20;
            feInfo25.NumericPrecision = 0;
            feInfo25.NumericScale = 0;
            feInfo25.IsKey = false;
            feInfo25.AllowDBNull = true; finfos.Add(feInfo25.ColumnDbName, feInfo25);
            FieldItem feInfo26 = new FieldItem();
            feInfo26.ColumnDbName = "FD_FIELD_NAME";
            feInfo26.ColumnName = "上次发布成功的字段名";
            feInfo26.DbDataType = DataType.String;
            feInfo26.ColumnSize = 20;
            feInfo26.NumericPrecision = 0;
            feInfo26.NumericScale = 0;
            feInfo26.IsKey = false;
            feInfo26.AllowDBNull = true; finfos.Add(feInfo26.ColumnDbName, feInfo26);
            FieldItem feInfo27 = new FieldItem();
            feInfo27.ColumnDbName = "FD_ORDER";
            feInfo27.ColumnName = "order";
            // FD_ORDER is a 10-character string rather than a number. Plain string comparison of
            // its values is character by character, so "10" comes before "9".
            feInfo27.DbDataType = DataType.String;
            feInfo27.ColumnSize = 10;
            feInfo27.NumericPrecision = 0;
            feInfo27.NumericScale = 0;
            feInfo27.IsKey = false;
            feInfo27.AllowDBNull = true; finfos.Add(feInfo27.ColumnDbName, feInfo27);
            FieldItem feInfo28 = new FieldItem();
            feInfo28.ColumnDbName = "SERVERCODE";
            feInfo28.ColumnName = "服务器标识";
            feInfo28.DbDataType = DataType.String;
            feInfo28.ColumnSize = 20;
            feInfo28.NumericPrecision = 0;
            feInfo28.NumericScale = 0;
            feInfo28.IsKey = false;
            // SERVERCODE is the second column with AllowDBNull false, so every insert must supply
            // a value for it as well as for FD_ID.
            feInfo28.AllowDBNull = false; finfos.Add(feInfo28.ColumnDbName, feInfo28);
            FieldItem feInfo29 = new FieldItem();
            feInfo29.ColumnDbName = "UPDATETIME";
            feInfo29.ColumnName = "时间戳";
            // UPDATETIME is the only DateTime column, and its size, precision and scale are all 0.
            feInfo29.DbDataType = DataType.DateTime;
            feInfo29.ColumnSize = 0;
            feInfo29.NumericPrecision = 0;
            feInfo29.NumericScale = 0;
            feInfo29.IsKey = false;
            feInfo29.AllowDBNull = true; finfos.Add(feInfo29.ColumnDbName, feInfo29);

            // The table is created from the complete dictionary before any constraint is added,
            // because the constraints below name columns that must already exist.
            DboManager.CreateTable(
                tableName,
                finfos);

            // A single TableDescribe, carrying only the table name, is shared by all three
            // AddConstraint calls.
            TableDescribe tableDescribe = new TableDescribe();
            tableDescribe.Name = tableName;

            // Key column names are joined with a trailing comma on each, then trimmed once. For
            // example, "FD_ID," becomes "FD_ID", and two key columns would give "A,B" in
            // dictionary enumeration order.
            string keyField = "";

            foreach (KeyValuePair<string, FieldItem> kvp in finfos)
            {
                if (kvp.Value.IsKey)
                {
                    keyField += kvp.Value.ColumnDbName + ",";
                }
            }

            // This condition is true whenever any entry has IsKey set. With the definitions above
            // it always holds, because FD_ID is marked as the key.
            if (!string.IsNullOrEmpty(keyField))
            {
                // GetParmaryKeyName derives the constraint name from the table name. The key list
                // is passed with its last comma trimmed off.
                DboManager.AddConstraint(
                    GetParmaryKeyName(tableName),
                    ConstraintType.PrimaryKey,
                    tableDescribe,
                    keyField.TrimEnd(','));
            }

            // The guards on feInfo3 and feInfo2 always pass, because both names are non-empty
            // literals assigned above.
            if (!string.IsNullOrEmpty(feInfo3.ColumnDbName))
            {
                // Index names come from GetIndexName using the table name and the column name. The
                // FD_CODE index is added before the FD_TITLE one.
                DboManager.AddConstraint(
                    GetIndexName(tableName, feInfo3.ColumnDbName),
                    ConstraintType.Index,
                    tableDescribe,
                    feInfo3.ColumnDbName);
            }
            if (!string.IsNullOrEmpty(feInfo2.ColumnDbName))
            {
                // The FD_TITLE index is the final step, so a failure here leaves a table that
                // already has its columns, primary key and FD_CODE index.
                DboManager.AddConstraint(
                    GetIndexName(tableName, feInfo2.ColumnDbName),
                    ConstraintType.Index,
                    tableDescribe,
                    feInfo2.ColumnDbName);
            }
        }
    }
}
