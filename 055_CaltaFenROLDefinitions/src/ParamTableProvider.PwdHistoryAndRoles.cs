/*
 * Creates two parameter tables on demand through DboManager: a password history table and a roles
 * table. Each method returns at once if its table already exists. Otherwise it builds a dictionary
 * of FieldItem column definitions keyed by database column name, creates the table from that
 * dictionary, then builds a primary key constraint from the columns flagged IsKey. The roles
 * method also indexes the role code column and inserts two seed rows through GetDAO. Constraint
 * names come from GetParmaryKeyName and GetIndexName of the same partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Library.DAO;
using CaltaFen.Library.Utilities;
using CaltaFen.ROL.Authority;
using CaltaFen.JavaLib;
using CaltaFen.Library.Security;
using CaltaFen.Library;

namespace CaltaFen.ROL.Definitions
{
	public partial class ParamTableProvider
	{
		/// <summary>
		/// Builds the password history table with a composite key of user and version, so each user
		/// and version pair can appear only once.
		/// </summary>
		private void CreateTablePwdHistory(string tableName)
		{
			// Returning early keeps the call repeatable: an existing table is left as it is, and
			// no constraint is added a second time.
			if (DboManager.TableExsist(tableName))
			{
				return;
			}
			// Keyed by ColumnDbName, so two columns with the same database name would make Add
			// throw before any table is created.
			Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
			FieldItem pwUriKey = new FieldItem()
			{
				ColumnDbName = "PW_USERKEY",
				ColumnName = "用户主键",
				DbDataType = DataType.INT,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = true
			};
			fields.Add(pwUriKey.ColumnDbName, pwUriKey);
			// Second key column; together with PW_USERKEY it forms the composite primary key built
			// below.
			FieldItem pwVersion = new FieldItem()
			{
				ColumnDbName = "PW_VERSON",
				ColumnName = "密码版本",
				DbDataType = DataType.INT,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = true
			};
			fields.Add(pwVersion.ColumnDbName, pwVersion);
			FieldItem pwData = new FieldItem()
			{
				ColumnDbName = "PW_DATA",
				ColumnName = "密码",
				DbDataType = DataType.NVARCHAR,
				ColumnSize = 100,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			fields.Add(pwData.ColumnDbName, pwData);
			FieldItem pwSalt = new FieldItem()
			{
				ColumnDbName = "PW_SALT",
				ColumnName = "密码密钥",
				DbDataType = DataType.NVARCHAR,
				ColumnSize = 20,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			fields.Add(pwSalt.ColumnDbName, pwSalt);
			FieldItem pwFlag = new FieldItem()
			{
				ColumnDbName = "PW_FLAG",
				ColumnName = "附加信息",
				DbDataType = DataType.NVARCHAR,
				ColumnSize = 20,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			fields.Add(pwFlag.ColumnDbName, pwFlag);
			FieldItem pwDate = new FieldItem()
			{
				ColumnDbName = "PW_DATE",
				ColumnName = "密码设置时间",
				DbDataType = DataType.TIMESTAMP,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			fields.Add(pwDate.ColumnDbName, pwDate);
			FieldItem updatetime = new FieldItem()
			{
				ColumnDbName = "UPDATETIME",
				ColumnName = "时间戳",
				DbDataType = DataType.BIGINT,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			fields.Add(updatetime.ColumnDbName, updatetime);
			// The table must exist before the constraint calls below, because they refer to it by
			// name through tableDescribe.
			DboManager.CreateTable(tableName, fields);

			TableDescribe tableDescribe = new TableDescribe(){ Name = tableName};
			// Collects every IsKey column as a comma-separated list; here the two key columns give
			// "PW_USERKEY,PW_VERSON," before the trailing comma is trimmed.
			string pkFields = "";

			foreach (KeyValuePair<string, FieldItem> fieldOne in fields)
			{
				if (fieldOne.Value.IsKey)
				{
					pkFields += fieldOne.Value.ColumnDbName + ",";
				}
			}

			// If no column were flagged IsKey, the list stays empty and no primary key constraint
			// is added.
			if ( ! string.IsNullOrEmpty( pkFields))
			{
				// TrimEnd strips only the final comma, so the list passed on is
				// "PW_USERKEY,PW_VERSON".
				DboManager.AddConstraint( GetParmaryKeyName( tableName),
					ConstraintType.PrimaryKey,
					tableDescribe,
					pkFields.TrimEnd( new char[]{ ','}));
			}
		}
		/// <summary>
		/// Builds the roles table with RKEY as its single key, then indexes RCODE and seeds two
		/// rows.
		/// </summary>
		private void CreateTableRoles(string tableName)
		{
			// Besides skipping creation, this early return stops the seed rows from being inserted
			// again into an existing table.
			if (DboManager.TableExsist(tableName))
			{
				return;
			}
			Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
			FieldItem RKEY = new FieldItem()
			{
				ColumnDbName = "RKEY",
				ColumnName = "主键",
				DbDataType = DataType.INT,
				ColumnSize = 0,
				NumericPrecision = 10,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = true
			};
			fields.Add(RKEY.ColumnDbName, RKEY);
			FieldItem RCODE = new FieldItem()
			{
				ColumnDbName = "RCODE",
				ColumnName = "角色代码",
				DbDataType = DataType.NVARCHAR,
				ColumnSize = 20,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			fields.Add(RCODE.ColumnDbName, RCODE);
			FieldItem RTITLE = new FieldItem()
			{
				ColumnDbName = "RTITLE",
				ColumnName = "角色名称",
				DbDataType = DataType.NVARCHAR,
				ColumnSize = 300,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			fields.Add(RTITLE.ColumnDbName, RTITLE);
			FieldItem RORDER = new FieldItem()
			{
				ColumnDbName = "RORDER",
				ColumnName = "存储顺序",
				DbDataType = DataType.NVARCHAR,
				ColumnSize = 10,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			fields.Add(RORDER.ColumnDbName, RORDER);
			FieldItem RDESCRIPTION = new FieldItem()
			{
				ColumnDbName = "RDESCRIPTION",
				ColumnName = "角色描述",
				DbDataType = DataType.NVARCHAR,
				ColumnSize = 300,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			fields.Add(RDESCRIPTION.ColumnDbName, RDESCRIPTION);
			FieldItem RISRESPONSIBILITY = new FieldItem()
			{
				ColumnDbName = "RISRESPONSIBILITY",
				ColumnName = "角色是否是职责",
				DbDataType = DataType.INT,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			fields.Add(RISRESPONSIBILITY.ColumnDbName, RISRESPONSIBILITY);
			FieldItem RUSERINWORKFLOW = new FieldItem()
			{
				ColumnDbName = "RUSERINWORKFLOW",
				ColumnName = "是否使用于工作流",
				DbDataType = DataType.INT,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			fields.Add(RUSERINWORKFLOW.ColumnDbName, RUSERINWORKFLOW);
			// The column name comes from ParamTableFieldConst. It must differ from every other
			// column name here, or the Add below throws.
			FieldItem RSERVERCODE = new FieldItem()
			{
				ColumnDbName = ParamTableFieldConst.ROLES_SERVERCODE,
				ColumnName = "服务器代码",
				DbDataType = DataType.NVARCHAR,
				ColumnSize = 20,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			fields.Add( RSERVERCODE.ColumnDbName, RSERVERCODE);
			FieldItem updatetime = new FieldItem()
			{
				ColumnDbName = "UPDATETIME",
				ColumnName = "时间戳",
				DbDataType = DataType.TIMESTAMP,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			fields.Add(updatetime.ColumnDbName, updatetime);
			DboManager.CreateTable(tableName, fields);

			TableDescribe tableDescribe = new TableDescribe(){ Name = tableName};
			// The same key collection as in the password history table; only RKEY is flagged, so
			// the list trims to "RKEY".
			string pkFields = "";

			foreach (KeyValuePair<string, FieldItem> fieldOne in fields)
			{
				if (fieldOne.Value.IsKey)
				{
					pkFields += fieldOne.Value.ColumnDbName + ",";
				}
			}

			if ( ! string.IsNullOrEmpty( pkFields))
			{
				DboManager.AddConstraint( GetParmaryKeyName( tableName),
					ConstraintType.PrimaryKey,
					tableDescribe,
					pkFields.TrimEnd( new char[]{ ','}));
			}

			// Adds a separate index on the role code column, named from the table and column
			// through GetIndexName.
			if (!string.IsNullOrEmpty(RCODE.ColumnDbName))
			{
				DboManager.AddConstraint( GetIndexName( tableName, RCODE.ColumnDbName), 
					ConstraintType.Index, 
					tableDescribe, 
					RCODE.ColumnDbName);
			}
			// Checks again after creation, so the seed rows are inserted only once the table is
			// actually there.
			if (DboManager.TableExsist(tableName))
			{
				// The values are positional with no column list, so the nine values must follow
				// the nine columns in the order defined above. The cast of the Roles value fills
				// RKEY, and SYSTIMESTAMP is evaluated by the database for UPDATETIME.
				GetDAO().ExecuteNonQuery("insert into " + tableName + " values(" + (int)Roles.Admin + ", 'administrator', '管理员', '0', '系统管理员', 1, 0 , '', SYSTIMESTAMP)");
				GetDAO().ExecuteNonQuery("insert into " + tableName + " values(" + (int)Roles.Visitor + ", 'Visitor', '游客', '1', '最小权限职责', 1, 0 ,'', SYSTIMESTAMP)");
			}
		}
	}
}
