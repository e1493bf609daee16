/*
 * Creates the form-definition parameter table named by the caller, but only when no table of that
 * name exists yet. It builds a dictionary of column descriptions keyed by database column name and
 * hands it to DboManager.CreateTable. Only after the table exists does it add a primary key, built
 * from the columns flagged IsKey, and single-column indexes on fm_code, fm_title and FM_TaskId.
 * GetParmaryKeyName and GetIndexName supply the constraint and index names, so the names depend on
 * tableName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 专用表临时提供类，用于处理业务类型表的创建事宜
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        ///第一个表 根据指定的表来创建 业务参数表
        /// </summary>
        /// <param name="tableName">指定的表名</param>
        private void CreateTableFormDefine(string tableName)
        {
            // When the table already exists the whole body is skipped, so an existing table is
            // left as it is even if its columns differ from this list; editing the list below
            // changes only tables created afterwards.
            if (!DboManager.TableExsist(tableName))
            {
                // Keys are the ColumnDbName values, and Dictionary.Add throws ArgumentException on
                // a repeated key, so every column added below must carry a distinct database name.
                var items = new Dictionary<string, FieldItem>();
                // Blob columns pass 0 for size, precision and scale, and allow nulls.
                var filed0 = new FieldItem
                {
                    ColumnDbName = "fm_binarydata",
                    ColumnName = "表单二进制数据",
                    DbDataType = DataType.Blob,
                    ColumnSize = 0,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed0.ColumnDbName, filed0);
                var filed1 = new FieldItem
                {
                    ColumnDbName = "fm_xlsdata",
                    ColumnName = "表单Excel数据",
                    DbDataType = DataType.Blob,
                    ColumnSize = 0,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed1.ColumnDbName, filed1);
                // fm_id is the only column here with IsKey true and AllowDBNull false, so it alone
                // becomes the primary key built after CreateTable. It is an Int with
                // NumericPrecision 10.
                var filed2 = new FieldItem
                {
                    ColumnDbName = @"fm_id",
                    ColumnName = "主键",
                    DbDataType = DataType.Int,
                    ColumnSize = 0,
                    NumericPrecision = 10,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = true
                };
                items.Add(filed2.ColumnDbName, filed2);
                // The mixed-case name FM_TaskId is used as it stands, both as the dictionary key
                // and later as the indexed column name.
                var filed3 = new FieldItem
                {
                    ColumnDbName = @"FM_TaskId",
                    ColumnName = "taskid",
                    DbDataType = DataType.Int,
                    ColumnSize = 0,
                    NumericPrecision = 10,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed3.ColumnDbName, filed3);
                // fm_title is a 300-character string and receives one of the three indexes added
                // after the table is created.
                var filed4 = new FieldItem
                {
                    ColumnDbName = "fm_title",
                    ColumnName = "标题",
                    DbDataType = DataType.String,
                    ColumnSize = 300,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed4.ColumnDbName, filed4);
                var filed5 = new FieldItem
                {
                    ColumnDbName = "fm_order",
                    ColumnName = "顺序",
                    DbDataType = DataType.String,
                    ColumnSize = 10,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed5.ColumnDbName, filed5);
                // fm_code is limited to 20 characters and is also indexed after creation.
                var filed6 = new FieldItem
                {
                    ColumnDbName = "fm_code",
                    ColumnName = "代码",
                    DbDataType = DataType.String,
                    ColumnSize = 20,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed6.ColumnDbName, filed6);

                var filed7 = new FieldItem
                {
                    ColumnDbName = "fm_subtitle",
                    ColumnName = "副标题",
                    DbDataType = DataType.String,
                    ColumnSize = 300,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed7.ColumnDbName, filed7);
                var filed8 = new FieldItem
                {
                    ColumnDbName = "fm_desc",
                    ColumnName = "描述信息",
                    DbDataType = DataType.String,
                    ColumnSize = 1000,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed8.ColumnDbName, filed8);
                var filed9 = new FieldItem
                {
                    ColumnDbName = "fm_serialnumber",
                    ColumnName = "编号",
                    DbDataType = DataType.String,
                    ColumnSize = 50,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed9.ColumnDbName, filed9);
                var filed10 = new FieldItem
                {
                    ColumnDbName = "fm_unit",
                    ColumnName = "计量单位",
                    DbDataType = DataType.String,
                    ColumnSize = 20,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed10.ColumnDbName, filed10);
                var filed11 = new FieldItem
                {
                    ColumnDbName = "fm_condition",
                    ColumnName = "可用条件",
                    DbDataType = DataType.String,
                    ColumnSize = 4000,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed11.ColumnDbName, filed11);
                var filed12 = new FieldItem
                {
                    ColumnDbName = "fm_fillguid",
                    ColumnName = "填报指南",
                    DbDataType = DataType.String,
                    ColumnSize = 1000,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed12.ColumnDbName, filed12);
                // fm_textdata uses the Memo type rather than String, so ColumnSize is 0 here. The
                // fixed-size string columns state their length explicitly, for example 4000 for
                // the condition fields.
                var filed13 = new FieldItem
                {
                    ColumnDbName = "fm_textdata",
                    ColumnName = "表单文本数据",
                    DbDataType = DataType.Memo,
                    ColumnSize = 0,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed13.ColumnDbName, filed13);
                var filed14 = new FieldItem
                {
                    ColumnDbName = "fm_versionflag",
                    ColumnName = "版本标记",
                    DbDataType = DataType.String,
                    ColumnSize = 50,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed14.ColumnDbName, filed14);
                // Int with NumericPrecision 1 gives a one-digit numeric column. fm_formulashare
                // and FM_BIG_DATA_CHANGED below use the same shape.
                var filed15 = new FieldItem
                {
                    ColumnDbName = "fm_formtype",
                    ColumnName = "报表类型",
                    DbDataType = DataType.Int,
                    ColumnSize = 0,
                    NumericPrecision = 1,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed15.ColumnDbName, filed15);
                // SERVERCODE is one of only two columns with AllowDBNull false, yet it is not part
                // of the key. Inserts must therefore supply it even though it is neither the
                // primary key nor indexed.
                var filed16 = new FieldItem
                {
                    ColumnDbName = "SERVERCODE",
                    ColumnName = "服务器标识",
                    DbDataType = DataType.String,
                    ColumnSize = 20,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = false,
                    IsKey = false
                };
                items.Add(filed16.ColumnDbName, filed16);
                var filed17 = new FieldItem
                {
                    ColumnDbName = "UPDATETIME",
                    ColumnName = "时间戳",
                    DbDataType = DataType.DateTime,
                    ColumnSize = 0,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed17.ColumnDbName, filed17);
                var filed18 = new FieldItem
                {
                    ColumnDbName = "fm_fetchcondition",
                    ColumnName = "取数条件",
                    DbDataType = DataType.String,
                    ColumnSize = 4000,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed18.ColumnDbName, filed18);
                var filed19 = new FieldItem
                {
                    ColumnDbName = "fm_analdata",
                    ColumnName = "分析数据",
                    DbDataType = DataType.Blob,
                    ColumnSize = 0,
                    NumericPrecision = 0,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed19.ColumnDbName, filed19);
                var filed20 = new FieldItem
                {
                    ColumnDbName = "fm_formulashare",
                    ColumnName = "任务间公式共享，配合默认公式方案使用",
                    DbDataType = DataType.Int,
                    ColumnSize = 0,
                    NumericPrecision = 1,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed20.ColumnDbName, filed20);
                // This column is added in the same way as the others, keyed by its upper-case name
                // FM_BIG_DATA_CHANGED.
                var filed22 = new FieldItem
                {
                    ColumnDbName = "FM_BIG_DATA_CHANGED",
                    ColumnName = "大数据变化",
                    DbDataType = DataType.Int,
                    ColumnSize = 0,
                    NumericPrecision = 1,
                    NumericScale = 0,
                    AllowDBNull = true,
                    IsKey = false
                };
                items.Add(filed22.ColumnDbName, filed22);
                // The table is created from the full dictionary first, because the primary key and
                // index constraints that follow refer to columns that must already exist.
                DboManager.CreateTable(tableName, items);

                // Only Name is set on this TableDescribe. It serves as the target passed to each
                // AddConstraint call below.
                var table = new TableDescribe();
                table.Name = tableName;
                // Builds a comma-separated list of key column names in the dictionary's
                // enumeration order. With the columns above, only fm_id is a key, so the loop
                // produces "fm_id,". A second key column would give something like "fm_id,other,".
                var pkeyFieldss = "";
                foreach (var item in items)
                {
                    if (item.Value.IsKey)
                        pkeyFieldss = pkeyFieldss + item.Value.ColumnDbName + ",";
                }
                // The primary key is added only when at least one column was flagged IsKey.
                // TrimEnd(',') removes the trailing separator, so "fm_id," is passed as "fm_id".
                if (!string.IsNullOrEmpty(pkeyFieldss))
                    DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table,
                        pkeyFieldss.TrimEnd(','));

                // Each index covers a single column and is named by GetIndexName from the table
                // name plus that column, for example the pair (tableName, "fm_code"). The name
                // therefore changes with every table created through this method.
                if (!string.IsNullOrEmpty(filed6.ColumnDbName))
                    DboManager.AddConstraint(GetIndexName(tableName, filed6.ColumnDbName), ConstraintType.Index, table,
                        filed6.ColumnDbName);
                // Indexes fm_title, the 300-character title column, under the name
                // GetIndexName(tableName, "fm_title").
                if (!string.IsNullOrEmpty(filed4.ColumnDbName))
                    DboManager.AddConstraint(GetIndexName(tableName, filed4.ColumnDbName), ConstraintType.Index, table,
                        filed4.ColumnDbName);
                // Indexes FM_TaskId, the nullable Int column, using the same mixed-case name as in
                // its FieldItem.
                if (!string.IsNullOrEmpty(filed3.ColumnDbName))
                    DboManager.AddConstraint(GetIndexName(tableName, filed3.ColumnDbName), ConstraintType.Index, table,
                        filed3.ColumnDbName);

            }
        }
    }
}
