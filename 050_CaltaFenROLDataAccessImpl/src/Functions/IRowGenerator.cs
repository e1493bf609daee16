namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
	/// <summary>
	/// 可以生成rowNo的查询器。
	/// 用于ShiftListQuery
	/// </summary>
	public interface IRowGenerator
	{
		/// <summary>
		/// 生成一个可用的rowNo。
		/// <para>rowNo必须>=0</para>
		/// <para>如果当前环境分布在多台计算机上，此rowNo必须是全局唯一的。</para>
		/// <para>实现者需自行控制rowNo的唯一性</para>
		/// </summary>
		/// <param name="start"></param>
		/// <param name="increment"></param>
		/// <returns></returns>
		int GenerateRowNum(int start, int increment);
	}
}
