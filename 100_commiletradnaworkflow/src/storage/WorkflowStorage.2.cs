namespace com.miletra.dna.workflow.storage
{
	using IList = System.Collections.IList;

	using StatusException = com.miletra.dna.workflow.engine.exception.StatusException;
	using WorkflowException = com.miletra.dna.workflow.WorkflowException;
	using Workflow = com.miletra.dna.workflow.define.Workflow;

	/// <summary>
	/// Stores workflow definitions by guid and version.
	/// </summary>
	public interface WorkflowStorage
	{

		/// <summary>
		/// 存取存储中所有流程定义
		/// </summary>
		IList AllWorkflows { get; }

		/// <summary>
		/// 保存流程定义到数据存储
		/// </summary>
		void deploy(Workflow workflow, long version);

		/// <summary>
		/// 从流程存储装载流程定义
		/// </summary>
		Workflow open(string guid, long version);

		/// <summary>
		/// 按流程名装载流程最高版本定义
		/// </summary>
		Workflow OpenByName(string name, long version);

		/// <summary>
		/// 从存储删除流程定义 返回被删除流程数量
		/// </summary>
		int remove(string guid, long version);

		/// <summary>
		/// 获取指定流程的所有版本数
		/// </summary>
		IList getAllVersions(string guid);
		/// <summary>
		/// 清除流程
		/// </summary>
		void clear();

		/// <summary>
		/// 获取流程启动状态
		/// </summary>
		/// <param name="guid">guid</param>
		int getState(string guid);

		/// <summary>
		/// 设置流程启动状态
		/// </summary>
		/// <param name="guid">guid</param>
		/// <exception cref="StatusException">
		///  </exception>
		/// <exception cref="WorkflowException"> </exception>
		void setState(string guid, int state);
	}
	/// <summary>
	/// The state values of getState/setState (interfaces here cannot declare fields).
	/// </summary>
	public struct WorkflowStorage_Fields
	{
		/// <summary>A disabled workflow: the engine refuses to open or start it.</summary>
		public readonly static int CLOSE_STATE = 1;
	}
}
