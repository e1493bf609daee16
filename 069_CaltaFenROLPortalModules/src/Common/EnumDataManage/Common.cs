/*
 * Static helpers for enum-data management. They find the enum (dictionary) tables in the runtime
 * data definitions and those that carry a unit-isolation field, choose which columns to display,
 * and build runtime and design-time entity queries over a table's default view. They also write
 * change logs and check whether an enum value is still used by entity tables or data links. Most
 * methods fetch a fresh controller from DataDefinitionsManagerFactory on each call, and they share
 * no state. The two instance methods build client script strings that toggle toolbar buttons and
 * assign them to a ModelDomain's BeforeScript or AfterScript.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CaltaFen.Nep;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.BLL.FormOperation;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.Portal.Modules.Common.EnumDataManage
{
	public class Common

	{
		/// <summary>
		/// 判断指定字典表是否允许枚举数据隔离
		/// </summary>
		internal static bool IsAllowEnumDataIsolated(int tableId)
		{
			// A table allows isolation exactly when the runtime reports a user-data filter field
			// for it; the field itself is discarded here.
			FieldDefine fieldDefine = GetUserDataFieldDefine(tableId);
			if (fieldDefine == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 获取指定字典表的应用权限字段定义
		/// </summary>
		internal static FieldDefine GetUserDataFieldDefine(int tableId)
		{
			IDataDefinitionsRuntimeController runtime = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
			FieldDefine fieldDefine = runtime.GetFilterUserDataFieldInDictionaryTable(tableId);
			return fieldDefine;
		}

		/// <summary>
		/// Combines GetAllTables (enum tables only) with IsAllowEnumDataIsolated, so each enum
		/// table costs one more runtime lookup; the result is a new collection in the original
		/// order.
		/// </summary>
		internal static ICollection<TableDefine> GetIsolatedEnumTableList()
		{
			// 获取所有的表定义
			ICollection<TableDefine> allTableDefines = GetAllTables();
			// 剔除不能启用应用权限列的表
			ICollection<TableDefine> isolatedEnumTableDefines = new Collection<TableDefine>();
			foreach (TableDefine tdef in allTableDefines)
			{
				if (IsAllowEnumDataIsolated(tdef.ID))
				{
					isolatedEnumTableDefines.Add(tdef);
				}
			}
			return isolatedEnumTableDefines;
		}

		/// <summary>
		/// 获得全部表定义
		/// </summary>
		internal static ICollection<TableDefine> GetAllTables()
		{
			IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
			ICollection<TableDefine> tableDefines = runtimeController.GetAllTableDefine();
			ICollection<TableDefine> tableCollection = GetEnumTables(tableDefines);
			return tableCollection;
		}

		/// <summary>
		/// 取得Kind等于枚举表的表
		/// </summary>
		/// <param name="tableDefines"></param>
		/// <returns></returns>
		internal static ICollection<TableDefine> GetEnumTables(ICollection<TableDefine> tableDefines)
		{
			// A null input yields null rather than an empty collection, and GetAllTables passes
			// that straight through to its callers.
			if (tableDefines == null) { return null; }
			ICollection<TableDefine> tables = new Collection<TableDefine>();

			foreach (TableDefine table in tableDefines)
			{
				if (table.Kind == TableKind.EnumTable)
					tables.Add(table);
			}
			return tables;
		}

		/// <summary>
		/// 取得当前选定枚举表中除了UNITID和固定值列外的用户可见选表列集合
		/// </summary>
		/// <param name="allFieldDefineInSelectdEnumTable"></param>
		/// <param name="userEntityFieldDefine"></param>
		/// <returns></returns>
		internal static ICollection<FieldDefine> GetAllShowFieldDefineInSelectdEnumTable(ICollection<FieldDefine> allFieldDefineInSelectdEnumTable, FieldDefine userEntityFieldDefine)
		{
			// Keeps only fields with neither a Calculation formula nor a DefaultValue, then drops
			// the first field whose Code matches userEntityFieldDefine.
			ICollection<FieldDefine> allShowFieldDefine = new Collection<FieldDefine>();

			//除去公式列
			foreach (FieldDefine fieldDefine in allFieldDefineInSelectdEnumTable)
			{
				// Both must be empty, so a field that has a DefaultValue but no formula is also
				// left out.
				if (string.IsNullOrEmpty(fieldDefine.Calculation)&& string.IsNullOrEmpty(fieldDefine.DefaultValue))
				{
					allShowFieldDefine.Add(fieldDefine);
				}
			}

			//除去应用权限列
			int size = allShowFieldDefine.Count;
			// size is captured once; the break right after Remove ends the loop, so at most one
			// field is removed, namely the first one with a matching Code.
			for (int i = 0; i < size; i++)
			{
				FieldDefine fieldDefine = allShowFieldDefine.ElementAt(i);
				// userEntityFieldDefine is dereferenced here, so it must be non-null whenever any
				// field passed the first filter.
				if (fieldDefine.Code == userEntityFieldDefine.Code)
				{
					allShowFieldDefine.Remove(fieldDefine);
					break;
				}
			}
			return allShowFieldDefine;
		}

		internal void DisabledToolBar(ModelDomain domain, string[] btnIds)
		{
			// This replaces any existing BeforeScript rather than appending to it.
			domain.BeforeScript = SetToolBarState(false, btnIds);
		}

		internal void EnableToolBar(ModelDomain domain, string[] btnIds)
		{
			string initScript = SetToolBarState(true, btnIds);
			// Likewise, this overwrites AfterScript.
			domain.AfterScript = initScript;
		}

		private string SetToolBarState(bool enable, string[] btnIds)
		{
			StringBuilder sb = new StringBuilder();

			foreach (string btnId in btnIds)
			{
				// Each id produces one call, e.g. disabling "btnSave" gives
				// $.m('EnumDataManageToolbarModel').UpdateItemState('btnSave', true, false); an
				// empty btnIds array yields an empty script.
				sb.AppendFormat("$.m('EnumDataManageToolbarModel').UpdateItemState('{0}', true, {1});", btnId, enable ? "true" : "false");
			}
			return sb.ToString();
		}

		internal static IEntityQuery GetRunTimeEntityQueryByTableIdInDefaultView(int tableId, IContext context, ICollection<FieldDefine> columnFieldDefines, List<string> entityKeyList, FieldDefine unitIdFieldDefine, bool writeDictionary)
		{
			//检查是否存在视图
			IEntityViewRuntimeController viewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
			EntityViewDefine defaultEntityView = viewRuntimeController.GetDefaultEntityViewByTable(tableId);
			// Without a default entity view no query can be built, and the caller receives null.
			if (defaultEntityView == null)
			{
				return null;
			}

			IDataDefinitionsRuntimeController dic = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
			TableDefine TableDefine = dic.QueryTableDefine(tableId);

			//设置当前实体查询对象
			int unitIdColIndex = -1;
			IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
			SetEntityQueryAttr(entityQuery, defaultEntityView, columnFieldDefines, writeDictionary, unitIdFieldDefine, out unitIdColIndex);
			// The filter keeps rows whose UNITID equals the first entry of entityKeyList or is
			// null. For example, table T_COLOR and key "0001" give T_COLOR[UNITID] = "0001" or
			// isnull(T_COLOR[UNITID]). entityKeyList must therefore hold at least one entry.
			entityQuery.RowFilter =string.Format("{0}[UNITID] = \"{1}\" or  isnull({0}[UNITID])", TableDefine.TableName, entityKeyList[0]);

			return entityQuery;
		}

		internal static IDesignEntityQuery GetDesignEntityQueryByTableIdInDefaultView(int tableId, IContext context, ICollection<FieldDefine> columnFieldDefines)
		{
			//检查是否存在视图
			IEntityViewDesigntimeController viewDesignTimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController();
			EntityViewDefine defaultEntityView = viewDesignTimeController.GetDefaultEntityViewByTable(tableId);
			if (defaultEntityView == null)
			{
				return null;
			}

			//设置当前实体查询对象
			IDesignEntityQuery entityQuery = DefaultDataAccessProvider.NewDesignEntityQuery(context);
			// The design-time query gets only the view and the columns; unlike the runtime query,
			// it sets no load mode, dictionary-write flag or row filter.
			SetDesignEntityQueryAttr(entityQuery, defaultEntityView, columnFieldDefines);

			return entityQuery;
		}

		private static void SetDesignEntityQueryAttr(IDesignEntityQuery entityQuery, EntityViewDefine entityView, ICollection<FieldDefine> enumFieldDefines)
		{
			// 设置通用属性
			entityQuery.EntityView = entityView;

			//过滤出可供界面展示的实体跟虚拟字段
			foreach (FieldDefine fieldDef in enumFieldDefines)
			{
				entityQuery.AddColumn(fieldDef);
			}
		}

		/// <summary>
		/// Configures a runtime-view query and reports, through unitIdColIndex, the index that
		/// AddColumn returned for the unit field. The value stays -1 when no unit field is given or
		/// its Code is not among enumFieldDefines.
		/// </summary>
		private static void SetEntityQueryAttr(IEntityQuery entityQuery, EntityViewDefine entityView, ICollection<FieldDefine> enumFieldDefines, bool writeDictionary, FieldDefine unitIdFieldDefine, out int unitIdColIndex)
		{
			// 设置通用属性
			entityQuery.LoadMode = EntityLoadMode.RuntimeView;
			entityQuery.EntityView = entityView;
			entityQuery.WriteDictionary = writeDictionary;

			unitIdColIndex = -1;
			//特殊情况，兼容非三权分立模式情况
			if (unitIdFieldDefine == null)
			{
				//过滤出可供界面展示的实体跟虚拟字段
				//filter out displayable entity fields to allow the interface
				foreach (FieldDefine fieldDef in enumFieldDefines)
				{
					entityQuery.AddColumn(fieldDef);
				}
			}
			else
			{
				// Columns are added in enumFieldDefines order either way, and matching is by Code,
				// so the unit field keeps its position among the columns.
				foreach (FieldDefine fieldDef in enumFieldDefines)
				{
					if (fieldDef.Code != unitIdFieldDefine.Code)
					{
						entityQuery.AddColumn(fieldDef);
					}
					else
					{
						unitIdColIndex = entityQuery.AddColumn(fieldDef);
					}
				}
			}
		}

		internal static int GetDefaultEntityViewIdByTableCode(string tableCode)
		{
			IDataDefinitionsRuntimeController irdc = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
			TableDefine tableDefine = irdc.QueryTableDefineByCode(tableCode);
			// Both lookups are dereferenced directly, so the table code and its default runtime
			// view are expected to exist.
			int defaultEntityViewId = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableDefine.ID).ID;
			return defaultEntityViewId;
		}

		/// <summary>
		/// 记录日志
		/// </summary>
		internal static void WritLog(IContext context, string tableName, string logDetails)
		{
			// The user name and ID come from the ROL context wrapped around the given IContext and
			// are embedded in the log description together with the table name.
			string userName = Context.GetRolContext(context).UserName;
			int userId = Context.GetRolContext(context).UserID;
			string logDesc = string.Format("用户{0}(ID为{1})更新了枚举表{2}", userName, userId, tableName);

			// The entry is recorded under LogKind.EnumTable with a fixed source label, then handed
			// to the context to write.
			LogInfo log = LogUtils.NewLogInfo(LogKind.EnumTable, logDesc, logDetails, userId, "Web端枚举数据管理");

			// 在已开启线程中记录
			context.LogInsideTransaction(log);
		}


		/// <summary>
		///  判断修改的(要删除的)枚举项是否已被取出数据实体表对应枚举列中
		/// </summary>
		/// <param name="enumCode">实体表中枚举列数据&修改枚举项的原始Code</param>
		/// <param name="checkColumnFieldDefine">实体表中枚举列定义</param>
		/// <param name="entityTable">实体表</param>
		/// <returns>是否可修改</returns>
		internal static bool IsEnumCodeExistInEntityTable(string enumCode, FieldDefine checkColumnFieldDefine, IEntityTable entityTable)
		{
			bool isExist = false;
			// A linear scan over every row that stops at the first match. Rows whose value cannot
			// be read are skipped by the empty catch, and an empty table gives false.
			foreach (IDataRow entityRow in entityTable.GetAllRows())
			{
				try
				{
					if (entityRow.GetValue(checkColumnFieldDefine).AsString == enumCode)
					{
						isExist = true;
						break;
					}
				}
				catch (Exception)
				{
				}
			}

			return isExist;
		}

		/// <summary>
		/// 判断指定的枚举数据是否被隔离
		/// </summary>
		/// <param name="dataRow">枚举表数据行</param>
		/// <param name="unitFieldDefine">应用权限字段定义</param>
		/// <param name="sharedEnumFlag">共享枚举标识</param>
		/// <returns></returns>
		internal static bool IsEnumDataIsolated(IDataRow dataRow, FieldDefine unitFieldDefine, string sharedEnumFlag)
		{
			bool isIsolated = false;
			try
			{
				// A row is isolated only when its unit value is non-empty and differs from the
				// shared flag. With flag "0000000000", the value "0000000001" is isolated, while
				// "0000000000" or an empty value is shared. Any read failure counts as not
				// isolated.
				string unitValue = dataRow.GetValue(unitFieldDefine).AsString;
				if (!string.IsNullOrEmpty(unitValue) && unitValue != sharedEnumFlag)
				{
					isIsolated = true;
				}
			}
			catch (Exception)
			{
				isIsolated = false;
			}
			return isIsolated;
		}


		/// <summary>
		/// 获取共享枚举标识
		/// </summary>
		internal static string GetSharedEnumFlag(FieldDefine unitIdFieldDefine)
		{
			if (unitIdFieldDefine != null)
			{
				// The shared flag is a run of zeros as long as the unit field's Size, so Size 6
				// gives "000000"; without a field, the length is 10.
				return new string('0', unitIdFieldDefine.Size);
			}
			else
			{
				return new string('0', 10);
			}
		}

		/// <summary>
		/// 判断当前字段对应派生表Or字典表(视图下查询条件)是否存在数据
		/// </summary>
		/// <param name="fieldId"></param>
		/// <returns></returns>
		private static bool IsExistBizDataByFieldId(int fieldId)
		{
			// Outcomes are asymmetric: a missing field or table returns false (no data), while any
			// exception returns true, so an uncertain state counts as having data.
			Dictionary<int, bool> isEmptyResult = new Dictionary<int, bool>();
			FieldDefine fieldDefine;
			try
			{
				IDataDefinitionsRuntimeController dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
				fieldDefine = dataDefinitionsRuntimeController.QueryFieldDefine(fieldId);
				if (fieldDefine == null)
				{
					//不存在数据或者不可确定状态，则等同于枚举数据无效果。
					return false;
				}

				TableDefine tableDefine = dataDefinitionsRuntimeController.QueryTableDefine(fieldDefine.OwnerTableID);
				if (tableDefine == null)
				{
					return false;
				}

				IList<TableDefine> tableDefines = new List<TableDefine>();
				tableDefines.Add(tableDefine);
				// Only the owning table is checked for emptiness, with no filter strings; the
				// result is read by OwnerTableID after the try.
				FormOperationHelper hepler = FormOperationHelper.CreateHepler();
				//根据字段定义ID查询目标表是否为空
				isEmptyResult = hepler.QueryTableIsEmpty(tableDefines, string.Empty, string.Empty, string.Empty);
			}
			catch (Exception)
			{
				return true;
			}

			return !isEmptyResult[fieldDefine.OwnerTableID];
		}

		/// <summary>
		/// 判断枚举数据项是否已被引用并且该引用表已存在数据
		/// </summary>
		/// <param name="autoKeyField">枚举表中的ID列定义</param>
		/// <param name="enumItemValue">枚举项值</param>
		/// <param name="context">数据库连接上下文</param>
		/// <returns>是否已引用并且引用表非空</returns>
		internal static bool IsEnumDataIsRefrencedAndHasData(FieldDefine autoKeyField, string enumItemValue, IContext context)
		{
			// Both the key field and a non-empty value are required; an empty value also raises
			// ArgumentNullException.
			if (autoKeyField == null) throw new ArgumentNullException("autoKeyField");
			if (String.IsNullOrEmpty(enumItemValue)) throw new ArgumentNullException("enumItemValue");
			/******************取得存储枚举数据的同时力存储其唯一ID的字段******************/
			IDataDefinitionsRuntimeController runtime = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
			//查询是否有枚举字段对应的隐藏字段
			List<FieldDefine> targetFieldList = runtime.GetRefrencedFieldsByField(autoKeyField);
			/*************引用自动编号列作为隐藏列的字段定义列表*************/
			IRunTimeViewController viewRuntime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			Dictionary<int, List<DataLinkDefine>> refernces = viewRuntime.GetDataLinkByField(targetFieldList, DataLinkDefineOption.All);
			foreach (KeyValuePair<int, List<DataLinkDefine>> pair in refernces)
			{
				FieldDefine refrencedFieldDefine = runtime.QueryFieldDefine(pair.Key);
				//当前字段定义已经被隐藏字段引用的字段。同字典表下隐藏字段列排除在外.
				if (refrencedFieldDefine.OwnerTableID != autoKeyField.OwnerTableID)
				{
					TableDefine tableDefine = runtime.QueryTableDefine(refrencedFieldDefine.OwnerTableID);
					if (tableDefine != null)
					{
						// Only the first link of each field decides the mode: AllToDictionary is
						// passed on as is, and any other mode becomes ConditionalAllToDictionary.
						bool isAllToDic = pair.Value[0].EditMode == DataLinkEditMode.AllToDictionary;
						int refrenceCount =  EnumDataManageOperation.GetRefrenceCount(tableDefine.TableName, refrencedFieldDefine.Code, enumItemValue, isAllToDic ? DataLinkEditMode.AllToDictionary : DataLinkEditMode.ConditionalAllToDictionary, context);
						if (refrenceCount > 0)
						{
							// Returns on the first referencing table with a positive count; with
							// no qualifying links, the method returns false.
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
