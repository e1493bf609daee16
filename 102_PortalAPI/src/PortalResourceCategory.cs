/*
 * Exposes the portal's tabs and modules as resources of an authority resource category, so the
 * permission system can list, look up and group them. Every public query loads the
 * PortalDefinition afresh and searches its tab tree depth-first with private recursive helpers.
 * Tabs act as resource groups and parents, and modules act as leaf resources linked to the tab
 * that contains them. The constructor sets the category's fixed display and behaviour settings,
 * and createControlStringDAO ties stored control strings to this category's Code and key type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority;

namespace Portal.API
{
    public sealed class PortalResourceCategory : ResourceCategory
	{
		
		/// <summary>
		/// The category key that PortalMenuMaker passes to the integration layer to fetch this
		/// category and its judger.
		/// </summary>
		public static readonly string Code = "PortalResource";
		
		public const string VirtureRootId = "RootTab";
		
		public const string NullTabId = "Nulltab";
		
		public const string TabResourceSuff = "_TAB";
		
		public const string ModuleResourceSuff = "_MOD";

        public PortalResourceCategory(string key, ResourceKeyType keyType, int cacheLevel)
            : base(key, keyType)
        {
            title = "系统功能";
            businessGroup = null; // 设置该分类的分组键
            ListOrder = "100";
            operationSet = new PortalOperations(); // 该分类下资源通用的操作集
            enableChildrenOperations = false; // 该分类下 父级资源[含虚根]是否应用子级资源的操作集
            EnableLinksCache = false;
            EnableConditionGroup = false;
            
            // The control string cache is on only from level 4 up: cacheLevel 3 leaves it off, 4
            // or more turns it on.
            setEnableControlStringCache(cacheLevel >= 4);
        }

		/// <summary>
		/// Only this lookup trims the key; the other lookups compare the key's ToString()
		/// untrimmed, so a key with surrounding spaces matches here but not elsewhere.
		/// </summary>
		public override IResource getResource(int operatorKey, object resourceKey)
		{
			PortalDefinition definition = PortalDefinition.Load();
			string reserKey = resourceKey.ToString().Trim();
			return findResourceByResKey(definition.tabs, reserKey);
		}

		public override IResItem[] getChildItems(int operatorKey, object resItemKey)
		{
			return getChildResources(operatorKey, resItemKey);
		}
		
		/// <summary>
		/// Returns only the direct child tabs of the matching tab, never its modules; an unknown
		/// key gives an empty array.
		/// </summary>
		public IResource[] getChildResources(int operatorKey, object parentResourceKey)
		{
			PortalDefinition definition = PortalDefinition.Load();
			PortalDefinition.Tab tab = findTabByResourceKey(definition.tabs, parentResourceKey.ToString());
			List<IResource> resources = new List<IResource>();
			if (tab == null)
			{
				return new IResource[0];
			}
			if (tab.tabs.Count > 0)
			{
				foreach (PortalDefinition.Tab resource2 in tab.tabs)
				{
					resources.Add(resource2);
				}
			} 
			return resources.ToArray();
		}

		/// <summary>
		/// Appends every key that matches a tab or module ResKey anywhere in the tree, leaving
		/// resourcesKey's existing entries untouched.
		/// </summary>
		public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey)
		{
			PortalDefinition definition = PortalDefinition.Load();
			foreach (object obj2 in resItemKeys)
			{
				if (IsResourceKey(definition.tabs, obj2.ToString()))
				{
					resourcesKey.Add(obj2);
				}
			}
		}

		public override IResItem[] getRootItems(int operatorKey)
		{
            return getRootResources(operatorKey);
        }
		
		/// <summary>
		/// Only top-level tabs are returned; nested tabs are reached through getChildResources.
		/// </summary>
		public IResource[] getRootResources(int operatorKey)
		{
			PortalDefinition definition = PortalDefinition.Load();
			List<IResource> resources = new List<IResource>();
			foreach (PortalDefinition.Tab tab in definition.tabs)
			{
				resources.Add(tab);
			}
			return resources.ToArray();
		}

		public override bool isResGroupKey(object resItemKey)
		{
			PortalDefinition definition = PortalDefinition.Load();
			return checkResGroupKey(definition.tabs, resItemKey);
		}

		public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
		{
			PortalDefinition definition = PortalDefinition.Load();
			return findResourceGroup(definition.tabs, resGroupKey);
		}

		/// <summary>
		/// A tab counts as a group only when it has child tabs or modules; a matching empty tab is
		/// passed over and the search continues, so a later tab with the same key can still be
		/// returned.
		/// </summary>
		private IResourceGroup findResourceGroup(ArrayList tabs, object resourceKey)
		{
			foreach (PortalDefinition.Tab tab in tabs)
			{
				if (tab.ResKey.Equals(resourceKey.ToString()))
				{
					if ((tab.tabs.Count > 0) || (tab.modules.Count > 0))
					{
						return tab;
					}
				}
				if ((tab.tabs != null) && (tab.tabs.Count > 0))
				{
					IResourceGroup group = findResourceGroup(tab.tabs, resourceKey);
					if (group != null)
					{
						return group;
					}
				}
			}
			return null;
		}

		private bool checkResGroupKey(ArrayList tabs, object resourceKey)
		{
			foreach (PortalDefinition.Tab tab in tabs)
			{
				if (tab.ResKey.Equals(resourceKey.ToString()))
				{
					if ((tab.tabs.Count > 0) || (tab.modules.Count > 0))
					{
						return true;
					}
				}
				if ((tab.tabs != null) && (tab.tabs.Count > 0))
				{
					if (checkResGroupKey(tab.tabs, resourceKey))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Depth-first, first match wins: a tab is compared before its children, and earlier
		/// siblings before later ones.
		/// </summary>
		private PortalDefinition.Tab findTabByResourceKey(ArrayList tabs, string rescourceKey)
		{
			foreach (PortalDefinition.Tab tab in tabs)
			{
				if (tab.ResKey.Equals(rescourceKey))
				{
					return tab;
				}
				if ((tab.tabs != null) && (tab.tabs.Count > 0))
				{
					PortalDefinition.Tab tab2 = findTabByResourceKey(tab.tabs, rescourceKey);
					if (tab2 != null)
					{
						return tab2;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Checks, for each tab, its own key, then its modules' keys, then its subtree.
		/// </summary>
		private bool IsResourceKey(ArrayList tabs, string resourceKey)
		{
			foreach (PortalDefinition.Tab tab in tabs)
			{
				if (tab.ResKey.Equals(resourceKey))
				{
					return true;
				}
				if (tab.modules.Count > 0)
				{
					foreach (PortalDefinition.Module module in tab.modules)
					{
						if (module.ResKey.Equals(resourceKey))
						{
							return true;
						}
					}
				}
				if ((tab.tabs != null) && (tab.tabs.Count > 0))
				{
					if (IsResourceKey(tab.tabs, resourceKey))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first tab or module whose ResKey equals the key, checking a tab, then its
		/// modules, then its child tabs.
		/// </summary>
		private IResource findResourceByResKey(ArrayList tabs, string rescourceKey)
		{
			foreach (PortalDefinition.Tab tab in tabs)
			{
				if (tab.ResKey.Equals(rescourceKey))
				{
					return tab;
				}
				if (tab.modules != null)
				{
					foreach (PortalDefinition.Module module in tab.modules)
					{
						if (module.ResKey.Equals(rescourceKey))
						{
							return module;
						}
					}
				}
				if (tab.tabs != null)
				{
					foreach (object obj2 in tab.tabs)
					{
						PortalDefinition.Tab tab2 = (PortalDefinition.Tab) obj2;
						IResource resource = findResourceByResKey(tab.tabs, rescourceKey);
						if (resource != null)
						{
							return resource;
						}
					}
				}
			}
			return null;
		}
		public override ControlStringDAO createControlStringDAO()
		{
			ControlStringDAOImpl impl = new ControlStringDAOImpl(Code, KeyType);
			return impl;
		}
		/// <summary>
		/// Only modules have link groups: the module is found by ResKey, and the tab containing a
		/// module with the same reference is added by its ResKey.
		/// </summary>
		public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey)
		{
			IResource moduleTab = findResourceByResKey(PortalDefinition.Load().tabs, resourceKey.ToString());
			if (moduleTab is PortalDefinition.Module)
			{
				PortalDefinition.Tab tab = FindTabByModule(PortalDefinition.Load().tabs, ((PortalDefinition.Module) moduleTab).reference);
				if (tab != null)
				{
					resourceGroupsKey.Add(tab.ResKey);
				}
			}
		}

        /// <summary>
        /// Matches modules by reference rather than ResKey and returns the first tab, depth-first,
        /// whose own modules contain it.
        /// </summary>
        private PortalDefinition.Tab FindTabByModule(ArrayList tabs, string moduleReferece)
		{
			foreach (PortalDefinition.Tab tab in tabs)
			{
				if (tab.modules.Count > 0)
				{
					foreach (PortalDefinition.Module module in tab.modules)
					{
						if (module.reference.Equals(moduleReferece))
						{
							return tab;
						}
					}
				}
				PortalDefinition.Tab tab2 = FindTabByModule(tab.tabs, moduleReferece);
				if (tab2 != null)
				{
					return tab2;
				}
			}
			return null;
		}

		/// <summary>
		/// Group keys with no matching tab, or whose tab has a null ParentGroupKey, add nothing.
		/// </summary>
		public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey)
		{
			foreach (object obj2 in resourceGroupsKey)
			{
				PortalDefinition.Tab tab = findTabByResourceKey(PortalDefinition.Load().tabs, obj2.ToString());
				if (tab != null && tab.ParentGroupKey != null)
				{
					parentGroupsKey.Add(tab.ParentGroupKey);
				}
			}
		}
    }
}
