/*
 * Creates the data-region definition table when it does not exist yet, then adds its primary key
 * and an index. The method fills a dictionary of column descriptions keyed by database column name
 * and passes it to DboManager.CreateTable. The same dictionary is scanned afterwards to find the
 * key column, and the fieldItem2 local is read again to pick the indexed column. Creating the
 * table must come before both AddConstraint calls, since each call names the table through a
 * TableDescribe that carries only its name.
 */
using CaltaFen.Library.DAO;
using CaltaFen.Library;
using CaltaFen.Framework.Database;
using System.Data.Common;
using System.Collections.Generic;
using CaltaFen.Framework.Database.Query;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Takes the table name and uses it three times: for the table itself, and passed to
        /// GetParmaryKeyName and GetIndexName to name the two constraints. The whole column layout
        /// is fixed in code, so every table built here has the same shape.
        /// </summary>
        private void CreateTableDataRegion(string tableName)
        {
            // If the table already exists, the method returns before building columns or adding
            // constraints. Columns added to this method later will therefore never reach a table
            // that was created by an earlier run.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Dictionary.Add throws ArgumentException on a repeated key, so a new column whose
            // ColumnDbName matches an existing one fails here, before anything is sent to the
            // database.
            Dictionary<string, FieldItem> fieldsList = new Dictionary<string, FieldItem>();
            FieldItem fieldItem = new FieldItem();
            // dr_id is one of only two columns with AllowDBNull false; SERVERCODE is the other, so
            // an insert must supply both.
            fieldItem.ColumnDbName = "dr_id";
            fieldItem.ColumnName = "主键";
            fieldItem.DbDataType = DataType.INT;
            // INT columns keep ColumnSize at 0 and give their width in NumericPrecision; here that
            // is 10 digits with scale 0.
            fieldItem.ColumnSize = 0;
            fieldItem.NumericPrecision = 10;
            fieldItem.NumericScale = 0;
            fieldItem.AllowDBNull = false;

            fieldItem.IsKey = true;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem.ColumnDbName, fieldItem);
            FieldItem fieldItem2 = new FieldItem();
            fieldItem2.ColumnDbName = "dr_title";
            fieldItem2.ColumnName = "标题";
            fieldItem2.DbDataType = DataType.STRING;
            // STRING columns use the opposite pattern: the length sits in ColumnSize, which is 300
            // here, and precision and scale stay 0.
            fieldItem2.ColumnSize = 300;
            fieldItem2.NumericPrecision = 0;
            fieldItem2.NumericScale = 0;
            fieldItem2.AllowDBNull = true;

            fieldItem2.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem2.ColumnDbName, fieldItem2);
            FieldItem fieldItem3 = new FieldItem();
            fieldItem3.ColumnDbName = "dr_order";
            fieldItem3.ColumnName = "顺序";
            // dr_order is stored as a 10-character STRING, not an INT. If rows are ordered by this
            // column, values compare as text, so "10" comes before "9".
            fieldItem3.DbDataType = DataType.STRING;
            fieldItem3.ColumnSize = 10;
            fieldItem3.NumericPrecision = 0;
            fieldItem3.NumericScale = 0;
            fieldItem3.AllowDBNull = true;

            fieldItem3.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem3.ColumnDbName, fieldItem3);
            FieldItem fieldItem4 = new FieldItem();
            fieldItem4.ColumnDbName = "dr_formId";
            fieldItem4.ColumnName = "表单主键";
            fieldItem4.DbDataType = DataType.INT;
            fieldItem4.ColumnSize = 0;
            fieldItem4.NumericPrecision = 10;
            fieldItem4.NumericScale = 0;
            fieldItem4.AllowDBNull = true;

            fieldItem4.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem4.ColumnDbName, fieldItem4);

            FieldItem fieldItem5 = new FieldItem();
            fieldItem5.ColumnDbName = "dr_regionKind";
            fieldItem5.ColumnName = "区域类别";
            fieldItem5.DbDataType = DataType.INT;
            fieldItem5.ColumnSize = 0;
            // A precision of 1 gives a single decimal digit, so the stored kind ranges from 0 to 9
            // or is NULL.
            fieldItem5.NumericPrecision = 1;
            fieldItem5.NumericScale = 0;
            fieldItem5.AllowDBNull = true;

            fieldItem5.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem5.ColumnDbName, fieldItem5);

            FieldItem fieldItemSingleTableID = new FieldItem();
            fieldItemSingleTableID.ColumnDbName = "dr_singleTableID";
            fieldItemSingleTableID.ColumnName = "单一数据来源表ID";
            fieldItemSingleTableID.DbDataType = DataType.INT;
            fieldItemSingleTableID.ColumnSize = 0;
            fieldItemSingleTableID.NumericPrecision = 10;
            fieldItemSingleTableID.NumericScale = 0;
            fieldItemSingleTableID.AllowDBNull =true;

            fieldItemSingleTableID.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItemSingleTableID.ColumnDbName, fieldItemSingleTableID);


            FieldItem fieldItemFullDeleteByForm = new FieldItem();
            fieldItemFullDeleteByForm.ColumnDbName = "dr_fullDeleteByForm";
            fieldItemFullDeleteByForm.ColumnName = "表单删除时，是否删除整条记录";
            fieldItemFullDeleteByForm.DbDataType = DataType.INT;
            fieldItemFullDeleteByForm.ColumnSize = 0;
            // Like dr_regionKind and dr_formHasDataProof, this flag-style INT has precision 1. It
            // can hold any single digit, not just 0 and 1.
            fieldItemFullDeleteByForm.NumericPrecision = 1;
            fieldItemFullDeleteByForm.NumericScale = 0;
            fieldItemFullDeleteByForm.AllowDBNull = true;

            fieldItemFullDeleteByForm.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItemFullDeleteByForm.ColumnDbName, fieldItemFullDeleteByForm);


            FieldItem fieldItemFormHasDataProof = new FieldItem();
            fieldItemFormHasDataProof.ColumnDbName = "dr_formHasDataProof";
            fieldItemFormHasDataProof.ColumnName = "是否为表单数据已填依据，是否只需要一个";
            fieldItemFormHasDataProof.DbDataType = DataType.INT;
            fieldItemFormHasDataProof.ColumnSize = 0;
            fieldItemFormHasDataProof.NumericPrecision = 1;
            fieldItemFormHasDataProof.NumericScale = 0;
            fieldItemFormHasDataProof.AllowDBNull = true;

            fieldItemFormHasDataProof.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItemFormHasDataProof.ColumnDbName, fieldItemFormHasDataProof);


            FieldItem fieldItemListPageSize = new FieldItem();
            fieldItemListPageSize.ColumnDbName = "dr_listPageSize";
            // The label states that 0 means no paging. The column does not enforce this: it
            // accepts any 10-digit integer or NULL, and callers decide what each value means.
            fieldItemListPageSize.ColumnName = "每页记录数，0表示不分页";
            fieldItemListPageSize.DbDataType = DataType.INT;
            fieldItemListPageSize.ColumnSize = 0;
            fieldItemListPageSize.NumericPrecision = 10;
            fieldItemListPageSize.NumericScale = 0;
            fieldItemListPageSize.AllowDBNull = true;

            fieldItemListPageSize.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItemListPageSize.ColumnDbName, fieldItemListPageSize);


            FieldItem fieldItem6 = new FieldItem();
            // The four region coordinates (left, top, right and bottom) are all nullable 10-digit
            // INTs. Nothing here requires right to exceed left or bottom to exceed top.
            fieldItem6.ColumnDbName = "dr_regionLeft";
            fieldItem6.ColumnName = "区域左侧坐标";
            fieldItem6.DbDataType = DataType.INT;
            fieldItem6.ColumnSize = 0;
            fieldItem6.NumericPrecision = 10;
            fieldItem6.NumericScale = 0;
            fieldItem6.AllowDBNull = true;

            fieldItem6.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem6.ColumnDbName, fieldItem6);

            FieldItem fieldItem7 = new FieldItem();
            fieldItem7.ColumnDbName = "dr_regionTop";
            fieldItem7.ColumnName = "区域顶部坐标";
            fieldItem7.DbDataType = DataType.INT;
            fieldItem7.ColumnSize = 0;
            fieldItem7.NumericPrecision = 10;
            fieldItem7.NumericScale = 0;
            fieldItem7.AllowDBNull = true;

            fieldItem7.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem7.ColumnDbName, fieldItem7);

            FieldItem fieldItem8 = new FieldItem();
            fieldItem8.ColumnDbName = "dr_regionRight";
            fieldItem8.ColumnName = "区域右侧坐标";
            fieldItem8.DbDataType = DataType.INT;
            fieldItem8.ColumnSize = 0;
            fieldItem8.NumericPrecision = 10;
            fieldItem8.NumericScale = 0;
            fieldItem8.AllowDBNull = true;

            fieldItem8.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem8.ColumnDbName, fieldItem8);

            FieldItem fieldItem9 = new FieldItem();
            fieldItem9.ColumnDbName = "dr_regionBottom";
            fieldItem9.ColumnName = "区域底部坐标";
            fieldItem9.DbDataType = DataType.INT;
            fieldItem9.ColumnSize = 0;
            fieldItem9.NumericPrecision = 10;
            fieldItem9.NumericScale = 0;
            fieldItem9.AllowDBNull = true;

            fieldItem9.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem9.ColumnDbName, fieldItem9);

            FieldItem fieldItem10 = new FieldItem();
            fieldItem10.ColumnDbName = "dr_bindingExpression";
            fieldItem10.ColumnName = "区域绑定设置，维度、时期等";
            fieldItem10.DbDataType = DataType.STRING;
            fieldItem10.ColumnSize = 255;
            fieldItem10.NumericPrecision = 0;
            fieldItem10.NumericScale = 0;
            fieldItem10.AllowDBNull = true;

            fieldItem10.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem10.ColumnDbName, fieldItem10);

            FieldItem fieldItem11 = new FieldItem();
            fieldItem11.ColumnDbName = "dr_filterCondition";
            fieldItem11.ColumnName = "区域记录过滤条件";
            fieldItem11.DbDataType = DataType.STRING;
            // At 4000 characters this is the widest column in the table, well above the 255 used
            // for the binding and sort expressions.
            fieldItem11.ColumnSize = 4000;
            fieldItem11.NumericPrecision = 0;
            fieldItem11.NumericScale = 0;
            fieldItem11.AllowDBNull = true;

            fieldItem11.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem11.ColumnDbName, fieldItem11);
            FieldItem fieldItem12 = new FieldItem();
            fieldItem12.ColumnDbName = "dr_inputOrderFieldId";
            fieldItem12.ColumnName = "区域录入顺序字段";
            fieldItem12.DbDataType = DataType.INT;
            fieldItem12.ColumnSize = 0;
            fieldItem12.NumericPrecision = 10;
            fieldItem12.NumericScale = 0;
            fieldItem12.AllowDBNull = true;

            fieldItem12.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem12.ColumnDbName, fieldItem12);
            FieldItem fieldItem13 = new FieldItem();
            fieldItem13.ColumnDbName = "dr_sortFieldsList";
            fieldItem13.ColumnName = "排序表达式";
            fieldItem13.DbDataType = DataType.STRING;
            fieldItem13.ColumnSize = 255;
            fieldItem13.NumericPrecision = 0;
            fieldItem13.NumericScale = 0;
            fieldItem13.AllowDBNull = true;

            fieldItem13.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem13.ColumnDbName, fieldItem13);
            FieldItem fieldItem14 = new FieldItem();
            fieldItem14.ColumnDbName = "dr_RowsInFloatRegion";
            fieldItem14.ColumnName = "保留行数";
            fieldItem14.DbDataType = DataType.INT;
            fieldItem14.ColumnSize = 0;
            fieldItem14.NumericPrecision = 10;
            fieldItem14.NumericScale = 0;
            fieldItem14.AllowDBNull = true;

            fieldItem14.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem14.ColumnDbName, fieldItem14);
            FieldItem fieldItem15 = new FieldItem();
            fieldItem15.ColumnDbName = "dr_GatherFields";
            fieldItem15.ColumnName = "合计编码";
            fieldItem15.DbDataType = DataType.STRING;
            fieldItem15.ColumnSize = 255;
            fieldItem15.NumericPrecision = 0;
            fieldItem15.NumericScale = 0;
            fieldItem15.AllowDBNull = true;

            fieldItem15.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem15.ColumnDbName, fieldItem15);
            FieldItem fieldItem16 = new FieldItem();
            fieldItem16.ColumnDbName = "dr_GetherSetting";
            fieldItem16.ColumnName = "合计级次";
            fieldItem16.DbDataType = DataType.STRING;
            fieldItem16.ColumnSize = 255;
            fieldItem16.NumericPrecision = 0;
            fieldItem16.NumericScale = 0;
            fieldItem16.AllowDBNull = true;

            fieldItem16.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItem16.ColumnDbName, fieldItem16);

            //Table标识段
            FieldItem servercode = new FieldItem();
            // SERVERCODE and UPDATETIME have no dr_ prefix, unlike the other columns. SERVERCODE
            // is a non-null 20-character string and is not part of the key.
            servercode.ColumnDbName = "SERVERCODE";
            servercode.ColumnName = "服务器标识";
            servercode.DbDataType = DataType.STRING;
            servercode.ColumnSize = 20;
            servercode.NumericPrecision = 0;
            servercode.NumericScale = 0;
            servercode.AllowDBNull = false;

            servercode.IsKey = false;
            fieldsList.Add(servercode.ColumnDbName, servercode);

            //添加 时间戳
            FieldItem fieldItemTimeStamp = new FieldItem();
            fieldItemTimeStamp.ColumnDbName = "UPDATETIME";
            fieldItemTimeStamp.ColumnName = "时间戳";
            // The timestamp is a nullable DATETIME. This method only declares the column and sets
            // no default value for it.
            fieldItemTimeStamp.DbDataType = DataType.DATETIME;
            fieldItemTimeStamp.ColumnSize = 0;
            fieldItemTimeStamp.NumericPrecision = 0;
            fieldItemTimeStamp.NumericScale = 0;
            fieldItemTimeStamp.AllowDBNull = true;

            fieldItemTimeStamp.IsKey = false;//each table can only have 1 field as primary key.
            fieldsList.Add(fieldItemTimeStamp.ColumnDbName, fieldItemTimeStamp);


            // The table has to exist before the constraint calls below, because each of them
            // refers to it by name.
            DboManager.CreateTable(tableName, fieldsList); //sync to database

            //uses the same "TableDescribe" class, but we only need table name. other fields are useless here.
            TableDescribe tableDescribe = new TableDescribe();
            // Name is the only property set; the constraint calls below receive this object just
            // to identify the table.
            tableDescribe.Name = tableName; //for TableDescribe, name is the real table name.

            string primaryKeyName = "";
            // Builds a comma-separated list of every column flagged IsKey. With the current layout
            // only dr_id is flagged, so the string becomes "dr_id,". If dr_title were flagged too,
            // the list would hold both names and the key would span two columns.
            foreach (KeyValuePair<string, FieldItem> pair in fieldsList)
            {
                if (pair.Value.IsKey)
                {
                    primaryKeyName += pair.Value.ColumnDbName + ",";
                }
            }
            // If no column is flagged, the string stays empty and no primary key is added. The
            // table is then left with only the dr_title index.
            if (!string.IsNullOrEmpty(primaryKeyName))
            {
                // TrimEnd removes the trailing comma, so "dr_id," is passed as "dr_id". The
                // constraint name comes from GetParmaryKeyName applied to the table name.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PRIMARY_KEY, tableDescribe, primaryKeyName.TrimEnd(new char[] { ',' })); //sets up primary key.
            }

            // fieldItem2.ColumnDbName was set to "dr_title" earlier in this method, so this test
            // passes and every newly created table gets an index on dr_title.
            if (!string.IsNullOrEmpty(fieldItem2.ColumnDbName))
            {
                // The index name is built from both the table name and the column name, so tables
                // created under different names get different index names.
                DboManager.AddConstraint(GetIndexName(tableName,fieldItem2.ColumnDbName), ConstraintType.INDEX, tableDescribe, fieldItem2.ColumnDbName);
            }
        }

    }

}
