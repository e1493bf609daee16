/*
 * Sets up database objects for the split-scheme and formula-variable parameter tables through
 * DboManager. Each method first asks DboManager whether its table or sequence already exists and
 * returns without change if it does, so repeated calls leave existing objects alone. The table
 * methods describe columns as FieldItem entries in a dictionary. CreateTableSplitScheme passes
 * that dictionary to CreateTable and then adds a primary key built from the fields flagged IsKey.
 * The sequence methods create one named sequence each.
 */
using System.Collections.Generic;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        private void CreateTableSplitScheme(string tableName)
        {
            // An existing table is left as is; no column or key check is made against it.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            var dtInfo = new Dictionary<string, FieldItem>();
            FieldItem fi = new FieldItem();
            fi.ColumnDbName = "SSE_ID";
            fi.ColumnName = "主键";
            // Decimal with precision 10 and scale 0 describes a whole number of up to 10 digits;
            // ColumnSize stays 0 because only precision and scale apply.
            fi.DbDataType = DataType.Decimal;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = false;
            fi.IsKey = true;
            // Dictionary.Add throws if a second field uses the same ColumnDbName, so each column
            // name must be unique within the table.
            dtInfo.Add(fi.ColumnDbName, fi);
            FieldItem fi2 = new FieldItem();
            fi2.ColumnDbName = "SSE_TITLE";
            fi2.ColumnName = "标题";
            fi2.DbDataType = DataType.String;
            fi2.ColumnSize = 100;
            fi2.NumericPrecision = 0;
            fi2.NumericScale = 0;
            fi2.AllowDBNull = false;
            fi2.IsKey = false;
            dtInfo.Add(fi2.ColumnDbName, fi2);
            FieldItem fi3 = new FieldItem();
            fi3.ColumnDbName = "SSE_OPTIONS";
            fi3.ColumnName = "表单Code，Json字符串";
            // LongText takes no length, so ColumnSize is 0 here as for the numeric columns.
            fi3.DbDataType = DataType.LongText;
            fi3.ColumnSize = 0;
            fi3.NumericPrecision = 0;
            fi3.NumericScale = 0;
            fi3.AllowDBNull = false;
            fi3.IsKey = false;
            dtInfo.Add(fi3.ColumnDbName, fi3);

            FieldItem fi4 = new FieldItem();
            fi4.ColumnDbName = "SSE_TASK";
            fi4.ColumnName = "任务ID";
            fi4.DbDataType = DataType.Decimal;
            fi4.ColumnSize = 0;
            fi4.NumericPrecision = 10;
            fi4.NumericScale = 0;
            fi4.AllowDBNull = false;
            // Together with SSE_ID this gives a two-column key, so one ID value may repeat only
            // under different task IDs.
            fi4.IsKey = true;
            dtInfo.Add(fi4.ColumnDbName, fi4);

            // The table must exist before AddConstraint below can attach the primary key to it.
            DboManager.CreateTable(tableName, dtInfo);
            var table = new TableDescribe() { Name = tableName };
            string constraintField = "";
            // Joins every IsKey column name with a trailing comma; for the fields above this gives
            // "SSE_ID,SSE_TASK," and TrimEnd later turns it into "SSE_ID,SSE_TASK".
            foreach (var item in dtInfo)
            {
                if (item.Value.IsKey)
                {
                    constraintField = constraintField + item.Value.ColumnDbName + ",";
                }
            }
            // With no IsKey field the string stays empty and no primary key is added.
            if (!string.IsNullOrEmpty(constraintField))
            {
                // The constraint name comes from GetParmaryKeyName so it follows the table name
                // passed in.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, table, constraintField.TrimEnd(new char[] { ',' }));
            }
        }

        private void CreateSeqSplitScheme()
        {
            var seqdes = new SequenceDescribe() { Name = "SEQ_SYS_SplitScheme" };
            // The sequence is created only when no sequence object of this name is found.
            if (DboManager.ObjectExsist(seqdes.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            else
            {
                DboManager.CreateSequence(seqdes);
            }
        }

        /// <summary>
        /// Builds column descriptions for the formula-variable table after the same existence check
        /// as the split-scheme table.
        /// </summary>
        private void CreateTableFormulaVar(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            var dtInfo = new Dictionary<string, FieldItem>();
            FieldItem fi = new FieldItem();
            fi.ColumnDbName = "var_id";
            fi.ColumnName = "自动增长列";
            fi.DbDataType = DataType.Decimal;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = false;
            // var_id is flagged IsAutoIncrement rather than IsKey, so it is not part of the key
            // set.
            fi.IsAutoIncrement = true;
            dtInfo.Add(fi.ColumnDbName, fi);
            FieldItem fi2 = new FieldItem();
            fi2.ColumnDbName = "var_code";
            fi2.ColumnName = "变量标示";
            fi2.DbDataType = DataType.String;
            fi2.ColumnSize = 300;
            fi2.AllowDBNull = false;
            // var_code and var_taskid are the fields flagged IsKey in this dictionary.
            fi2.IsKey = true;
            // This entry is keyed by ColumnName rather than ColumnDbName, as are the later ones
            // except var_taskid; any two entries with the same key would make Add throw.
            dtInfo.Add(fi2.ColumnName, fi2);
            FieldItem fi3 = new FieldItem();
            fi3.ColumnDbName = "var_taskid";
            fi3.IsKey = true;
            fi3.DbDataType = DataType.Decimal;
            fi3.ColumnName = "任务id";
            // Precision 20 allows task IDs longer than the 10-digit SSE_TASK column.
            fi3.NumericPrecision = 20;
            fi3.AllowDBNull = false;
            dtInfo.Add(fi3.ColumnDbName, fi3);
            FieldItem fi4 = new FieldItem();
            fi4.ColumnDbName = "var_title";
            fi4.ColumnName = "变量名";
            fi4.DbDataType = DataType.String;
            fi4.ColumnSize = 300;
            fi4.AllowDBNull = false;
            dtInfo.Add(fi4.ColumnName, fi4);
            FieldItem fi5 = new FieldItem();
            fi5.ColumnDbName = "var_type";
            fi5.DbDataType = DataType.Decimal;
            fi5.ColumnName = "变量类型";
            // Precision 1 limits the type code to a single digit.
            fi5.NumericPrecision = 1;
            fi5.AllowDBNull = false;
            dtInfo.Add(fi5.ColumnName, fi5);
            FieldItem fi6 = new FieldItem();
            fi6.ColumnDbName = "var_len";
            fi6.DbDataType = DataType.Decimal;
            fi6.ColumnName = "变量值长度";
            fi6.NumericPrecision = 5;
            // AllowDBNull is not set here, so FieldItem's default applies to this column.
            dtInfo.Add(fi6.ColumnName, fi6);
            FieldItem fi7 = new FieldItem();
            fi7.ColumnDbName = "var_inittype";
            fi7.DbDataType = DataType.Decimal;
            fi7.ColumnName = "初始值类型";
            fi7.NumericPrecision = 1;
            fi7.AllowDBNull = false;
            dtInfo.Add(fi7.ColumnName, fi7);
            FieldItem fi8 = new FieldItem();
            fi8.ColumnDbName = "var_initval";
            fi8.DbDataType = DataType.String;
            fi8.ColumnSize = 300;
            fi8.ColumnName = "初始值";
            dtInfo.Add(fi8.ColumnName, fi8);
            FieldItem fi9 = new FieldItem();
            fi9.ColumnDbName = "var_enumid";
            fi9.DbDataType = DataType.Decimal;
            fi9.NumericPrecision = 10;
            fi9.ColumnName = "枚举类型id";
            dtInfo.Add(fi9.ColumnName, fi9);
            FieldItem fi10 = new FieldItem();
            fi10.ColumnDbName = "var_fraction";
            fi10.DbDataType = DataType.Decimal;
            fi10.NumericPrecision = 5;
            fi10.ColumnName = "小数位";
            dtInfo.Add(fi10.ColumnName, fi10);
            FieldItem fi11 = new FieldItem();
            fi11.ColumnDbName = "var_order";
            fi11.DbDataType = DataType.String;

            fi11.ColumnSize = 20;
            fi11.ColumnName = "排序";
            dtInfo.Add(fi11.ColumnName, fi11);
        }

        private void CreateSeqFormulaVar()
        {
            // Unlike the other methods, the sequence name is fixed and not taken from a parameter.
            var seqdes = new SequenceDescribe() { Name = "SEQ_FORMULAVAR" };
            if (DboManager.ObjectExsist(seqdes.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            else
            {
                DboManager.CreateSequence(seqdes);
            }
        }


    }
}
