/*
 * Registers the portal resource category with the authority integration and attaches the access
 * policies that decide what ControlData a portal tab or module key gets for an actor and
 * operation. Which policies are attached depends on AuthorityMode.CurrentMode, read once during
 * registration. Resource keys are strings ending in "_MOD" or "_TAB". The three-manager policy
 * maps them back to module types through PortalDefinition, using GetModuleCodeByResKey and the
 * recursive GetModuleCodeByTab, and grants access when those types overlap a fixed set for the
 * actor's role. The policies hold only the keys and sets fixed at construction, and look up role
 * membership again on each call.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Framework;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Authority.AuthorityMode;
using com.miletra.authority;
using com.miletra.authority.resources;
using com.miletra.authority.impl;
using com.miletra.authority.control;

namespace Portal.API.Authority
{
    /// <summary>
    /// Its one public member, IntegrateRegist, creates the category and then configures its
    /// policies; the remaining members are helpers and policy classes private to it.
    /// </summary>
    public class PortalResourceCatagaryRegister : IResIntegrateRegist
    {
        #region IResIntegrateRegist 成员
        /// <summary>
        /// The context argument is not used. The category is registered before its policies are
        /// set, so the registered object is the same one that RegisterPolicy then changes.
        /// </summary>
        public void IntegrateRegist(AuthorityIntegration integration, IContext context)
        {
            // The category uses the PortalResourceCategory.Code constant as its code, string
            // resource keys and the CATEGORY category type.
            PortalResourceCategory resCategory = new PortalResourceCategory(PortalResourceCategory.Code, ResourceKeyType.String, (int)ResourceCategoryTypes.CATEGORY);
            // 注册目录
            integration.register(resCategory);

            this.RegisterPolicy(resCategory);
        }
        #endregion

        private void RegisterPolicy(PortalResourceCategory resourceCategory)
        {
            // In one-manager mode the priority policies are an actor-key check followed by the
            // fixed user-profile allowance. In three-manager mode any existing priority policies
            // are cleared first. Any other mode adds no policies here.
            if (AuthorityMode.CurrentMode.Equals(AuthorityMode.OneMgerMode))
            {
                // Actor key 1 is passed as the admin id, so only the actor whose key equals 1 gets
                // FullAccess from this policy.
                resourceCategory.addPriorityPolicy(new AdminPortalResourcePolicy(1, resourceCategory));
                resourceCategory.addPriorityPolicy(new PortalResourcePolicy());
            }
            else if (AuthorityMode.CurrentMode.Equals(AuthorityMode.ThreeMgerMode))
            {
                // Policies are removed from the last index down, so each removal leaves the lower
                // indexes in place and every earlier policy is reached.
                for (int i = resourceCategory.PriorityPolicySize - 1; i >= 0; i--)
                {
                    resourceCategory.removePriorityPolicy(resourceCategory.getPriorityPolicy(i));
                }
                // The four values are passed, in order, as the admin actor key and the role keys
                // of the system administrator, security administrator and security auditor. After
                // the loop above, PortalResourcePolicy becomes the only priority policy.
                resourceCategory.addStandbyPolicy(new PolicyForThreeMgerMode(1, 10, 11, 12));
                resourceCategory.addPriorityPolicy(new PortalResourcePolicy());
            }
        }

        /// <summary>
        /// Maps a resource key to the set of module types it covers. A "_MOD" key yields at most
        /// one type, that of the named module, and any other key is treated as a tab key. Example:
        /// "news_TAB" looks up tab "news" and collects the first module type of that tab and of
        /// each of its descendants. An unknown module or tab yields an empty set.
        /// </summary>
        private static HashSet<string> GetModuleCodeByResKey(string resKey)
        {
            HashSet<string> result = new HashSet<string>();
            if (resKey.EndsWith("_MOD"))
            {
                // Example: "LogManager_MOD" has length 14, so Substring(0, 10) gives "LogManager".
                string moduleCode = resKey.Substring(0, resKey.Length - "_MOD".Length);
                PortalDefinition.Module module = PortalDefinition.Load().GetModule(moduleCode);
                if (module != null)
                {
                    result.Add(module.type);
                }
            }
            else
            {
                // Any key not ending in "_MOD" loses its last four characters here, whether or not
                // it ends in "_TAB". A key shorter than four characters makes Substring throw
                // ArgumentOutOfRangeException.
                string tabCode = resKey.Substring(0, resKey.Length - "_TAB".Length);
                PortalDefinition.Tab tab = PortalDefinition.Load().GetTab(tabCode);
                GetModuleCodeByTab(tab, result);
            }
            return result;
        }

        /// <summary>
        /// Walks a tab and all its descendants depth-first and adds into the caller's set, which
        /// keeps each type once even when several tabs share it. A null tab adds nothing.
        /// </summary>
        private static void GetModuleCodeByTab(PortalDefinition.Tab tab, HashSet<string> moduleCodes)
        {
            if (tab == null)
            {
                return;
            }
            if (tab.modules.Count > 0)
            {
                // Only the first module of each tab is counted; later modules in the same tab add
                // no type.
                moduleCodes.Add(((PortalDefinition.Module)tab.modules[0]).type);
            }
            if (tab.tabs != null)
            {
                foreach (PortalDefinition.Tab childTab in tab.tabs)
                {
                    GetModuleCodeByTab(childTab, moduleCodes);
                }
            }
        }

        /// <summary>
        /// Grants FullAccess to a single actor key and returns null for every other actor, without
        /// looking at the resource key or the operation.
        /// </summary>
        private class AdminPortalResourcePolicy : ResourceCategoryPolicy
        {
            private readonly int _adminId;
            private readonly ResourceCategory _owner;

            public AdminPortalResourcePolicy(int adminId, ResourceCategory owner)
            {
                _adminId = adminId;
                _owner = owner;
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                if (_adminId == actorKey)
                {
                    return ControlData.FullAccess;
                }
                return null;
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // Both dated overloads throw AuthorityException with a message naming the owner
                // category's Title, instead of falling back to the undated check.
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                throw new AuthorityException("资源【" + _owner.Title + "】不支持日期版本");
            }

            public void GetCanActResources(int actorKey, int operationID, System.Collections.Generic.HashSet<object> allowResourcesKey, System.Collections.Generic.HashSet<object> forbidResourcesKey)
            {
                throw new NotImplementedException();
            }

            public void GetCanActResources(int actorKey, int operationID, System.Collections.Generic.HashSet<object> allowResourcesKey, System.Collections.Generic.HashSet<object> forbidResourcesKey, DateTime date)
            {
                throw new NotImplementedException();
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                throw new NotImplementedException();
            }
        }

        private class PortalResourcePolicy : ResourceCategoryPolicy
        {
            /// <summary>
            /// Matched with the default case-sensitive string comparer, so only these exact keys
            /// pass.
            /// </summary>
            private readonly HashSet<string> AllowModuleCode = new HashSet<string>()
            {
                "userProfile_TAB",
                "userProfile_MOD",
            };

            /// <summary>
            /// Grants ActAccess to any actor for the two user-profile keys and returns null for
            /// every other key, whatever the actor or operation. A null key casts to null and
            /// Contains returns false; a non-string key throws InvalidCastException.
            /// </summary>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                if (AllowModuleCode.Contains((string)resourceKey))
                {
                    return ControlData.ActAccess;
                }
                return null;
            }

            /// <summary>
            /// The date arguments are ignored, and the result is the same as the undated check.
            /// </summary>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                return GetControlData(actorKey, resourceKey, operationId);
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                return GetControlData(actorKey, resourceKey, operationId);
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                throw new NotImplementedException();
            }

            public void GetCanActResources(int actorKey, int operationID, System.Collections.Generic.HashSet<object> allowResourcesKey, System.Collections.Generic.HashSet<object> forbidResourcesKey)
            {
                throw new NotImplementedException();
            }

            public void GetCanActResources(int actorKey, int operationID, System.Collections.Generic.HashSet<object> allowResourcesKey, System.Collections.Generic.HashSet<object> forbidResourcesKey, DateTime date)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Checks the actor first against the admin key and then against the users linked to three
        /// roles, in that order, so an actor in several roles is judged by the first match. The
        /// resource key is reduced to module types and compared with the allowed set for that role.
        /// </summary>
        private class PolicyForThreeMgerMode : ResourceCategoryPolicy
        {
            private readonly int _adminKey;
            private readonly int _systemAdministratorKey;
            private readonly int _securityAdministratorKey;
            private readonly int _securityAuditorKey;
            /// <summary>
            /// These names are compared case-sensitively with the module types returned by
            /// GetModuleCodeByResKey.
            /// </summary>
            private readonly HashSet<string> AllowModulesForAdmin = new HashSet<string>()
            {
                "UserProfile",
                "IndexManager",
                "PortalManager",
                "DocumentManager",
                "SysOptionManager",
            };
            private readonly HashSet<string> AllowModulesForSysAdmin = new HashSet<string>()
            {
                "UserProfile",
                "entitymanage",
                "AuthorityManager",
            };
            private readonly HashSet<string> AllowModulesForSecuAdmin = new HashSet<string>()
            {
                "UserProfile",
                "AuthorityManager",
                "LogManager",
            };
            private readonly HashSet<string> AllowModulesForSecuAuditor = new HashSet<string>()
            {
                "UserProfile",
                "AuthorityManager",
                "LogManager",
            };

            public PolicyForThreeMgerMode(int adminKey, int systemAdministratorKey, int securityAdministratorKey, int securityAuditorKey)
            {
                _adminKey = adminKey;
                _systemAdministratorKey = systemAdministratorKey;
                _securityAdministratorKey = securityAdministratorKey;
                _securityAuditorKey = securityAuditorKey;
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                // The admin is compared directly by key rather than through role membership. It
                // gets ActAccess for any operation when the resource covers at least one of its
                // modules. An empty module set never overlaps, so unknown keys give null.
                if (actorKey == _adminKey)
                {
                    HashSet<string> modules = PortalResourceCatagaryRegister.GetModuleCodeByResKey((string)resourceKey);
                    if (!AllowModulesForAdmin.Overlaps(modules))
                    {
                        return null;
                    }
                    return ControlData.ActAccess;
                }

                // Each call asks the ActorManager for the users of every role it reaches, so up to
                // three role lookups run per check.
                List<int> systemAdministratorKeys = new List<int>();
                com.miletra.authority.actors.ActorManager actorManager = com.miletra.authority.Integration.Default.ActorManager;
                actorManager.getRoleLinkedUsersKey(_systemAdministratorKey, systemAdministratorKeys);
                // For a system administrator, only operation 0 on a resource covering an allowed
                // module yields ActAccess; every other operation or resource yields null.
                if (systemAdministratorKeys.Contains(actorKey))
                {
                    if (operationId == 0)
                    {
                        HashSet<string> modules = PortalResourceCatagaryRegister.GetModuleCodeByResKey((string)resourceKey);
                        if (AllowModulesForSysAdmin.Overlaps(modules))
                        {
                            return ControlData.ActAccess;
                        }
                    }
                    return null;
                }

                List<int> securityAdministratorKeys = new List<int>();
                actorManager.getRoleLinkedUsersKey(_securityAdministratorKey, securityAdministratorKeys);
                if (securityAdministratorKeys.Contains(actorKey))
                {
                    // Example: for operation 0, a key "LogManager_MOD" whose module type is
                    // LogManager gives FullAccess.
                    if (operationId == 0)
                    {
                        HashSet<string> modules = PortalResourceCatagaryRegister.GetModuleCodeByResKey((string)resourceKey);
                        if (AllowModulesForSecuAdmin.Overlaps(modules))
                        {
                            return ControlData.FullAccess;
                        }
                    }
                    // A security administrator never gets null: any other operation, or a resource
                    // outside the allowed set, yields AdminAccess.
                    return ControlData.AdminAccess;
                }

                List<int> securityAuditorKeys = new List<int>();
                actorManager.getRoleLinkedUsersKey(_securityAuditorKey, securityAuditorKeys);
                if (securityAuditorKeys.Contains(actorKey))
                {
                    // The security auditor has the same allowed set as the security administrator,
                    // but gets only ActAccess for operation 0 and null otherwise.
                    if (operationId == 0)
                    {
                        HashSet<string> modules = PortalResourceCatagaryRegister.GetModuleCodeByResKey((string)resourceKey);
                        if (AllowModulesForSecuAuditor.Overlaps(modules))
                        {
                            return ControlData.ActAccess;
                        }
                    }
                    return null;
                }
                // Actors that match neither the admin key nor any of the three roles get null.
                return null;
            }

            /// <summary>
            /// The dated overloads drop the dates and reuse the undated check. The dated
            /// GetCanActResources overloads likewise forward to the undated one.
            /// </summary>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                return GetControlData(actorKey, resourceKey, operationId);
            }

            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                return GetControlData(actorKey, resourceKey, operationId);
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey)
            {
                throw new NotImplementedException();
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime date)
            {
                GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }

            public void GetCanActResources(int actorKey, int operationId, HashSet<object> allowResourcesKey, HashSet<object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }
        }
    }
}
