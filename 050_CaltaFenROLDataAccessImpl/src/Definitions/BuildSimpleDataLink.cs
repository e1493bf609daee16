using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
	/// <summary>
	/// 构建简单数据关联时，如果返回true表示批准用简单数据关联
	/// </summary>
	/// <param name="dataLinkDefine"></param>
	/// <returns></returns>
	public delegate bool BuildSimpleDataLink(DataLinkDefine dataLinkDefine);
}
