/*
 * Data holder that links a task configuration (TCID) to one unit code (DWZDM); TaskConfigExecutor
 * matches DWZDM against unit rows.
 */
namespace CaltaFen.ROL.Workflow.Report.TaskConfig
{
	public class SYS_TASKIDCONFIG_DWinfo
	{
		public SYS_TASKIDCONFIG_DWinfo()
		{ }
		#region Model
		private string _TCID;
		private string _dwzdm;
		/// <summary>
		/// 配置ID
		/// </summary>
		public string TCID
		{
			set{ _TCID=value;}
			get{return _TCID;}
		}
		/// <summary>
		/// 单位ID
		/// </summary>
		public string DWZDM
		{
			set{ _dwzdm=value;}
			get{return _dwzdm;}
		}
		#endregion Model

	}
}
