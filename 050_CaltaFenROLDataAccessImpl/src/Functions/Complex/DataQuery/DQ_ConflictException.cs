/*
 * Expression exception whose message reports that an item of the kind given by nameAbout occurs
 * twice.
 */
using com.miletra.expression.token;
using com.miletra.expression;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_ConflictException : ExpressionException
	{
		internal DQ_ConflictException(string nameAbout, string name)
			: base(string.Format("{0}出现重复：{1}", nameAbout, name))
		{
		}
	}
}
