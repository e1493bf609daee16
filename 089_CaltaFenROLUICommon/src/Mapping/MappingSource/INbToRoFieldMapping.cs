/*
 * Looks up the full Ro name for an Nb key under a given form code, with success as its bool
 * result.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common.Mapping.MappingSource
{
	/// <summary>
	/// NB字段到第二建模的字段映射
	/// </summary>
	public interface INbToRoFieldMapping : IMapping
	{
		#region 方法

		bool TryGetRoKey(string nbKey, string nbFormCode, out string roFullName);

		#endregion 方法
	}
}
