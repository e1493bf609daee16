using System.Data;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
	/// <summary>
	/// 查询字段
	/// <para>包含：字段名称，字段类型，字段值。</para>
	/// <para>用于生成Sql语句时辅助生成参数数组。</para>
	/// </summary>
	public class FieldParam<T>
	{
		/// <summary>
		/// 数据库的字段名
		/// </summary>
		public string FieldName { get; set; }

		/// <summary>
		/// 数据库字段类型
		/// </summary>
		public DbType FieldDbType { get; set; }

		/// <summary>
		/// 参数值
		/// </summary>
		public T FieldValue { get; set; }

		/// <summary>
		/// 默认构造
		/// </summary>
		public FieldParam() { }
	}

}
