/*
 * Finishes the batch export wizard. It turns the saved step results into typed values and checks
 * whether the task may export the chosen file type. It then starts an Excel export through
 * ExportManager, or queues a PDF batch export on the context's async handler. The code reads the
 * step results by index: slot 1 holds the period/task step, slot 2 the entity keys and slot 5 the
 * export options. If the export is started, it logs a detail string built from every step result's
 * ToString and returns the export's Guid key. If permission is denied, it returns a message string
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass;
using CaltaFen.ROL.Portal.Modules.DataImportExport.Common;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.LogBM.ModelClass;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.UI.Common.Log;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.Nep;
using CaltaFen.Framework;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{
	/// <summary>
	/// Reads the export-option step (slot 5) into typed flags, a file name and a numeric file type,
	/// for DealLastStep and the operation log.
	/// </summary>
	class ExportOptionStepResult
	{
		public bool IsExportBG { get; private set; }
		public bool IsExportPL { get; private set; }
		public bool IsExportEnumTitle { get; private set; }
		public bool IsExportNullForm { get; private set; }
		public bool IsExportFormStyleFormat { get; private set; }
		
		public string FileName { get; private set; }

		public int FileType { get; private set; }

		/// <summary>
		/// Expects allStepInfo[5]._info to be a MsgExportOption. Each checkbox value goes through
		/// Convert.ToBoolean, and FileName is read with the indexer, so the TxtStatus dictionary
		/// must contain that key.
		/// </summary>
		public ExportOptionStepResult(StepInfo[] allStepInfo, Nep.IContext rolContext)
		{
			IsExportBG = Convert.ToBoolean((allStepInfo[5]._info as MsgExportOption).Status["cbIsExportBG"]);
			IsExportPL = Convert.ToBoolean((allStepInfo[5]._info as MsgExportOption).Status["cbIsExportPL"]);
			IsExportEnumTitle = Convert.ToBoolean((allStepInfo[5]._info as MsgExportOption).Status["cbEnumExportMean"]);
			IsExportFormStyleFormat = Convert.ToBoolean((allStepInfo[5]._info as MsgExportOption).Status["cbContainStyle"]);
            IsExportNullForm = Convert.ToBoolean((allStepInfo[5]._info as MsgExportOption).Status["cbExportEmptyTable"]);
            FileName = (allStepInfo[5]._info as MsgExportOption).TxtStatus["FileName"];
		    string strFileType;
            Dictionary<String, String> dic = (allStepInfo[5]._info as MsgExportOption).TxtStatus;
            // A missing or empty FileType counts as 0. For example, the defaults built by
            // GetDefaultOption have no FileType entry, so a default run gets FileType 0 and
            // produces an Excel2003 export.
            if (!dic.TryGetValue("FileType", out strFileType))
            {
                strFileType = string.Empty;
            }
            FileType = string.IsNullOrEmpty(strFileType) ? 0 : (Convert.ToInt32(strFileType));
		}

		/// <summary>
		/// Appended to the operation log detail. It reports only the background-colour choice and
		/// the file name.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(100);
			sb.Append(this.IsExportBG ? "" : "不").Append("导出背景色、");
			sb.Append("导出的文件名为：").Append(this.FileName);

			return sb.ToString();
		}

		}


	/// <summary>
	/// 导出向导完成之处
	/// </summary>
	public class ExportFinish : IFinishWizard
	{
		/// <summary>
		/// These are assigned at the start of DealLastStep and read again at its end, when the log
		/// detail is assembled from their ToString output.
		/// </summary>
		private PeriodTaskStepResult _periodTaskStepResult;
		private EntityStepResult _entityStepResult;
		private ExportOptionStepResult _exportStepResult;
		private FormStepResult _formStepResult;

		public object DealLastStep(StepInfo[] allStepInfo, Nep.IContext rolContext, Model model)
		{
			this._periodTaskStepResult = new PeriodTaskStepResult(allStepInfo);
			this._entityStepResult = new EntityStepResult(allStepInfo, rolContext, _periodTaskStepResult.Period);
			this._formStepResult = new FormStepResult(allStepInfo, rolContext);
			this._exportStepResult = new ExportOptionStepResult(allStepInfo, rolContext);
			
			// Name of the master-key dimension that GetEntityInfos sets to the selected period
			// when querying entities.
			string starDimension = "时期";
			List<CaltaFen.ROL.Export.EntityInfo> selectEntityInfos = GetEntityInfos(rolContext
				, allStepInfo[2]._info
				, model
				, _periodTaskStepResult.Period
				, starDimension
				, _periodTaskStepResult.PeriodSelectInfo);
			// FileType 0 maps to "Excel2003" and 1 to "Excel". Any other value, such as 2, maps to
			// "Pdf", and the same split later picks the Excel or PDF branch.
			string exportType=_exportStepResult.FileType==0 ? "Excel2003" : _exportStepResult.FileType==1 ? "Excel" : "Pdf";
			bool permissions=ExportPermissions.CanExport(exportType,_periodTaskStepResult.TaskId);
			// The permission check runs before anything is exported. On denial the method returns
			// a message string instead of a Guid, and the caller can tell the two results apart by
			// type.
			if (!permissions) 
			{
				return "当前任务被禁止导出此类文件，请与管理员联系！";
			}
			ExportCondition exportCon = new ExportCondition()
			{
				IsExportEnumTitle = _exportStepResult.IsExportEnumTitle,
				IsExportNullForm = _exportStepResult.IsExportNullForm,
				IsExportBackGround = _exportStepResult.IsExportBG,
				IsExportPrintLabel = _exportStepResult.IsExportPL,
				IsExportFormStyle = _exportStepResult.IsExportFormStyleFormat,
				MeasureConvertInfo = ExportOptionForm.GetAmountUnit(),
				FloatRegionSetDic = ((ExportWizardFormModel)model).Provider.FloatRegSettings
			};
			// The amount unit is copied into the condition before it is cleared, so moving the
			// clear earlier would drop the unit from this export.
			ExportOptionForm.ClearAmountUnit();
			ExportManager manager = new ExportManager(exportCon);
			//建立FormInfo集合
			List<FormInfo> forms = new List<FormInfo>();
			// Forms and FormTitles are paired by index, so FormTitles must have at least as many
			// entries as Forms.
			for (int i = 0; i < this._formStepResult.Forms.Count; i++)
			{
				forms.Add(new FormInfo(this._formStepResult.Forms[i], this._formStepResult.FormTitles[i]));
			}
			Guid key;
			//启动导出线程
			if (_exportStepResult.FileType == 0 || _exportStepResult.FileType == 1)
			{
				ExportExcelParameter parameter = new ExportExcelParameter(_exportStepResult.FileName
				 , _exportStepResult.FileType == 0 ? ExcelType.Excel2003 : ExcelType.Excel2007
				 , model.Domain
				 , HttpContext.Current.Request.ApplicationPath);
                key = manager.ExportAsyncExcels(parameter
                    , forms
                    , selectEntityInfos
                    , rolContext
                    , _periodTaskStepResult.DataAreaCode
                    , _periodTaskStepResult.TaskId
                    , _periodTaskStepResult.Period);
            }
			else
			{
				// A PDF export with an empty file name falls back to a fixed default name.
				string tempExportFilename = string.IsNullOrEmpty(_exportStepResult.FileName) ? "批量导出pdf" : _exportStepResult.FileName;
                BatchExportCommon batchExportCommon = new BatchExportCommon(tempExportFilename, exportCon, _periodTaskStepResult.DataAreaCode, _periodTaskStepResult.TaskId, selectEntityInfos, forms);
				// The export is registered to obtain its key before BatchExportPDF is queued. That
				// way the Guid can be returned while the PDF work runs asynchronously.
				key = batchExportCommon.RegisterExport();
				((Nep.Async.IAsyncHandler)rolContext).AsyncDo(batchExportCommon.BatchExportPDF);
			}
			
			//写日志
			StringBuilder logDetail = new StringBuilder();
			string span = "；";
			logDetail.Append(ConvertRolContext.ToString(rolContext, "批量导出",""));
			logDetail.Append(" 选择信息如下：").Append(this._periodTaskStepResult).Append(span);
			logDetail.Append(this._entityStepResult).Append(span);
			logDetail.Append(this._formStepResult).Append(span);
			logDetail.Append(this._exportStepResult);
			
			WriteLog(LogKind.Operation, "数据批量导出详细信息", logDetail.ToString(), GetUserId(model.Context), "数据批量导出",model.Context);
			// The Guid identifies the running export and is what the wizard uses to open its
			// progress window.
			return key;
		}

		private static int GetUserId(Nep.IContext context)
		{
			ROLContext rolContext = Context.GetRolContext(context);
			return rolContext.UserID;
		}

		private void WriteLog(LogKind logKind
			, string desc
			, string detail
			, int userId
			, string moduleName
			, Nep.IContext context)
		{
			LogInfo info = LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName);
			context.LogInsideTransaction(info);
		}

		/// <summary>
		/// Resolves each selected entity key into export EntityInfo (key values plus a display
		/// title) for the given period. The info argument must be the Dictionary&lt;int,
		/// List&lt;string&gt;&gt; stored in step slot 2.
		/// </summary>
		private List<CaltaFen.ROL.Export.EntityInfo> GetEntityInfos(Nep.IContext context
		   , object info
		   , Model model
		   , string period,string periodDimension,string periodSelectInfo)
		{
			Dictionary<int, List<string>> curinfo = (Dictionary<int, List<string>>)info;
			IDataDefinitionsManager dataDefinitionManager = DataDefinitionsManagerFactory.NewInstance();
			IEntityViewRuntimeController enitityCtrl = dataDefinitionManager.GetEntityViewRuntimeController();
			EntityViewDefine entityView = enitityCtrl.QueryEntityView(((IExportWizardFormProvider)model.Provider).EntityViewId);

			IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
			// Rows are loaded with all their parents and filtered by the user's authority. A key
			// the user may not see is not found below and is skipped.
			query.LoadMode = EntityLoadMode.WithAllParents;
			query.FilterRowByAuthority = true;
			query.EntityView = entityView;
			query.MasterKeys = new NameValueSet();
			query.MasterKeys[periodDimension] = period;
			// 获得任务的实体表
			List<CaltaFen.ROL.Export.EntityInfo> selectEntityInfos = new List<CaltaFen.ROL.Export.EntityInfo>();
			using (IEntityTable table = query.ExecuteReader(context))
			{
				// The key lists of every view id in the dictionary are flattened into one result
				// list, keeping their order.
				foreach (List<string> entityKeyList in curinfo.Values)
				{
					foreach (string entityKey in entityKeyList)
					{
						var entityRow = table.FindByEntityKey(entityKey);
						if (entityRow == null)
						{
							continue;
						}
						string rowTitle = entityRow.RowCaption;
						// When a row has no caption, the entity key itself is used as its title.
						if (String.IsNullOrEmpty(rowTitle))
						{
							rowTitle = entityKey;
						}
						INameValueProvider entityValueItem = table.FindByEntityKey(entityKey).RowKeys;
						NameValueSet keyValues = new NameValueSet();
						// Each entity's key set starts from the parsed period selection, and the
						// row's own keys are then copied in. The export therefore gets both the
						// period and the entity coordinates.
						keyValues.ParseString(periodSelectInfo);
						keyValues.CopyValues(entityValueItem, false, false);

						selectEntityInfos.Add(new CaltaFen.ROL.Export.EntityInfo(keyValues, rowTitle));
					}
				}
			}
			return selectEntityInfos;
		}
	}
}
