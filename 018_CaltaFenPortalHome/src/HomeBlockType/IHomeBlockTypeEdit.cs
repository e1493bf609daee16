namespace CaltaFen.Portal.Home.HomeBlockType
{
	/// <summary>
	/// 主页单元模板编辑接口
	/// </summary>
	public interface IHomeBlockTypeEdit
	{
		/// <summary>
		/// 当前编辑的主页单元的主键。
		/// </summary>
		string HomeBlockId
		{
			set;
			get;
		}
	}
}
