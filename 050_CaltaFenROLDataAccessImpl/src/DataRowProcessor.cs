using com.miletra.expression.common;
using com.miletra.expression.executors;

namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 数据行处理器;
	/// 遍历数据行时用来处理每一行数据;
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public delegate bool DataRowProcessor<T>(DataRowImpl dataRow, ExprExecContext context, T customParameter);
}
