using System;

namespace CaltaFen.ROL.Definitions
{	
	/// <summary>
	/// 填报指标匹配策略类型
	/// </summary>
	[Flags]
	public enum FieldMapStrategyEnum
	{
		/// <summary>
		/// 按公式
		/// </summary>
		Formula=0x01,
		/// <summary>
		/// 按名称
		/// </summary>
		Title=0x02,
		/// <summary>
		/// 按代码
		/// </summary>
		Code=0x04,
		/// <summary>
		/// 按自定义方式  指子类重写了 IMapHandle 方法时
		/// </summary>
		UserDefine=0x08,
		/// <summary>
		/// By ufomap: the value FieldLinkController.BuildFieldLinksByTaskAndFieldsAutoMap and FieldLinkController.BuildFieldLinkByParamObjNotInDB use.
		/// </summary>
		ByUFOMap = 16,
		/// <summary>
		/// Name: the value FieldMapChainBuild.BuildFieldAutoMapStrategy and FieldTitleChain.GetMapField use.
		/// </summary>
		Name = 32,
	}
}
