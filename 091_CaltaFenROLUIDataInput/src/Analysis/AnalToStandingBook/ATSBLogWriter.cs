/*
 * Writes one log entry per entity for a ledger extraction run. All entries share a detail prefix
 * built once from the run parameters. Each of the three writers uses a different LogKind and the
 * same title format. The success entry is logged inside the context's transaction, while exception
 * and error entries are logged outside it.
 */
using System;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{

	/// <summary>
	/// 台账数据提取日志编写器。
	/// </summary>
	internal class ATSBLogWriter
	{
		private const string LogDescriptionPre = "台账数据提取";
		private readonly string _logDetailPre;
		private readonly int _taskId;
		private readonly string _dataAreaCode;

		public ATSBLogWriter(ATSBRunParameter runParameter)
		{
			this._taskId = runParameter.TaskId;
			this._dataAreaCode = runParameter.DataAreaCode;
			// Built once here. GenerateLogDetail throws if the task, the data area or any form
			// does not exist, so construction fails for such parameters.
			this._logDetailPre = ATSBUtils.GenerateLogDetail(runParameter);
		}

		public void WriteSuccessLog(IContext context, object entityKey, string entityTitle)
		{
			// The title is the label followed by the entity key in brackets. The detail adds the
			// entity title and key after the shared run description.
			string title = "台账数据提取[" + entityKey + "]";
			string detail = this._logDetailPre + "实体－" + entityTitle + "[" + entityKey + "]";
			LogInfo logInfo = LogUtils.NewLogInfo(LogKind.LK_TASK_DISTRIBUTE, title, detail, CaltaFen.Nep.Context.GetRolContext(context).UserID, "AnalToStandingBook", this._taskId, this._dataAreaCode);
			context.LogInsideTransaction(logInfo);
		}

		public void WriteExceptionLog(IContext context, object entityKey, string entityTitle, Exception exception)
		{
			StringBuilder messageBuffer = new StringBuilder();
			// Walks the InnerException chain from the outer exception inward. It appends each
			// message and stack trace and puts an extra blank line between successive exceptions.
			for (Exception ex = exception; ex != null; ex = ex.InnerException)
			{
				if (messageBuffer.Length != 0) { messageBuffer.AppendLine(); }
				messageBuffer.AppendLine(ex.Message);
				messageBuffer.AppendLine(ex.StackTrace);
			}
			string title = "台账数据提取[" + entityKey + "]";
			string detail = this._logDetailPre + "实体－" + entityTitle + "[" + entityKey + "]\n" + messageBuffer;
			LogInfo logInfo = LogUtils.NewLogInfo(LogKind.LK_AJUST_DATA, title, detail, CaltaFen.Nep.Context.GetRolContext(context).UserID, "AnalToStandingBook", this._taskId, this._dataAreaCode);
			context.LogOutsideTransaction(logInfo);
		}

		public void WriteErrorLog(IContext context, object entityKey, string entityTitle, string failMessage)
		{
			string title = "台账数据提取[" + entityKey + "]";
			string detail = this._logDetailPre + "实体－" + entityTitle + "[" + entityKey + "]\n" + failMessage;
			LogInfo logInfo = LogUtils.NewLogInfo(LogKind.LK_DELETE_DATA, title, detail, CaltaFen.Nep.Context.GetRolContext(context).UserID, "AnalToStandingBook", this._taskId, this._dataAreaCode);
			context.LogOutsideTransaction(logInfo);
		}
	}
}
