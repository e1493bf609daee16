/*
 * Holds one registered OrgAuthFactory, guarded by a lock on the instance, and builds
 * OrgAuthService objects from it; registerFactory must run before createService can succeed.
 */
using com.miletra.dna.core;
using com.miletra.util;

using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.orgauth.strategy;

namespace com.miletra.dna.workflow.orgauth {
	public sealed class OrgAuthManager {
		
		private OrgAuthFactory orgAuthFactory;

		public OrgAuthFactory OrgAuthFactory {
			get {
				lock (this) {
					return orgAuthFactory;
				}
			}
			
		}

		public void registerFactory(OrgAuthFactory oaf) {
			lock (this) {
				this .orgAuthFactory = oaf;
			}
		}

		/// <summary>
		/// Asks the factory for a new service on each call and throws OrgAuthException while no
		/// factory is registered.
		/// </summary>
		public OrgAuthService createService() {
			lock (this) {
				if (this .orgAuthFactory == null)
					throw new OrgAuthException("没有注册组织机构创建工厂，无法创建组织服务！");

				return orgAuthFactory.createOrgAuth();
			}
		}
	}
}
