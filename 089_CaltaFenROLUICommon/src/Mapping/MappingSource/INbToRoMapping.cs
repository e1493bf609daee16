/*
 * Try-style lookup from an Nb key to an Ro key, with success as its bool result.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common.Mapping.MappingSource
{
	/// <summary>
	/// NB到第二建模的映射
	/// </summary>
	public interface INbToRoMapping : IMapping
	{
		#region 方法

		bool TryGetRoKey(string nbKey, out string roKey);

		#endregion 方法
	}
}
