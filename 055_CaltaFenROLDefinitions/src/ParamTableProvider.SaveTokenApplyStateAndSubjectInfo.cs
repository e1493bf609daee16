/*
 * Three private table builders each create a database table only when DboManager reports it
 * missing, and leave any existing table as it is. Each one fills a dictionary of FieldItem column
 * definitions keyed by database column name and passes it to DboManager.CreateTable. It then
 * collects the columns flagged IsKey into a comma-separated list. That list becomes a primary key
 * constraint named by GetParmaryKeyName. Creating the table must come before adding the
 * constraint, because the constraint refers to the new table by name.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.Library;
using CaltaFen.ROL.StaticNames;
namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {

        /// <summary>
        /// Builds a three-column table whose VarChar(50) Token_Value is the only key column,
        /// alongside a non-null YH_ID string and a non-null DL_Time date-time.
        /// </summary>
        private void CreateTableSaveToken(string tableName)
        {
            // The early return makes repeated calls harmless, but it also means an existing table
            // keeps whatever columns it already has and is never altered here.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Keys are ColumnDbName values, so adding two fields with the same database name would
            // throw an ArgumentException from Dictionary.Add.
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            #region Add Field
            //ID
            FieldItem tableToken_Value = new FieldItem();
            tableToken_Value.ColumnDbName = "Token_Value";
            tableToken_Value.ColumnName = "主键";
            tableToken_Value.DbDataType = DataType.VarChar;
            tableToken_Value.ColumnSize = 50;
            tableToken_Value.NumericPrecision = 0;
            tableToken_Value.NumericScale = 0;
            tableToken_Value.AllowDBNull = false;
            tableToken_Value.IsKey = true;
            fields.Add(tableToken_Value.ColumnDbName, tableToken_Value);

            //登录用户系统外id
            FieldItem yh_id = new FieldItem();
            yh_id.ColumnDbName = "YH_ID";
            yh_id.ColumnName = "登录用户系统外id";
            yh_id.DbDataType = DataType.VarChar;
            yh_id.ColumnSize = 50;
            yh_id.NumericPrecision = 0;
            yh_id.NumericScale = 0;
            yh_id.AllowDBNull = false; 
            yh_id.IsKey = false;
            fields.Add(yh_id.ColumnDbName, yh_id);

            //登录时间
            FieldItem dl_time = new FieldItem();
            dl_time.ColumnDbName = "DL_Time";
            dl_time.ColumnName = "登录时间";
            dl_time.DbDataType = DataType.DateTime;
            dl_time.ColumnSize = 50;
            dl_time.NumericPrecision = 0;
            dl_time.NumericScale = 0;
            dl_time.AllowDBNull = false;
            dl_time.IsKey = false;
            fields.Add(dl_time.ColumnDbName, dl_time);
            #endregion

            // The table has to exist before AddConstraint runs below, so this call must stay ahead
            // of the key-building loop.
            DboManager.CreateTable(tableName, fields);
            // Only the name is set on this descriptor, which is all the constraint call is given
            // to identify the target table.
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            string keyStr = "";
            // Each key column's name is appended with a trailing comma. Here only Token_Value is
            // flagged, so keyStr ends as "Token_Value," and TrimEnd turns it into "Token_Value".
            // Two key columns A and B would give "A,B".
            foreach (KeyValuePair<string, FieldItem> field in fields)
            {
                if (field.Value.IsKey == true)
                {
                    keyStr += field.Value.ColumnDbName + ",";
                }
            }
            // If no field were flagged IsKey, keyStr stays empty and no primary key constraint is
            // added.
            if (!string.IsNullOrEmpty(keyStr))
            {
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, keyStr.TrimEnd(','));
            }

        }

        /// <summary>
        /// Builds a six-column table keyed by an Int32 ID, with non-null CODE, APPLYKIND, TASKID,
        /// PERIOD and ISAPPLIED columns. ISAPPLIED is stored as Int32 rather than a boolean type.
        /// </summary>
        private void CreateTableApplyState(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            #region Add Field
            //ID
            FieldItem appState_Id = new FieldItem();
            appState_Id.ColumnDbName = "ID";
            appState_Id.ColumnName = "主键";
            appState_Id.DbDataType = DataType.Int32;
            appState_Id.ColumnSize = 10;
            appState_Id.NumericPrecision = 0;
            appState_Id.NumericScale = 0;
            appState_Id.AllowDBNull = false;
            appState_Id.IsKey = true;
            fields.Add(appState_Id.ColumnDbName, appState_Id);

            //应用编码
            FieldItem state_Code = new FieldItem();
            state_Code.ColumnDbName = "CODE";
            state_Code.ColumnName = "应用编码";
            state_Code.DbDataType = DataType.VarChar;
            state_Code.ColumnSize = 50;
            state_Code.NumericPrecision = 0;
            state_Code.NumericScale = 0;
            state_Code.AllowDBNull = false;
            state_Code.IsKey = false; 
            fields.Add(state_Code.ColumnDbName, state_Code);

            //应用类型
            FieldItem state_Kind = new FieldItem();
            state_Kind.ColumnDbName = "APPLYKIND";
            state_Kind.ColumnName = "应用类型";
            state_Kind.DbDataType = DataType.Int32;
            state_Kind.ColumnSize = 10;
            state_Kind.NumericPrecision = 0;
            state_Kind.NumericScale = 0;
            state_Kind.AllowDBNull = false;
            state_Kind.IsKey = false; 
            fields.Add(state_Kind.ColumnDbName, state_Kind);

            //任务ID
            FieldItem state_Tid = new FieldItem();
            state_Tid.ColumnDbName = "TASKID";
            state_Tid.ColumnName = "任务ID";
            state_Tid.DbDataType = DataType.Int32;
            state_Tid.ColumnSize = 10;
            state_Tid.NumericPrecision = 0;
            state_Tid.NumericScale = 0;
            state_Tid.AllowDBNull = false;
            state_Tid.IsKey = false;
            fields.Add(state_Tid.ColumnDbName, state_Tid);


            //时期
            FieldItem state_Period = new FieldItem();
            state_Period.ColumnDbName = "PERIOD";
            state_Period.ColumnName = "时期";
            state_Period.DbDataType = DataType.VarChar;
            // PERIOD is limited to 20 characters, shorter than the 50 used for CODE, so longer
            // period strings will not fit.
            state_Period.ColumnSize = 20;
            state_Period.NumericPrecision = 0;
            state_Period.NumericScale = 0;
            state_Period.AllowDBNull = false;
            state_Period.IsKey = false;
            fields.Add(state_Period.ColumnDbName, state_Period);

            //应用状态
            FieldItem state_Applyied = new FieldItem();
            state_Applyied.ColumnDbName = "ISAPPLIED";
            state_Applyied.ColumnName = "应用状态";
            state_Applyied.DbDataType = DataType.Int32;
            state_Applyied.ColumnSize = 10;
            state_Applyied.NumericPrecision = 0;
            state_Applyied.NumericScale = 0;
            state_Applyied.AllowDBNull = false;
            state_Applyied.IsKey = false;
            fields.Add(state_Applyied.ColumnDbName, state_Applyied);

            #endregion

            // Same create-then-constrain order as the token table; the constraint step depends on
            // this table already existing.
            DboManager.CreateTable(tableName, fields);
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            string keyStr = "";
            foreach (KeyValuePair<string, FieldItem> field in fields)
            {
                if (field.Value.IsKey == true)
                {
                    keyStr += field.Value.ColumnDbName + ",";
                }
            }
            if (!string.IsNullOrEmpty(keyStr))
            {
                // ID is the only key column here, so the constraint is built on "ID" alone.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, keyStr.TrimEnd(','));
            }

        }

        /// <summary>
        /// Builds a two-column table keyed by an Int32 DATALINKID, with a non-null LINKFIELDS
        /// VarChar column of up to 300 characters.
        /// </summary>
        private void CreateTableSubjectInfo(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            #region Add Field
            //ID
            FieldItem dataLinkId = new FieldItem();
            dataLinkId.ColumnDbName = "DATALINKID";
            dataLinkId.ColumnName = "主键";
            dataLinkId.DbDataType = DataType.Int32;
            dataLinkId.ColumnSize = 10;
            dataLinkId.NumericPrecision = 0;
            dataLinkId.NumericScale = 0;
            dataLinkId.AllowDBNull = false;
            dataLinkId.IsKey = true;
            fields.Add(dataLinkId.ColumnDbName, dataLinkId);

            //应用编码
            FieldItem state_Code = new FieldItem();
            // The variable name and label are reused from the apply-state builder, but the
            // database column created is LINKFIELDS.
            state_Code.ColumnDbName = "LINKFIELDS";
            state_Code.ColumnName = "应用编码";
            state_Code.DbDataType = DataType.VarChar;
            state_Code.ColumnSize = 300;
            state_Code.NumericPrecision = 0;
            state_Code.NumericScale = 0;
            state_Code.AllowDBNull = false;
            state_Code.IsKey = false;
            fields.Add(state_Code.ColumnDbName, state_Code);

            #endregion

            // Like the other builders, this runs only when the existence check above found no
            // table, so the column sizes take effect only on first creation.
            DboManager.CreateTable(tableName, fields);
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            string keyStr = "";
            foreach (KeyValuePair<string, FieldItem> field in fields)
            {
                if (field.Value.IsKey == true)
                {
                    keyStr += field.Value.ColumnDbName + ",";
                }
            }
            if (!string.IsNullOrEmpty(keyStr))
            {
                // With DATALINKID as the sole key, keyStr goes from "DATALINKID," to "DATALINKID"
                // after TrimEnd before it is passed as the key column list.
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, table, keyStr.TrimEnd(','));
            }

        }
    }
}
