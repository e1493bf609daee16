namespace CaltaFen.ROL.UI.Common.Mapping.MappingSource
{
	/// <summary>
	/// 映射: the common base of the key mappings between the indicator side (NB) and the model
	/// side (RO); each mapping declares its own lookup.
	/// </summary>
	public interface IMapping
	{
	}
}
