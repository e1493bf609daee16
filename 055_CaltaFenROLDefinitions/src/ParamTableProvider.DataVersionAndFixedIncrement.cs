/*
 * Creates two database tables and one sequence through DboManager, each only if it is not already
 * there. The two table builders work the same way. They collect FieldItem definitions in a
 * dictionary keyed by column name and create the table from that dictionary. They then add a
 * primary key made from every field flagged IsKey, and add single-column indexes whose columns
 * they read back from the same dictionary. Because each builder returns early when its object
 * exists, repeated calls are harmless, but they never alter an existing table or sequence.
 */
using CaltaFen.Library.DAO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        #region 多版本
        /// <summary>
        /// 构建数据版本表
        /// </summary>
        void CreateDataVersionTable(string tableName)
        {
            // Only the table name is checked, not its columns, so a table already present under
            // this name is left as is even if its layout differs from the fields defined below.
            if (DboManager.TableExsist(tableName))
                return;

            // Keyed by ColumnDbName; Dictionary.Add throws on a repeated name, so each column may
            // appear once, and the index calls further down read entries back by these same keys.
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            FieldItem field;
            //主键VERSION_ID
            field = new FieldItem();
            field.ColumnDbName = "VERSION_ID";
            field.ColumnName = "数据版本Id（序列自动生成）";
            field.DbDataType = DataType.Int;
            field.ColumnSize = 2;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            // VERSION_ID is the only field flagged IsKey in this table, so the primary key built
            // below is this single column; it is also the only field marked IsUnique.
            field.IsKey = true;
            field.IsUnique = true;
            fields.Add(field.ColumnDbName, field);

            //TASK_ID
            field = new FieldItem();
            field.ColumnDbName = "TASK_ID";
            field.ColumnName = "任务Id";
            field.DbDataType = DataType.Int;
            field.ColumnSize = 2;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //DATA_AREA_CODE
            field = new FieldItem();
            field.ColumnDbName = "DATA_AREA_CODE";
            field.ColumnName = "数据区域CODE";
            field.DbDataType = DataType.String;
            field.ColumnSize = 2;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            // DATA_AREA_CODE is nullable, unlike TASK_ID and MASTET_KEYS, yet it still gets its
            // own index below.
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //MASTET_KEYS
            field = new FieldItem();
            // The index lookup below uses this exact spelling, so a rename must change both places
            // or the dictionary read throws KeyNotFoundException.
            field.ColumnDbName = "MASTET_KEYS";
            field.ColumnName = "业务主键（单位主代码+时期）";
            field.DbDataType = DataType.String;
            field.ColumnSize = 300;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //VERSION_INDEX
            field = new FieldItem();
            field.ColumnDbName = "VERSION_INDEX";
            field.ColumnName = "版本序号（自动累加）";
            field.DbDataType = DataType.Int;
            field.ColumnSize = 2;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //VERSION_TIME
            field = new FieldItem();
            field.ColumnDbName = "VERSION_TIME";
            field.ColumnName = "版本时间（上报时间即版本的创建时间）";
            field.DbDataType = DataType.DateTime;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //VERSION_TITLE
            field = new FieldItem();
            field.ColumnDbName = "VERSION_TITLE";
            field.ColumnName = "版本标题";
            field.DbDataType = DataType.String;
            field.ColumnSize = 1000;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //时间戳
            field = new FieldItem();
            field.ColumnDbName = "UPDATETIME";
            field.ColumnName = "时间戳";
            field.DbDataType = DataType.DateTime;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            // The catch only rethrows, so DboManager errors reach the caller unchanged and nothing
            // already created is undone: if a constraint call fails the table stays, and the next
            // call returns at the existence check without adding the missing constraints.
            try
            {
                DboManager.CreateTable(tableName, fields);

                TableDescribe tdesc = new TableDescribe();
                tdesc.Name = tableName;

                // The primary key is not part of CreateTable; it is added afterwards from every
                // field whose IsKey is set, in the dictionary's enumeration order.
                List<string> keys = new List<string>();
                foreach (var v in fields)
                {
                    if (v.Value.IsKey)
                    {
                        keys.Add(v.Value.ColumnDbName);
                    }
                }
                // Key columns become one comma-separated list, "VERSION_ID" for this table; two
                // flagged fields would give "A,B" and a composite key.
                string strKeys = string.Join(",", keys.ToArray());
                // Skips the primary key only when no field is flagged, which cannot happen with
                // the fields above.
                if (!string.IsNullOrEmpty(strKeys))
                {
                    DboManager.AddConstraint("PK_" + tableName, ConstraintType.PrimaryKey, tdesc, strKeys);
                }

                // Index names are "IDX_" plus the column name alone, e.g. "IDX_TASK_ID", so every
                // table this method creates requests the same four index names whatever tableName
                // is.
                DboManager.AddConstraint("IDX_" + fields["TASK_ID"].ColumnDbName, ConstraintType.Index, tdesc, fields["TASK_ID"].ColumnDbName);
                DboManager.AddConstraint("IDX_" + fields["DATA_AREA_CODE"].ColumnDbName, ConstraintType.Index, tdesc, fields["DATA_AREA_CODE"].ColumnDbName);
                DboManager.AddConstraint("IDX_" + fields["MASTET_KEYS"].ColumnDbName, ConstraintType.Index, tdesc, fields["MASTET_KEYS"].ColumnDbName);
                DboManager.AddConstraint("IDX_" + fields["VERSION_INDEX"].ColumnDbName, ConstraintType.Index, tdesc, fields["VERSION_INDEX"].ColumnDbName);


            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 构建多版本数据表序列
        /// </summary>
        void CreateSeqDataVersion()
        {
            // The sequence name is fixed, so every caller shares one sequence; it is created on
            // the first call and later calls return at the existence check.
            SequenceDescribe seqDataVersion = new SequenceDescribe { Name = "SEQ_DATAMULTIVERSION" };
            if (DboManager.ObjectExsist(seqDataVersion.Name, DataBaseObjectType.Sequence))
                return;
            else
                DboManager.CreateSequence(seqDataVersion);
        }

        /// <summary>
        /// Builds a table with a six-column composite primary key (VERSION_ID, FORM_ID,
        /// DATAREGION_ID, DATALINK_ID, DIMENSION_DATA, DATA_FROM_VERID) plus two long text columns
        /// and a timestamp; like CreateDataVersionTable it returns at once when the table already
        /// exists.
        /// </summary>
        void CreateFixedIncrementTable(string tableName)
        {
            if (DboManager.TableExsist(tableName))
                return;

            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            FieldItem field;
            //主键VERSION_ID
            field = new FieldItem();
            field.ColumnDbName = "VERSION_ID";
            field.ColumnName = "数据版本ID（联合逐渐之一）";
            field.DbDataType = DataType.Int;
            field.ColumnSize = 2;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            fields.Add(field.ColumnDbName, field);

            //主键FORM_ID 表单ID
            field = new FieldItem();
            field.ColumnDbName = "FORM_ID";
            field.ColumnName = "表单ID（联合主键之二）";
            field.DbDataType = DataType.Int;
            // FORM_ID, ORIGINAL_DATA and DESC_DATA never set ColumnSize, so they keep whatever
            // default FieldItem gives.
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            fields.Add(field.ColumnDbName, field);

            //主键DATAREGION_ID 数据区域ID
            field = new FieldItem();
            field.ColumnDbName = "DATAREGION_ID";
            field.ColumnName = "数据区域ID（联合主键之三）";
            field.DbDataType = DataType.Int;
            field.ColumnSize = 2;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            fields.Add(field.ColumnDbName, field);

            //主键DATALINK_ID 数据链接ID
            field = new FieldItem();
            field.ColumnDbName = "DATALINK_ID";
            field.ColumnName = "数据链接ID（联合主键之四）";
            field.DbDataType = DataType.Int;
            field.ColumnSize = 2;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            fields.Add(field.ColumnDbName, field);

            //主键DIMENSION_DATA 维度数据
            field = new FieldItem();
            field.ColumnDbName = "DIMENSION_DATA";
            field.ColumnName = "维度定义数据（联合主键之五）";
            field.DbDataType = DataType.String;
            // DIMENSION_DATA is a string key column of size 100, so any value stored in it must
            // fit that size.
            field.ColumnSize = 100;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            field.IsKey = true;
            fields.Add(field.ColumnDbName, field);

            //ORIGINAL_DATA 操作前的原始数据
            field = new FieldItem();
            field.ColumnDbName = "ORIGINAL_DATA";
            field.ColumnName = "操作前的原始数据";
            // The two LongVarChar columns are nullable, not keyed and get no index below.
            field.DbDataType = DataType.LongVarChar;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //DESC_DATA 描述数据
            field = new FieldItem();
            field.ColumnDbName = "DESC_DATA";
            field.ColumnName = "描述数据";
            field.DbDataType = DataType.LongVarChar;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            //DATA_FROM_VERID 用于存储该记录是从那个版本增加的
            field = new FieldItem();
            field.ColumnDbName = "DATA_FROM_VERID";
            field.ColumnName = "用于存储该记录是从那个版本增加的";
            field.DbDataType = DataType.Int;
            field.ColumnSize = 2;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = false;
            // DATA_FROM_VERID is flagged IsKey as well, so it joins the five columns above and the
            // primary key has six columns.
            field.IsKey = true;
            fields.Add(field.ColumnDbName, field);

            //时间戳
            field = new FieldItem();
            field.ColumnDbName = "UPDATETIME";
            field.ColumnName = "时间戳";
            field.DbDataType = DataType.DateTime;
            field.ColumnSize = 0;
            field.NumericPrecision = 0;
            field.NumericScale = 0;
            field.AllowDBNull = true;
            field.IsKey = false;
            fields.Add(field.ColumnDbName, field);

            try
            {
                DboManager.CreateTable(tableName, fields);

                TableDescribe tdesc = new TableDescribe();
                tdesc.Name = tableName;

                List<string> keys = new List<string>();
                foreach (var v in fields)
                {
                    if (v.Value.IsKey)
                    {
                        keys.Add(v.Value.ColumnDbName);
                    }
                }
                // Here the join yields all six key names, e.g.
                // "VERSION_ID,FORM_ID,DATAREGION_ID,DATALINK_ID,DIMENSION_DATA,DATA_FROM_VERID"
                // when the dictionary enumerates in insertion order.
                string strKeys = string.Join(",", keys.ToArray());
                if (!string.IsNullOrEmpty(strKeys))
                {
                    DboManager.AddConstraint("PK_" + tableName, ConstraintType.PrimaryKey, tdesc, strKeys);
                }

                // The "IDX_FIXED_" prefix keeps these names apart from the "IDX_" names of the
                // data version table, so VERSION_ID here becomes "IDX_FIXED_VERSION_ID";
                // DIMENSION_DATA and DATA_FROM_VERID get no separate index.
                DboManager.AddConstraint("IDX_FIXED_" + fields["VERSION_ID"].ColumnDbName,
                    ConstraintType.Index, tdesc,
                    fields["VERSION_ID"].ColumnDbName);
                DboManager.AddConstraint("IDX_FIXED_" + fields["FORM_ID"].ColumnDbName,
                    ConstraintType.Index, tdesc,
                    fields["FORM_ID"].ColumnDbName);
                DboManager.AddConstraint("IDX_FIXED_" + fields["DATAREGION_ID"].ColumnDbName,
                    ConstraintType.Index, tdesc,
                    fields["DATAREGION_ID"].ColumnDbName);
                DboManager.AddConstraint("IDX_FIXED_" + fields["DATALINK_ID"].ColumnDbName,
                    ConstraintType.Index, tdesc,
                    fields["DATALINK_ID"].ColumnDbName);
            }
            catch (Exception)
            {
                // As in CreateDataVersionTable, a failure after CreateTable leaves the table
                // without its remaining constraints, and later calls stop at the existence check.
                throw;
            }
        }
        #endregion

    }


}
