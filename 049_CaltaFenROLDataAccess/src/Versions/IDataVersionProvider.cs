using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Versions
{
	/// <summary>
	/// 版本值访问器与比较器的提供者；DataVersionFactory 经由后期绑定取得其实现。
	/// </summary>
	public interface IDataVersionProvider
	{
		/// <summary>
		/// 获取上下文中的版本值访问器
		/// </summary>
		IVersionDataAccess NewVersionDataAccess(IContext context);

		/// <summary>
		/// 获取上下文中的版本值比较器
		/// </summary>
		IVersionCompare NewVersionCompare(IContext context);
	}
}
