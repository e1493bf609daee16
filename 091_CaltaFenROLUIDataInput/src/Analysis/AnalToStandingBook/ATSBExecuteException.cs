/*
 * Defines the exception thrown when ledger data extraction fails while executing; it adds a fixed
 * label in front of every message and then hands the result to the base ExecuteException.
 */
using com.miletra.expression.common;
using com.miletra.expression.executors;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{
	/// <summary>
	/// 台账数据提取执行期异常。
	/// </summary>
	public class ATSBExecuteException : ExecuteException
	{
		/// <summary>
		/// The constructor puts this label in front of the argument with nothing in between, so an
		/// argument of "X" gives the label directly followed by "X".
		/// </summary>
		private const string ExceptionMessagePre = "台账数据提取执行错误：";

		/// <summary>
		/// 构造方法。
		/// </summary>
		/// <param name="arg0"></param>
		public ATSBExecuteException(string arg0) : base(ExceptionMessagePre + arg0) { }
	}
}
