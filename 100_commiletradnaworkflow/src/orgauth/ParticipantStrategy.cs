namespace com.miletra.dna.workflow.orgauth
{
	using System;

    using Process = com.miletra.dna.workflow.engine.Process;
    using WorkflowEngine = com.miletra.dna.workflow.engine.WorkflowEngine;
	using Workflow = com.miletra.dna.workflow.define.Workflow;
	using IList = System.Collections.IList;
    using ProcessInstance = com.miletra.dna.workflow.engine.ProcessInstance;

	/// <summary>
	/// 参与者计算策略 标准实现 <p> 策略编号 - 策略名称 - 策略表达式示例 (参数为可选参数)<br> 0 - 无指定人员 -<br> 1 - 指定用户 - <br> 2
	/// - 指定角色 - RoleGuid<br> 3 - 指定部门 - deptGuid<br> 4 - 指定岗位 - deptGuid.postGuid<br> 4 - 指定岗位 -
	/// postGuid<br> 5 - 指定部门及所有下级部门 - deptGuid<br> 6 - 流程发起人 - (嵌套的人员计算策略)<br> 7 - 指定部门领导 -
	/// deptGuid<br> 8 - 按当前流程参数指定 - paramName<br> 9 - 指定其它工作项的参与者 - node.(有效状态)<br> 分隔符 -
	/// ~<br> 11~(用户范围1)~(人员计算策略2)~(人员计算策略3)...(人员计算策略n)<br>
	/// </summary>
	public interface ParticipantStrategy
	{
		/// <summary>
		/// Name and Id pick the strategy; the Id is the number at the start of an expression.
		/// </summary>
		string Name { get; }

		int Id { get; }

		/// <summary>
		/// 计算参与者
		/// </summary>
		/// <param name="engine">流程引擎</param>
		/// <param name="process">流程实例</param>
		/// <param name="expr">人员表达式</param>
		/// <returns>工作项参与者列表</returns>
        [CLSCompliant(false)]
        IList execute(object env, WorkflowEngine engine, ProcessInstance process, string expr);

		/// <summary>
		/// 输出人员字符串
		/// </summary>
		/// <param name="workflow">流程定义</param>
		/// <param name="expr">人员表达式</param>
		/// <returns>显示的人员表达式</returns>
		string toString(Workflow workflow, string expr);
	}
}
