/*
 * Builds the column layout of a formula-scheme table and creates the table only when it does not
 * already exist. Each column is described by a FieldItem and collected in a dictionary keyed by
 * its database column name. That dictionary goes to DboManager.CreateTable. The same dictionary is
 * then scanned for key columns to add a primary-key constraint, and a unique constraint on
 * FS_Title follows. Constraints are added only after the table is created, since they refer to its
 * columns.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using System.Data.SqlClient;
using System.Data;

namespace CaltaFen.ROL.Definitions
{
/// <summary>
    /// 参数表操作者
    /// </summary>
    public partial class ParamTableProvider
    {
        //新建公式方案表
        private void CreateTableFormulaScheme(string tableName)
        {
            // An existing table is left exactly as it is: no columns are added or changed and no
            // constraints are re-applied, so a repeated call does nothing.
            if (DboManager.TableExsist(tableName)) return;
            // Dictionary.Add throws ArgumentException on a duplicate key, so every column below
            // must have a distinct ColumnDbName or table creation aborts before anything reaches
            // the database.
            Dictionary<string, FieldItem> fieldItems = new Dictionary<string, FieldItem>();

            FieldItem field1 = new FieldItem();
            field1.ColumnDbName = "FS_ID";
            field1.ColumnName = "主键";
            field1.DbDataType = DataType.Int;
            field1.ColumnSize = 0;
            field1.NumericPrecision = (int)10;
            field1.NumericScale = 0;
            field1.AllowDBNull = false;
            // FS_ID is the only column flagged IsKey, so the primary key assembled later consists
            // of this single non-nullable integer column.
            field1.IsKey = true;
            fieldItems.Add(field1.ColumnDbName, field1);

            FieldItem field2 = new FieldItem();
            field2.ColumnDbName = "FS_Order";
            field2.ColumnName = "order";
            // FS_Order is declared as a 10-character Char column rather than a numeric one.
            field2.DbDataType = DataType.Char;
            field2.ColumnSize = 10;
            field2.NumericPrecision = 0;
            field2.NumericScale = 0;
            field2.AllowDBNull = true;
            field2.IsKey = false;
            fieldItems.Add(field2.ColumnDbName, field2);

            FieldItem field3 = new FieldItem();
            field3.ColumnDbName = "FS_Title";
            field3.ColumnName = "标题";
            field3.DbDataType = DataType.Char;
            // FS_Title is 300 characters wide and nullable, and it is also the column that gets
            // the unique constraint at the end of the method.
            field3.ColumnSize = (int)300;
            field3.NumericPrecision = 0;
            field3.NumericScale = 0;
            field3.AllowDBNull = true;
            field3.IsKey = false;
            fieldItems.Add(field3.ColumnDbName, field3);

            FieldItem field4 = new FieldItem();
            field4.ColumnDbName = "FS_Description";
            field4.ColumnName = "描述";
            field4.DbDataType = DataType.Char;
            field4.ColumnSize = 1000;
            field4.NumericPrecision = 0;
            field4.NumericScale = 0;
            field4.AllowDBNull = true;
            field4.IsKey = false;
            fieldItems.Add(field4.ColumnDbName, field4);

            FieldItem field5 = new FieldItem();
            field5.ColumnDbName = "FS_TaskID";
            field5.ColumnName = "公式方案所属任务";
            // FS_TaskID is a nullable integer with precision 10, the same numeric shape as FS_ID.
            field5.DbDataType = DataType.Int;
            field5.ColumnSize = 0;
            field5.NumericPrecision = (int)10;
            field5.NumericScale = 0;
            field5.AllowDBNull = true;
            field5.IsKey = false;
            fieldItems.Add(field5.ColumnDbName, field5);

            FieldItem field6 = new FieldItem();
            field6.ColumnDbName = "FS_AutoExecute";
            field6.ColumnName = "是否默认执行";
            field6.DbDataType = DataType.Int;
            field6.ColumnSize = 0;
            // This and the following five integer columns use precision 1, which limits them to
            // one digit.
            field6.NumericPrecision = (int)1;
            field6.NumericScale = 0;
            field6.AllowDBNull = true;
            field6.IsKey = false;
            fieldItems.Add(field6.ColumnDbName, field6);

            FieldItem field28 = new FieldItem();
            field28.ColumnDbName = "FS_UseCalculate";
            field28.ColumnName = "是否用于计算";
            field28.DbDataType = DataType.Int;
            field28.ColumnSize = 0;
            field28.NumericPrecision = (int)1;
            field28.NumericScale = 0;
            field28.AllowDBNull = true;
            field28.IsKey = false;
            fieldItems.Add(field28.ColumnDbName, field28);

            FieldItem field29 = new FieldItem();
            field29.ColumnDbName = "FS_UseCheck";
            field29.ColumnName = "是否用于审核";
            field29.DbDataType = DataType.Int;
            field29.ColumnSize = 0;
            field29.NumericPrecision = (int)1;
            field29.NumericScale = 0;
            field29.AllowDBNull = true;
            field29.IsKey = false;
            fieldItems.Add(field29.ColumnDbName, field29);

            FieldItem field30 = new FieldItem();
            field30.ColumnDbName = "FS_UseBalance";
            field30.ColumnName = "是否用于平衡调整";
            field30.DbDataType = DataType.Int;
            field30.ColumnSize = 0;
            field30.NumericPrecision = (int)1;
            field30.NumericScale = 0;
            field30.AllowDBNull = true;
            field30.IsKey = false;
            fieldItems.Add(field30.ColumnDbName, field30);

            FieldItem fObj = new FieldItem();
            fObj.ColumnDbName = "FS_UseFinacial";
            fObj.ColumnName = "是否为财务接口提取公式";
            fObj.DbDataType = DataType.Int;
            fObj.ColumnSize = 0;
            fObj.NumericPrecision = (int)1;
            fObj.NumericScale = 0;
            fObj.AllowDBNull = true;
            fObj.IsKey = false;
            fieldItems.Add(fObj.ColumnDbName, fObj);

            FieldItem fOj = new FieldItem();
            fOj.ColumnDbName = "FS_ListInMenu";
            fOj.ColumnName = "是否在菜单中下拉显示";
            fOj.DbDataType = DataType.Int;
            fOj.ColumnSize = 0;
            fOj.NumericPrecision = (int)1;
            fOj.NumericScale = 0;
            fOj.AllowDBNull = true;
            fOj.IsKey = false;
            fieldItems.Add(fOj.ColumnDbName, fOj);
            FieldItem field7 = new FieldItem();
            field7.ColumnDbName = "SERVERCODE";
            field7.ColumnName = "服务器标识";
            field7.DbDataType = DataType.Char;
            field7.ColumnSize = (int)20;
            field7.NumericPrecision = 0;
            field7.NumericScale = 0;
            // SERVERCODE and FS_ID are the only columns with AllowDBNull false, so any insert must
            // supply a value for both.
            field7.AllowDBNull = false;
            field7.IsKey = false;
            fieldItems.Add(field7.ColumnDbName, field7);

            FieldItem field8 = new FieldItem();
            field8.ColumnDbName = "UPDATETIME";
            field8.ColumnName = "时间戳";
            // UPDATETIME is a nullable Date column with no size or precision.
            field8.DbDataType = DataType.Date;
            field8.ColumnSize = 0;
            field8.NumericPrecision = (int)0;
            field8.NumericScale = 0;
            field8.AllowDBNull = true;
            field8.IsKey = false;
            fieldItems.Add(field8.ColumnDbName, field8);

            // The table must exist before the AddConstraint calls below, because those calls name
            // its columns.
            DboManager.CreateTable(tableName, fieldItems);

            // Only Name is set on the TableDescribe, so it serves just to identify the target
            // table for AddConstraint.
            TableDescribe desc = new TableDescribe();
            desc.Name = tableName;
            string pk = "";
            foreach (KeyValuePair<string, FieldItem> kv in fieldItems)
            {
                if (kv.Value.IsKey)
                {
                    // Key column names are joined with a trailing comma. With FS_ID as the only
                    // key this gives "FS_ID,", which TrimEnd turns into "FS_ID" below. Two key
                    // columns would give a composite list such as "A,B".
                    pk += kv.Value.ColumnDbName + ",";
                }
            }
            // If no column were flagged IsKey, pk would stay empty and no primary-key constraint
            // would be added.
            if (!string.IsNullOrEmpty(pk))
            {
                // The primary-key constraint name comes from GetParmaryKeyName for this table.
                // Next, a unique constraint named by GetIndexName is added on FS_Title, so two
                // schemes in the table cannot share a title.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, desc, pk.TrimEnd(','));
            }
            //创建唯一约束   
            if (!string.IsNullOrEmpty(field3.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, field3.ColumnDbName), ConstraintType.UniqueConstraint, desc, field3.ColumnDbName);
        }
    }
}
