/*
 * Builds the plan-task parameter table on demand. A FieldItem is described for each column and
 * collected into a dictionary keyed by its database column name, and the dictionary is handed to
 * DboManager.CreateTable. Once the table exists, the same dictionary is scanned for key columns to
 * add a primary key constraint, and an index is added on the task code column. The whole step is
 * skipped when DboManager.TableExsist reports the table already present, so a repeat call neither
 * recreates the table nor adds its constraints again.
 */
#region

using System.Collections.Generic;
using CaltaFen.Library;
using CaltaFen.Library.DAO;

#endregion

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// tableName names the table to create and is also the base for the constraint names built
        /// by GetParmaryKeyName and GetIndexName.
        /// </summary>
        private void CreateTablePlanTask(string tableName)
        {
            // The existence check comes first so an existing table is left as it is. Without it,
            // CreateTable and both AddConstraint calls would run again for a table that is already
            // there.
            if (DboManager.TableExsist(tableName))
                return;

            // Fields are keyed by ColumnDbName, and Dictionary.Add throws ArgumentException when a
            // key repeats, so every new column needs a distinct ColumnDbName. This same dictionary
            // later drives primary key detection.
            var fields = new Dictionary<string, FieldItem>();

            //main key
            var mainKey = new FieldItem
            {
                ColumnDbName = "PT_PlanTaskId",
                ColumnName = "主键",
                DbDataType = DataType.Int32,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            // This is the only field with IsKey set to true, so it alone becomes the primary key
            // after the table is created.
            fields.Add(mainKey.ColumnDbName, mainKey);

            //TaskCode
            var taskCode = new FieldItem
            {
                ColumnDbName = "PT_TaskCode",
                ColumnName = "代码",
                DbDataType = DataType.String,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            // The task code column is the one indexed at the end of the method, and its ColumnSize
            // of 20 bounds the stored codes.
            fields.Add(taskCode.ColumnDbName, taskCode);
            //TaskTitle
            var taskTitle = new FieldItem
            {
                ColumnDbName = "PT_TaskTitle",
                ColumnName = "标题",
                DbDataType = DataType.String,
                ColumnSize = 300,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(taskTitle.ColumnDbName, taskTitle);
            //Description
            var taskDesc = new FieldItem
            {
                ColumnDbName = "PT_Description",
                ColumnName = "描述",
                DbDataType = DataType.String,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            // This is one of only three columns with AllowDBNull true, together with PT_Account
            // and PT_Password. Every other column is created with AllowDBNull false.
            fields.Add(taskDesc.ColumnDbName, taskDesc);

            //任务分组
            var f_TaskGroupMainKey = new FieldItem
            {
                ColumnDbName = "PT_TaskGroupId",
                ColumnName = "所属任务分组",
                DbDataType = DataType.Int32,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(f_TaskGroupMainKey.ColumnDbName, f_TaskGroupMainKey);

            FieldItem f_TaskType = new FieldItem
            {
                ColumnDbName = "PT_TaskTypeId",
                ColumnName = "任务类型",
                DbDataType = DataType.Int32,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(f_TaskType.ColumnDbName, f_TaskType);

            // This column is declared as DataType.Object with size 1000, while the cycle settings
            // column is a String. The column type that Object becomes is decided inside
            // DboManager.CreateTable.
            FieldItem f_TaskTypeSetInfo = new FieldItem
            {
                ColumnDbName = "PT_TaskTypeSetInfo",
                ColumnName = "任务类型设置信息",
                DbDataType = DataType.Object,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(f_TaskTypeSetInfo.ColumnDbName, f_TaskTypeSetInfo);


            //顺序
            var f_TaskOrder = new FieldItem
            {
                ColumnDbName = "PT_TaskOrder",
                ColumnName = "序号",
                DbDataType = DataType.String,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            // The order value is stored as a 10-character string rather than a number. Any
            // database sort on it therefore follows text ordering, where for example "10" comes
            // before "9".
            fields.Add(f_TaskOrder.ColumnDbName, f_TaskOrder);

            //任务开始结束时间
            var f_TaskStartTime = new FieldItem
            {
                ColumnDbName = "PT_StartTime",
                ColumnName = "起始时间",
                DbDataType = DataType.DateTime,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            // Date-time columns pass a ColumnSize of 0, as do the Int32 columns from PT_IsUse
            // onward. Only the string-like columns and the Int32 id columns give a nonzero size.
            fields.Add(f_TaskStartTime.ColumnDbName, f_TaskStartTime);

            var f_TaskStopTime = new FieldItem
            {
                ColumnDbName = "PT_StopTime",
                ColumnName = "终止时间",
                DbDataType = DataType.DateTime,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(f_TaskStopTime.ColumnDbName, f_TaskStopTime);

            //绑定账号
            var f_BindAcount = new FieldItem
            {
                ColumnDbName = "PT_Account",
                ColumnName = "绑定账号",
                DbDataType = DataType.String,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            // Account and password both allow null, so a row can be stored without a bound
            // account.
            fields.Add(f_BindAcount.ColumnDbName, f_BindAcount);

            var f_BindAccountPassword = new FieldItem
            {
                ColumnDbName = "PT_Password",
                ColumnName = "账号密码",
                DbDataType = DataType.String,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            fields.Add(f_BindAccountPassword.ColumnDbName, f_BindAccountPassword);

            //计划任务
            var f_CycleType = new FieldItem
            {
                ColumnDbName = "PT_CycleType",
                ColumnName = "周期类型",
                DbDataType = DataType.String,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(f_CycleType.ColumnDbName, f_CycleType);

            var f_CycleTypeSetInfo = new FieldItem
            {
                ColumnDbName = "PT_CycleTypeSetInfo",
                ColumnName = "周期类型设置信息",
                DbDataType = DataType.String,
                ColumnSize = 1000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };

            fields.Add(f_CycleTypeSetInfo.ColumnDbName, f_CycleTypeSetInfo);

            var f_IsUse = new FieldItem
            {
                ColumnDbName = "PT_IsUse",
                ColumnName = "是否启用",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };

            fields.Add(f_IsUse.ColumnDbName, f_IsUse);

            var f_IsRetry = new FieldItem
            {
                ColumnDbName = "PT_IsRetry",
                ColumnName = "是否启用",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false
            };
            fields.Add(f_IsRetry.ColumnDbName, f_IsRetry);

            var f_RetryCount = new FieldItem
            {
                ColumnDbName = "PT_RetryCount",
                ColumnName = "重试次数",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false,
                Defaultvalue = "0"
            };
            // Only the two retry columns set Defaultvalue, and it is given as the string "0"
            // rather than a number.
            fields.Add(f_RetryCount.ColumnDbName, f_RetryCount);

            var f_RetryTime = new FieldItem
            {
                ColumnDbName = "PT_RetryTime",
                ColumnName = "重试间隔时间",
                DbDataType = DataType.Int32,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = false,
                Defaultvalue = "0"
            };
            fields.Add(f_RetryTime.ColumnDbName, f_RetryTime);

            // The table is created before any constraint is added, because both AddConstraint
            // calls below refer to the table this call creates.
            DboManager.CreateTable(tableName, fields);
            // Only Name is set on td, and it identifies the table for both AddConstraint calls.
            var td = new TableDescribe();
            td.Name = tableName;


            //主键
            var primaryColumns = string.Empty;
            // The loop collects every IsKey column into a comma-terminated list. With only
            // PT_PlanTaskId keyed, it yields "PT_PlanTaskId,", and the TrimEnd(',') below turns
            // that into "PT_PlanTaskId". Two keyed columns A and B would give "A,B".
            foreach (var item in fields)
            {
                if (item.Value.IsKey)
                    primaryColumns += (item.Value.ColumnDbName + ",");
            }

            // If no field were marked IsKey, the string would stay empty and no primary key
            // constraint would be added. The task code index follows. Its guard passes here
            // because ColumnDbName is the fixed literal PT_TaskCode, and the index name comes from
            // GetIndexName using the table name and that column name.
            if (!string.IsNullOrEmpty(primaryColumns))
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, td, primaryColumns.TrimEnd(','));

            //Code索引
            if (!string.IsNullOrEmpty(taskCode.ColumnDbName))
                DboManager.AddConstraint(GetIndexName(tableName, taskCode.ColumnDbName), ConstraintType.Index, td, taskCode.ColumnDbName);

        }




    }
}
