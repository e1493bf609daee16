/*
 * Creates the database table that stores data-link records, but only when no table of that name
 * exists yet. One private method of the partial class builds an in-memory schema of FieldItem
 * column descriptions keyed by database column name. It passes that schema to DboManager to create
 * the table, then derives the primary key from the fields flagged IsKey. Finally it adds indexes
 * on the title and link-expression columns. DboManager carries out every step against the
 * database, and each constraint is added only after CreateTable has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Library.DAO;


namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {


        #region Private
        private void CreateTableDataLink(string tableName)
        {
            // Returns early on an existing table, so it is never altered. A column added to the
            // list below will not reach a table that was created before the change.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Keyed by ColumnDbName, and Dictionary.Add throws on a duplicate key. Every column
            // name in this list must therefore be unique, or the method fails before any table is
            // created.
            Dictionary<string, FieldItem> dictDataField = new Dictionary<string, FieldItem>();

            // dl_id is the only field with IsKey true, and it disallows null, so it alone forms
            // the primary key built further down.
            FieldItem fi = new FieldItem();
            fi.ColumnDbName = "dl_id";
            fi.ColumnName = "主键";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            // Numeric columns leave ColumnSize at 0 and give a precision of 10 digits with scale
            // 0. String columns below do the reverse, with a size and precision 0.
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = false;
            fi.IsKey = true;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_title";
            fi.ColumnName = "标题";
            fi.DbDataType = DataType.String;
            fi.ColumnSize = 300;
            fi.NumericPrecision = 0;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_order";
            fi.ColumnName = "顺序";
            fi.DbDataType = DataType.String;
            fi.ColumnSize = 10;
            fi.NumericPrecision = 0;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_dataRegionId";
            fi.ColumnName = "所属区域ID";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_linkExpression";
            fi.ColumnName = "链接表达式，可以是指标ID，也可以是公式表达式";
            fi.DbDataType = DataType.String;
            fi.ColumnSize = 4000;
            fi.NumericPrecision = 0;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_bindingExpression";
            fi.ColumnName = "维度、时期绑定设置，和区域绑定设置结合使用";
            fi.DbDataType = DataType.String;
            fi.ColumnSize = 255;
            fi.NumericPrecision = 0;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_posX";
            fi.ColumnName = "所在表单横向位置";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_posY";
            fi.ColumnName = "所在表单纵向位置";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_colNum";
            fi.ColumnName = "数据链接栏编号";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_rowNum";
            fi.ColumnName = "数据链接行编号";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_selectorViewId";
            fi.ColumnName = "选择器视图ID";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 10;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_editMode";
            fi.ColumnName = "编辑模式";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            // A precision of 1 limits this int column to one digit. dl_enumStyle, dl_formMaked,
            // dl_userowcond and dl_usecolcond are declared the same way.
            fi.NumericPrecision = 1;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_enumStyle";
            fi.ColumnName = "枚举显示方式";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 1;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_formMaked";
            fi.ColumnName = "是否由表单生成";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 1;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);


            fi = new FieldItem();
            // Besides dl_id, SERVERCODE is the only column declared non-null, so every insert must
            // supply it.
            fi.ColumnDbName = "SERVERCODE";
            fi.ColumnName = "服务器标识";
            fi.DbDataType = DataType.String;
            fi.ColumnSize = 20;
            fi.NumericPrecision = 0;
            fi.NumericScale = 0;
            fi.AllowDBNull = false;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "UPDATETIME";
            fi.ColumnName = "时间戳";
            // The only DateTime column, with size and precision both 0.
            fi.DbDataType = DataType.DateTime;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 0;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_userowcond";
            fi.ColumnName = "是否使用行口径";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 1;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            fi = new FieldItem();
            fi.ColumnDbName = "dl_usecolcond";
            fi.ColumnName = "是否使用行口径";
            fi.DbDataType = DataType.Int;
            fi.ColumnSize = 0;
            fi.NumericPrecision = 1;
            fi.NumericScale = 0;
            fi.AllowDBNull = true;
            fi.IsKey = false;
            dictDataField.Add(fi.ColumnDbName, fi);

            // The table must exist before the constraints below, since each AddConstraint call
            // names it through td.
            DboManager.CreateTable(tableName, dictDataField);
            //创建主键
            TableDescribe td = new TableDescribe();
            // td carries only the table name, which is all the constraint calls below are given
            // about the table.
            td.Name = tableName;
            string keyNames = "";
            // Collects every field flagged IsKey into a comma-separated list, which supports
            // composite keys if more fields are flagged.
            foreach (KeyValuePair<string, FieldItem> kvp in dictDataField)
            {
                if (kvp.Value.IsKey)
                {
                    // With only dl_id flagged, keyNames becomes "dl_id,". TrimEnd(',') below turns
                    // that into "dl_id".
                    keyNames += kvp.Value.ColumnDbName + ",";
                }
            }
            // If no field is flagged as a key, no primary key constraint is added.
            if (!string.IsNullOrEmpty(keyNames))
            {
                // The constraint name comes from GetParmaryKeyName for this table, so tables with
                // different names get differently named keys.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, td, keyNames.TrimEnd(','));
            }
            //创建索引
            FieldItem titleField = dictDataField["dl_title"];
            if (!string.IsNullOrEmpty(titleField.ColumnDbName))
            {
                // The index name is built per table and column by GetIndexName.
                DboManager.AddConstraint(GetIndexName(tableName, titleField.ColumnDbName), ConstraintType.Index, td, titleField.ColumnDbName);
            }
            // Same literal lookup as for dl_title, so it depends on dl_linkExpression keeping its
            // name in the list above.
            FieldItem linkExpressionField = dictDataField["dl_linkExpression"];
            if (!string.IsNullOrEmpty(linkExpressionField.ColumnDbName))
            {
                // Only a table whose name contains "DES_SYS" (an ordinal, case-sensitive match)
                // gets a per-table index name. Any other table gets the fixed name
                // "IDX_DATALINKLINKEXPRE", so two such tables in one database would request the
                // same index name.
                DboManager.AddConstraint((tableName.Contains("DES_SYS") ? GetIndexName(tableName, linkExpressionField.ColumnDbName) : "IDX_DATALINKLINKEXPRE"), ConstraintType.Index, td, linkExpressionField.ColumnDbName);
            }
        }
        #endregion
    }
}
