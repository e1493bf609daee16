/*
 * Supplies late-bound implementations of the check manager, the check log DAO and the relationship
 * base through LateBindingManager, and keeps each one in a static field.
 */
using CaltaFen.ROL.ParamCheck.ParamCheck;
using CaltaFen.ROL.ParamCheck.Relation;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.ParamCheck.Data {
	public class DataDefinitionsManagerFactory {
		private static ICheckManager _checkManager ;

		private static ICheckLogDAO _checkLogDao;

		private static RelationShipBase relationShip;

		/// <summary>
		/// Built on the first call, then the same instance is returned to every later caller.
		/// </summary>
		public static ICheckManager NewCheckManager() {
			if (_checkManager == null)
				_checkManager = LateBindingManager.NewBindingInstance<ICheckManager>();
			return _checkManager;
		}

		public static ICheckLogDAO NewCheckLogDao() {
			if (_checkLogDao == null)
				_checkLogDao = LateBindingManager.NewBindingInstance<ICheckLogDAO>();
			return _checkLogDao;
		}

		/// <summary>
		/// Unlike the other two factories, this one builds a new instance on every call and
		/// overwrites the stored field.
		/// </summary>
		public static RelationShipBase NewRelationShip() {			
				relationShip = LateBindingManager.NewBindingInstance<RelationShipBase>();
			return relationShip;
		}
	}
}
