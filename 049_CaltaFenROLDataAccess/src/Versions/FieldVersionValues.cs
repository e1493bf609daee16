using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Versions
{
	/// <summary>
	/// 可变字段的值集合
	/// </summary>
	public class FieldVersionValues
	{
		/// <summary>
		/// 字段信息
		/// </summary>
		public FieldDefine FieldDefine { get; set; }

		/// <summary>
		/// 固定行的值集合
		/// </summary>
		public FixedVersionValue FixedValue { get; set; }

		/// <summary>
		/// 浮动行的值集合
		/// </summary>
		public List<FloatVersionValue> FloatValues { get; set; }

		/// <summary>
		/// 表示该字段是否是一个固定行内的值
		/// </summary>
		/// <returns></returns>
		public bool IsFixed()
		{
			return FixedValue != null && FloatValues == null;
		}
	}
}
