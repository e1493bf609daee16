/*
 * Keeps multi-version records for reported data in three tables: one row per version, keyed by a
 * sequence-generated id, plus per-version increment rows for fixed-layout tables and for
 * floating-row tables. The constructor creates any missing sequence, tables and UPDATETIME
 * triggers, and a static flag skips this work once a constructor has run through without throwing,
 * so the other methods can assume the schema is present. Each operation builds Oracle-style SQL
 * text with named ':' parameters and takes the data-access object from the current application
 * context. Column lists, parameter sets and row mapping come from DataMultiVerHelper, so a column
 * change has to be made there and in the table definitions here together. Version rows are grouped
 * by task, data area code and business key, VERSION_INDEX numbers the versions inside a group, and
 * increment rows point back to a version through VERSION_ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
	/// <summary>
	/// 多版本相关的数据库访问工具类。
	/// 在需要的时候自动构造和检测数据库中相关表，相关序列。
	/// </summary>
	internal class DataMultiVerDAO : IDataMultiVerDAO
	{
		#region 变量
		/// <summary>
		/// Shared by every instance. It is set only at the end of a constructor that finished all
		/// checks, so an exception part way through leaves it false and the next construction
		/// repeats the checks. Once it is true, new instances return from the constructor at once
		/// and do no database work at all.
		/// </summary>
		private static bool IsChecked;

		/// <summary>
		/// Prefix for named bind parameters in the generated SQL. With the format " {1}={0}{1} "
		/// and the arguments (PARAS_FLAG, "TASK_ID") the text becomes " TASK_ID=:TASK_ID ", and the
		/// parameter created under the name "TASK_ID" supplies the value for that placeholder.
		/// </summary>
		private const string PARAS_FLAG = ":";
		#endregion

		#region 构造器

		/// <summary>
		/// Each step checks before it creates, so running against a schema that is already set up
		/// changes nothing. The order matters: the sequence and the three tables come first, and
		/// the triggers follow because each trigger definition names a table that must already
		/// exist.
		/// </summary>
		public DataMultiVerDAO()
		{
			#region 确保数据库中正确初始化了
			if (IsChecked)
			{
				return;
			}

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			#region 创建版本Id序列
			// The sequence is looked up by name only, so a sequence called SEQ_DATAMULTIVERSION
			// created elsewhere is reused as it is, whatever its start value or increment.
			if (!DboManager.ObjectExsist("SEQ_DATAMULTIVERSION", DataBaseObjectType.Sequence))
			{
				// Described with the connected user id as owner. Ids drawn from it start at 10000
				// and rise by 1; GetDataMultiVerSeqValueForNext reads it whenever a version row
				// arrives with an id below 1.
				DboManager.CreateSequence(new SequenceDescribe()
				{
					Name = "SEQ_DATAMULTIVERSION",
					Minvalue = "1",
					Owner = iDao.UserId,
					StartWith = "10000",
					IncrementBy = "1",
				});
			}
			#endregion

			#region 创建版本信息记录表
			// Each table is checked here and again inside its Create method, so a direct call to a
			// Create method is also harmless when the table already exists.
			if (!DboManager.TableExsist(GetDataVersionTableName()))
			{
				// The Create methods catch their own failures and return false; the results are
				// ignored here, so such a caught failure does not stop IsChecked from being set at
				// the end.
				CreateDataVersionTable();
			}
			#endregion

			#region 创建固定表增量数据表
			if (!DboManager.TableExsist(GetFixedDataIncrmtTableName()))
			{
				CreateFixedIncrementTable();
			}
			#endregion

			#region 创建浮动表增量数据表
			if (!DboManager.TableExsist(GetFloatDataIncrmtTableName()))
			{
				CreateFloatTableIncrementTable();
			}
			#endregion

			#region 添加触发器
			// Triggers are checked by name like the sequence; a trigger with this name that
			// already exists is left as it is.
			if (!DboManager.ObjectExsist("TRG_SYS_DATAVERSION", DataBaseObjectType.Trigger))
			{
				// The trigger stamps UPDATETIME with the database server's systimestamp on every
				// inserted or updated row, so any UPDATETIME value the application writes is
				// replaced. CREATE OR REPLACE lets the statement succeed even if a trigger of that
				// name appeared between the existence check and this call.
				StringBuilder triggerDefine = new StringBuilder();
				triggerDefine.Append("CREATE OR REPLACE TRIGGER ");
				triggerDefine.Append("TRG_SYS_DATAVERSION");
				triggerDefine.Append(" BEFORE INSERT OR UPDATE ");
				triggerDefine.Append(" ON ");
				triggerDefine.Append(GetDataVersionTableName());
				triggerDefine.Append(" FOR EACH ROW ");
				triggerDefine.Append(" BEGIN ");
				triggerDefine.Append(" IF INSERTING OR UPDATING THEN ");
				triggerDefine.Append("  :NEW.UPDATETIME := systimestamp; ");
				triggerDefine.Append(" END IF; ");
				triggerDefine.Append(" END; ");


				// Trigger DDL goes through the DDL operations of the data-access object; an
				// exception here leaves IsChecked false, so the next instance runs every check
				// again.
				iDao.ForDdlOps().DoCreate(triggerDefine.ToString());
			}

			//为fixed表 添加触发器
			if (!DboManager.ObjectExsist("TRG_SYS_FIXEDDATAINCREMENT", DataBaseObjectType.Trigger))
			{
				// Same trigger body as for the version table, attached to the fixed increment
				// table so its UPDATETIME column is kept by the database on every insert and
				// update.
				StringBuilder triggerDefine = new StringBuilder();
				triggerDefine.Append("CREATE OR REPLACE TRIGGER ");
				triggerDefine.Append("TRG_SYS_FIXEDDATAINCREMENT");
				triggerDefine.Append(" BEFORE INSERT OR UPDATE ");
				triggerDefine.Append(" ON ");
				triggerDefine.Append(GetFixedDataIncrmtTableName());
				triggerDefine.Append(" FOR EACH ROW ");
				triggerDefine.Append(" BEGIN ");
				triggerDefine.Append(" IF INSERTING OR UPDATING THEN ");
				triggerDefine.Append("  :NEW.UPDATETIME := systimestamp; ");
				triggerDefine.Append(" END IF; ");
				triggerDefine.Append(" END; ");


				iDao.ForDdlOps().DoCreate(triggerDefine.ToString());
			}

			//为float表 添加触发器
			if (!DboManager.ObjectExsist("TRG_SYS_FLOATDATAINCREMENT", DataBaseObjectType.Trigger))
			{
				// Same trigger body again, attached to the floating-row increment table.
				StringBuilder triggerDefine = new StringBuilder();
				triggerDefine.Append("CREATE OR REPLACE TRIGGER ");
				triggerDefine.Append("TRG_SYS_FLOATDATAINCREMENT");
				triggerDefine.Append(" BEFORE INSERT OR UPDATE ");
				triggerDefine.Append(" ON ");
				triggerDefine.Append(GetFloatDataIncrmtTableName());
				triggerDefine.Append(" FOR EACH ROW ");
				triggerDefine.Append(" BEGIN ");
				triggerDefine.Append(" IF INSERTING OR UPDATING THEN ");
				triggerDefine.Append("  :NEW.UPDATETIME := systimestamp; ");
				triggerDefine.Append(" END IF; ");
				triggerDefine.Append(" END; ");

				iDao.ForDdlOps().DoCreate(triggerDefine.ToString());
			}
			#endregion

			// Reached only when no step threw; from here on every new instance skips the checks
			// for the lifetime of the static field.
			IsChecked = true;
			#endregion
		}
		#endregion

		#region 构造数据版本记录列表
		/// <summary>
		/// 创建数据版本记录表
		/// </summary>
		/// <returns></returns>
		public bool CreateDataVersionTable()
		{
			// An existing table returns true at once and is left untouched, including its columns,
			// primary key and indexes, so calling this repeatedly does no further work.
			if (DboManager.TableExsist(GetDataVersionTableName()))
			{
				return true;
			}

			// Column definitions keyed by database column name. Dictionary.Add throws on a
			// repeated name, so each column can be listed once; the same dictionary later supplies
			// the primary key columns.
			Dictionary<string, FieldItem> keyValuePairs = new Dictionary<string, FieldItem>();
			#region 数据表主键
			FieldItem anItem = new FieldItem();
			anItem.ColumnDbName = "VERSION_ID";
			anItem.ColumnName = "数据版本Id（序列自动生成）";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			// VERSION_ID is the only column in this table marked IsKey, so the primary key added
			// after CreateTable covers it alone.
			anItem.IsKey = true;
			anItem.IsUnique = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 任务Id
			anItem = new FieldItem();
			anItem.ColumnDbName = "TASK_ID";
			anItem.ColumnName = "任务Id";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 数据区域Code
			anItem = new FieldItem();
			anItem.ColumnDbName = "DATA_AREA_CODE";
			anItem.ColumnName = "数据区域CODE";
			anItem.DbDataType = DataType.VarChar;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 业务主键
			anItem = new FieldItem();
			// Every query in this class refers to this column by the exact name MASTET_KEYS, so
			// the definition here and the SQL text in the methods below must stay in step.
			anItem.ColumnDbName = "MASTET_KEYS";
			anItem.ColumnName = "业务主键（单位主代码+时期）";
			anItem.DbDataType = DataType.VarChar;
			anItem.ColumnSize = 300;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 版本序号
			anItem = new FieldItem();
			// Numbered inside one task, area and business-key group; GetNewestDataRecord gives a
			// first version the current maximum plus one, which is 1 for an empty group.
			anItem.ColumnDbName = "VERSION_INDEX";
			anItem.ColumnName = "版本序号（自动累加）";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 版本时间
			anItem = new FieldItem();
			anItem.ColumnDbName = "VERSION_TIME";
			anItem.ColumnName = "版本时间（上报时间即版本的创建时间）";
			anItem.DbDataType = DataType.TimeStamp;
			anItem.ColumnSize = 0;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 版本标题
			anItem = new FieldItem();
			anItem.ColumnDbName = "VERSION_TITLE";
			anItem.ColumnName = "版本标题";
			anItem.DbDataType = DataType.VarChar;
			anItem.ColumnSize = 1000;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 时间戳
			anItem = new FieldItem();
			// Set by the TRG_SYS_DATAVERSION trigger on each insert and update, so the value
			// stored is the database server's time.
			anItem.ColumnDbName = "UPDATETIME";
			anItem.ColumnName = "时间戳";
			anItem.DbDataType = DataType.TimeStamp;
			anItem.ColumnSize = 0;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			// Any exception from table, key or index creation is turned into a false result;
			// nothing created before the exception is removed.
			try
			{
				// CreateTable receives the whole dictionary; the key and the indexes are added
				// afterwards as separate constraints on a TableDescribe that carries only the
				// table name.
				DboManager.CreateTable(GetDataVersionTableName(), keyValuePairs);

				TableDescribe tableDescribe = new TableDescribe();
				tableDescribe.Name = GetDataVersionTableName();

				#region 设置主键
				List<string> keys = new List<string>();
				// Collects the columns flagged IsKey and joins them with commas; here that yields
				// just "VERSION_ID", giving the constraint PK_SYS_DATAVERSION. An empty list would
				// skip the key entirely.
				foreach (KeyValuePair<string, FieldItem> keyItem in keyValuePairs)
				{
					if (!keyItem.Value.IsKey)
					{
						continue;
					}

					keys.Add(keyItem.Value.ColumnDbName);
				}

				string keyString = string.Join(",", keys.ToArray());
				if (!string.IsNullOrEmpty(keyString))
				{
					DboManager.AddConstraint("PK_" + GetDataVersionTableName(), ConstraintType.PK, tableDescribe, keyString);
				}
				#endregion

				#region 添加索引
				//任务Id
				DboManager.AddConstraint("IDX_" + "TASK_ID", ConstraintType.Index, tableDescribe, "TASK_ID");		
				//数据区域Code
				DboManager.AddConstraint("IDX_" + "DATA_AREA_CODE", ConstraintType.Index, tableDescribe, "DATA_AREA_CODE");
				//业务主键
				DboManager.AddConstraint("IDX_" + "MASTET_KEYS", ConstraintType.Index, tableDescribe, "MASTET_KEYS");
				//版本序号
				DboManager.AddConstraint("IDX_" + "VERSION_INDEX", ConstraintType.Index, tableDescribe, "VERSION_INDEX");
				#endregion

			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Deletes every version row without touching the increment tables. A missing table counts
		/// as success, but on an existing table the result is true only when at least one row was
		/// deleted, so clearing an already empty table returns false.
		/// </summary>
		public bool ClearDataVersionTable()
		{
			if (!DboManager.TableExsist(GetDataVersionTableName()))
			{
				return true;
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetDataVersionTableName());

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			return iDao.ExecuteNonQuery(sqlBuilder.ToString()) > 0;
		}

		/// <summary>
		/// 插入一个记录
		/// </summary>
		/// <returns></returns>
		public bool InsertDataVersion(DataVersionDefine mDataVersionDefine)
		{
			// An id below 1 marks a version with no id yet. The next sequence value is written
			// back into the caller's object, so after the call VersionId holds the stored id; on a
			// newly created sequence, 0 becomes 10000.
			if (mDataVersionDefine.VersionId < 1)
			{
				mDataVersionDefine.VersionId = GetDataMultiVerSeqValueForNext();
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" insert into ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append("(");
			// The column list (false) and the values list (true) both come from
			// DataMultiVerHelper, and GetDataVersionParas must supply parameters under the names
			// used by those placeholders.
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(false));
			sqlBuilder.Append(") values (");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(true));
			sqlBuilder.Append(")");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			// True when at least one row was inserted; a database error is not caught here and
			// reaches the caller.
			bool result = iDao.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetDataVersionParas(iDao, mDataVersionDefine)) > 0;
			return result;
		}

		/// <summary>
		/// 批量插入记录
		/// </summary>
		/// <param name="mDataVersionDefines"></param>
		/// <returns></returns>
		public bool InsertDataVersions(List<DataVersionDefine> mDataVersionDefines)
		{
			#region 自动分配版本Id
			// Ids are filled in item by item before the statement is built, one sequence query for
			// each item lacking an id, so the caller's objects carry their new ids even if the
			// bulk insert later fails.
			foreach (DataVersionDefine mDataVersionDefine in mDataVersionDefines)
			{
				if (mDataVersionDefine.VersionId < 1)
				{
					mDataVersionDefine.VersionId = GetDataMultiVerSeqValueForNext();
				}
			}
			#endregion

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" insert into ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append("(");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(false));
			sqlBuilder.Append(") values (");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(true));
			sqlBuilder.Append(")");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IBulkOps bulkOps = iDao.ForBulkOps();
			// One statement text runs for the whole list through the bulk interface, with a
			// parameter set built for each item. The result is true when the reported count is
			// above zero, so it does not show whether every item was inserted.
			bool result = bulkOps.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetDataVersionParas(iDao, mDataVersionDefines)) > 0;
			return result;
		}


		/// <summary>
		/// 更新一个记录
		/// </summary>
		/// <param name="mDataVersionDefine"></param>
		/// <returns></returns>
		public bool UpdateDataVersion(DataVersionDefine mDataVersionDefine)
		{
			// The id is filled in before the statement is built. A new id assigned here is also
			// used in the WHERE clause, so it then matches no stored row.
			if (mDataVersionDefine.VersionId < 1)
			{
				mDataVersionDefine.VersionId = GetDataMultiVerSeqValueForNext();
			}
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" update ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" set ");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfUpdate());
			sqlBuilder.Append(" where ");
			// Rows are located by task, area, business key and VERSION_ID. There is no "is
			// null" branch here, so '=' does not match rows whose DATA_AREA_CODE is NULL.
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			// The same parameter set feeds both the SET list and the WHERE conditions, so
			// GetDataVersionParas must supply TASK_ID, DATA_AREA_CODE, MASTET_KEYS and VERSION_ID.
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetDataVersionParas(iDao, mDataVersionDefine)) > 0;
		}

		/// <summary>
		/// 批量更新记录
		/// </summary>
		/// <param name="mDataVersionDefines"></param>
		/// <returns></returns>
		public bool UpdateDataVersions(List<DataVersionDefine> mDataVersionDefines)
		{
			#region 自动分配版本Id
			// As in UpdateDataVersion, an item without an id receives a fresh sequence value, and
			// that new value is also what its WHERE clause compares against.
			foreach (DataVersionDefine mDataVersionDefine in mDataVersionDefines)
			{
				if (mDataVersionDefine.VersionId < 1)
				{
					mDataVersionDefine.VersionId = GetDataMultiVerSeqValueForNext();
				}
			}
			#endregion

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" update ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" set ");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfUpdate());
			sqlBuilder.Append(" where ");
			// Each item updates only its own version of the task, area and business key.
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");				// = :TASK_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");		// = :DATA_AREA_CODE
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");			// = :MASTET_KEYS
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");			// = :VERSION_ID

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IBulkOps bulkOps = iDao.ForBulkOps();
			// One statement text, one parameter set per item, run through the bulk interface; a
			// true result means the reported affected count is above zero, not that each item
			// matched a row.
			bool result = bulkOps.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetDataVersionParas(iDao, mDataVersionDefines)) > 0;

			return result;
		}

		/// <summary>
		/// 删除一个记录
		/// </summary>
		/// <param name="mDataVersionDefine"></param>
		/// <returns></returns>
		public bool DeleteDataVersion(DataVersionDefine mDataVersionDefine)
		{
			// Only VersionId is read from the object, so the other fields do not narrow the
			// delete. Increment rows that point at this version stay in their tables;
			// DeleteFixedIncrements and DeleteFloatTableIncrements remove those.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, mDataVersionDefine.VersionId));
			// True only when a row with that id existed and was deleted.
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), paraList.ToArray()) > 0;
		}

		/// <summary>
		/// 批量删除记录
		/// </summary>
		/// <param name="mDataVersionDefines"></param>
		/// <returns></returns>
		public bool DeleteDataVersions(List<DataVersionDefine> mDataVersionDefines)
		{
			// An empty list returns false before any SQL is built, since the IN list below would
			// otherwise have no ids in it.
			if (mDataVersionDefines.Count <= 0)
			{
				return false;
			}

			List<string> versionIds = new List<string>();
			foreach (DataVersionDefine mDataVersionDefine in mDataVersionDefines)
			{
				// Ids are written into the statement as literals rather than bound parameters; ids
				// 10000, 10001 and 10005 give the clause " VERSION_ID IN (10000,10001,10005) ".
				versionIds.Add(mDataVersionDefine.VersionId.ToString());
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {0} IN ({1}) ", "VERSION_ID", string.Join(",", versionIds.ToArray()));

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			return iDao.ExecuteNonQuery(sqlBuilder.ToString()) > 0;
		}

		/// <summary>
		/// 删除数据记录版本定义
		/// </summary>
		/// <param name="mTaskId"></param>
		/// <param name="mDataAreaCode"></param>
		/// <param name="mMasterKeys"></param>
		/// <param name="mVersionIndex"></param>
		/// <returns></returns>
		public bool DeleteDataVersion(int mTaskId, string mDataAreaCode, string mMasterKeys, string mVersionIndex)
		{
			// Removes the versions with the given index inside one task, area and business-key
			// group. The index arrives as a string and is bound as a string parameter.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");			// = :TASK_ID
			sqlBuilder.Append(" and ");
			// A null or empty area code selects rows whose DATA_AREA_CODE is NULL, and the area
			// parameter is then left out below, so the placeholders and the parameter list always
			// agree. The same rule is repeated in the group queries further down.
			if (string.IsNullOrEmpty(mDataAreaCode))
			{
				sqlBuilder.AppendFormat(" {0} is null ", "DATA_AREA_CODE");
			}
			else
			{
				sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");	// = :DATA_AREA_CODE
			}
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");			// = :MASTET_KEYS
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_INDEX");		// = :VERSION_INDEX

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("TASK_ID", DbType.Int32, mTaskId));
			if (!string.IsNullOrEmpty(mDataAreaCode))
			{
				paraList.Add(iDao.CreateParameter("DATA_AREA_CODE", DbType.String, mDataAreaCode));
			}
			paraList.Add(iDao.CreateParameter("MASTET_KEYS", DbType.String, mMasterKeys));
			paraList.Add(iDao.CreateParameter("VERSION_INDEX", DbType.String, mVersionIndex));
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), paraList.ToArray()) > 0;
		}

		/// <summary>
		/// 获取版本数
		/// </summary>
		/// <param name="mTaskId"></param>
		/// <param name="mDataAreaCode"></param>
		/// <param name="mMasterKeys"></param>
		/// <returns></returns>
		public int GetVersionCount(int mTaskId, string mDataAreaCode, string mMasterKeys)
		{
			// Counts the versions in one task, area and business-key group using the same
			// NULL-area rule. A null or DBNull scalar is read as 0; otherwise the value's text is
			// parsed as an int.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select count(*) from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");				// = :TASK_ID 
			sqlBuilder.Append(" and ");
			if (string.IsNullOrEmpty(mDataAreaCode))
			{
				sqlBuilder.AppendFormat(" {0} is null ", "DATA_AREA_CODE");
			}
			else
			{
				sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");
			}
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");				// = :MASTET_KEYS

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("TASK_ID", DbType.Int32, mTaskId));
			if (!string.IsNullOrEmpty(mDataAreaCode))
			{
				paraList.Add(iDao.CreateParameter("DATA_AREA_CODE", DbType.String, mDataAreaCode));
			}
			paraList.Add(iDao.CreateParameter("MASTET_KEYS", DbType.String, mMasterKeys));
			object objectValue = iDao.ExecuteScalar(sqlBuilder.ToString(), paraList.ToArray());
			if (objectValue == null || objectValue.Equals(DBNull.Value))
			{
				return 0;
			}
			return int.Parse(objectValue.ToString());
		}

		/// <summary>
		/// 获取最大的版本号
		/// </summary>
		/// <param name="mTaskId"></param>
		/// <param name="mDataAreaCode"></param>
		/// <param name="mMasterKeys"></param>
		/// <returns></returns>
		public int GetMaxVersionIndex(int mTaskId, string mDataAreaCode, string mMasterKeys)
		{
			// MAX over an empty group gives NULL, which arrives as DBNull and is returned as 0.
			// For a group holding indexes 1, 2 and 5 the result is 5, not the count 3, so gaps in
			// the numbering carry through to the next index.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(string.Format(" select MAX({0}) from ", "VERSION_INDEX"));
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");				// = :TASK_ID 
			sqlBuilder.Append(" and ");
			if (string.IsNullOrEmpty(mDataAreaCode))
			{
				sqlBuilder.AppendFormat(" {0} is null ", "DATA_AREA_CODE");
			}
			else
			{
				sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");
			}
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");				// = :MASTET_KEYS

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("TASK_ID", DbType.Int32, mTaskId));
			if (!string.IsNullOrEmpty(mDataAreaCode))
			{
				paraList.Add(iDao.CreateParameter("DATA_AREA_CODE", DbType.String, mDataAreaCode));
			}
			paraList.Add(iDao.CreateParameter("MASTET_KEYS", DbType.String, mMasterKeys));
			object objectValue = iDao.ExecuteScalar(sqlBuilder.ToString(), paraList.ToArray());
			if (objectValue == null || objectValue.Equals(DBNull.Value))
			{
				return 0;
			}
			return int.Parse(objectValue.ToString());
		}

		/// <summary>
		/// 是否已存有版本记录，即有可作为上一版本的数据
		/// </summary>
		public bool IsExistPreVersionDataRecord()
		{
			// Counts the whole table with no task or key filter, so any version row of any task
			// makes the result true.
			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			object objectValue = iDao.ExecuteScalar(" select count(*) from " + GetDataVersionTableName());
			if (objectValue == null || objectValue.Equals(DBNull.Value))
			{
				return false;
			}
			return Convert.ToInt32(objectValue) > 0;
		}

		/// <summary>
		/// 是否存在版本数据记录
		/// </summary>
		/// <param name="mDataVersionDefine"></param>
		/// <returns></returns>
		public bool IsExistDataRecord(DataVersionDefine mDataVersionDefine)
		{
			// Looks for a row with the same task, area, business key and VersionIndex; VersionId
			// is not compared, so a row with a different id but the same index also counts as
			// existing.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select count(*) from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");					// = :TASK_ID
			sqlBuilder.Append(" and ");
			if (string.IsNullOrEmpty(mDataVersionDefine.DataAreaCode))
			{
				sqlBuilder.AppendFormat(" {0} is null ", "DATA_AREA_CODE");
			}
			else
			{
				sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");		// = :DATA_AREA_CODE
			}
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");				// = :MASTET_KEYS
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} "
												, DataMultiVerDAO.PARAS_FLAG, "VERSION_INDEX");					// = :VERSION_INDEX

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("TASK_ID", DbType.Int32, mDataVersionDefine.TaskId));
			if (!string.IsNullOrEmpty(mDataVersionDefine.DataAreaCode))
			{
				paraList.Add(iDao.CreateParameter("DATA_AREA_CODE", DbType.String, mDataVersionDefine.DataAreaCode));
			}
			paraList.Add(iDao.CreateParameter("MASTET_KEYS", DbType.String, mDataVersionDefine.MasterKeys));
			paraList.Add(iDao.CreateParameter("VERSION_INDEX", DbType.Int32, mDataVersionDefine.VersionIndex));

			object objectValue = iDao.ExecuteScalar(sqlBuilder.ToString(), paraList.ToArray());
			if (objectValue == null || objectValue.Equals(DBNull.Value))
			{
				return false;
			}
			// A count whose text cannot be parsed as an int is reported as false instead of
			// throwing.
			try
			{
				return int.Parse(objectValue.ToString()) > 0;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 获取数据库中存储的对应版本序号的数据版本记录
		/// </summary>
		/// <param name="taskId"></param>
		/// <param name="dataAreaCode"></param>
		/// <param name="masterKeys"></param>
		/// <param name="versionIndex"></param>
		/// <returns></returns>
		public DataVersionDefine GetDataVersionDefine(int taskId, string dataAreaCode, string masterKeys, int versionIndex)
		{
			// An empty business key returns null without a query. Otherwise only the first row the
			// reader returns is mapped, and null comes back when no row matches.
			if (masterKeys == null || string.IsNullOrEmpty(masterKeys))
			{
				return null;
			}

			// The SELECT list is the same column list used for inserts, as in every read here that
			// maps rows through DataReader2DataVersionDefine.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");				// = :TASK_ID 
			sqlBuilder.Append(" and ");
			if (string.IsNullOrEmpty(dataAreaCode))
			{
				sqlBuilder.AppendFormat(" {0} is null ", "DATA_AREA_CODE");
			}
			else
			{
				sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");
			}
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");				// = :MASTET_KEYS
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} "
								, DataMultiVerDAO.PARAS_FLAG, "VERSION_INDEX");								// = :VERSION_INDEX

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("TASK_ID", DbType.Int32, taskId));
			if (!string.IsNullOrEmpty(dataAreaCode))
			{
				paraList.Add(iDao.CreateParameter("DATA_AREA_CODE", DbType.String, dataAreaCode));
			}
			paraList.Add(iDao.CreateParameter("MASTET_KEYS", DbType.String, masterKeys));
			paraList.Add(iDao.CreateParameter("VERSION_INDEX", DbType.Int32, versionIndex));

			// The using block disposes the reader on both paths, including the return from inside
			// it.
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				if (iDataReader.Read())
				{
					DataVersionDefine aDefine = new DataVersionDefine();
					DataMultiVerHelper.DataReader2DataVersionDefine(iDataReader, ref aDefine);
					return aDefine;
				}
			}
			return null;
		}

		/// <summary>
		/// 获取数据库中存储的对应版本Id的数据版本记录
		/// </summary>
		/// <param name="versionId"></param>
		/// <returns></returns>
		public DataVersionDefine GetDataVersionDefine(int versionId)
		{
			// Ids below 1 are the "not yet assigned" marker that the insert methods replace, so
			// they throw here instead of querying. An id with no stored row returns null.
			if (versionId < 1)
			{
				throw new Exception("版本Id为空！");
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));

			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				if (iDataReader.Read())
				{
					DataVersionDefine aDefine = new DataVersionDefine();
					DataMultiVerHelper.DataReader2DataVersionDefine(iDataReader, ref aDefine);
					return aDefine;
				}
			}
			return null;
		}

		/// <summary>
		/// 按比版本号从大到小获取
		/// </summary>
		/// <param name="taskId"></param>
		/// <param name="dataAreaCode"></param>
		/// <param name="masterKeys"></param>
		/// <returns></returns>
		public List<DataVersionDefine> GetDataVersionDefinesDesc(int taskId, string dataAreaCode, string masterKeys)
		{
			// A null area code is turned into an empty string, which the IsNullOrEmpty tests below
			// treat like null: the query then matches NULL areas and binds no area parameter.
			if (dataAreaCode == null || string.IsNullOrEmpty(dataAreaCode))
			{
				dataAreaCode = string.Empty;
			}

			// An empty business key throws instead of returning an empty list, unlike the
			// four-argument GetDataVersionDefine, which returns null.
			if (masterKeys == null || string.IsNullOrEmpty(masterKeys))
			{
				throw new Exception("业务主键为空！");
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");				// = :TASK_ID
			sqlBuilder.Append(" and ");
			if (string.IsNullOrEmpty(dataAreaCode))
			{
				sqlBuilder.AppendFormat(" {0} is null ", "DATA_AREA_CODE");
			}
			else
			{
				sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");      // = :DATA_AREA_CODE 
			}
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");				// = :MASTET_KEYS

			// Ordering by VERSION_INDEX descending puts the newest version first;
			// GetNewestDataRecord relies on element 0. For indexes 1, 2 and 3 the list comes back
			// as 3, 2, 1, and an empty group gives an empty list.
			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_INDEX");
			sqlBuilder.Append(" desc ");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("TASK_ID", DbType.Int32, taskId));
			if (!string.IsNullOrEmpty(dataAreaCode))
			{
				paraList.Add(iDao.CreateParameter("DATA_AREA_CODE", DbType.String, dataAreaCode));
			}
			paraList.Add(iDao.CreateParameter("MASTET_KEYS", DbType.String, masterKeys));

			List<DataVersionDefine> results = new List<DataVersionDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				while (iDataReader.Read())
				{
					DataVersionDefine aDefine = new DataVersionDefine();
					DataMultiVerHelper.DataReader2DataVersionDefine(iDataReader, ref aDefine);
					results.Add(aDefine);
				}
			}

			return results;
		}

		/// <summary>
		/// 按比版本号从大到小获取
		/// </summary>
		/// <param name="taskId"></param>
		/// <param name="masterKeys"></param>
		/// <returns></returns>
		public List<DataVersionDefine> GetDataVersionDefinesDesc(int taskId, string masterKeys)
		{
			// No area condition is applied, so versions from every data area of the task and
			// business key come back in one descending list, and two areas can each contribute a
			// version with the same index.
			if (masterKeys == null || string.IsNullOrEmpty(masterKeys))
			{
				throw new Exception("业务主键为空！");
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");				// = :TASK_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");				// = :MASTET_KEYS

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_INDEX");
			sqlBuilder.Append(" desc ");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("TASK_ID", DbType.Int32, taskId));
			paraList.Add(iDao.CreateParameter("MASTET_KEYS", DbType.String, masterKeys));

			List<DataVersionDefine> results = new List<DataVersionDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				while (iDataReader.Read())
				{
					DataVersionDefine aDefine = new DataVersionDefine();
					DataMultiVerHelper.DataReader2DataVersionDefine(iDataReader, ref aDefine);
					results.Add(aDefine);
				}
			}

			return results;
		}

		/// <summary>
		/// 按比版本号从大到小获取，排除指定的版本
		/// </summary>
		/// <param name="taskId"></param>
		/// <param name="dataAreaCode"></param>
		/// <param name="masterKeys"></param>
		/// <param name="versionId"></param>
		/// <returns></returns>
		public List<DataVersionDefine> GetDataVersionDefines(int taskId, string dataAreaCode, string masterKeys, int versionId)
		{
			// Same group filter as GetDataVersionDefinesDesc minus the row whose VERSION_ID equals
			// versionId. For a group whose indexes 1, 2 and 3 belong to ids 10000, 10001 and
			// 10002, passing 10001 returns the rows of 10002 and 10000 in that order.
			if (dataAreaCode == null || string.IsNullOrEmpty(dataAreaCode))
			{
				dataAreaCode = string.Empty;
			}

			if (masterKeys == null || string.IsNullOrEmpty(masterKeys))
			{
				throw new Exception("业务主键为空！");
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetDataVersionSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetDataVersionTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "TASK_ID");				// = :TASK_ID
			sqlBuilder.Append(" and ");
			if (string.IsNullOrEmpty(dataAreaCode))
			{
				sqlBuilder.AppendFormat(" {0} is null ", "DATA_AREA_CODE");
			}
			else
			{
				sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATA_AREA_CODE");
			}
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "MASTET_KEYS");				// = :MASTET_KEYS
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}<>{0}{1} "
									, DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");								// != :VERSION_ID

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_INDEX");
			sqlBuilder.Append(" desc ");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("TASK_ID", DbType.Int32, taskId));
			if (!string.IsNullOrEmpty(dataAreaCode))
			{
				paraList.Add(iDao.CreateParameter("DATA_AREA_CODE", DbType.String, dataAreaCode));
			}
			paraList.Add(iDao.CreateParameter("MASTET_KEYS", DbType.String, masterKeys));
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.String, versionId));

			List<DataVersionDefine> results = new List<DataVersionDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				while (iDataReader.Read())
				{
					DataVersionDefine aDefine = new DataVersionDefine();
					DataMultiVerHelper.DataReader2DataVersionDefine(iDataReader, ref aDefine);
					results.Add(aDefine);
				}
			}

			return results;
		}

		/// <summary>
		/// 指定的版本是否是该记录的最新版本
		/// </summary>
		/// <param name="mDataVersionDefine"></param>
		/// <returns></returns>
		public bool IsNewestDataRecord(DataVersionDefine mDataVersionDefine)
		{
			// Compares the index with the highest stored index. For example, with versions 1..3
			// the result is true only for index 3, matching GetNewestDataRecord's numbering.
			return mDataVersionDefine.VersionIndex == GetMaxVersionIndex(mDataVersionDefine.TaskId, mDataVersionDefine.DataAreaCode, mDataVersionDefine.MasterKeys);
		}

		/// <summary>
		/// 指定的版本是否是该记录的最新版本
		/// </summary>
		/// <param name="mVersionId"></param>
		/// <returns></returns>
		public bool IsNewestDataRecord(int mVersionId)
		{
			// Loads the row for the id, then compares its id with the id of the highest-index row
			// in its task, area and business-key group. Because the loaded row belongs to that
			// group, GetNewestDataRecord finds a non-empty list and does not take its insert path.
			// An unknown id throws rather than returning false.
			DataVersionDefine oldDataVersionDefine = GetDataVersionDefine(mVersionId);

			if (oldDataVersionDefine != null)
			{
				DataVersionDefine newestDataVersionDefine = GetNewestDataRecord(oldDataVersionDefine.TaskId, oldDataVersionDefine.DataAreaCode, oldDataVersionDefine.MasterKeys);
				return oldDataVersionDefine.VersionId == newestDataVersionDefine.VersionId;
			}

			throw new Exception("版本ID所在的版本记录在数据库中不存在！");
		}

		/// <summary>
		/// 获取最新版本记录
		/// </summary>
		/// <returns></returns>
		public DataVersionDefine GetNewestDataRecord(int taskId, string dataAreaCode, string masterKeys)
		{
			// Returns the highest-index version of the group and creates and stores a first
			// version when the group has none, so a caller never gets null. A null or empty
			// masterKeys makes the list query throw before anything is written.
			List<DataVersionDefine> dataVersionDefines = GetDataVersionDefinesDesc(taskId, dataAreaCode, masterKeys);
			if (dataVersionDefines != null && dataVersionDefines.Count > 0)
			{
				// Element 0 holds the highest VERSION_INDEX because of the descending order.
				return dataVersionDefines[0];
			}

			DataVersionDefine mDataVersionDefine = new DataVersionDefine();
			// The new id comes from the TASK_VERSION parameter-table sequence, not from
			// SEQ_DATAMULTIVERSION; InsertDataVersion keeps it as long as it is at least 1.
			mDataVersionDefine.VersionId = ParamTableProvider.GetSeqValueForNext(ParamTableType.TASK_VERSION);
			mDataVersionDefine.TaskId = taskId;
			mDataVersionDefine.DataAreaCode = dataAreaCode;
			mDataVersionDefine.MasterKeys = masterKeys;
			// The group is known to be empty here, so the maximum is 0 and the first version gets
			// index 1 and the title "第1版本".
			mDataVersionDefine.VersionIndex = GetMaxVersionIndex(taskId, dataAreaCode, masterKeys) + 1;
			mDataVersionDefine.VersionTime = DateTime.Now;
			mDataVersionDefine.VersionTitle = string.Format("第{0}版本", mDataVersionDefine.VersionIndex);
			// The insert result is not checked; the object is returned whether or not the row was
			// stored.
			InsertDataVersion(mDataVersionDefine);

			return mDataVersionDefine;
		}
		#endregion

		#region 构造固定表版本表
		/// <summary>
		/// 创建固定表增量数据表
		/// </summary>
		/// <returns></returns>
		public bool CreateFixedIncrementTable()
		{
			// As with the version table, an existing table returns true at once and is left as it
			// is.
			if (DboManager.TableExsist(GetFixedDataIncrmtTableName()))
			{
				return true;
			}

			// Six columns carry IsKey: VERSION_ID, FORM_ID, DATAREGION_ID, DATALINK_ID,
			// DIMENSION_DATA and DATA_FROM_VERID. The composite primary key built below covers all
			// six, so two rows may differ in DIMENSION_DATA or DATA_FROM_VERID alone.
			Dictionary<string, FieldItem> keyValuePairs = new Dictionary<string, FieldItem>();
			#region 数据版本Id[联合主键]
			FieldItem anItem = new FieldItem();
			anItem.ColumnDbName = "VERSION_ID";
			anItem.ColumnName = "数据版本ID（联合逐渐之一）";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 表单Id[联合主键]
			anItem = new FieldItem();
			anItem.ColumnDbName = "FORM_ID";
			anItem.ColumnName = "表单ID（联合主键之二）";
			anItem.DbDataType = DataType.Integer;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 数据区域Id[联合主键]
			anItem = new FieldItem();
			anItem.ColumnDbName = "DATAREGION_ID";
			anItem.ColumnName = "数据区域ID（联合主键之三）";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 数据链接Id[联合主键]
			anItem = new FieldItem();
			anItem.ColumnDbName = "DATALINK_ID";
			anItem.ColumnName = "数据链接ID（联合主键之四）";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 维度定义数据[联合主键]
			anItem = new FieldItem();
			anItem.ColumnDbName = "DIMENSION_DATA";
			anItem.ColumnName = "维度定义数据（联合主键之五）";
			anItem.DbDataType = DataType.VarChar;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 原始数据
			// ORIGINAL_DATA and DESC_DATA are CLOB columns, so no size is set, and both may be
			// NULL.
			anItem = new FieldItem();
			anItem.ColumnDbName = "ORIGINAL_DATA";
			anItem.ColumnName = "操作前的原始数据";
			anItem.DbDataType = DataType.CLOB;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 描述数据
			anItem = new FieldItem();
			anItem.ColumnDbName = "DESC_DATA";
			anItem.ColumnName = "描述数据";
			anItem.DbDataType = DataType.CLOB;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 版本Id
			anItem = new FieldItem();
			// Declared NOT NULL and part of the key; the IsAll=false queries below keep only rows
			// where this column is NULL, empty or 0.
			anItem.ColumnDbName = "DATA_FROM_VERID";
			anItem.ColumnName = "用于存储该记录是从那个版本增加的";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 时间戳
			anItem = new FieldItem();
			anItem.ColumnDbName = "UPDATETIME";
			anItem.ColumnName = "时间戳";
			anItem.DbDataType = DataType.TimeStamp;
			anItem.ColumnSize = 0;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			try
			{
				// Table creation and constraint creation share one try block, so a failure in any
				// of them gives false.
				DboManager.CreateTable(GetFixedDataIncrmtTableName(), keyValuePairs);

				TableDescribe tableDescribe = new TableDescribe();
				tableDescribe.Name = GetFixedDataIncrmtTableName();

				#region 设置主键
				// Here the loop gathers the six key columns into one comma-separated list for
				// PK_SYS_FIXEDDATAINCREMENT.
				List<string> keys = new List<string>();
				foreach (KeyValuePair<string, FieldItem> keyItem in keyValuePairs)
				{
					if (!keyItem.Value.IsKey)
					{
						continue;
					}

					keys.Add(keyItem.Value.ColumnDbName);
				}

				string keyString = string.Join(",", keys.ToArray());
				if (!string.IsNullOrEmpty(keyString))
				{
					DboManager.AddConstraint("PK_" + GetFixedDataIncrmtTableName(), ConstraintType.PK, tableDescribe, keyString);
				}
				#endregion

				#region 添加索引
				//数据版本Id
				DboManager.AddConstraint("IDX_FIXED_" + "VERSION_ID", ConstraintType.Index, tableDescribe, "VERSION_ID");		
				//表单Id
				DboManager.AddConstraint("IDX_FIXED_" + "FORM_ID", ConstraintType.Index, tableDescribe, "FORM_ID");     
				//数据区域Id
				DboManager.AddConstraint("IDX_FIXED_" + "DATAREGION_ID", ConstraintType.Index, tableDescribe, "DATAREGION_ID");
				//数据链接Id
				DboManager.AddConstraint("IDX_FIXED_" + "DATALINK_ID", ConstraintType.Index, tableDescribe, "DATALINK_ID");
				#endregion

			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 清理掉固定表版本表的所有记录
		/// </summary>
		/// <returns></returns>
		public bool ClearFixedIncrementTable()
		{
			// Unlike ClearDataVersionTable there is no existence check, so the delete runs even
			// when the table is missing. An empty table yields false because no row was deleted.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			return iDao.ExecuteNonQuery(sqlBuilder.ToString()) > 0;
		}

		/// <summary>
		/// 插入固定表增量记录定义
		/// </summary>
		/// <param name="mFixedTableIncrmtDefine"></param>
		/// <returns></returns>
		public bool InsertFixedIncrement(FixedDataIncrmtDefine mFixedTableIncrmtDefine)
		{
			// No key value is generated here: the caller supplies VersionId and the other key
			// fields, and a duplicate of the six-column key is rejected by the primary key.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" insert into ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append("(");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(") values (");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(true));
			sqlBuilder.Append(")");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			bool result = iDao.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetFixedTableParas(iDao, mFixedTableIncrmtDefine)) > 0;
			return result;
		}

		/// <summary>
		/// 插入多个固定表增量记录定义
		/// </summary>
		/// <param name="mFixedTableIncrmtDefines"></param>
		/// <returns></returns>
		public bool InsertFixedIncrements(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines)
		{
			// A single statement text is shared by all items; GetFixedTableParas builds one
			// parameter set per item for the bulk call, and true means the reported count is above
			// zero.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" insert into ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append("(");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(") values (");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(true));
			sqlBuilder.Append(")");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IBulkOps bulkOps = iDao.ForBulkOps();
			bool result = bulkOps.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetFixedTableParas(iDao, mFixedTableIncrmtDefines)) > 0;
			return result;
		}

		/// <summary>
		/// 更新固定表增量记录定义
		/// </summary>
		/// <param name="mFixedTableIncrmtDefine"></param>
		/// <returns></returns>
		public bool UpdateFixedIncrement(FixedDataIncrmtDefine mFixedTableIncrmtDefine)
		{
			// DATA_FROM_VERID is part of the primary key but not of this WHERE clause, so all rows
			// sharing the other five key values are updated together.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" update ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" set ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfUpdate());
			sqlBuilder.Append(" where ");
			// Addressed by version, form, region, link and dimension data.
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATALINK_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DIMENSION_DATA");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetFixedTableParas(iDao, mFixedTableIncrmtDefine)) > 0;
		}

		/// <summary>
		/// 更新固定表增量记录定义
		/// </summary>
		/// <param name="mFixedTableIncrmtDefines"></param>
		/// <returns></returns>
		public bool UpdateFixedIncrement(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines)
		{
			// Same WHERE clause as the single-item update, run once per item through the bulk
			// interface.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" update ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" set ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfUpdate());
			sqlBuilder.Append(" where ");
			// Each item updates its own row, addressed by version, form, region, link and
			// dimension data.
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATALINK_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DIMENSION_DATA");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IBulkOps bulkOps = iDao.ForBulkOps();
			bool result = bulkOps.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetFixedTableParas(iDao, mFixedTableIncrmtDefines)) > 0;
			return result;
		}

		/// <summary>
		/// 删除一个固定表记录
		/// </summary>
		/// <param name="mFixedTableIncrmtDefine"></param>
		/// <returns></returns>
		public bool DeleteFixedIncrement(FixedDataIncrmtDefine mFixedTableIncrmtDefine)
		{
			// Delegates to the four-id overload, so DimensionData is not used: every row sharing
			// version, form, region and link is deleted, whatever its dimension data.
			return this.DeleteFixedIncrement(
					mFixedTableIncrmtDefine.VersionId,
					mFixedTableIncrmtDefine.FormId,
					mFixedTableIncrmtDefine.DataRegionId,
					mFixedTableIncrmtDefine.DataLinkId
				);
		}

		/// <summary>
		/// 删除多个固定表记录
		/// </summary>
		/// <param name="mFixedTableIncrmtDefines"></param>
		/// <returns></returns>
		public bool DeleteFixedIncrements(List<FixedDataIncrmtDefine> mFixedTableIncrmtDefines)
		{
			// Deletes item by item, one statement each, and tries every item even after one fails.
			// The result is false when any single delete removed no row; an empty list gives true.
			List<bool> results = new List<bool>();
			foreach (FixedDataIncrmtDefine mFixedTableIncrmtDefine in mFixedTableIncrmtDefines)
			{
				results.Add(DeleteFixedIncrement(mFixedTableIncrmtDefine));
			}

			return!results.Contains(false);
		}

		/// <summary>
		/// 删除一个固定表记录
		/// </summary>
		/// <param name="mVersionId"></param>
		/// <param name="mFormId"></param>
		/// <param name="mDataRegionId"></param>
		/// <param name="mDataLinkId"></param>
		/// <returns></returns>
		public bool DeleteFixedIncrement(int mVersionId, int mFormId, int mDataRegionId, int mDataLinkId)
		{
			// Removes all rows for one version, form, region and link, across every DIMENSION_DATA
			// and DATA_FROM_VERID value; true when at least one row was removed.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATALINK_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, mVersionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.Int32, mFormId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, mDataRegionId));
			paraList.Add(iDao.CreateParameter("DATALINK_ID", DbType.Int32, mDataLinkId));
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), paraList.ToArray()) > 0;
		}

		/// <summary>
		/// 删除固定表版本上的所有增量记录
		/// </summary>
		/// <param name="mVersionId"></param>
		/// <returns></returns>
		public bool DeleteFixedIncrements(int mVersionId)
		{
			// Clears every fixed increment row of one version; false when the version had none.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");


			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, mVersionId));
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), paraList.ToArray()) > 0;
		}

		/// <summary>
		/// 删除多个固定表版本上的所有增量记录
		/// </summary>
		/// <param name="mVersionIds"></param>
		/// <returns></returns>
		public bool DeleteFixedIncrements(int[] mVersionIds)
		{
			// An empty array returns false before the IN list is built. Ids are inlined as
			// literals, so {10000, 10003} gives " VERSION_ID IN (10000,10003) ".
			if (mVersionIds.Length <= 0)
			{
				return false;
			}

			List<string> versionIds = new List<string>();
			foreach (int versionId in mVersionIds)
			{
				versionIds.Add(versionId.ToString());
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" DELETE FROM ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" WHERE ");
			sqlBuilder.AppendFormat(" {0} IN ({1}) ", "VERSION_ID", string.Join(",", versionIds.ToArray()));

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			return iDao.ExecuteNonQuery(sqlBuilder.ToString()) > 0;
		}

		/// <summary>
		/// 是否存在增量记录
		/// </summary>
		/// <param name="mFixedTableIncrmtDefine"></param>
		/// <returns></returns>
		public bool IsExistDataRecord(FixedDataIncrmtDefine mFixedTableIncrmtDefine)
		{
			// A missing table means no record, so false is returned without querying. The match
			// uses five of the six key columns; DATA_FROM_VERID is left out, so a row from any
			// source version counts.
			if (!DboManager.TableExsist(GetFixedDataIncrmtTableName()))
			{
				return false;
			}
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select count(*) from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATALINK_ID");				// = :DATALINK_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DIMENSION_DATA");		  // = :DIMENSION_DATA

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, mFixedTableIncrmtDefine.VersionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.Int32, mFixedTableIncrmtDefine.FormId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, mFixedTableIncrmtDefine.DataRegionId));
			paraList.Add(iDao.CreateParameter("DATALINK_ID", DbType.Int32, mFixedTableIncrmtDefine.DataLinkId));
			paraList.Add(iDao.CreateParameter("DIMENSION_DATA", DbType.String, mFixedTableIncrmtDefine.DimensionData));

			object objectValue = iDao.ExecuteScalar(sqlBuilder.ToString(), paraList.ToArray());
			if (objectValue == null || objectValue.Equals(DBNull.Value))
			{
				return false;
			}
			try
			{
				return int.Parse(objectValue.ToString()) > 0;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// 根据数据版本ID和数据链接ID一次性查询出该版本上的所有增量记录定义
		/// </summary>
		/// <param name="dataVersionId"></param>
		/// <param name="dataLinkId"></param>
		/// <returns></returns>
		public List<FixedDataIncrmtDefine> QueryFixedDataIncrmtDefines(int dataVersionId, int dataLinkId)
		{
			// Fetches every row for one version and data link across all forms and regions. All
			// rows share the same VERSION_ID, so the ORDER BY does not fix their order among
			// themselves.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" SELECT ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(" FROM ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" WHERE ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");	//		=:VERSION_ID 
			sqlBuilder.Append(" AND ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATALINK_ID"); //		=:DATALINK_ID
			sqlBuilder.Append(" ORDER BY ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, dataVersionId));
			paraList.Add(iDao.CreateParameter("DATALINK_ID", DbType.Int32, dataLinkId));

			List<FixedDataIncrmtDefine> results = new List<FixedDataIncrmtDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				while (iDataReader.Read())
				{
					FixedDataIncrmtDefine aFixedTableIncrmtDefine = new FixedDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FixedTableIncrmtDefine(iDataReader, ref aFixedTableIncrmtDefine);
					results.Add(aFixedTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// 获取固定表记录定义
		/// </summary>
		/// <param name="versionId"></param>
		/// <param name="formId"></param>
		/// <param name="dataRegionId"></param>
		/// <param name="dataLinkId"></param>
		/// <returns></returns>
		public FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId)
		{
			// Without DIMENSION_DATA several rows can match; only the first one the reader returns
			// is mapped, and null comes back when none match.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATALINK_ID");				// = :DATALINK_ID

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.Int32, formId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, dataRegionId));
			paraList.Add(iDao.CreateParameter("DATALINK_ID", DbType.Int32, dataLinkId));

			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				if (iDataReader.Read())
				{
					FixedDataIncrmtDefine aFixedTableIncrmtDefine = new FixedDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FixedTableIncrmtDefine(iDataReader, ref aFixedTableIncrmtDefine);
					return aFixedTableIncrmtDefine;
				}
			}
			return null;
		}

		/// <summary>
		/// 获取固定表记录定义
		/// </summary>
		/// <param name="versionId"></param>
		/// <param name="formId"></param>
		/// <param name="dataRegionId"></param>
		/// <param name="dataLinkId"></param>
		/// <param name="dimensionData"></param>
		/// <returns></returns>
		public FixedDataIncrmtDefine GetFixedTableIncrmtDefine(int versionId, int formId, int dataRegionId, int dataLinkId, string dimensionData)
		{
			// Adds DIMENSION_DATA to the filter but still maps only the first row, since rows that
			// differ only in DATA_FROM_VERID can also match.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATALINK_ID");				// = :DATALINK_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DIMENSION_DATA");			// = :DIMENSION_DATA

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.Int32, formId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, dataRegionId));
			paraList.Add(iDao.CreateParameter("DATALINK_ID", DbType.Int32, dataLinkId));
			paraList.Add(iDao.CreateParameter("DIMENSION_DATA", DbType.String, dimensionData));

			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				if (iDataReader.Read())
				{
					FixedDataIncrmtDefine aFixedTableIncrmtDefine = new FixedDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FixedTableIncrmtDefine(iDataReader, ref aFixedTableIncrmtDefine);
					return aFixedTableIncrmtDefine;
				}
			}
			return null;
		}

		/// <summary>
		/// With IsAll true every row of the version, form and region comes back; with IsAll false
		/// only rows whose DATA_FROM_VERID is NULL, empty or 0. An empty result is an empty list,
		/// never null.
		/// </summary>
		public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, int formId, int dataRegionId, bool IsAll)
		{
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat("( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.String, formId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.String, dataRegionId));

			List<FixedDataIncrmtDefine> results = new List<FixedDataIncrmtDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				while (iDataReader.Read())
				{
					FixedDataIncrmtDefine aFixedTableIncrmtDefine = new FixedDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FixedTableIncrmtDefine(iDataReader, ref aFixedTableIncrmtDefine);
					results.Add(aFixedTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// Same as the overload above without the region filter, so rows from every region of the
		/// form come back.
		/// </summary>
		public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, int formId, bool IsAll)
		{
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat("( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.String, formId));

			List<FixedDataIncrmtDefine> results = new List<FixedDataIncrmtDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				while (iDataReader.Read())
				{
					FixedDataIncrmtDefine aFixedTableIncrmtDefine = new FixedDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FixedTableIncrmtDefine(iDataReader, ref aFixedTableIncrmtDefine);
					results.Add(aFixedTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// Throws for ids below 1; otherwise returns every row of the version, or only the rows
		/// without a source version when IsAll is false.
		/// </summary>
		public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int versionId, bool IsAll)
		{
			if (versionId < 1)
			{
				throw new Exception("版本Id为空！");
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat("( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IDaParameter paraId = iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId);

			List<FixedDataIncrmtDefine> results = new List<FixedDataIncrmtDefine>();
			// The single parameter is passed on its own because this query has only the VERSION_ID
			// placeholder.
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraId))
			{
				while (iDataReader.Read())
				{
					FixedDataIncrmtDefine aFixedTableIncrmtDefine = new FixedDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FixedTableIncrmtDefine(iDataReader, ref aFixedTableIncrmtDefine);
					results.Add(aFixedTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// An empty array returns an empty list before querying, since "in ( )" with no ids is not
		/// valid SQL. Ids are written into the statement as literals, and sorting by VERSION_ID
		/// keeps rows of one version together.
		/// </summary>
		public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int[] versionIds, bool IsAll)
		{
			List<FixedDataIncrmtDefine> results = new List<FixedDataIncrmtDefine>();
			if (versionIds.Length == 0)
			{
				return results;
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.Append("VERSION_ID");
			sqlBuilder.Append(" in ( ");
			List<string> ids = new List<string>();
			foreach (int id in versionIds)
			{
				ids.Add(id.ToString());
			}

			string idString = string.Join(",", ids.ToArray());
			sqlBuilder.Append(idString);
			sqlBuilder.Append(" ) ");

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat("( {0} is null or {0}='' or {0}=0 ) ", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString()))
			{
				while (iDataReader.Read())
				{
					FixedDataIncrmtDefine aFixedTableIncrmtDefine = new FixedDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FixedTableIncrmtDefine(iDataReader, ref aFixedTableIncrmtDefine);
					results.Add(aFixedTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// Combines the inlined version list with a bound FORM_ID; only that one parameter is
		/// passed because the ids are literals.
		/// </summary>
		public List<FixedDataIncrmtDefine> GetFixedTableIncrmtDefines(int[] versionIds, int formId, bool IsAll)
		{
			List<FixedDataIncrmtDefine> results = new List<FixedDataIncrmtDefine>();
			if (versionIds.Length == 0)
			{
				return results;
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFixedTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFixedDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.Append("VERSION_ID");
			sqlBuilder.Append(" in ( ");
			List<string> ids = new List<string>();
			foreach (int id in versionIds)
			{
				ids.Add(id.ToString());
			}

			string idString = string.Join(",", ids.ToArray());
			sqlBuilder.Append(idString);
			sqlBuilder.Append(" ) ");

			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat(" ( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");


			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IDaParameter paraFormId = iDao.CreateParameter("FORM_ID", DbType.Int32, formId);
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraFormId))
			{
				while (iDataReader.Read())
				{
					FixedDataIncrmtDefine aFixedTableIncrmtDefine = new FixedDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FixedTableIncrmtDefine(iDataReader, ref aFixedTableIncrmtDefine);
					results.Add(aFixedTableIncrmtDefine);
				}
			}
			return results;
		}
		#endregion

		#region 构造浮动表版本表
		/// <summary>
		/// 创建浮动表增量数据表
		/// </summary>
		/// <returns></returns>
		public bool CreateFloatTableIncrementTable()
		{
			// The key columns here are VERSION_ID, FORM_ID, DATAREGION_ID, ROW_KEYS and
			// DATA_FROM_VERID, five in all, which PK_SYS_FLOATDATAINCREMENT covers; OPERATE_TYPE
			// and ORIGINAL_DATA are not part of it.
			if (DboManager.TableExsist(GetFloatDataIncrmtTableName()))
			{
				return true;
			}

			Dictionary<string, FieldItem> keyValuePairs = new Dictionary<string, FieldItem>();
			#region 数据版本Id[联合主键]
			FieldItem anItem = new FieldItem();
			anItem.ColumnDbName = "VERSION_ID";
			anItem.ColumnName = "数据版本ID（联合主键之一）";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 表单Id[联合主键]
			anItem = new FieldItem();
			anItem.ColumnDbName = "FORM_ID";
			anItem.ColumnName = "表单ID（联合主键之二）";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 数据区域Id[联合主键]
			anItem = new FieldItem();
			anItem.ColumnDbName = "DATAREGION_ID";
			anItem.ColumnName = "数据区域ID（联合主键之三）";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 行记录主键[联合主键]
			/// <summary> 
			/// 表示浮动表记录的所有行主键字段， 
			/// 用于和 VERSION_ID、FORM_ID、DATAREGION_ID 构成联合主键 
			/// </summary> 
			anItem = new FieldItem();
			anItem.ColumnDbName = "ROW_KEYS";
			anItem.ColumnName = "浮动行记录主键（联合主键之四）";
			anItem.DbDataType = DataType.VarChar;
			anItem.ColumnSize = 200;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 操作类型
			/// <summary> 
			/// 用于标记该记录是通过DMLOperator输入、修改、删除的
			/// </summary> 
			anItem = new FieldItem();
			// NOT NULL, so every inserted increment must carry an operation code.
			anItem.ColumnDbName = "OPERATE_TYPE";
			anItem.ColumnName = "操作类型(0:未知操作,1:插入,2:修改,3:删除)";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 1;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 原始数据
			anItem = new FieldItem();
			anItem.ColumnDbName = "ORIGINAL_DATA";
			anItem.ColumnName = "操作前的原始数据";
			anItem.DbDataType = DataType.CLOB;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 版本Id
			anItem = new FieldItem();
			anItem.ColumnDbName = "DATA_FROM_VERID";
			anItem.ColumnName = "用于存储该记录是从那个版本增加的";
			anItem.DbDataType = DataType.Integer;
			anItem.ColumnSize = 2;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = false;
			anItem.IsKey = true;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			#region 时间戳
			anItem = new FieldItem();
			anItem.ColumnDbName = "UPDATETIME";
			anItem.ColumnName = "时间戳";
			anItem.DbDataType = DataType.TimeStamp;
			anItem.ColumnSize = 0;
			anItem.NumericPrecision = 0;
			anItem.NumericScale = 0;
			anItem.AllowDBNull = true;
			anItem.IsKey = false;
			keyValuePairs.Add(anItem.ColumnDbName, anItem);
			#endregion

			try
			{
				DboManager.CreateTable(GetFloatDataIncrmtTableName(), keyValuePairs);

				TableDescribe tableDescribe = new TableDescribe();
				tableDescribe.Name = GetFloatDataIncrmtTableName();

				#region 设置主键
				// As for the fixed table, the loop turns the IsKey columns into one
				// comma-separated composite key.
				List<string> keys = new List<string>();
				foreach (KeyValuePair<string, FieldItem> keyItem in keyValuePairs)
				{
					if (!keyItem.Value.IsKey)
					{
						continue;
					}

					keys.Add(keyItem.Value.ColumnDbName);
				}

				string keyString = string.Join(",", keys.ToArray());
				if (!string.IsNullOrEmpty(keyString))
				{
					DboManager.AddConstraint("PK_" + GetFloatDataIncrmtTableName(), ConstraintType.PK, tableDescribe, keyString);
				}
				#endregion

				#region 添加索引
				//数据版本Id
				DboManager.AddConstraint("IDX_FLOAT_" + "VERSION_ID", ConstraintType.Index, tableDescribe, "VERSION_ID");     
				//表单Id
				DboManager.AddConstraint("IDX_FLOAT_" + "FORM_ID", ConstraintType.Index, tableDescribe, "FORM_ID"); 
				//数据区域Id
				DboManager.AddConstraint("IDX_FLOAT_" + "DATAREGION_ID", ConstraintType.Index, tableDescribe, "DATAREGION_ID");
				//行记录主键
				DboManager.AddConstraint("IDX_FLOAT_" + "ROW_KEYS", ConstraintType.Index, tableDescribe, "ROW_KEYS");
				#endregion

			}
			catch
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// Empties the floating-row increment table; like ClearFixedIncrementTable it has no
		/// existence check and returns false when nothing was deleted.
		/// </summary>
		public bool ClearFloatTableIncrementTable ()
		{
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			return iDao.ExecuteNonQuery(sqlBuilder.ToString()) > 0;
		}

		/// <summary>
		/// 插入浮动表增量记录定义
		/// </summary>
		/// <param name="mFloatTableIncrmtDefine"></param>
		/// <returns></returns>
		public bool InsertFloatTableIncrement(FloatDataIncrmtDefine mFloatTableIncrmtDefine)
		{
			// Column list, placeholders and parameters come from the float-table helpers; the row
			// key and source version must be set by the caller, since nothing is generated here.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" insert into ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append("(");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(") values (");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(true));
			sqlBuilder.Append(")");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			bool result = iDao.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetFloatTableParas(iDao, mFloatTableIncrmtDefine)) > 0;
			return result;
		}

		/// <summary>
		/// 插入浮动表增量记录定义
		/// </summary>
		/// <param name="mFloatTableIncrmtDefines"></param>
		/// <returns></returns>
		public bool InsertFloatTableIncrements(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines)
		{
			// Bulk variant: one statement text and one parameter set per item; true when the
			// reported count is above zero.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" insert into ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append("(");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(") values (");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(true));
			sqlBuilder.Append(")");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IBulkOps bulkOps = iDao.ForBulkOps();
			bool result = bulkOps.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetFloatTableParas(iDao, mFloatTableIncrmtDefines)) > 0;
			return result;
		}

		/// <summary>
		/// 更新浮动表增量记录定义
		/// </summary>
		/// <param name="mFloatTableIncrmtDefine"></param>
		/// <returns></returns>
		public bool UpdateFloatTableIncrement(FloatDataIncrmtDefine mFloatTableIncrmtDefine)
		{
			// Rows are addressed by version, form, region and ROW_KEYS; DATA_FROM_VERID is not in
			// the WHERE clause, so every source-version row for that row key is updated.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" update ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" set ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfUpdate());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "ROW_KEYS");				// = :ROW_KEYS

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetFloatTableParas(iDao, mFloatTableIncrmtDefine)) > 0;
		}

		/// <summary>
		/// 更新浮动表增量记录定义
		/// </summary>
		/// <param name="mFloatTableIncrmtDefines"></param>
		/// <returns></returns>
		public bool UpdateFloatTableIncrements(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines)
		{
			// Bulk form of the update above, with the same WHERE clause for each item.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" update ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" set ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfUpdate());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "ROW_KEYS");				// = :ROW_KEYS

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IBulkOps bulkOps = iDao.ForBulkOps();
			bool result = bulkOps.ExecuteNonQuery(sqlBuilder.ToString(), DataMultiVerHelper.GetFloatTableParas(iDao, mFloatTableIncrmtDefines)) > 0;
			return result;
		}

		/// <summary>
		/// 删除浮动表增量记录定义
		/// </summary>
		/// <param name="mFloatTableIncrmtDefine"></param>
		/// <returns></returns>
		public bool DeleteFloatTableIncrement(FloatDataIncrmtDefine mFloatTableIncrmtDefine)
		{
			// Builds its own statement from the object's four fields instead of calling the
			// four-argument overload; the two produce the same SQL text and parameters.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");

			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");

			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");

			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "ROW_KEYS");				// = :ROW_KEYS

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, mFloatTableIncrmtDefine.VersionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.Int32, mFloatTableIncrmtDefine.FormId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, mFloatTableIncrmtDefine.DataRegionId));
			paraList.Add(iDao.CreateParameter("ROW_KEYS", DbType.String, mFloatTableIncrmtDefine.RowKeys));
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), paraList.ToArray()) > 0;
		}

		/// <summary>
		/// 删除浮动表增量记录
		/// </summary>
		/// <param name="mFloatTableIncrmtDefines"></param>
		/// <returns></returns>
		public bool DeleteFloatTableIncrements(List<FloatDataIncrmtDefine> mFloatTableIncrmtDefines)
		{
			// Same item-by-item rule as DeleteFixedIncrements: every item is tried, any zero-row
			// delete makes the result false, and an empty list gives true.
			List<bool> results = new List<bool>();
			foreach (FloatDataIncrmtDefine mFloatTableIncrmtDefine in mFloatTableIncrmtDefines)
			{
				results.Add(DeleteFloatTableIncrement(mFloatTableIncrmtDefine));
			}

			return !results.Contains(false);
		}

		/// <summary>
		/// 删除浮动表增量记录
		/// </summary>
		/// <param name="mVersionId"></param>
		/// <param name="mFormId"></param>
		/// <param name="mDataRegionId"></param>
		/// <param name="mRowKeys"></param>
		/// <returns></returns>
		public bool DeleteFloatTableIncrement(int mVersionId, int mFormId, int mDataRegionId, string mRowKeys)
		{
			// True when at least one row matched; rows with any DATA_FROM_VERID for that row key
			// are all removed.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "ROW_KEYS");				// = :ROW_KEYS

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, mVersionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.Int32, mFormId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, mDataRegionId));
			paraList.Add(iDao.CreateParameter("ROW_KEYS", DbType.String, mRowKeys));
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), paraList.ToArray()) > 0;
		}

		/// <summary>
		/// 删除浮动表版本上的所有记录
		/// </summary>
		/// <param name="versionId"></param>
		/// <returns></returns>
		public bool DeleteFloatTableIncrements(int versionId)
		{
			// Removes all floating-row increments of one version; false when there were none.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");


			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));
			return iDao.ExecuteNonQuery(sqlBuilder.ToString(), paraList.ToArray()) > 0;
		}

		/// <summary>
		/// 删除浮动表多个版本上的所有记录
		/// </summary>
		/// <param name="versionIds"></param>
		/// <returns></returns>
		public bool DeleteFloatTableIncrements(int[] versionIds)
		{
			// An empty array returns false before the IN list is built; ids are inlined as
			// literals.
			if (versionIds.Length <= 0)
			{
				return false;
			}

			List<string> versionIdStrs = new List<string>();
			foreach (int versionId in versionIds)
			{
				versionIdStrs.Add(versionId.ToString());
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" delete from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {0} IN ({1})", "VERSION_ID", string.Join(",", versionIdStrs.ToArray()));

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			return iDao.ExecuteNonQuery(sqlBuilder.ToString()) > 0;
		}

		/// <summary>
		/// 是否存在增量记录
		/// </summary>
		/// <param name="mFloatTableIncrmtDefine"></param>
		/// <returns></returns>
		public bool IsExistDataRecord(FloatDataIncrmtDefine mFloatTableIncrmtDefine)
		{
			// Unlike the fixed-table check, this one queries without first testing that the table
			// exists, and DATA_FROM_VERID is not compared.
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select count(*) from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "ROW_KEYS");				// = :ROW_KEYS

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, mFloatTableIncrmtDefine.VersionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.Int32, mFloatTableIncrmtDefine.FormId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, mFloatTableIncrmtDefine.DataRegionId));
			paraList.Add(iDao.CreateParameter("ROW_KEYS", DbType.String, mFloatTableIncrmtDefine.RowKeys));

			object objectValue = iDao.ExecuteScalar(sqlBuilder.ToString(), paraList.ToArray());
			if (objectValue == null || objectValue.Equals(DBNull.Value))
			{
				return false;
			}
			try
			{
				return int.Parse(objectValue.ToString()) > 0;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Throws for ids below 1 and returns null both when the table is missing and when no row
		/// matches, so the result alone does not tell the two cases apart.
		/// </summary>
		public FloatDataIncrmtDefine GetFloatTableIncrmtDefine(int versionId, int formId, int dataRegionId, string rowKeys)
		{
			if (versionId < 1)
			{
				throw new Exception("版本Id为空！");
			}

			if (!DboManager.TableExsist(GetFloatDataIncrmtTableName()))
			{
				return null;
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "ROW_KEYS");				// = :ROW_KEYS

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.String, formId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, dataRegionId));
			paraList.Add(iDao.CreateParameter("ROW_KEYS", DbType.String, rowKeys));

			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				if (iDataReader.Read())
				{
					FloatDataIncrmtDefine aFloatTableIncrmtDefine = new FloatDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FloatTableIncrmtDefine(iDataReader, ref aFloatTableIncrmtDefine);
					return aFloatTableIncrmtDefine;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null, not an empty list, when the table is missing, so callers must test for
		/// null before iterating; an existing table with no matches gives an empty list.
		/// </summary>
		public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, int dataRegionId, bool IsAll)
		{
			if (versionId < 1)
			{
				throw new Exception("版本Id为空！");
			}

			if (!DboManager.TableExsist(GetFloatDataIncrmtTableName()))
			{
				return null;
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "DATAREGION_ID");			// = :DATAREGION_ID

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat("( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.String, formId));
			paraList.Add(iDao.CreateParameter("DATAREGION_ID", DbType.Int32, dataRegionId));

			List<FloatDataIncrmtDefine> results = new List<FloatDataIncrmtDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				while (iDataReader.Read())
				{
					FloatDataIncrmtDefine aFloatTableIncrmtDefine = new FloatDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FloatTableIncrmtDefine(iDataReader, ref aFloatTableIncrmtDefine);
					results.Add(aFloatTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// Same as above without the region filter; the same null-when-the-table-is-missing rule
		/// holds.
		/// </summary>
		public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, int formId, bool IsAll)
		{
			if (versionId < 1)
			{
				throw new Exception("版本Id为空！");
			}

			if (!DboManager.TableExsist(GetFloatDataIncrmtTableName()))
			{
				return null;
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 
			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat("( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			List<IDaParameter> paraList = new List<IDaParameter>();
			paraList.Add(iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId));
			paraList.Add(iDao.CreateParameter("FORM_ID", DbType.String, formId));

			List<FloatDataIncrmtDefine> results = new List<FloatDataIncrmtDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraList.ToArray()))
			{
				while (iDataReader.Read())
				{
					FloatDataIncrmtDefine aFloatTableIncrmtDefine = new FloatDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FloatTableIncrmtDefine(iDataReader, ref aFloatTableIncrmtDefine);
					results.Add(aFloatTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// Unlike the two overloads above there is no table existence check, so the result is a
		/// list (possibly empty) unless the query itself throws.
		/// </summary>
		public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int versionId, bool IsAll)
		{
			if (versionId < 1)
			{
				throw new Exception("版本Id为空！");
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat("( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IDaParameter paraId = iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId);
			List<FloatDataIncrmtDefine> results = new List<FloatDataIncrmtDefine>();
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraId))
			{
				while (iDataReader.Read())
				{
					FloatDataIncrmtDefine aFloatTableIncrmtDefine = new FloatDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FloatTableIncrmtDefine(iDataReader, ref aFloatTableIncrmtDefine);
					results.Add(aFloatTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// An empty array gives an empty list without a query; ids are inlined and the rows come
		/// back ordered by VERSION_ID.
		/// </summary>
		public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int[] versionIds, bool IsAll)
		{
			List<FloatDataIncrmtDefine> results = new List<FloatDataIncrmtDefine>();
			if (versionIds.Length == 0)
			{
				return results;
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.Append("VERSION_ID");
			sqlBuilder.Append(" in ( ");
			List<string> ids = new List<string>();
			foreach (int id in versionIds)
			{
				ids.Add(id.ToString());
			}

			string idString = string.Join(",", ids.ToArray());
			sqlBuilder.Append(idString);
			sqlBuilder.Append(" ) ");

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat("( {0} is null or {0}='' or {0}=0 ) ", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString()))
			{
				while (iDataReader.Read())
				{
					FloatDataIncrmtDefine aFloatTableIncrmtDefine = new FloatDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FloatTableIncrmtDefine(iDataReader, ref aFloatTableIncrmtDefine);
					results.Add(aFloatTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// Inlined version list plus a bound FORM_ID, which is the only parameter passed.
		/// </summary>
		public List<FloatDataIncrmtDefine> GetFloatTableIncrmtDefines(int[] versionIds, int formId, bool IsAll)
		{
			List<FloatDataIncrmtDefine> results = new List<FloatDataIncrmtDefine>();
			if (versionIds.Length == 0)
			{
				return results;
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.Append("VERSION_ID");
			sqlBuilder.Append(" in ( ");
			List<string> ids = new List<string>();
			foreach (int id in versionIds)
			{
				ids.Add(id.ToString());
			}

			string idString = string.Join(",", ids.ToArray());
			sqlBuilder.Append(idString);
			sqlBuilder.Append(" ) ");

			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "FORM_ID");					// = :FORM_ID

			if (!IsAll)
			{
				sqlBuilder.Append(" and ");
				sqlBuilder.AppendFormat(" ( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");
			}

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");


			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IDaParameter paraFormId = iDao.CreateParameter("FORM_ID", DbType.Int32, formId);
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraFormId))
			{
				while (iDataReader.Read())
				{
					FloatDataIncrmtDefine aFloatTableIncrmtDefine = new FloatDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FloatTableIncrmtDefine(iDataReader, ref aFloatTableIncrmtDefine);
					results.Add(aFloatTableIncrmtDefine);
				}
			}
			return results;
		}

		/// <summary>
		/// An iterator: nothing here runs until the caller starts enumerating, so even the
		/// versionId check throws on the first MoveNext rather than at the call. The
		/// DATA_FROM_VERID filter is always applied, matching IsAll false in the list overloads.
		/// </summary>
		public IEnumerable<FloatDataIncrmtDefine> YieldGetFloatTableIncrmtDefines(int versionId)
		{
			if (versionId < 1)
			{
				throw new Exception("版本Id为空！");
			}

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(" select ");
			sqlBuilder.Append(DataMultiVerHelper.GetFloatTableSqlStrOfInsert(false));
			sqlBuilder.Append(" from ");
			sqlBuilder.Append(GetFloatDataIncrmtTableName());
			sqlBuilder.Append(" where ");
			sqlBuilder.AppendFormat(" {1}={0}{1} ", DataMultiVerDAO.PARAS_FLAG, "VERSION_ID");				// = :VERSION_ID 

			sqlBuilder.Append(" and ");
			sqlBuilder.AppendFormat(" ( {0} is null or {0}='' or {0}=0 )", "DATA_FROM_VERID");

			sqlBuilder.Append(" order by ");
			sqlBuilder.Append("VERSION_ID");

			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			IDaParameter paraId = iDao.CreateParameter("VERSION_ID", DbType.Int32, versionId);

			// The using block spans the yields, so the reader stays open while the caller handles
			// each item and is closed when enumeration ends or the enumerator is disposed, which
			// foreach does.
			using (IDataReader iDataReader = iDao.ExecuteReader(sqlBuilder.ToString(), paraId))
			{
				while (iDataReader.Read())
				{
					FloatDataIncrmtDefine aFloatTableIncrmtDefine = new FloatDataIncrmtDefine();
					DataMultiVerHelper.DataReader2FloatTableIncrmtDefine(iDataReader, ref aFloatTableIncrmtDefine);
					yield return aFloatTableIncrmtDefine;
				}
			}
		}
		#endregion

		#region 静态辅助方法
		/// <summary>
		/// 数据版本表名
		/// </summary>
		/// <returns></returns>
		private static string GetDataVersionTableName()
		{
			// Table names are fixed; the constructor, the triggers, the Create methods and every
			// query use these three methods, while index names such as IDX_TASK_ID are built
			// separately from column names.
			return "SYS_DATAVERSION";
		}

		/// <summary>
		/// 固定表增量表名字
		/// </summary>
		/// <returns></returns>
		private static string GetFixedDataIncrmtTableName()
		{
			return "SYS_FIXEDDATAINCREMENT";
		}

		/// <summary>
		/// 浮动表增量表名字
		/// </summary>
		/// <returns></returns>
		private static string GetFloatDataIncrmtTableName()
		{
			return "SYS_FLOATDATAINCREMENT";
		}

		/// <summary>
		/// Reads the next SEQ_DATAMULTIVERSION value with a SELECT from dual, one round trip per
		/// call, so batch inserts make one query for each item lacking an id. A value drawn here is
		/// used up even if the following insert fails, so ids can have gaps, and a value beyond the
		/// Int32 range makes Convert.ToInt32 throw.
		/// </summary>
		private static int GetDataMultiVerSeqValueForNext()
		{
			IDao iDao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
			string sql = string.Format("select {0}.{1} from {2}",
				"SEQ_DATAMULTIVERSION", "nextval", "dual");
			return Convert.ToInt32(iDao.ExecuteScalar(sql));
		}
		#endregion
	}
}
