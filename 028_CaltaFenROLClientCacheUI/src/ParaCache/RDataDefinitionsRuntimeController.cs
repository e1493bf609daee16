/*
 * Caches table, field-group and field definitions in a registered CacheTree and answers
 * IDataDefinitionsRuntimeController queries from it, falling back to a backing controller obtained
 * from ParamAccessFactory. The constructor sets web access, takes the backing controller, then
 * loads every field group and table into the tree at once. A table's fields are loaded on demand
 * by the table and field queries. Tree items are keyed by a one-letter kind prefix plus id, and
 * two dictionaries index tables by code and fields by table id and code. Queries that check
 * CacheOn call CheckTreeInit when it is true and go straight to the backing controller when it is
 * false.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.CS.Gache.Tree;

//元数据缓存

namespace CaltaFen.ROL.Client.Cache.UI.ParaCache
{
	public class RDataDefinitionsRuntimeController : CaltaFen.ROL.Definitions.IDataDefinitionsRuntimeController, CaltaFen.ROL.CS.Cache.Common.ICacheBase
	{
		/// <summary>
		/// Created lazily by the Cache property; ClearCache empties it but keeps the same instance.
		/// </summary>
		private CacheTree _cache;
		/// <summary>
		/// Set true by LoadTreeByThread once groups and tables are in the tree; CheckTreeInit loops
		/// until it is true, and ClearCache resets it before rebuilding.
		/// </summary>
		private bool _treeLoaded;
		/// <summary>
		/// Maps table id to load state: false from the moment InitTableFields starts a load until
		/// LoadTableFieldsByThread attaches the fields, and it stays false if the table item is
		/// missing. No entry means the table's fields were never requested.
		/// </summary>
		private readonly Dictionary<int, bool> _tableFieldsLoadFinder = new Dictionary<int, bool>();

		private readonly Dictionary<int, bool> _groupFieldsLoadFinder = new Dictionary<int, bool>();

		/// <summary>
		/// Maps table code to definition, filled by BuildTable2Tree only for tables whose group
		/// exists in the tree; Add throws on a repeated code.
		/// </summary>
		private readonly Dictionary<string, Definitions.TableDefine> _tableCodeFinder = new Dictionary<string, Definitions.TableDefine>();

		/// <summary>
		/// Keyed by table id, a colon, then the field code as one string.
		/// </summary>
		private readonly Dictionary<string, Definitions.FieldDefine> _fieldCodeFinder = new Dictionary<string, Definitions.FieldDefine>();

        /// <summary>
        /// Answers cache misses, the pass-through methods and every call made while CacheOn is
        /// false.
        /// </summary>
        Definitions.IDataDefinitionsRuntimeController _dataCtrl;
		public RDataDefinitionsRuntimeController()
		{

			CacheOn = true;
            BM.Common.LocalFactory.GetInfoVariable().CurParamType = BM.Common.ParamAccessType.WebAccess;
            BM.ParamAccess.ParamAccessFactory.NewInstance().Accesstype = BM.Common.ParamAccessType.WebAccess;

            // The tree is built right after this, so constructing the object queries every field
            // group and table.
            _dataCtrl = BM.ParamAccess.ParamAccessFactory.NewInstance().GetDataDefinitionsRunTimeController(); ;
			InitTree();
		}

		#region 缓存

		/// <summary>
		/// Creates the tree on first use and registers it with CacheCenter under the name
		/// "DataPara"; later reads return that same instance.
		/// </summary>
		private CacheTree Cache
		{
			get
			{
				if (_cache == null)
				{
					_cache = new CacheTree {CacheName = "DataPara"};
					CS.Cache.Common.CacheCenter.RegCache(_cache);
				}
				return _cache;
			}
		}

		#endregion

		#region ICacheBase 成员

		public bool CacheOn { get; set; }

		public TimeSpan SlidingExpiration { get; set; }

		/// <summary>
		/// Empties the tree and every index, then rebuilds groups and tables at once, so the object
		/// is usable right after; table fields load again on demand.
		/// </summary>
		public void ClearCache()
		{
			Cache.ClearCache();
			_tableFieldsLoadFinder.Clear();
			_groupFieldsLoadFinder.Clear();
			_tableCodeFinder.Clear();
			_fieldCodeFinder.Clear();
			_treeLoaded = false;
			InitTree();
		}

		#endregion

		#region 子项查找 0 back

		/// <summary>
		/// The T, F and G prefixes keep ids of different kinds apart in one tree: table 5, field 5
		/// and group 5 become "T5", "F5" and "G5".
		/// </summary>
		private string GetTableKey(int id)
		{
			return "T" + id;
		}

		private string GetFieldKey(int id)
		{
			return "F" + id;
		}

		private string GetFieldGroupKey(int id)
		{
			return "G" + id;
		}

		private CacheTreeItemBase Table2CacheItem(Definitions.TableDefine table)
		{
			// A table's parent is the group named by OwnerGroupID, e.g. OwnerGroupID 3 gives
			// parent key "G3".
			var item = new CacheTreeItemBase(Cache) {Key = GetTableKey(table.ID), Value = table.Title, Tag = table, ParentKey = GetFieldGroupKey(table.OwnerGroupID)};
			return item;
		}

		private CacheTreeItemBase FieldGroup2CacheItem(Definitions.FieldGroup group)
		{
			// A group whose ParentID names no loaded group, such as ParentID 0 giving "G0" when no
			// group has id 0, becomes a root in BuildFielGroupTree.
			var item = new CacheTreeItemBase(Cache) {Key = GetFieldGroupKey(group.ID), Value = group.Title, Tag = group, ParentKey = GetFieldGroupKey(group.ParentID)};
			return item;
		}

		private CacheTreeItemBase Field2CacheItem(Definitions.FieldDefine field, string parentKey)
		{
			var item = new CacheTreeItemBase(Cache) {Key = GetFieldKey(field.ID), Value = field.Title, Tag = field, ParentKey = parentKey};
			return item;
		}

		#endregion

		#region 初始化树 1 back

		/// <summary>
		/// Each pass reloads the tree and sleeps 500 ms. Because times is tested before it is
		/// incremented, the 52nd pass without a loaded tree throws CacheLoadException, about 26
		/// seconds in. Once the tree is loaded, the loop is skipped.
		/// </summary>
		private void CheckTreeInit()
		{
			int times = 0;
			while (!_treeLoaded)
			{
				InitTree();
				System.Threading.Thread.Sleep(500);
				if (times++ > 50)
				{
					throw new CaltaFen.ROL.CS.Cache.Common.CacheLoadException();
				}
			}
		}

		private void InitTree()
		{
			LoadTreeByThread();
		}
		
		/// <summary>
		/// Groups must be built before tables, because each table is attached by finding its group
		/// item already in the tree.
		/// </summary>
		private void LoadTreeByThread()
		{
			var allFieldGroup = _dataCtrl.QueryAllFieldGroups();

			BuildFielGroupTree(allFieldGroup);

			var alltables = _dataCtrl.GetAllTableDefine();

			BuildTable2Tree(alltables);

			_treeLoaded = true;

		}

		private void BuildFielGroupTree(ICollection<Definitions.FieldGroup> allFieldGroup)
		{
			// Two passes: every group is keyed first, so a child can find its parent even when the
			// parent comes later in the collection. Add throws on a repeated group id.
			var parentKey = new Dictionary<string, CacheTreeItemBase>(allFieldGroup.Count);
			var allItemsForFind = new List<CacheTreeItemBase>();
			foreach (var group in allFieldGroup)
			{
				var item = FieldGroup2CacheItem(group);
				allItemsForFind.Add(item);
				parentKey.Add(GetFieldGroupKey(group.ID), item);
			}
			foreach (var item in allItemsForFind)
			{
				CacheTreeItemBase parentItem;
				if (parentKey.TryGetValue(item.ParentKey, out parentItem))
				{
					parentItem.AddChildItem(item);
				}
				else
				{
					// Groups without a loaded parent become roots, which QueryAllRootFieldGroups
					// and DoGetAllFiedGroup start from.
					Cache.AddRootItem(item);
				}
			}
		}

		private void BuildTable2Tree(ICollection<Definitions.TableDefine> allTables)
		{
			var parentKey = new Dictionary<string, CacheTreeItemBase>(allTables.Count);
			var allItemsForFind = new List<CacheTreeItemBase>();

			foreach (var table in allTables)
			{
				var item = Table2CacheItem(table);
				allItemsForFind.Add(item);
				CacheTreeItemBase cacheParent;
				// Each found group item is stored per parent key, so each group is searched in the
				// tree only once.
				if (!parentKey.ContainsKey(item.ParentKey))
				{
					cacheParent = Cache.FindSingChildByKey(item.ParentKey);
					if (cacheParent == null)
					{
						// A table whose group is missing is skipped here. It is neither indexed by
						// code nor attached in the second pass, so cached lookups will not find
						// it.
						continue;
					}
					parentKey.Add(item.ParentKey, cacheParent);
				}
				_tableCodeFinder.Add(table.Code, table);
			}
			foreach (var item in allItemsForFind)
			{
				CacheTreeItemBase cacheParent;
				if (parentKey.TryGetValue(item.ParentKey, out cacheParent))
				{
					cacheParent.AddChildItem(item);
				}
			}
		}

		#endregion

		#region 载入表对应的域 back

		private void InitTableFields(int tableId)
		{
			if (_tableFieldsLoadFinder.ContainsKey(tableId))
			{
				return;
			}
			// Registering the table as false before loading makes a repeated call return at once,
			// even if the load leaves the flag false.
			_tableFieldsLoadFinder.Add(tableId, false);
			LoadTableFieldsByThread(tableId);
		}

		private void LoadTableFieldsByThread(object args)
		{
			var tableId = (int)args;
			var allFields = _dataCtrl.GetAllFieldsInTable(tableId);

			var tableKey = GetTableKey(tableId);
			var cacheTable = Cache.FindSingChildByKey(tableKey);
			if (cacheTable == null)
			{
				// Without a table item the flag stays false, which makes GetAllFieldsInTable wait
				// and then throw.
				return;
			}
			foreach (var field in allFields)
			{
				var item = Field2CacheItem(field, tableKey);
				cacheTable.AddChildItem(item);
				// Uses the same key shape as QueryFieldByCodeInTable, e.g. table 12 and code "A1"
				// give "12:A1"; Add throws if a code repeats within the table.
				_fieldCodeFinder.Add(tableId + ":" + field.Code, field);
			}
			_tableFieldsLoadFinder[tableId] = true;
		}
		#endregion

		#region IDataDefinitionsRuntimeController 成员

		#region 表----对应Table 接口

		public Definitions.TableDefine QueryTableDefine(int tableId)
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryTableDefine(tableId);
			}
			CheckTreeInit();
			var item = Cache.FindSingChildByKey(GetTableKey(tableId));
			// Returns null when the id is not in the tree.
			if (item == null)
			{
				return null;
			}
			// Touching a table also loads its fields, so later field lookups in it can hit the
			// cache.
			InitTableFields(tableId);
			return item.Tag as Definitions.TableDefine;
		}

		public Definitions.TableDefine QueryTableDefineByCodeInTask(int taskId, string tableDefineCode)
		{
			throw new NotSupportedException();
		}

		public Definitions.TableDefine QueryTableDefineByCode(string tableDefineCode)
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryTableDefineByCode(tableDefineCode);
			}
			CheckTreeInit();
			Definitions.TableDefine table;
			// TryGetValue leaves table null on a miss, so an unknown code returns null without
			// loading anything.
			_tableCodeFinder.TryGetValue(tableDefineCode, out table);
			if (table != null)
			{
				InitTableFields(table.ID);
			}
			return table;
		}

		public ICollection<Definitions.TableDefine> QueryAllTableDefineByTask(int taskId)
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryAllTableDefineByTask(taskId);
			}
			CheckTreeInit();
			var result = new List<Definitions.TableDefine>();
			// taskId is not used on this path. The result is a new list of every table indexed by
			// code, so callers can change it without touching the index.
			foreach (var table in _tableCodeFinder.Values)
			{
				result.Add(table);
			}
			return result;
		}

		public ICollection<Definitions.TableDefine> GetAllTableDefine()
		{
			if (!CacheOn)
			{
				return _dataCtrl.GetAllTableDefine();
			}
			CheckTreeInit();
			var result = new List<Definitions.TableDefine>();
			// Only tables whose group was found in BuildTable2Tree are returned.
			foreach (var table in _tableCodeFinder.Values)
			{
				result.Add(table);
			}
			return result;
		}

		public ICollection<Definitions.TableDefine> QueryTableDefineByGroupId(int fieldGroup)
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryTableDefineByGroupId(fieldGroup);
			}
			CheckTreeInit();
			var result = new List<Definitions.TableDefine>();
			var group = Cache.FindSingChildByKey(GetFieldGroupKey(fieldGroup));
			if (group == null)
			{
				// An unknown group id gives an empty list rather than null.
				return new List<Definitions.TableDefine>();
			}
			foreach (var child in group.GetChildItems())
			{
				// Only direct table children are returned; subgroups fail the type test and are
				// not searched.
				if (child.Tag is Definitions.TableDefine)
				{
					result.Add(child.Tag as Definitions.TableDefine);
				}
			}
			return result;
		}

		public ICollection<Definitions.TableDefine> QueryTableDefineByGroupId(int fieldGroup, bool isRecursive)
		{
			return null;
		}

		public ICollection<Definitions.TableDefine> QueryTableDefineByForm(int formId)
		{
			return null;
		}

		#endregion

		#region Field

		public Definitions.FieldDefine QueryFieldDefine(int fieldId)
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryFieldDefine(fieldId);
			}
			CheckTreeInit();
			// Fields are in the tree only after their table was loaded. On a miss the backing
			// controller answers, and the owner table is then loaded so the next lookup hits,
			// unless that table was already marked.
			var cacheItem = Cache.FindSingChildByKey(GetFieldKey(fieldId));
			if (cacheItem != null)
			{
				return cacheItem.Tag as Definitions.FieldDefine;
			}
			var def = _dataCtrl.QueryFieldDefine(fieldId);
			InitTableFields(def.OwnerTableID);
			return def;
		}

		public Definitions.FieldDefine QueryFieldByCodeInTable(string fieldCode, int tableId)
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryFieldByCodeInTable(fieldCode, tableId);
			}
			CheckTreeInit();
			Definitions.FieldDefine field;
			// The key matches the one LoadTableFieldsByThread writes.
			if (_fieldCodeFinder.TryGetValue(tableId + ":" + fieldCode, out field))
			{
				return field;
			}
			var def = _dataCtrl.QueryFieldByCodeInTable(fieldCode, tableId);
			InitTableFields(def.OwnerTableID);
			return def;
		}

		public ICollection<Definitions.FieldDefine> QueryFieldByCode(string fieldCode)
		{
			// This method, FindFieldDefine and GetAllFieldsInForm always go to the backing
			// controller, whatever CacheOn is.
			return _dataCtrl.QueryFieldByCode(fieldCode);
		}

		public Definitions.FieldDefine FindFieldDefine(string fieldDefineCode)
		{
			return _dataCtrl.FindFieldDefine(fieldDefineCode);
		}

		public ICollection<Definitions.FieldDefine> GetAllFieldsInTable(int tableId)
		{
			if (!CacheOn)
			{
				return _dataCtrl.GetAllFieldsInTable(tableId);
			}
			CheckTreeInit();
			bool isInited;
			// On a first request the load runs synchronously here, but isInited keeps the false
			// from TryGetValue, so the loop below still sleeps once before reading the new flag.
			if (!_tableFieldsLoadFinder.TryGetValue(tableId, out isInited))
			{
				InitTableFields(tableId);
			}
			int timeout = 0;
			// timeout is tested before it is incremented, so a table whose flag never turns true
			// throws CacheLoadException on the 22nd pass, after about 11 seconds of sleeps.
			while (!isInited)
			{
				System.Threading.Thread.Sleep(500);
				if (timeout++ > 20)
				{
					throw new CaltaFen.ROL.CS.Cache.Common.CacheLoadException();
				}
				isInited = _tableFieldsLoadFinder[tableId];
			}
			var table = Cache.FindSingChildByKey(GetTableKey(tableId));
			var result = new List<Definitions.FieldDefine>();
			// The table's children are its field items, and each Tag is cast to FieldDefine.
			foreach (var field in table.GetChildItems())
			{
				result.Add(field.Tag as Definitions.FieldDefine);
			}
			return result;
		}

		public List<Definitions.FieldDefine> GetAllFieldsInForm(int formId)
		{
			return _dataCtrl.GetAllFieldsInForm(formId);
		}

		public List<Definitions.FieldDefine> GetFloatCodeFields(int taskId, int tableId)
		{
			throw new NotSupportedException();
		}

		public ICollection<Definitions.FieldDefine> GetFieldsByFieldValueType(Definitions.FieldValueType valueType)
		{
			throw new NotSupportedException();
		}

		public bool HasOrderField(int tableId)
		{
			throw new NotSupportedException();
		}

		public Definitions.FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region 字段分组

		public Definitions.FieldGroup QueryFieldGroup(int fieldGroupId)
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryFieldGroup(fieldGroupId);
			}
			CheckTreeInit();
			var group = Cache.FindSingChildByKey(GetFieldGroupKey(fieldGroupId));
			return group.Tag as Definitions.FieldGroup;
		}

		public ICollection<Definitions.FieldGroup> QueryAllRootFieldGroupsInTask(int taskId)
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryAllRootFieldGroupsInTask(taskId);
			}
			CheckTreeInit();
			var result = new List<Definitions.FieldGroup>();
			// Collects matching groups depth first, then keeps only those whose ParentID is zero
			// or below.
			DoGetAllFiedGroup(null, taskId, ref result);
			//清理非跟节点
			for (int i=result.Count-1;i>=0;i--)
			{
				// The loop runs backwards so that RemoveAt does not shift entries not yet checked.
				if(result[i].ParentID >0 )
				{
					result.RemoveAt(i);
				}
			}
			return result;
		}

		/// <summary>
		/// Walks from the tree roots when parentItem is null, otherwise from parentItem's children,
		/// adding field groups in pre-order. The as-cast skips table and field items. A taskId of
		/// zero or below turns off the task filter. Recursion only enters groups that pass the
		/// filter, so a matching group under a non-matching one is not reached.
		/// </summary>
		private void DoGetAllFiedGroup(CacheTreeItemBase parentItem, int taskId, ref List<Definitions.FieldGroup> refGroup)
		{
			if (parentItem == null)
			{
				foreach (var group in Cache.GetRootItems())
				{
					var item = group.Tag as Definitions.FieldGroup;
					if (item != null)
					{
						if (taskId <= 0 || item.TaskId == taskId)
						{
							refGroup.Add(item);
							DoGetAllFiedGroup(group, taskId, ref refGroup);
						}
					}
				}
			}
			else
			{
				foreach (var group in parentItem.GetChildItems())
				{
					var item = group.Tag as Definitions.FieldGroup;
					if (item != null)
					{
						if (taskId <= 0 || item.TaskId == taskId)
						{
							refGroup.Add(item);
							DoGetAllFiedGroup(group, taskId, ref refGroup);
						}
					}
				}
			}
		}

		public ICollection<Definitions.FieldGroup> QueryAllRootFieldGroups()
		{
			if (!CacheOn)
			{
				return _dataCtrl.QueryAllRootFieldGroups();
			}
			CheckTreeInit();
			var result = new List<Definitions.FieldGroup>();
			// In the tree built here, only BuildFielGroupTree adds roots, so every root carries a
			// FieldGroup.
			foreach (var group in Cache.GetRootItems())
			{
				var item = group.Tag as Definitions.FieldGroup;
				result.Add(item);
			}
			return result;
		}

		public ICollection<Definitions.FieldGroup> GetChildFieldGroups(int fieldGroupId)
		{
			if (!CacheOn)
			{
				return _dataCtrl.GetChildFieldGroups(fieldGroupId);
			}
			CheckTreeInit();
			var fieldGroup = Cache.FindSingChildByKey(GetFieldGroupKey(fieldGroupId));
			var result = new List<Definitions.FieldGroup>();
			// Returns only direct child groups; tables under the group are dropped by the as-cast.
			foreach (var child in fieldGroup.GetChildItems())
			{
				var item = child.Tag as Definitions.FieldGroup;
				if (item != null)
				{
					result.Add(item);
				}
			}
			return result;
		}

		public string GetFieldGroupPath(int fieldGroupId)
		{
			throw new NotSupportedException();
		}

		public ICollection<Definitions.FieldGroup> QueryAllFieldGroups()
		{
			// Unlike the other cached queries, this checks neither CacheOn nor the load flag and
			// reads the tree as it stands. taskId 0 means every group reachable from the roots is
			// returned.
			var result = new List<Definitions.FieldGroup>();
			DoGetAllFiedGroup(null, 0, ref result);
			return result;
		}

		public ICollection<Definitions.FieldDefine> GetAllFieldsInGroup(int fieldGroupId)
		{
			return new List<Definitions.FieldDefine>();
		}

		#endregion

		public ICollection<Definitions.FieldGroup> GetAllFieldGroupByFieldId(int fieldId)
		{
			throw new NotSupportedException();
		}

		public ICollection<Definitions.FieldGroup> GetAllFieldGroupByFieldCode(string fieldCode)
		{
			throw new NotSupportedException();
		}

		public List<Definitions.TableDefine> GetAllFilterUserDataTable()
		{
			throw new NotSupportedException();
		}

		public List<CaltaFen.ROL.Definitions.FieldDefine> GetRefrencedFieldsByField(Definitions.FieldDefine field)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
