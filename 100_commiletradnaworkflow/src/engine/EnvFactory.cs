namespace com.miletra.dna.workflow.engine
{
	/// <summary>
	/// Builds the WorkflowEnv used by engine calls.
	/// </summary>
	public interface EnvFactory
	{

		/// <summary>
		/// 创建工作流运行环境，建议使用这个方法创建环境。
		/// 特殊的业务需要可以自行扩展WorkflowEnv，并实现扩展方法。
		/// 典型的如EnvHelper，扩展了登录功能
		/// </summary>
		WorkflowEnv createWorkflowEnv();
	}
}
