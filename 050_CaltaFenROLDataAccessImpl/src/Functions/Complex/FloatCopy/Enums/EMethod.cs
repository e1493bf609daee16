/*
 * Three copy methods; for Plus, a separate setting chooses clearing first.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Enums
{
	/// <summary>
	/// 浮动复制的类型
	/// </summary>
	internal enum EMethod : byte
	{
		Append,
		Replace,
		Plus
	}
}
