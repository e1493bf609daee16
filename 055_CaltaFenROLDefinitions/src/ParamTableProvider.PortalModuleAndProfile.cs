/*
 * Creates two database tables through DboManager when they are absent, and seeds one of them.
 * CreateTablePortalModule builds a set of column definitions keyed by column name and creates the
 * table. It then adds a primary key from the columns flagged as keys, and finally inserts two
 * fixed module rows in a step run through the current context. CreateTableProfile builds its
 * columns with the FieldItem constructor and hands everything, key included, to a single
 * CreateTable call on a TableDescribe. Both methods return at once if their table already exists.
 */
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using System;
using System.Collections.Generic;
namespace CaltaFen.ROL.Definitions
{
	public partial class ParamTableProvider
	{
		private void CreateTablePortalModule(string tableName)
		{
			// The early return also skips the seed inserts at the end, so calling this again on an
			// existing table adds no second copy of those rows.
			if (DboManager.TableExsist(tableName))
			{
				return;
			}
			// Entries are keyed by ColumnDbName, so adding another field with a name already
			// present would make Dictionary.Add throw.
			Dictionary<string, FieldItem> dictionary = new Dictionary<string, FieldItem>();
			FieldItem fieldItem = new FieldItem
			{
				ColumnDbName = "MCODE",
				ColumnName = "模块代码，唯一性标识",
				DbDataType = DataType.VarChar,
				ColumnSize = 50,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = true
			};
			dictionary.Add(fieldItem.ColumnDbName, fieldItem);
			FieldItem fieldItem2 = new FieldItem
			{
				ColumnDbName = "MTITLE",
				ColumnName = "模块标题",
				DbDataType = DataType.VarChar,
				ColumnSize = 100,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			dictionary.Add(fieldItem2.ColumnDbName, fieldItem2);
			FieldItem fieldItem3 = new FieldItem
			{
				ColumnDbName = "MOWNERTAB",
				ColumnName = "所属页面代码",
				DbDataType = DataType.VarChar,
				ColumnSize = 50,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			dictionary.Add(fieldItem3.ColumnDbName, fieldItem3);
			FieldItem fieldItem4 = new FieldItem
			{
				ColumnDbName = "MTYPE",
				ColumnName = "模块类型",
				DbDataType = DataType.VarChar,
				ColumnSize = 200,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			dictionary.Add(fieldItem4.ColumnDbName, fieldItem4);
			FieldItem fieldItem5 = new FieldItem
			{
				ColumnDbName = "MCELL",
				ColumnName = "模块区域位置",
				DbDataType = DataType.VarChar,
				ColumnSize = 50,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			dictionary.Add(fieldItem5.ColumnDbName, fieldItem5);
			FieldItem fieldItem6 = new FieldItem
			{
				ColumnDbName = "MCONTAINER",
				ColumnName = "模块容器类型",
				DbDataType = DataType.VarChar,
				ColumnSize = 50,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			dictionary.Add(fieldItem6.ColumnDbName, fieldItem6);
			FieldItem fieldItem7 = new FieldItem
			{
				ColumnDbName = "MCONFIGINFORMATION",
				ColumnName = "配置信息",
				DbDataType = DataType.LongVarChar,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = true,
				IsKey = false
			};
			dictionary.Add(fieldItem7.ColumnDbName, fieldItem7);
			FieldItem fieldItem8 = new FieldItem
			{
				ColumnDbName = "MNEEDADMIN",
				ColumnName = "是否需要授权",
				DbDataType = DataType.Int,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			dictionary.Add(fieldItem8.ColumnDbName, fieldItem8);
			FieldItem fieldItem9 = new FieldItem
			{
				ColumnDbName = "MENABLE",
				ColumnName = "是否启用",
				DbDataType = DataType.Int,
				ColumnSize = 0,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			dictionary.Add(fieldItem9.ColumnDbName, fieldItem9);
			FieldItem fieldItem10 = new FieldItem
			{
				ColumnDbName = "MORDER",
				ColumnName = "存储顺序",
				DbDataType = DataType.VarChar,
				ColumnSize = 10,
				NumericPrecision = 0,
				NumericScale = 0,
				AllowDBNull = false,
				IsKey = false
			};
			dictionary.Add(fieldItem10.ColumnDbName, fieldItem10);
			// The table has to exist before the key constraint below can be added to it.
			DboManager.CreateTable(tableName, dictionary);
			TableDescribe tableDescribe = new TableDescribe
			{
				Name = tableName
			};
			// Gathers the names of the key columns, each followed by a comma. Only MCODE is
			// flagged IsKey, so text ends as "MCODE," and TrimEnd leaves "MCODE". With no key
			// columns, text stays empty and no constraint is added.
			string text = "";
			foreach (KeyValuePair<string, FieldItem> current in dictionary)
			{
				if (current.Value.IsKey)
				{
					text = text + current.Value.ColumnDbName + ",";
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.Primary, tableDescribe, text.TrimEnd(new char[]
				{
					','
				}));
			}
			// The insert gives no column list, so its ten values go by position into whichever
			// table column holds each place. The Format arguments fill only the first four quoted
			// slots; the rest are fixed literals.
			string text2 = "insert into SYS_MODULES" + string.Format(" values('{0}', '{1}', '{2}', '{3}', 'default', 'Workspace', null, 0, 1, '0000000000')", new object[]
			{
				"portalmanage",
				"门户管理",
				"portalmanage",
				"PortalManager"
			});
			string text3 = "insert into SYS_MODULES" + string.Format(" values('{0}', '{1}', '{2}', '{3}', 'default', 'Workspace', null, 0, 1, '0000000001')", new object[]
			{
				"userProfile",
				"个人信息管理",
				"userProfile",
				"UserProfile"
			});
			// Both inserts run inside one DoStep delegate. The IContext the delegate receives goes
			// unused, and each insert calls GetDAO() again.
			IStepByStepWorker worker = AppUtils.CurrentContext.ForStepByStep();
			worker.DoStep(delegate(IContext e)
			{
				GetDAO().ExecuteNonQuery(text2);
				GetDAO().ExecuteNonQuery(text3);
			});
		}
		private void CreateTableProfile()
		{
			// As the other creators, a table that stands is kept.
			if (DboManager.TableExsist("SYS_PROFILE"))
				return;
			// The DAO's user id is passed both as each field's owner argument and as the table's
			// Owner.
			string userId = GetDAO().UserId;
			Dictionary<string, FieldItem> dictionary = new Dictionary<string, FieldItem>();
			dictionary.Add("USERID", new FieldItem("USERID", "用户标识", 0, DataType.Int, null, true, 10, 0, "SYS_PROFILE", userId, false));
			dictionary.Add("SECTION", new FieldItem("SECTION", "功能编码", 100, DataType.VarChar, null, true, 0, 0, "SYS_PROFILE", userId, false));
			dictionary.Add("ISSERIALIZE", new FieldItem("ISSERIALIZE", "是否需要序列化", 0, DataType.Bit, null, false, 1, 0, "SYS_PROFILE", userId, true));
			dictionary.Add("SERIALIZEMODE", new FieldItem("SERIALIZEMODE", "序列化模式", 0, DataType.Numeric, null, false, 2, 0, "SYS_PROFILE", userId, true));
			dictionary.Add("CONTENT", new FieldItem("CONTENT", "个性化设置内容", 0, DataType.LongVarChar, null, false, 0, 0, "SYS_PROFILE", userId, true));
			// Unlike CreateTablePortalModule, this method asks for the primary key through
			// IsCreatePrimaryKey and PrimaryKeyName on the TableDescribe, not through a separate
			// AddConstraint call.
			DboManager.CreateTable(new TableDescribe
			{
				Name = "SYS_PROFILE",
				Owner = userId,
				Commonts = "个性化设置表",
				IsCreatePrimaryKey = true,
				PrimaryKeyName = "pk_SYS_PROFILE",
				FielItemList = dictionary
			});
		}
	}
}
