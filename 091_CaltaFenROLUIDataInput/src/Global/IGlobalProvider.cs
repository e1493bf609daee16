using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Workflow.Report.ToDo;


namespace CaltaFen.ROL.UI.DataInput.Global {
	/// <summary>
	/// Global provider: task, period, data area and workflow state for data input.
	/// </summary>
	[ModelProvider(typeof(GlobalProvider))]
	public interface IGlobalProvider : IStudioProvider {
		/// <summary>
		/// Write-only status bar text.
		/// </summary>
		string StatusText { set; }

		/// <summary>
		/// 外部自定义操作数据
		/// </summary>
		Dictionary<string, Object> UserData { get; set; }

		/// <summary>
		/// Reference to the module tab, read-only.
		/// </summary>
		string ModuleTabRef { get; }
		/// <summary>
		/// Reference to the module, read-only.
		/// </summary>
		string ModuleRef { get; }
		/// <summary>
		/// 工作任务Id
		/// </summary>
		int WorkingTaskId { get; set; }

		/// <summary>
		/// 工作时期
		/// </summary>
		string WorkPeriod { get; set; }

		/// <summary>
		/// 数据区域代码
		/// </summary>
		string DataAreaCode { get; set; }

		/// <summary>
		/// 允许任务选择
		/// </summary>
		bool AllowPeriodSwitch { get; set; }
		/// <summary>
		/// 允许实体管理
		/// </summary>
		bool AllowEntityManage { get; set; }
		/// <summary>
		/// 只读模式
		/// </summary>
		bool IsReadOnlyMode { get; set; }

		/// <summary>
		/// 导出包含的HTML代码
		/// </summary>
		string ExportHtml { get; set; }

		/// <summary>
		/// 支持工作流
		/// </summary>
		bool IsSupportWorkflow { get; set; }
		/// <summary>
		/// 单位录入是否是工作流
		/// </summary>
		bool IsUnitWorkFlow { get; set; }

		/// <summary>
		/// 前一个单位的UnitWorkFlow是打开的
		/// </summary>
		string OriginalWork { get; }

		/// <summary>
		/// 当前登录用户的工作项
		/// </summary>
		WorkItemsInfo CurrentWork { get; set; }
        /// <summary>
        /// 当前用户是否为数据录入管理员
        /// </summary>
        bool IsDataAdmin { get; set; }

        /// <summary>
        /// Data version number in use.
        /// </summary>
        int CurrentDataVerNo { get; set; }
	}
}
