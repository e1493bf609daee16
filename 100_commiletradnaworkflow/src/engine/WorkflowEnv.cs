namespace com.miletra.dna.workflow.engine
{
	using System;

	/// <summary>
	/// Context for engine calls: current user, expression evaluation and remote login.
	/// </summary>
	public interface WorkflowEnv
	{

		/// <summary>
		/// Number of attempts to make when an error occurs.
		/// </summary>
		int TryOutOnError { get; }

		/// <summary>
		/// 获取当前用户, 当前用户串的格式为: user1,user2 注意逗号需转义
		/// </summary>
		string getCurrentUser();

		/// <summary>
		/// Evaluate </summary>
		/// <param name="exp">expression</param>
		/// <param name="prevItem">previous workitem</param>
		[CLSCompliant(false)]
        object evaluate(string exp, WorkItem prevItem, ProcessInstance process);

		/// <summary>
		/// 模拟远程登录,以执行远程流程 </summary>
		/// <param name="userName"> 用户名 </param>
		/// <param name="password"> 密码 </param>
		/// <returns> 是否登录成功 </returns>
		bool remoteLogin(string userName, string password);
	}
}
