/*
 * Builds the column layout of a task table and creates that table once. The method collects column
 * definitions into a dictionary keyed by physical column name and passes the whole set to
 * DboManager.CreateTable. It then adds a primary-key constraint and two single-column indexes. The
 * constraints are added after creation because they refer to a table and columns that must already
 * exist. It relies on the class's shared DboManager and on the GetParmaryKeyName and GetIndexName
 * helpers for constraint names.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {

        #region 创建表TASK开头的表结构基础表

        /// <summary>
        /// The caller supplies the table name, so the same layout can be created under any name.
        /// That name also feeds the helpers that build the key and index names.
        /// </summary>
        private void CreateTableTask(string tableName)
        {
            // This existence check gates everything. If the table already exists, the method
            // returns with no error, adds no columns and adds no constraints. Column changes made
            // here therefore reach only tables created after them.
            if (DboManager.TableExsist(tableName))
                return;

            //定义字段列表
            Dictionary<string, FieldItem> columnList = new Dictionary<string, FieldItem>();



            // TSK_ID is the only column with IsKey set, so it alone ends up in the primary key,
            // and it is also non-null. The Int32 columns below keep ColumnSize at 0 and give their
            // width in NumericPrecision instead.
            FieldItem columnTSK_ID = new FieldItem {
                ColumnDbName = "TSK_ID",
                ColumnName = "主键",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true };
            // Each column is stored under its ColumnDbName. Dictionary.Add throws
            // ArgumentException on a repeated key, so two definitions with the same physical name
            // would stop the method before any table is created.
            columnList.Add(columnTSK_ID.ColumnDbName, columnTSK_ID);



            FieldItem columnTSK_Order = new FieldItem {
                ColumnDbName = "TSK_Order",
                ColumnName = "order",
                DbDataType = DataType.String,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false };
            columnList.Add(columnTSK_Order.ColumnDbName, columnTSK_Order);

            // ColumnName holds a readable label, while ColumnDbName is the name used as the
            // dictionary key and passed to the index helpers below.
            FieldItem columnTSK_Title = new FieldItem {
                            ColumnDbName = "TSK_Title",
                            ColumnName = "标题",
                            DbDataType = DataType.String,
                            ColumnSize = 300,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };
            columnList.Add(columnTSK_Title.ColumnDbName, columnTSK_Title);

            FieldItem columnTSK_Description = new FieldItem {
                            ColumnDbName = "TSK_Description",
                            ColumnName = "描述",
                            DbDataType = DataType.String,
                            ColumnSize = 1000,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };
            columnList.Add(columnTSK_Description.ColumnDbName, columnTSK_Description);


            FieldItem columnTSK_MasterEntitiesID = new FieldItem {
                            ColumnDbName = "TSK_MasterEntitiesID",
                            ColumnName = "主控实体ID列表",
                            DbDataType = DataType.String,
                            ColumnSize = 255,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };
            columnList.Add(columnTSK_MasterEntitiesID.ColumnDbName, columnTSK_MasterEntitiesID);
            // Besides SERVERCODE and TSK_GROUP_NAME, the start and end periods are the only string
            // columns marked not-null, so every insert must supply them. Periods are kept as
            // strings of up to 10 characters rather than as dates.
            FieldItem columnTSK_FromPeriod = new FieldItem {
                            ColumnDbName = "TSK_FromPeriod",
                            ColumnName = "开始时期",
                            DbDataType = DataType.String,
                            ColumnSize = 10,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = false,
                            IsKey = false };
            columnList.Add(columnTSK_FromPeriod.ColumnDbName, columnTSK_FromPeriod);

            FieldItem columnTSK_ToPeriod = new FieldItem {
                            ColumnDbName = "TSK_ToPeriod",
                            ColumnName = "结束时期",
                            DbDataType = DataType.String,
                            ColumnSize = 10,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = false,
                            IsKey = false };
            columnList.Add(columnTSK_ToPeriod.ColumnDbName, columnTSK_ToPeriod);


            // The run options column is a non-null integer, so rows written later need a value for
            // it.
            FieldItem columnTSK_RunOptions = new FieldItem {
                ColumnDbName = "TSK_RunOptions",
                ColumnName = "任务流程运转选项",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false };
            columnList.Add(columnTSK_RunOptions.ColumnDbName, columnTSK_RunOptions);

            FieldItem columnTSK_FILEFIX = new FieldItem {
                            ColumnDbName = "TSK_FILEFIX",
                            ColumnName = "文件标识前缀",
                            DbDataType = DataType.String,
                            ColumnSize = 10,
                            NumericPrecision = 10,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };
            columnList.Add(columnTSK_FILEFIX.ColumnDbName, columnTSK_FILEFIX);

            FieldItem columnTSK_WorkingGuide = new FieldItem {
                            ColumnDbName = "TSK_WorkingGuide",
                            ColumnName = "填报指南",
                            DbDataType = DataType.String,
                            ColumnSize = 1000,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };
            columnList.Add(columnTSK_WorkingGuide.ColumnDbName, columnTSK_WorkingGuide);

            FieldItem columnTSK_TaskSign = new FieldItem {
                            ColumnDbName = "TSK_TaskSign",
                            ColumnName = "可为空任务标识,用于参数导入",
                            DbDataType = DataType.String,
                            ColumnSize = 20,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };
            columnList.Add(columnTSK_TaskSign.ColumnDbName, columnTSK_TaskSign);

            // This label is built by joining StaticNames.StaticName.Upload with a literal, so it
            // depends on that static value at run time. The physical column name stays fixed.
            FieldItem columnTSK_SUBMITCHECKLV = new FieldItem {
                            ColumnDbName = "TSK_SUBMITCHECKLV",
                            ColumnName = StaticNames.StaticName.Upload + "审核控制",
                            DbDataType = DataType.Int32,
                            ColumnSize = 2,
                            NumericPrecision = 2,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };
            columnList.Add(columnTSK_SUBMITCHECKLV.ColumnDbName, columnTSK_SUBMITCHECKLV);

            // The period offset is a nullable two-digit Int32, so code that reads it has to allow
            // for null.
            FieldItem columnTSK_PERIODOFFSET = new FieldItem {
                            ColumnDbName = "TSK_PERIODOFFSET",
                            ColumnName = "任务时期偏移量",
                            DbDataType = DataType.Int32,
                            ColumnSize = 2,
                            NumericPrecision = 2,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };
            columnList.Add(columnTSK_PERIODOFFSET.ColumnDbName, columnTSK_PERIODOFFSET);

            // SERVERCODE and UPDATETIME have no TSK_ prefix, unlike the other columns. The
            // variable names keep the prefix, but only ColumnDbName reaches the database and the
            // dictionary key.
            FieldItem columnTSK_SERVERCODE = new FieldItem {
                            ColumnDbName = "SERVERCODE",
                            ColumnName = "服务器标识",
                            DbDataType = DataType.String,
                            ColumnSize = 20,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = false,
                            IsKey = false };
            columnList.Add(columnTSK_SERVERCODE.ColumnDbName, columnTSK_SERVERCODE);

            // The timestamp is a nullable DateTime. Creating the table sets no value for it.
            FieldItem columnTSK_UPDATETIME = new FieldItem {
                          ColumnDbName = "UPDATETIME",
                          ColumnName = "时间戳",
                          DbDataType = DataType.DateTime,
                          ColumnSize = 0,
                          NumericPrecision = 0,
                          NumericScale = 0,
                          AllowDBNull = true,
                          IsKey = false };
            columnList.Add(columnTSK_UPDATETIME.ColumnDbName, columnTSK_UPDATETIME);

            FieldItem columnTSK_UseAnal = new FieldItem {
                           ColumnDbName = "TSK_UseAnal",
                           ColumnName = "是否用于分析",
                           DbDataType = DataType.Int32,
                           ColumnSize = 0,
                           NumericPrecision = 1,
                           NumericScale = 0,
                           AllowDBNull = true,
                           IsKey = false };
            columnList.Add(columnTSK_UseAnal.ColumnDbName, columnTSK_UseAnal);


            // The source task ID has the same Int32 precision as TSK_ID, so it can hold a task
            // key. No foreign-key constraint is added, so the database does not enforce that link.
            FieldItem columnTSK_AnalSoureTaskId = new FieldItem {
                           ColumnDbName = "TSK_AnalSoureTaskId",
                           ColumnName = "分析的来源任务ID",
                           DbDataType = DataType.Int32,
                           ColumnSize = 0,
                            NumericPrecision = 10,
                           NumericScale = 0,
                           AllowDBNull = true,
                           IsKey = false };
            columnList.Add(columnTSK_AnalSoureTaskId.ColumnDbName, columnTSK_AnalSoureTaskId);

            // The group name is required and holds up to 150 characters.
            FieldItem columnTSK_GROUP_NAME = new FieldItem {
                            ColumnDbName = "TSK_GROUP_NAME",
                            ColumnName = "任务分组",
                            DbDataType = DataType.String,
                            ColumnSize = 150,
                            NumericPrecision = 0,
                            NumericScale = 0,
                            AllowDBNull = false,
                            IsKey = false };
            columnList.Add(columnTSK_GROUP_NAME.ColumnDbName, columnTSK_GROUP_NAME);


            #region 新增字段


            // StringLong is given size 0, which leaves the actual length to however DboManager
            // maps that type.
            FieldItem columnTSK_EXTENSION_PROP = new FieldItem {
                            ColumnDbName = "TSK_EXTENSION_PROP",
                           ColumnName = "扩展属性",
                           DbDataType = DataType.StringLong,
                           ColumnSize = 0,
                           NumericPrecision = 0,
                           NumericScale = 0,
                           AllowDBNull = true,
                           IsKey = false };
            columnList.Add(columnTSK_EXTENSION_PROP.ColumnDbName, columnTSK_EXTENSION_PROP);

            // Like TSK_UseAnal, this is a one-digit nullable Int32.
            FieldItem columnTSK_BIG_DATA_CHANGED = new FieldItem {
                            ColumnDbName = "TSK_BIG_DATA_CHANGED",
                            ColumnName = "大数据变化",
                            DbDataType = DataType.Int32,
                            ColumnSize = 0,
                            NumericPrecision = 1,
                            NumericScale = 0,
                            AllowDBNull = true,
                            IsKey = false };

            columnList.Add(columnTSK_BIG_DATA_CHANGED.ColumnDbName, columnTSK_BIG_DATA_CHANGED);


            #endregion

            // Creates the table from all the columns collected, the two new ones included.
            DboManager.CreateTable(tableName, columnList);

            // The descriptor carries only the table name. Each AddConstraint call receives it, and
            // the constraint's columns are passed separately as a string.
            TableDescribe tableDescribe = new TableDescribe();
            tableDescribe.Name = tableName;
            //添加主键
            string strKey = "";
            // The loop builds a comma-separated column list from every column flagged IsKey. With
            // only TSK_ID flagged, strKey becomes "TSK_ID,", and the TrimEnd below turns it into
            // "TSK_ID". Flagging a second column would produce a composite key such as
            // "TSK_ID,TSK_Order".
            foreach (var item in columnList)
            {
                if (item.Value.IsKey == true)
                    strKey += item.Value.ColumnDbName + ",";
            }
            // If no column were flagged, strKey would stay empty and no primary key would be added
            // at all.
            if (!string.IsNullOrEmpty(strKey))
            {
                // TrimEnd(',') removes the separator the loop leaves after the last key column.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, tableDescribe, strKey.TrimEnd(','));
            }
            // These guards test column names set to literals above, so as written they pass. They
            // would only skip an index if a name were left empty. Each index name comes from
            // GetIndexName with the table and column, so the title and file prefix indexes get
            // distinct names.
            if (!string.IsNullOrEmpty(columnTSK_Title.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, columnTSK_Title.ColumnDbName), ConstraintType.Index, tableDescribe, columnTSK_Title.ColumnDbName);
            }
            // The file prefix gets its own single-column index, named from the table and column in
            // the same way as the title index.
            if (!string.IsNullOrEmpty(columnTSK_FILEFIX.ColumnDbName))
            {
                DboManager.AddConstraint(GetIndexName(tableName, columnTSK_FILEFIX.ColumnDbName), ConstraintType.Index, tableDescribe, columnTSK_FILEFIX.ColumnDbName);
            }
        }
        #endregion

    }


}
