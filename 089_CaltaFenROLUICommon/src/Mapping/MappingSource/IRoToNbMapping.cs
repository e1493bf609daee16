/*
 * Try-style lookup from an Ro key to an Nb key, with success as its bool result.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common.Mapping.MappingSource
{
	/// <summary>
	/// 第二建模到指标的映射
	/// </summary>
	public interface IRoToNbMapping : IMapping
	{
		#region 方法

		bool TryGetNbKey(string roKey, out string nbKey);

		#endregion 方法
	}
}
