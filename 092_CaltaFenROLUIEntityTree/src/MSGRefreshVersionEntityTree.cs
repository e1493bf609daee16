using System.Collections.Generic;

namespace CaltaFen.ROL.UI.EntityTree
{
	/// <summary>
	/// 刷新时点树消息
	/// </summary>
	public class MSGRefreshVersionEntityTree
	{
		/// <summary>
		/// 主体视图Id
		/// </summary>
		public int EntityVeiwId { get; set; }

		/// <summary>
		/// 选中的主体
		/// </summary>
		public Dictionary<string, string[]> SelectedKeys { get; set; }

		/// <summary>
		/// 展开的节点
		/// </summary>
		public string[] UnfoldedKeys { get; set; }

		/// <summary>
		/// 执行脚本
		/// </summary>
		public string EvalScript { get; set; }
	}
}
