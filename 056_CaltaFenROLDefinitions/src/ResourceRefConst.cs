/*
 * Collects the user-facing Chinese error messages raised when formulas, formula schemes and tasks
 * are inserted or checked, kept as static string fields.
 */
namespace CaltaFen.ROL.Definitions
{
	public class ResourceRefConst
	{
		public static string formulaInsertExceptionCodeExist = "公式插入失败,Code已存在";

		public static string formulaInsertExceptionIDExist = "公式插入失败,ID已存在";

		public static string formulaCheckExceptionFlagErr = "状态读取错误";

		public static string formulaInsertDataItemNotNull = "要插入的项不能为空";

		public static string formulaCheckFormNotExist = "公式插入失败,依赖表单不存在";

		/// <summary>
		/// This message is for a scheme whose financial interface extraction flag is combined with
		/// any of the default, calculation, audit or balance adjustment flags.
		/// </summary>
		public static string formulaSchemeFlagCrush = "财务接口提取公式不能与默认执行,用于计算,用于审核,平衡调整四项并存";

		public static string formulaSchemeInsertExceptionIdExist = "公式插入失败,ID已存在";

		public static string taskFromPeriodGEToPeriod = "开始时期不能大于等于结束时期";

		public static string taskPeriodTypeDiffrent = "时期类型不同";

		public static string taskInsertExceptionIdExist = "任务插入失败,任务已存在";
	}
}
