/*
 * Creates a database table for entity check records when a table of the given name is not already
 * there. The method builds a dictionary of fifteen column definitions keyed by database column
 * name and passes it to DboManager.CreateTable. It then scans the same dictionary for columns
 * flagged as keys, joins their names with commas and adds a primary key constraint over them. The
 * table must exist before the constraint call, so the create step always comes first.
 */
using CaltaFen.Library.DAO;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Takes the target table name and works through DboManager, which is used to check for the
        /// table, create it and add its constraint; nothing is returned to the caller.
        /// </summary>
        private void CreateTableEntityCheckRecord(string tableName) 
        {
            // An existing table of this name is left untouched: its columns are not compared with
            // the definitions below and no key is added, so calling this again does nothing.
            if(DboManager.TableExsist(tableName))
            {
                return;
            }
            // Keyed by ColumnDbName, so Dictionary.Add throws an ArgumentException if two
            // definitions share a database column name.
            Dictionary<string, FieldItem> dictionary = new Dictionary<string, FieldItem>();
            // This integer column has IsKey false, so it is not part of the primary key.
            var field = new FieldItem()
            {
                ColumnDbName = "ENTITYCOUNTCHECKID",
                ColumnName = "核对记录编号",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            dictionary.Add(field.ColumnDbName, field);
            // The only column with DataType.Date, and it may not be null.
            var field2 = new FieldItem()
            {
                ColumnDbName = "CREATETIME",
                ColumnName = "核对时间",
                DbDataType = DataType.Date,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            dictionary.Add(field2.ColumnDbName, field2);
            
            // One of the four columns with IsKey true: TASKID, USERID, ANATHERTABLENAME and
            // PERIOD.
            var field3 = new FieldItem()
            {
                ColumnDbName = "TASKID",
                ColumnName = "任务代码",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };

            dictionary.Add(field3.ColumnDbName, field3);

            var field4 = new FieldItem()
            {
                ColumnDbName = "USERID",
                ColumnName = "核对用户",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            dictionary.Add(field4.ColumnDbName, field4);
            var field5 = new FieldItem()
            {
                ColumnDbName = "TABLENAME",
                ColumnName = "核对业务表名",
                DbDataType = DataType.String,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            dictionary.Add(field5.ColumnDbName, field5);
            // Columns with AllowDBNull true, like this one, can be left empty on insert; every key
            // column has AllowDBNull false.
            var field6 = new FieldItem()
            {
                ColumnDbName = "LASTYEARCODEFEILD",
                ColumnName = "上年代码字段名",
                DbDataType = DataType.String,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(field6.ColumnDbName, field6);
            var field7 = new FieldItem()
            {
                ColumnDbName = "XBYSFEILD",
                ColumnName = "新报因素字段名",
                DbDataType = DataType.String,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(field7.ColumnDbName, field7);
            // String key column of size 50; the column name is used exactly as written here.
            var field8 = new FieldItem()
            {
                ColumnDbName = "ANATHERTABLENAME",
                ColumnName = "核对对应表表名",
                DbDataType = DataType.String,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            dictionary.Add(field8.ColumnDbName, field8);
            var field9 = new FieldItem()
            {
                ColumnDbName = "XBYSTABLENAME",
                ColumnName = "新报因素字典表名",
                DbDataType = DataType.String,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(field9.ColumnDbName, field9);
            var field10 = new FieldItem()
            {
                ColumnDbName = "JSYYTABLENAME",
                ColumnName = "减少原因字典表名",
                DbDataType = DataType.String,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(field10.ColumnDbName, field10);
            // PERIOD is the last key column added, so it ends the key list built below.
            var field11 = new FieldItem()
            {
                ColumnDbName = "PERIOD",
                ColumnName = "时期",
                DbDataType = DataType.String,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            dictionary.Add(field11.ColumnDbName, field11);
            var field12 = new FieldItem()
            {
                ColumnDbName = "ENTITYCODE",
                ColumnName = "核对单位范围",
                DbDataType = DataType.String,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(field12.ColumnDbName, field12);
            // The three count columns are nullable integers with precision 10 and are not keys.
            var field13 = new FieldItem()
            {
                ColumnDbName = "ENTITYCOUNT",
                ColumnName = "核对单位数",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(field13.ColumnDbName, field13);
            var field14 = new FieldItem()
            {
                ColumnDbName = "COMPARETOENTITYCOUNT",
                ColumnName = "对应核对单位数",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(field14.ColumnDbName, field14);
            var field15 = new FieldItem()
            {
                ColumnDbName = "NORMALENTITYCOUNT",
                ColumnName = "连续上报单位数",
                DbDataType = DataType.Integer,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(field15.ColumnDbName, field15);
            // The table is created with all fifteen columns before any key is defined, since the
            // constraint below needs the table to exist.
            DboManager.CreateTable(tableName,dictionary);
            // Only Name is set here; it tells AddConstraint which table to attach the key to.
            var tableKeyItem = new TableDescribe{Name= tableName};
            // Collects key column names, each followed by a comma.
            string keyColumnNames = "";
            // Key columns appear in the dictionary's enumeration order. With the current
            // definitions the string ends up as "TASKID,USERID,ANATHERTABLENAME,PERIOD,".
            foreach (var item2 in dictionary)
            {
                if (item2.Value.IsKey)
                {
                    keyColumnNames = keyColumnNames + item2.Value.ColumnDbName + ",";
                }

            }

            // Skips the constraint when no definition is flagged as a key, so a table with no key
            // columns gets no primary key.
            if (!string.IsNullOrEmpty(keyColumnNames))
            {
                // TrimEnd removes the trailing comma, turning
                // "TASKID,USERID,ANATHERTABLENAME,PERIOD," into
                // "TASKID,USERID,ANATHERTABLENAME,PERIOD". The constraint name comes from
                // GetParmaryKeyName for this table.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, tableKeyItem, keyColumnNames.TrimEnd(','));
            }
        }
    }
}
