/*
 * Creates three database tables, each only if it does not already exist, by describing every
 * column as a FieldItem, handing the set to DboManager.CreateTable, and then adding constraints.
 * Each method keeps its columns in a dictionary keyed by database column name. After creating the
 * table, it joins the names of the columns flagged IsKey into a comma-separated list and adds a
 * primary key named by GetParmaryKeyName. The task-type table also gets a unique constraint on its
 * code column. The methods share no state, so they can be called in any order.
 */
namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// This object represents the properties and methods of a ParamTableProvider.
	/// </summary>
	public partial class ParamTableProvider
	{
		/// <summary>
		/// Builds the task-type table with an integer key, a required code, a required title, and
		/// three optional text columns, then keys it on TT_TaskTypeId and makes TT_Code unique.
		/// </summary>
		private void CreateTableTaskType(string tableName)
		{
			// If the table already exists, the method returns before creating anything, so it
			// never adds or repairs constraints on that table. This makes repeated calls harmless.
			if (CaltaFen.Library.DAO.DboManager.TableExsist(tableName))
			{
				return;
			}
			// Every column goes into this dictionary, not only key columns. The key is
			// ColumnDbName, so adding two columns with the same database name throws at Add before
			// any table is created.
			System.Collections.Generic.Dictionary<string, CaltaFen.Library.DAO.FieldItem> parmaryKeyItems = new System.Collections.Generic.Dictionary<string, CaltaFen.Library.DAO.FieldItem>();
			//TT_TaskTypeId
			CaltaFen.Library.DAO.FieldItem fieldItemTaskTypeId = new CaltaFen.Library.DAO.FieldItem();
			// ColumnDbName is the physical column name used in the DDL and the constraint lists,
			// while ColumnName holds a human-readable label.
			fieldItemTaskTypeId.ColumnDbName="TT_TaskTypeId";
			fieldItemTaskTypeId.ColumnName="主键";
			fieldItemTaskTypeId.DbDataType=CaltaFen.Library.DAO.DataType.Int;
			fieldItemTaskTypeId.ColumnSize=10;
			fieldItemTaskTypeId.NumericPrecision=0;
			fieldItemTaskTypeId.NumericScale=0;
			fieldItemTaskTypeId.AllowDBNull=false;
			// This is the only column flagged IsKey here, so the primary key list built later
			// comes out as just "TT_TaskTypeId".
			fieldItemTaskTypeId.IsKey=true;
			parmaryKeyItems.Add(fieldItemTaskTypeId.ColumnDbName, fieldItemTaskTypeId);
			//TT_Code
			CaltaFen.Library.DAO.FieldItem fieldItemTaskTypeCode = new CaltaFen.Library.DAO.FieldItem();
			fieldItemTaskTypeCode.ColumnDbName="TT_Code";
			fieldItemTaskTypeCode.ColumnName="代码";
			fieldItemTaskTypeCode.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemTaskTypeCode.ColumnSize=20;
			fieldItemTaskTypeCode.NumericPrecision=0;
			fieldItemTaskTypeCode.NumericScale=0;
			fieldItemTaskTypeCode.AllowDBNull=false;
			// TT_Code is not part of the primary key; its uniqueness comes from the separate
			// unique constraint added at the end.
			fieldItemTaskTypeCode.IsKey=false;
			parmaryKeyItems.Add(fieldItemTaskTypeCode.ColumnDbName, fieldItemTaskTypeCode);
			//TT_Title
			CaltaFen.Library.DAO.FieldItem fieldItemTitleTitle = new CaltaFen.Library.DAO.FieldItem();
			fieldItemTitleTitle.ColumnDbName="TT_Title";
			fieldItemTitleTitle.ColumnName="标题";
			fieldItemTitleTitle.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemTitleTitle.ColumnSize=300;
			fieldItemTitleTitle.NumericPrecision=0;
			fieldItemTitleTitle.NumericScale=0;
			fieldItemTitleTitle.AllowDBNull=false;
			fieldItemTitleTitle.IsKey=false;
			parmaryKeyItems.Add(fieldItemTitleTitle.ColumnDbName, fieldItemTitleTitle);
			//TT_Description
			CaltaFen.Library.DAO.FieldItem fieldItemTaskTypeDescription = new CaltaFen.Library.DAO.FieldItem();
			fieldItemTaskTypeDescription.ColumnDbName="TT_Description";
			fieldItemTaskTypeDescription.ColumnName="描述";
			fieldItemTaskTypeDescription.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemTaskTypeDescription.ColumnSize=1000;
			fieldItemTaskTypeDescription.NumericPrecision=0;
			fieldItemTaskTypeDescription.NumericScale=0;
			// Description, settings page ID and DLL ID all allow nulls, so a task type can be
			// inserted with only its ID, code and title.
			fieldItemTaskTypeDescription.AllowDBNull=true;
			fieldItemTaskTypeDescription.IsKey=false;
			parmaryKeyItems.Add(fieldItemTaskTypeDescription.ColumnDbName, fieldItemTaskTypeDescription);
			//TT_ParamSettingPageId
			CaltaFen.Library.DAO.FieldItem fieldItemParamSettingPageId = new CaltaFen.Library.DAO.FieldItem();
			fieldItemParamSettingPageId.ColumnDbName="TT_ParamSettingPageId";
			fieldItemParamSettingPageId.ColumnName="参数设置页面 ID";
			fieldItemParamSettingPageId.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemParamSettingPageId.ColumnSize=10;
			fieldItemParamSettingPageId.NumericPrecision=0;
			fieldItemParamSettingPageId.NumericScale=0;
			fieldItemParamSettingPageId.AllowDBNull=true;
			fieldItemParamSettingPageId.IsKey=false;
			parmaryKeyItems.Add(fieldItemParamSettingPageId.ColumnDbName, fieldItemParamSettingPageId);
			//TT_DllId
			CaltaFen.Library.DAO.FieldItem fieldItemDllId = new CaltaFen.Library.DAO.FieldItem();
			fieldItemDllId.ColumnDbName="TT_DllId";
			fieldItemDllId.ColumnName="调用DLL ID";
			fieldItemDllId.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemDllId.ColumnSize=10;
			fieldItemDllId.NumericPrecision=0;
			fieldItemDllId.NumericScale=0;
			fieldItemDllId.AllowDBNull=true;
			fieldItemDllId.IsKey=false;
			parmaryKeyItems.Add(fieldItemDllId.ColumnDbName, fieldItemDllId);
			//创建数据表
			CaltaFen.Library.DAO.DboManager.CreateTable(tableName,parmaryKeyItems);
			//创建主键约束
			CaltaFen.Library.DAO.TableDescribe table=new CaltaFen.Library.DAO.TableDescribe();
			table.Name=tableName;
			// Collects the IsKey columns as "name," pieces; the trailing comma is stripped with
			// TrimEnd when the constraint is added.
			string pkFields = "";
			foreach (System.Collections.Generic.KeyValuePair<string, CaltaFen.Library.DAO.FieldItem> fieldPair in parmaryKeyItems)
			{
				if (fieldPair.Value.IsKey)
				{
					pkFields = pkFields + fieldPair.Value.ColumnDbName + ",";
				}
			}
			// The primary key is added only when at least one column is flagged IsKey. If none
			// were, pkFields stays empty and the table gets no primary key.
			if (!string.IsNullOrEmpty(pkFields))
			{
				// Runs after CreateTable, because the constraint refers to an existing table by
				// the name set on this TableDescribe.
				CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), CaltaFen.Library.DAO.ConstraintType.PrimaryKey,
					table, pkFields.TrimEnd(','));
			}
			//创建唯一性约束
			if (!string.IsNullOrEmpty(fieldItemTaskTypeCode.ColumnDbName))
			{
				// The unique constraint's name comes from GetIndexName using the table and column
				// name. It covers only TT_Code, so no two task types can share a code.
				CaltaFen.Library.DAO.DboManager.AddConstraint(GetIndexName(tableName, fieldItemTaskTypeCode.ColumnDbName),
					CaltaFen.Library.DAO.ConstraintType.Unique, table, fieldItemTaskTypeCode.ColumnDbName);
			}
		}
		
		/// <summary>
		/// Builds the task-state table: a composite key of state ID and plan task ID, a required
		/// integer state, and optional start time, end time and detail text.
		/// </summary>
		private void CreateTableTaskState(string tableName)
		{
			// Returns early if the table exists, as in the other two methods.
			if (CaltaFen.Library.DAO.DboManager.TableExsist(tableName))
			{
				return;
			}
			System.Collections.Generic.Dictionary<string, CaltaFen.Library.DAO.FieldItem> parmaryKeyItems = new System.Collections.Generic.Dictionary<string, CaltaFen.Library.DAO.FieldItem>();
			//TS_TaskStateId
			CaltaFen.Library.DAO.FieldItem fieldItemId = new CaltaFen.Library.DAO.FieldItem();
			fieldItemId.ColumnDbName="TS_TaskStateId";
			fieldItemId.ColumnName="主键";
			fieldItemId.DbDataType=CaltaFen.Library.DAO.DataType.Int;
			fieldItemId.ColumnSize=10;
			fieldItemId.NumericPrecision=0;
			fieldItemId.NumericScale=0;
			fieldItemId.AllowDBNull=false;
			fieldItemId.IsKey=true;
			parmaryKeyItems.Add(fieldItemId.ColumnDbName, fieldItemId);
			//TS_PlanTaskId
			CaltaFen.Library.DAO.FieldItem fieldItemSP_PlanTaskId = new CaltaFen.Library.DAO.FieldItem();
			fieldItemSP_PlanTaskId.ColumnDbName="TS_PlanTaskId";
			fieldItemSP_PlanTaskId.ColumnName="计划任务ID";
			fieldItemSP_PlanTaskId.DbDataType=CaltaFen.Library.DAO.DataType.Int;
			fieldItemSP_PlanTaskId.ColumnSize=10;
			fieldItemSP_PlanTaskId.NumericPrecision=0;
			fieldItemSP_PlanTaskId.NumericScale=0;
			fieldItemSP_PlanTaskId.AllowDBNull=false;
			// With TS_PlanTaskId also flagged IsKey, the primary key spans two columns. pkFields
			// collects both names, for example "TS_TaskStateId,TS_PlanTaskId,", which is trimmed
			// to "TS_TaskStateId,TS_PlanTaskId".
			fieldItemSP_PlanTaskId.IsKey=true;
			parmaryKeyItems.Add(fieldItemSP_PlanTaskId.ColumnDbName, fieldItemSP_PlanTaskId);
			//TS_State
			CaltaFen.Library.DAO.FieldItem fieldItemSP_State = new CaltaFen.Library.DAO.FieldItem();
			fieldItemSP_State.ColumnDbName="TS_State";
			fieldItemSP_State.ColumnName="状态";
			fieldItemSP_State.DbDataType=CaltaFen.Library.DAO.DataType.Int;
			// ColumnSize is 0 for the state and both time columns, so any length these types get
			// depends on how CreateTable handles a size of 0.
			fieldItemSP_State.ColumnSize=0;
			fieldItemSP_State.NumericPrecision=0;
			fieldItemSP_State.NumericScale=0;
			fieldItemSP_State.AllowDBNull=false;
			fieldItemSP_State.IsKey=false;
			parmaryKeyItems.Add(fieldItemSP_State.ColumnDbName, fieldItemSP_State);
			//TS_BeginTime
			CaltaFen.Library.DAO.FieldItem fieldItemBeginTime = new CaltaFen.Library.DAO.FieldItem();
			fieldItemBeginTime.ColumnDbName="TS_BeginTime";
			fieldItemBeginTime.ColumnName="开始时间";
			fieldItemBeginTime.DbDataType=CaltaFen.Library.DAO.DataType.Datetime;
			fieldItemBeginTime.ColumnSize=0;
			fieldItemBeginTime.NumericPrecision=0;
			fieldItemBeginTime.NumericScale=0;
			// Both time columns allow nulls, so a state row can be written before its task has
			// started or finished.
			fieldItemBeginTime.AllowDBNull=true;
			fieldItemBeginTime.IsKey=false;
			parmaryKeyItems.Add(fieldItemBeginTime.ColumnDbName, fieldItemBeginTime);
			//TS_EndTime
			CaltaFen.Library.DAO.FieldItem fieldItemEndTime = new CaltaFen.Library.DAO.FieldItem();
			fieldItemEndTime.ColumnDbName="TS_EndTime";
			fieldItemEndTime.ColumnName="结束时间";
			fieldItemEndTime.DbDataType=CaltaFen.Library.DAO.DataType.Datetime;
			fieldItemEndTime.ColumnSize=0;
			fieldItemEndTime.NumericPrecision=0;
			fieldItemEndTime.NumericScale=0;
			fieldItemEndTime.AllowDBNull=true;
			fieldItemEndTime.IsKey=false;
			parmaryKeyItems.Add(fieldItemEndTime.ColumnDbName, fieldItemEndTime);
			//TS_Detail
			CaltaFen.Library.DAO.FieldItem fieldItemDetail = new CaltaFen.Library.DAO.FieldItem();
			fieldItemDetail.ColumnDbName="TS_Detail";
			fieldItemDetail.ColumnName="详细信息";
			fieldItemDetail.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemDetail.ColumnSize=1000;
			fieldItemDetail.NumericPrecision=0;
			fieldItemDetail.NumericScale=0;
			fieldItemDetail.AllowDBNull=true;
			fieldItemDetail.IsKey=false;
			parmaryKeyItems.Add(fieldItemDetail.ColumnDbName, fieldItemDetail);
			//创建数据表
			CaltaFen.Library.DAO.DboManager.CreateTable(tableName,parmaryKeyItems);
			//创建主键约束
			CaltaFen.Library.DAO.TableDescribe table=new CaltaFen.Library.DAO.TableDescribe();
			table.Name=tableName;
			// This is the same key-list building as in the task-type method; only the number of
			// key columns differs.
			string pkFields = "";
			foreach (System.Collections.Generic.KeyValuePair<string, CaltaFen.Library.DAO.FieldItem> fieldPair in parmaryKeyItems)
			{
				if (fieldPair.Value.IsKey)
				{
					pkFields = pkFields + fieldPair.Value.ColumnDbName + ",";
				}
			}
			if (!string.IsNullOrEmpty(pkFields))
			{
				// No unique constraint follows, so pairs of ID and plan task ID are kept distinct
				// only by this primary key.
				CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), CaltaFen.Library.DAO.ConstraintType.PrimaryKey,
					table, pkFields.TrimEnd(','));
			}
		}
		
		/// <summary>
		/// Builds the single-point-login table: an integer ID key plus three required 50-character
		/// text columns, with a primary key on ID only.
		/// </summary>
		private void CreateTableSinglePointLogin(string tableName)
		{
			if (CaltaFen.Library.DAO.DboManager.TableExsist(tableName))
			{
				return;
			}
			System.Collections.Generic.Dictionary<string, CaltaFen.Library.DAO.FieldItem> parmaryKeyItems = new System.Collections.Generic.Dictionary<string, CaltaFen.Library.DAO.FieldItem>();
			//ID
			CaltaFen.Library.DAO.FieldItem fieldItemId = new CaltaFen.Library.DAO.FieldItem();
			// Unlike the other two tables, the key column here has no table prefix and is simply
			// named "ID".
			fieldItemId.ColumnDbName="ID";
			fieldItemId.ColumnName="主键";
			fieldItemId.DbDataType=CaltaFen.Library.DAO.DataType.Int;
			fieldItemId.ColumnSize=10;
			fieldItemId.NumericPrecision=0;
			fieldItemId.NumericScale=0;
			fieldItemId.AllowDBNull=false;
			fieldItemId.IsKey=true;
			parmaryKeyItems.Add(fieldItemId.ColumnDbName, fieldItemId);
			//YH_ID
			CaltaFen.Library.DAO.FieldItem fieldItemYH_ID = new CaltaFen.Library.DAO.FieldItem();
			// YH_ID, YH_NAME and YHGL_ID all disallow nulls, so every insert must supply all three
			// values.
			fieldItemYH_ID.ColumnDbName="YH_ID";
			fieldItemYH_ID.ColumnName="用户标识";
			fieldItemYH_ID.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemYH_ID.ColumnSize=50;
			fieldItemYH_ID.NumericPrecision=0;
			fieldItemYH_ID.NumericScale=0;
			fieldItemYH_ID.AllowDBNull=false;
			fieldItemYH_ID.IsKey=false;
			parmaryKeyItems.Add(fieldItemYH_ID.ColumnDbName, fieldItemYH_ID);
			//YH_NAME
			CaltaFen.Library.DAO.FieldItem fieldItemYH_NAME = new CaltaFen.Library.DAO.FieldItem();
			fieldItemYH_NAME.ColumnDbName="YH_NAME";
			fieldItemYH_NAME.ColumnName="用户名称";
			fieldItemYH_NAME.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemYH_NAME.ColumnSize=50;
			fieldItemYH_NAME.NumericPrecision=0;
			fieldItemYH_NAME.NumericScale=0;
			fieldItemYH_NAME.AllowDBNull=false;
			fieldItemYH_NAME.IsKey=false;
			parmaryKeyItems.Add(fieldItemYH_NAME.ColumnDbName, fieldItemYH_NAME);
			//YHGL_ID
			CaltaFen.Library.DAO.FieldItem fieldItemYHGL_ID = new CaltaFen.Library.DAO.FieldItem();
			fieldItemYHGL_ID.ColumnDbName="YHGL_ID";
			fieldItemYHGL_ID.ColumnName="关联用户";
			fieldItemYHGL_ID.DbDataType=CaltaFen.Library.DAO.DataType.NVarChar;
			fieldItemYHGL_ID.ColumnSize=50;
			fieldItemYHGL_ID.NumericPrecision=0;
			fieldItemYHGL_ID.NumericScale=0;
			fieldItemYHGL_ID.AllowDBNull=false;
			fieldItemYHGL_ID.IsKey=false;
			parmaryKeyItems.Add(fieldItemYHGL_ID.ColumnDbName, fieldItemYHGL_ID);
			//创建数据表
			CaltaFen.Library.DAO.DboManager.CreateTable(tableName,parmaryKeyItems);
			//创建主键约束
			CaltaFen.Library.DAO.TableDescribe table=new CaltaFen.Library.DAO.TableDescribe();
			table.Name=tableName;
			string pkFields = "";
			// Only ID is flagged IsKey, so the list trims to "ID". None of the text columns gets a
			// unique constraint, so repeated values in them are allowed.
			foreach (System.Collections.Generic.KeyValuePair<string, CaltaFen.Library.DAO.FieldItem> fieldPair in parmaryKeyItems)
			{
				if (fieldPair.Value.IsKey)
				{
					pkFields = pkFields + fieldPair.Value.ColumnDbName + ",";
				}
			}
			if (!string.IsNullOrEmpty(pkFields))
			{
				// This is the last step; the table is complete once its primary key on ID is in
				// place.
				CaltaFen.Library.DAO.DboManager.AddConstraint(GetParmaryKeyName(tableName), CaltaFen.Library.DAO.ConstraintType.PrimaryKey,
					table, pkFields.TrimEnd(','));
			}
		}
	}
}
