using CaltaFen.Portal.Home.Block;

namespace CaltaFen.Portal.Home.HomeBlockType
{
	/// <summary>
	/// 主页单元模板显示接口
	/// </summary>
	public interface IHomeBlockTypeView
	{
		/// <summary>
		/// 设置或获取当前显示的单元实体
		/// </summary>
		BlockDefine Block
		{
			set;
			get;
		}
	}
}
