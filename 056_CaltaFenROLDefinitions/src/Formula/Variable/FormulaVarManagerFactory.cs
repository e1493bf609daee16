/*
 * Lazily creates a single IFormulaVarManager through late binding and returns that same shared
 * instance to every caller.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions.Formula.Variable
{
	/// <summary>
	/// 表单变量的工厂模式。
	/// </summary>
	public class FormulaVarManagerFactory
	{
		#region
		private static readonly object initLock = new object ();
		private static IFormulaVarManager defaultInstance = null;

		public static IFormulaVarManager NewInstance ()
		{
			if ( defaultInstance == null )
			{
				lock ( initLock )
				{
					// This second check inside the lock stops two racing threads from both
					// binding; if binding throws, the field stays null and the next call tries
					// again.
					if ( defaultInstance == null )
					{
						defaultInstance = LateBindingManager.NewBindingInstance<IFormulaVarManager> ();
					}
				}
			}
			return defaultInstance;
		}
		#endregion
	}
}
