/*
 * Keeps an in-memory copy of data area definitions and their group tree, loaded from the runtime
 * manager in the constructor. buildCache walks each root group depth-first through GetSubGroup.
 * That fills a flat id-to-group map and a root map, and a separate map holds every definition by
 * code. Each public mutator first checks the maps and returns false if the change cannot apply.
 * When cache sync is on, it hands the sync manager the name of a private *Cache method, this
 * instance's id and the arguments; otherwise it calls that method directly.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib.CacheSynchronization;
using System.Reflection;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
	public class DataAreaDefinitionCache
	{
		IDataAreaRuntimeManager _controller;
		Dictionary<int,DataAreaGroupRunInfo> _modalgroups;
		Dictionary<int,DataAreaGroupRunInfo> _RootModalGroups;
		Dictionary<string,DataAreaDefine> _modals;
		/// <summary>
		/// Non-public instance binding flags sent with each method name so the private *Cache
		/// methods can be found and invoked by reflection.
		/// </summary>
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod;
		
		/// <summary>
		/// Id of this instance for the sync manager, built from a static counter; for example, the
		/// third instance gets "DataAreaDefinitionCache3".
		/// </summary>
		readonly string _strguid;
		private static int iflag = 0;
		#region Lifecycle
		public DataAreaDefinitionCache()
		{
			iflag++;
			this._strguid = "DataAreaDefinitionCache" + iflag;
			CacheSynchronizationManager.CacheSyncManager.Register(this, _strguid);
			
			_controller = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
			_modalgroups = new Dictionary<int, DataAreaGroupRunInfo>();
			_modals = new Dictionary<string, DataAreaDefine>();
			_RootModalGroups = new Dictionary<int, DataAreaGroupRunInfo>();
			
			// Runs last because it needs the controller and all three dictionaries created above.
			buildCache();
		}

		#endregion

		#region member
		void buildCache()
		{
			var rootGroup = _controller.GetRootGroup();
			DataAreaGroupRunInfo r;
			
			foreach(var group in rootGroup)
			{
				r = new DataAreaGroupRunInfo(group);
				// Dictionary.Add throws on a repeated group id; each root group also reaches
				// _modalgroups through GetSubGroup.
				_RootModalGroups.Add(group.ID, r);
				GetSubGroup(r);
			}
			
			foreach(var modal in _controller.GetAllDataAreas())
			{
				_modals.Add(modal.Code,modal);
				
			}
		
		}
		
		/// <summary>
		/// Registers the group in the flat map, attaches its direct areas, then builds and recurses
		/// into each child group, so the whole subtree is loaded before the next sibling.
		/// </summary>
		void GetSubGroup(DataAreaGroupRunInfo parent)
		{
			_modalgroups.Add(parent.ModalGroup.ID,parent);
			var allmodals = _controller.GetChildAreasByGroup(parent.ModalGroup.ID);
			foreach(var modal in allmodals)
			{
				parent.AddModal(modal);
			}
			
			var rungroup = _controller.GetChildGroup(parent.ModalGroup.ID);
			DataAreaGroupRunInfo r;
			foreach(var group in rungroup)
			{
				r = new DataAreaGroupRunInfo(group);
				parent.AddSubGroup(r);
				this.GetSubGroup(r);
			}
			
		}

		
		/// <summary>
		/// Asks the controller on every call and bypasses the cached maps, unlike GetModalRunInfo.
		/// </summary>
		public DataAreaDefine FindModal(string code)
		{
			return _controller.QueryDataAreaByCode(code);
		}
		
		public IDataAreaRuntimeManager Contoller { 
			get
			{
				
				return _controller;
				
			} 
			set
			{
				_controller = value;
			} 
		}
		
		public DataAreaDefine GetModalRunInfo(string code)
		{
			// Returns null for an unknown code.
			if(!_modals.ContainsKey(code))
			{
				return null;
			}
			DataAreaDefine modal;
			if(!_modals.TryGetValue(code,out modal))
			{
				return null;
			}
			return modal;
		}
		
		public DataAreaGroupRunInfo GetModalGroupRunInfo(int groupid)
		{
			if(!_modalgroups.ContainsKey(groupid))
			{
				return null;
			}
			DataAreaGroupRunInfo group;
			if(!_modalgroups.TryGetValue(groupid,out group))
			{
				return null;
			}
			return group;
		}
		
		public bool InsertModal(int groupId, DataAreaDefine modal)
		{
			// A code already cached returns false with nothing changed; groupId is only checked
			// later, when the cache is changed.
			if (_modals.ContainsKey(modal.Code))
			{
				return false;
			}
			if (CacheSynParameter.IsUseCacheSyn)
			{
				string key = "Insert|DataAreaDefine:" + modal.Code;
				object[] args = new object[]{groupId,modal};
				
				CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
				CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(key, new SyncMethodInfo(_strguid, "InsertModalCache", flags), args);
			}
			else
			{
				InsertModalCache(groupId,modal);
			}
			return true;
		}
		
		void InsertModalCache(int groupId, DataAreaDefine modal)
		{
			_modals.Add(modal.Code,modal);
			DataAreaGroupRunInfo group;
			// A groupId of 0 or less, or an unknown group, leaves the definition in the code map
			// only, attached to no group.
			if(groupId > 0 && _modalgroups.TryGetValue(groupId, out group))
			{
				group.AddModal(modal);
			}
		}
		
		public bool DeleteModal(string modalCode)
		{
			if(string.IsNullOrEmpty(modalCode))
			{
				return false;
			}
			
			if(!_modals.ContainsKey(modalCode))
			{
				return false;
			}
			if (CacheSynParameter.IsUseCacheSyn)
			{
				string key = "Delete|DataAreaDefine:" + modalCode;
				object[] args = new object[]{modalCode};
				
				CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
				CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(key, new SyncMethodInfo(_strguid, "DeleteModalCache", flags), args);
			}
			else
			{
				DeleteModalCache(modalCode);
			}
			return true;
		}
		
		void DeleteModalCache(string modalCode)
		{
			// Every group is asked to drop the code because no map records which group holds a
			// definition.
			foreach(var g in _modalgroups.Values)
			{
				g.DeleteModal(modalCode);
			}
			_modals.Remove(modalCode);
		}
		
		public bool UpdateModal(string modalCode)
		{
			if(string.IsNullOrEmpty(modalCode))
			{
				return false;
			}
			
			if(!_modals.ContainsKey(modalCode))
			{
				return false;
			}
			if (CacheSynParameter.IsUseCacheSyn)
			{
				string key = "Update|DataAreaDefine:" + modalCode;
				object[] args = new object[]{modalCode};
				CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
				CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(key, new SyncMethodInfo(_strguid, "UpdateModalCache", flags), args);
			}
			else
			{
				UpdateModalCache(modalCode);
			}
			return true;
		}
		
		void UpdateModalCache(string modalCode)
		{
			// Refetches from the controller and replaces only the code-map entry; group lists are
			// not touched here.
			_modals[modalCode] = _controller.QueryDataAreaByCode(modalCode);
		}
		
		public bool InsertModalGroup(DataAreaGroup g)
		{
			if(_modalgroups.ContainsKey(g.ID))
			{
				return false;
			}
			
			if (CacheSynParameter.IsUseCacheSyn)
			{
				var key = "Insert|DataAreaGroup:" + g.ID;
				object[] args = new object[]{g};
				CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
				CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(key, new SyncMethodInfo(_strguid, "InsertModalGroupCache", flags), args);
			}
			else
			{
				InsertModalGroupCache(g);
			}
			return true;
		}
		
		void InsertModalGroupCache(DataAreaGroup g)
		{
			var r = new DataAreaGroupRunInfo(g);
			// A ParentID of 0 or less marks a root group, which is stored in both maps.
			if(g.ParentID <= 0)
			{
				_modalgroups.Add(g.ID, r);
				_RootModalGroups.Add(g.ID, r);
			}
			else
			{
				DataAreaGroupRunInfo group;
				// With an unknown parent nothing is added, although InsertModalGroup has already
				// returned true.
				if(_modalgroups.TryGetValue(g.ParentID, out group))
				{
					_modalgroups.Add(g.ID, r);
					group.AddSubGroup(r);
				}
			}
		}
		
		public bool UpdateModalGroup(DataAreaGroup g)
		{
			if(!_modalgroups.ContainsKey(g.ID))
			{
				return false;
			}
			
			if (CacheSynParameter.IsUseCacheSyn)
			{
				var key = "Update|DataAreaGroup:" + g.ID;
				object[] args = new object[]{g};
				CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
				CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(key, new SyncMethodInfo(_strguid, "UpdateModalGroupCache", flags), args);
			}
			else
			{
				UpdateModalGroupCache(g);
			}
			return true;
		}
		
		void UpdateModalGroupCache(DataAreaGroup g)
		{
			DataAreaGroupRunInfo group;
			if(_modalgroups.TryGetValue(g.ID, out group))
			{
				// Swaps the definition on the existing node, so its subgroups and areas stay
				// attached and the node is not moved to another parent.
				group.ModalGroup = g;
			}
		}
		
		public bool DeleteModalGroup(int groupid)
		{
			if(!_modalgroups.ContainsKey(groupid))
			{
				return false;
			}
			
			if (CacheSynParameter.IsUseCacheSyn)
			{
				var key = "Delete|DataAreaGroup:" + groupid;
				object[] args = new object[]{groupid};
				CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
				// The method name string must match the private method's spelling exactly for the
				// reflective call to find it.
				CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(key, new SyncMethodInfo(_strguid, "DeleteModalGroupCahce", flags), args);
			}
			else
			{
				DeleteModalGroupCahce(groupid);
			}
			return true;
		}
		
		void DeleteModalGroupCahce(int groupid)
		{
			DataAreaGroupRunInfo group;
			if(_modalgroups.TryGetValue(groupid, out group))
			{
				DataAreaGroupRunInfo parent;
				// Root groups have no parent node to detach from.
				if(group.ModalGroup.ParentID > 0 && _modalgroups.TryGetValue(group.ModalGroup.ParentID, out parent))
				{
					parent.DeleteSubGroup(groupid);
				}
				RemoveGroupAndDescendants(groupid);
			}
		}
		
		/// <summary>
		/// Breadth-first: ids grows while it is scanned, and each pass appends the direct children
		/// of ids[i]. Deleting 5 when 7 and 8 have parent 5 and 9 has parent 7 gives [5,7,8], then
		/// [5,7,8,9]. Only the flat map is cleared; definitions stay in _modals.
		/// </summary>
		private void RemoveGroupAndDescendants(int groupid)
		{
			var ids = new List<int>{ groupid };
			for(int i = 0; i < ids.Count; i++)
			{
				foreach(var kv in _modalgroups)
				{
					if(kv.Value.ModalGroup.ParentID == ids[i] && !ids.Contains(kv.Key))
					{
						ids.Add(kv.Key);
					}
				}
			}
			foreach(var id in ids)
			{
				_modalgroups.Remove(id);
			}
		}
		
		/// <summary>
		/// Returns the boxed group ID as its key; GetItemKey does the same with the definition's
		/// Code.
		/// </summary>
		public static object GetGroupKey(DataAreaGroup group)
		{
			return group.ID;
		}

		public static object GetItemKey(DataAreaDefine area)
		{
			return area.Code;
		}
		#endregion
	}
}
