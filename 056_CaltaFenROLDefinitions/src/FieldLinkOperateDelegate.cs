namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 指标链接列表操作事件的委托。
	/// </summary>
	/// <param name="args">事件参数</param>
	public delegate void FieldLinkOperateDelegate(FieldDefineLinkOperateArgs args);
}
