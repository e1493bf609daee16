using System;

namespace com.miletra.dna.workflow {
	///工作流业务异常
	
	[Serializable]
	public class WorkflowException:System.Exception
	{
		private const long serialVersionUID = -1226373405038703410L;
		
		///默认构造函数
		public WorkflowException()
		{
		}
		///带错误描述的构造函数
		public WorkflowException(System.String message):base(message)
		{
		}
		///带详细 Exception信息的构造方法
		///
		///@param  cause 原始异常.
		public WorkflowException(System.Exception cause):base(cause.Message, cause)
		{
		}
		///带错误描述及详细 Exception 信息的构造方法
		///@param message 错误描述
		///@param cause 原始异常
		public WorkflowException(System.String message, System.Exception cause):base(message, cause)
		{
		}
	}
}
