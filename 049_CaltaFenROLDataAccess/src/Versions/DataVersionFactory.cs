/*
 * Hands out version data accessors and comparers from one provider, which is created on first use
 * through late binding and then shared across the process; each call asks the provider for a new
 * object for the given context.
 */
using CaltaFen.Nep;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.DataAccess.Versions
{
	/// <summary>
	///  数据访问类
	///  </summary>
	public class DataVersionFactory
	{
		/// <summary>
		/// 默认版本号提供者
		/// </summary>
		private static IDataVersionProvider DefaultProvider;

		private static void InitProvider()
		{
			// The outer test skips the lock once the provider exists, and the inner test stops two
			// racing first calls from binding twice.
			if (DefaultProvider == null)
			{
				lock (InitLock)
				{
					if (DefaultProvider == null)
					{
						DefaultProvider = LateBindingManager.NewBindingInstance<IDataVersionProvider>();
					}
				}
			}
		}

		private static readonly object InitLock = new object();

		/// <summary>
		/// 获取当前上下文中默认的版本值访问器
		/// </summary>
		/// <param name="context">数据库使用的jiuqi上下文 </param>
		/// <returns>版本值访问器</returns>
		public static IVersionDataAccess NewVersionDataAccess(IContext context)
		{
			InitProvider();
			return DefaultProvider.NewVersionDataAccess(context);
		}

		/// <summary>
		/// 获取当前上下文中默认的版本值比较器
		/// </summary>
		/// <param name="context">数据库使用的jiuqi上下文 </param>
		/// <returns>版本值比较器 </returns>
		public static IVersionCompare NewVersionCompare(IContext context)
		{
			InitProvider();
			return DefaultProvider.NewVersionCompare(context);
		}
	}
}
