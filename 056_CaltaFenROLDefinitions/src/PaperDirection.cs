using System;
namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 打印纸张方向
	/// </summary>
	[Serializable]
	public enum PaperDirection : byte {
		/// <summary>
		/// 横向
		/// </summary>
		pd_Horiz = 0,

		/// <summary>
		/// 纵向
		/// </summary>
		pd_Vert = 1
	}
}
