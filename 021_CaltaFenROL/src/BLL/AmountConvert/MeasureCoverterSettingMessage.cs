/*
 * Defines two message types for the amount conversion settings: one carries no data and exposes
 * its full type name as MsgType, and the other carries a user-defined MeasureConvertProfileDefine.
 */
namespace CaltaFen.ROL.BLL.AmountConvert
{
	public class MsgAmountConvertConditionsSetFinished
	{
		public static string MsgType = typeof(MsgAmountConvertConditionsSetFinished).FullName;

		public MsgAmountConvertConditionsSetFinished()
		{
		}
	}

	public class MsgSetUserDefineAmoutUnit
	{
		public readonly MeasureConvertProfileDefine AmountUserDefine;
		public MsgSetUserDefineAmoutUnit(MeasureConvertProfileDefine amountUserDefine)
		{
			AmountUserDefine = amountUserDefine;
		}
	}
}
