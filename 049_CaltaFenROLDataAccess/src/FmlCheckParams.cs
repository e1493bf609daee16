/*
 * Extends FmlRunParams with switches for which formula severities a check runs and for the kind of
 * check job, with equality and hashing that include those switches.
 */
namespace CaltaFen.ROL.DataAccess
{
	/// <summary>
	/// 公式检查参数类
	/// </summary>
	public class FmlCheckParams : FmlRunParams
	{
		/// <summary>
		/// 创建新的公式运行环境 并指定公式方案
		/// </summary>
		public FmlCheckParams(int taskId, int formulaSchemeId)
			: base(taskId, formulaSchemeId)
		{
			// All three severity switches start enabled with a normal check job, so callers turn
			// off only what they do not need.
			RunErrorCheck = true;
			RunWarnningCheck = true;
			RunInfoCheck = true;
			RunJobKind = CheckJobKind.RunNormalCheck;
		}

		/// <summary>
		/// 是否按提示公式进行检查
		/// </summary>
		public bool RunErrorCheck { get; set; }

		/// <summary>
		/// 是否按警示公式进行检查
		/// </summary>
		public bool RunWarnningCheck { get; set; }

		/// <summary>
		/// 是否按信息公式进行检查
		/// </summary>
		public bool RunInfoCheck { get; set; }

		/// <summary>
		/// 检查作业类型
		/// </summary>
		public CheckJobKind RunJobKind { get; set; }

		public override bool Equals(object other)
		{
			if(!(other is FmlCheckParams))
				return false;

			return Equals((FmlCheckParams)other);
		}

		public bool Equals(FmlCheckParams other)
		{
			if(!IsEqual(other))
				return false;

			return 
				RunErrorCheck == other.RunErrorCheck &&
				RunWarnningCheck == other.RunWarnningCheck &&
				RunInfoCheck == other.RunInfoCheck &&
				RunJobKind == other.RunJobKind;
		}

		/// <summary>
		/// 获取检查参数哈希值
		/// </summary>
		public override int GetHashCode()
		{
			int hashCode = base.GetHashCode();

			// Each enabled switch adds its own constant; with all three on, the sum is 0x07000700,
			// plus the job kind's integer value.
			hashCode +=
				(RunErrorCheck ? 0x01000100 : 0) +
				(RunWarnningCheck ? 0x02000200 : 0) +
				(RunInfoCheck ? 0x04000400 : 0) +
				(int)RunJobKind;

			return hashCode;
		}
	}

}
