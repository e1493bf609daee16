/*
 * Builds Excel workbooks from grid data and delivers them as a byte buffer, a file stream or a
 * browser download script, in one of three ways: a single grid, a dictionary of named grids, or a
 * loop over entities × forms that writes one workbook per entity. Every run works inside a
 * per-export "order" folder under TempAddress. The run-once flags and the order field decide
 * whether a call creates that folder or reuses it. The sheet writer is picked per run by
 * ExportOption.IsUseNewExportFun and held in _exportExcel, and each using block disposes it.
 * Progress and messages go into _exportState, which each public export method replaces and which
 * the Log* helpers fill. The print-label section builds a separate label grid whose label
 * expressions are resolved through a data query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using com.miletra.expression.common;
using com.miletra.expression.parsing;
using com.miletra.grid;
using com.miletra.util;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using System.Globalization;
using System.Threading;
using CaltaFen.ROL.CWExtractionInterface.Extraction;
using CaltaFen.ROL.BLL.ExportManager;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using CaltaFen.ROL.BLL.FormOperation;
using CaltaFen.ROL.Export.EnumConfig;
using CaltaFen.ROL.SystemOption;
using Font = System.Drawing.Font;

namespace CaltaFen.ROL.Export {
	/// <summary>
	/// 导出Excel管理
	/// </summary>
	public class ExportManager : IExportManager {

		/// <summary>
		/// Folder segments that TempAddress combines under the application path, giving
		/// &lt;app&gt;\Data\ExcelData.
		/// </summary>
		public const string Data = "Data";
		public const string ExcelData = "ExcelData";

		private const string _moduleName = "Excel导出";
		/// <summary>
		/// Static, so the computed root is shared by every instance in the AppDomain. Assigning
		/// through the setter replaces it for all of them.
		/// </summary>
		private static string _tempAddress;

		/// <summary>
		/// 临时目录路径
		/// </summary>
		public static string TempAddress {
			// Computed lazily on first read, or after being set to null or empty. For example,
			// base "C:\app\" gives "C:\app\Data\ExcelData", and the folder is created then. Once
			// cached, the folder is not rechecked here, which is why InitExportManager checks it
			// again.
			get {
				if (string.IsNullOrEmpty(_tempAddress)) {
					string appPath = GetAppPath();
					string newPath = System.IO.Path.Combine(appPath, Data);
					newPath = System.IO.Path.Combine(newPath, ExcelData);
					_tempAddress = newPath;
					if (!Directory.Exists(_tempAddress)) {
						Directory.CreateDirectory(_tempAddress);
					}
				}
				return _tempAddress;
			}
			set { _tempAddress = value; }
		}

		/// <summary>
		/// Inside an HTTP request this returns the web application's physical path. Without an
		/// HttpContext, such as on a worker thread, it falls back to the AppDomain base directory.
		/// </summary>
		private static string GetAppPath() {
			string appPath = string.Empty;
			if (System.Web.HttpContext.Current == null) {
				appPath = System.AppDomain.CurrentDomain.BaseDirectory;
			} else {
				appPath = System.Web.HttpContext.Current.Request.PhysicalApplicationPath;
			}
			return appPath;
		}

		/// <summary>
		/// 导出条件
		/// </summary>
		public ExportCondition ExpCondition { get; set; }

		/// <summary>
		/// 取得空白表单的
		/// </summary>
		/// <param name="taskId">任务ID</param>
		/// <param name="entityKeys">单位主键</param>
		/// <param name="dataAreaCode">数据区域</param>
		/// <param name="context">Context</param>
		/// <returns>如果为空返回True</returns>
		public static Dictionary<int, bool> GetEmptyForms(int taskId, NameValueSet entityKeys, string dataAreaCode, IContext context) {
			// Resolves the master dimension name for the task and uses it, with the fixed period
			// key "时期", to read the entity key and period from entityKeys. Both must have values,
			// because ToString is called on each. The result maps form id to whether that form is
			// empty.
			string dimStr = GetEntityDimensionStr(taskId, context);
			FormOperationHelper formOperationHelper = FormOperationHelper.CreateHepler();
			return formOperationHelper.QueryFormIsEmpty(taskId, entityKeys[dimStr].ToString(), entityKeys["时期"].ToString(), dataAreaCode);
		}

		#region 对ExportExcel类的方法包装
		/// <summary>
		/// Wraps the single flag in a new ExportCondition, so every other condition setting keeps
		/// its default.
		/// </summary>
		public ExportManager(bool isExportBackColor) {
			var cw = new ExportCondition();
			cw.IsExportBackGround = isExportBackColor;
			InitExportManager(cw);
		}

		/// <summary>
		/// The Dat writer always gets ExcelType.et_Xls and uses datFolder for its intermediate
		/// files. The Npoi writer honours excelType and takes no dat folder. Each call replaces
		/// _exportExcel, and callers wrap the new writer in a using block.
		/// </summary>
		private void InitExportExcel(string excelFileName, ExcelType excelType, string excelRootFolder, string datFolder) {
			if (!ExportOption.IsUseNewExportFun)
				_exportExcel = new ExportByDat(excelRootFolder, ExcelType.et_Xls, excelFileName, datFolder, ExpCondition.IsExportBackGround, true);
			else
				_exportExcel = new ExportByNpoi(excelRootFolder, excelType, excelFileName, ExpCondition.IsExportBackGround, true);
		}
		#endregion

		#region 成员变量
		/// <summary>
		/// Writer for the current run. It is valid only between InitExportExcel and the end of the
		/// using block that disposes it.
		/// </summary>
		private ExportExcel _exportExcel;
		/// <summary>
		/// Client address captured at construction when a request exists. It is later handed to
		/// ExportState.LogToDb by the async worker.
		/// </summary>
		private string _ip;
		/// <summary>
		/// Set after GetTempDirectory succeeds. Callers pass the negation, so the first call on an
		/// instance creates a new order folder and later calls reuse it.
		/// </summary>
		private bool _isCreateTempDirectory;
		/// <summary>
		/// Set after GetTempDatDirectory succeeds. ExportExcelRoot uses it to decide whether to
		/// create a new order folder or reuse the existing one.
		/// </summary>
		private bool _isCreateDatDirectory;
		/// <summary>
		/// Totals warnings for the form being exported, replaced for every form in the entity loop.
		/// </summary>
		private Dictionary<int, string> _currentTotalInfoMessage;

		/// <summary>
		/// Progress and log state of the current run. Each public export entry point assigns a new
		/// ExportState first, and every Log* helper writes to it, so those helpers need an entry
		/// point to have run.
		/// </summary>
		private ExportState _exportState;
		#endregion

		/// <summary>
		/// 初始化导出管理类
		/// </summary>
		/// <param name="expCondition"></param>
		private void InitExportManager(ExportCondition expCondition) {
			// Reads the caller's address only when inside a request, so instances created
			// off-request leave _ip null.
			if(System.Web.HttpContext.Current != null)
				this._ip = System.Web.HttpContext.Current.Request.UserHostAddress;
			ExpCondition = expCondition;
			// TempAddress creates its folder only when it first computes the path, so the folder
			// is checked again here in case it was removed or the path was set directly.
			if (!System.IO.Directory.Exists(TempAddress)) {
				System.IO.Directory.CreateDirectory(TempAddress);
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="expCondition">导出条件</param>
		public ExportManager(ExportCondition expCondition) {
			this.InitExportManager(expCondition);
		}

		private ExportExcelParameter _exportExcelParameter;

		private List<FormInfo> _forms;
		private List<EntityInfo> _entityInfos;
		private int _taskId;
		private string _dataArea;
		private string _period;
		/// <summary>
		/// Name of the per-export subfolder under TempAddress, generated when a temp directory is
		/// created. Empty until GetTempDirectory(true) runs, and then passed to DownLoadFile as
		/// deleteAddress.
		/// </summary>
		private string order = string.Empty;

		/// <summary>
		/// 获取临时路径
		/// </summary>
		/// <param name="isCreate"></param>
		/// <returns></returns>
		public string GetTempDirectory(bool isCreate) {
			// With isCreate true, a fresh order and the folder TempAddress\order are created. With
			// false, both must already exist, otherwise an ApplicationException is thrown. Calling
			// with true again switches every later path on this instance to the new folder.
			string tempPath = TempAddress;
			if (isCreate) {
				order = OrderGenerator.NewStringOrder();
			}
			else if (string.IsNullOrEmpty(order)) {
				throw new ApplicationException("order没有创建！");
			}
			string newPath = System.IO.Path.Combine(tempPath, order);
			if (isCreate) {
				System.IO.Directory.CreateDirectory(newPath);
			}
			else if (!System.IO.Directory.Exists(newPath)) {
				throw new ApplicationException(string.Format("路径{0}不存在", newPath));
			}
			_isCreateTempDirectory = true;
			return newPath;
		}

		/// <summary>
		/// 获取Excel的根路径
		/// </summary>
		/// <param name="isCreate">是否创建导出目录</param>
		/// <returns></returns>
		public string GetTempDatDirectory(bool isCreate) {
			// Asks GetTempDirectory for a new order folder only if this instance has not made one
			// yet, then works with its "data" subfolder.
			string tempPath = GetTempDirectory(!_isCreateTempDirectory);
			string newPath = System.IO.Path.Combine(tempPath, "data");
			// Directory.CreateDirectory returns quietly when the folder exists, so the folder is
			// present before the isCreate branch runs.
			Directory.CreateDirectory(newPath);
			if (isCreate) {
				System.IO.Directory.CreateDirectory(newPath);
			}
			else if (!System.IO.Directory.Exists(newPath)) {
				throw new ApplicationException(string.Format("路径{0}不存在", newPath));
			}
			
			_isCreateDatDirectory = true;
			return newPath;
		}

		/// <summary>
		/// 生成Excel文件
		/// </summary>
		/// <param name="exportExcelParameter"></param>
		/// <param name="gridData"></param>
		/// <param name="excelPageName"></param>
		/// <param name="isDownLoad"></param>
		/// <param name="excelFilePath"></param>
		/// <returns>导出信息</returns>
		private string ExportExcelRoot(ExportExcelParameter exportExcelParameter, GridData gridData, string excelPageName, bool isDownLoad, out string excelFilePath) {
			// Null arguments throw before the try block, so they propagate. Failures inside the
			// try are returned as the message instead. A null Domain is rejected only for
			// downloads, because DownLoadFile writes the script into it.
			CheckArgument(exportExcelParameter, gridData);
			if (exportExcelParameter.Domain == null) {
				if (isDownLoad) {
					throw new ArgumentException("不能进行下载，域为空", "exportExcelParameter");
				}
			}
			excelFilePath = string.Empty;
			string rootPath ;
			try {
				// On a fresh instance both flags are false. GetTempDirectory(true) creates the
				// order folder, and GetTempDatDirectory(true) then reuses it because
				// _isCreateTempDirectory is now set. Later calls on the same instance pass false
				// and write into the same order folder.
				rootPath = GetTempDirectory(!_isCreateDatDirectory);
				InitExportExcel(exportExcelParameter.FileName, exportExcelParameter.ExcelType, rootPath, GetTempDatDirectory(!_isCreateDatDirectory));
				// Disposing happens even when GridToExcel or End throws. The exception message
				// then becomes the return value.
				using (_exportExcel) {
					_exportExcel.Begin();
					// Counters start at zero for every workbook, so old-writer prefixes begin at
					// 00001.
					Dictionary<string, int> dicSheetIndex = InitRebuildSheetIndexDic();
					IList<string> rebuildSheetNames = new List<string>();
					// BuildSheetName applies the 31-character limit or the numeric prefix.
					// FilterInvalidCharInFileName then strips characters it rejects.
					string rebuildSheetName = CaltaFen.ROL.Export.ExportExcel.FilterInvalidCharInFileName(BuildSheetName(excelPageName, dicSheetIndex, rebuildSheetNames));
					_exportExcel.GridToExcel(gridData, rebuildSheetName);
					_exportExcel.End();
					// Read only after End, when the writer has produced the file.
					excelFilePath = _exportExcel.ExcelFilePath;
					if (exportExcelParameter.IsZip) {
						// With IsZip set, the archive path replaces the workbook path as the
						// result.
						excelFilePath = ZipExcelFile(rootPath, _exportExcel.ExcelFileName, exportExcelParameter.IsZip);
					}
				}
				// The download script is set after the writer has been disposed, pointing at the
				// workbook or the zip.
				if (isDownLoad) {
					DownLoadFile(excelFilePath, order, exportExcelParameter.Domain);
				}
				// An empty string means success. ExportExcel and ExportExcelWithStream rely on
				// that convention.
				return string.Empty;
			}
			catch (Exception ex) {
				return ex.Message;
			}
		}

		/// <summary>
		/// 压缩文件
		/// </summary>
		/// <param name="rootPath">根路径</param>
		/// <param name="excelFileName">Excel文件名</param>
		/// <param name="isZip">是否压缩</param>
		/// <returns>压缩好的文件路径</returns>
		private string ZipExcelFile(string rootPath, string excelFileName, bool isZip) {
			// The workbook is first copied into rootPath\zip so that the archive holds only that
			// file. For example, rootPath "T\123" with "Report.xls" copies to
			// "T\123\zip\Report.xls" and writes "T\123\Report.zip". File.Copy is called without
			// overwrite, so it throws IOException if the zip folder already holds that name.
			string filePath = System.IO.Path.Combine(rootPath, excelFileName);
			string zipName = null;
			string excelFilePath = filePath;
			if (isZip) {
				string excelDesName = System.IO.Path.GetFileNameWithoutExtension(excelFileName);
				string excelZipPath = System.IO.Path.Combine(rootPath, "zip");
				Directory.CreateDirectory(excelZipPath);
				string copyPath = System.IO.Path.Combine(excelZipPath, excelFileName);
				File.Copy(filePath, copyPath);
				zipName = System.IO.Path.Combine(rootPath, excelDesName + ".zip");
				ExportManager.SharpZipLibHelper.FastZipFile(excelZipPath, zipName);
				excelFilePath = zipName;
			}
			// Reached in both modes. Without zipping it only confirms that rootPath\excelFileName
			// exists, even though the message speaks of compression.
			if (!File.Exists(excelFilePath)) {
				throw new FileNotFoundException("Zip文件压缩失败", excelFilePath);
			}
			return excelFilePath;
		}

		/// <summary>
		/// Reads the user id from the ROL context. It is used only to build the permission error
		/// text.
		/// </summary>
		private static int GetUserId(IContext context) {
			var rolContext = Nep.Context.GetRolContext(context);
			return rolContext.UserID;
		}

		/// <summary>
		/// Reads the user name from the ROL context for ExportWriteLog's message.
		/// </summary>
		private static string GetUserName(IContext context) {
			var rolContext = Nep.Context.GetRolContext(context);
			return rolContext.UserName;
		}

		/// <summary>
		/// 获取单位维度字符串
		/// </summary>
		/// <param name="taskId"></param>
		/// <param name="rolContext"></param>
		/// <returns></returns>
		private static string GetEntityDimensionStr(int taskId, IContext rolContext) {
			// The task is read through the authority-aware controller. Null means the user lacks
			// permission or the task does not exist, and it is reported as a
			// NullReferenceException naming the user and the task.
			IRunTimeViewCtlWithAuthority runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
			TaskDefine taskDefine = runTimeViewCtlWithAuthority.QueryTaskDefine(taskId);
			if (taskDefine == null) {
				throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在",GetUserId(rolContext),taskId));
			}
			ISimpleAccess simpleaccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
			int[] entities = taskDefine.MasterEntitiesID;
			int masterEntityId = 0;
			IDataDefinitionsManager definitionsMgr = DataDefinitionsManagerFactory.NewInstance();

			IEntityViewRuntimeController entityViewCtrl = definitionsMgr.GetEntityViewRuntimeController();
			EntityViewDefine entityView = null;
			// Picks the first master entity whose table is not a period entity. For example, ids
			// [periodView, unitView] select unitView. If every entity is a period entity,
			// masterEntityId stays 0 and the exception below is thrown.
			for (int i = 0, len = entities.Length; i < len; i++) {
				entityView = entityViewCtrl.QueryEntityView(entities[i]);
				if (!simpleaccess.IsPeriodEntity(entityView.TableID)) {
					masterEntityId = entities[i];
					break;
				}
			}
			if (masterEntityId == 0 || entityView == null) {
				throw new ApplicationException("没有查找到实体视图！");
			}
			// Returns the dimension name of the chosen view. Callers use it as the key into
			// EntityInfo.EntityKeys.
			return simpleaccess.GetMasterDimensionName(entityView.ID);
		}


		/// <summary>
		/// 扫描Excel找到表，之后创建该文件夹，把表拷到该文件夹下并返回
		/// </summary>
		/// <param name="dataAddress"></param>
		/// <returns></returns>
		private string CopyXlsPath(string dataAddress) {
			// Copies only the top-level .xls files of dataAddress into its "导出" subfolder and
			// returns that subfolder. File.Copy throws if a file of the same name is already
			// there.
			string[] files = Directory.GetFiles(dataAddress, "*.xls");
			string exportFolder = System.IO.Path.Combine(dataAddress, "导出");
			Directory.CreateDirectory(exportFolder);
			foreach (string file in files) {
				string fileName = System.IO.Path.GetFileName(file);
				string exportFile = System.IO.Path.Combine(exportFolder, fileName);
				File.Copy(file, exportFile);
			}
			return exportFolder;
		}

		/// <summary>
		/// 下载文件
		/// </summary>
		/// <param name="fileAddress"></param>
		/// <param name="deleteAddress"></param>
		/// <param name="domain">1.version，2renameDiv</param>
		protected void DownLoadFile(string fileAddress, string deleteAddress, ModelDomain domain) {
			// Does nothing when the file is missing, so a null or failed path leaves Domain
			// untouched. The link is registered with DeleteType.NoDelete and resolved to a
			// page-relative URL.
			if (File.Exists(fileAddress)) {
				//取文件名(带扩展名)
				string fileName = Path.GetFileName(fileAddress);
				//实例化DownloadUrlInfo
				DownloadUrlInfo item = new DownloadUrlInfo(fileAddress, fileName, DeleteType.NoDelete);
				//获取可下载的URL
				string url = DownLoadConst.GetDownLoadUrl(item, System.Web.HttpContext.Current);
				url = ModelPage.ResolveUrl(url);
				// A non-null BeforeScript is copied into AfterScript as is. The navigation to the
				// download URL is used only when BeforeScript is null.
				domain.AfterScript = domain.BeforeScript ?? "window.location='" + url + "';";
			}
		}

		public void SetEnumInfoBeforeExportExcel(int taskId, int formId, string dataArea, IContext context, string excelPageName, IDataLinkInfoInGridData dataLinkInfoInGrid) {
		}

		#region 写导出Excel日志
		/// <summary>
		/// Writes a run-kind log entry outside the current transaction, naming the user, the time,
		/// the entity, the form and whether background colours were exported. ExpCondition must be
		/// set.
		/// </summary>
		public void ExportWriteLog(string entityKeys, string entityTitle, string formTitle, string formCode, IContext rolContext, string moduleName) {
			StringBuilder sb = new StringBuilder(200);
			sb.Append("用户 ").Append(GetUserName(rolContext)).Append(" 于 ").Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:dd")).
				Append(" 进行Excel导出，导出单位 ").Append(entityTitle).Append("[").Append(entityKeys).Append("]").Append("表单 ").Append(formTitle).Append("[").Append(formCode).Append("]");
			sb.Append(" 的数据，").Append(ExpCondition .IsExportBackGround? "导出背景色":"不导出背景色");
			rolContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Run, ResExportExcel.ExportExcel, sb.ToString(), Nep.Context.GetRolContext(rolContext).UserID, moduleName));

		}

		#endregion

		/// <summary>
		/// 获取文件路径
		/// </summary>
		/// <param name="context"></param>
		private void GetFileAddress(IContext context) {
			// Background worker scheduled by ExportAsyncExcels; it reads all its inputs from the
			// fields stored there. TaskRootPath is set first so the finally block can write
			// Log.txt into the order folder. Exceptions are logged and marked through
			// FinishedByEx, and the file and database logs are written in every case.
			try{
                _exportState.TaskRootPath = GetTempDirectory(!_isCreateTempDirectory);
				string fileAddress = GetFileAddress(_entityInfos, _forms, context, _dataArea, _taskId, _period, _exportExcelParameter);
				_exportState.FilePath = fileAddress;
			}
			catch (Exception ex) {
				LogExportExcelWithEx(ex);
				_exportState.GetLogInfoForShowToUi();
                _exportState.FinishedByEx(ex);
            }
			finally {
				_exportState.LogToFile(Path.Combine(_exportState.TaskRootPath, "Log.txt"));
				_exportState.LogToDb(context, _ip);
			}
		}

		/// <summary>
		/// Writes one workbook per entity into tempPath\Excel, with one sheet per grid of each
		/// exportable form, zips that folder and returns the zip path. Normally each form adds one
		/// step, each entity one more and the final zip one, matching entities × forms + entities +
		/// 1. A sheet whose write fails adds an extra step.
		/// </summary>
		private string GetFileAddress(List<EntityInfo> entityInfos, List<FormInfo> forms, IContext rolContext, string dataAreaCode, int taskId, string period, ExportExcelParameter exportExcelParameter) {
			string expException = "";
			// Start time of the whole run, used for the two total-duration log entries.
			DateTime allStopwatch = DateTime.Now;
			//获得视图管理器
			IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			IExtraction extractionHelper = ExtractionFactory.CreateExtractionHelper();
			// Read once, and used below as the colour for every extracted data link.
			string efdcColor = CheckSysOption.EfdcColor;
			string entityDimension = GetEntityDimensionStr(taskId, rolContext);
			DateTime sw = DateTime.Now;
			bool hasExportExcel = false;
			//枚举关联设置。

			EnumDataLinkManager enumList = new EnumDataLinkManager(taskId);
			// ExpCondition is dereferenced here, so it must be set before this method runs,
			// whatever the later null checks suggest.
			bool isExportNullForm = ExpCondition.IsExportNullForm;

			//根据显示的单位名称设置相应的Excel表名
			entityInfos = ModifyEntityInfoForSameName(entityInfos, entityDimension);

			int index = 0;

			// The dat folder is requested first, so on a fresh instance it creates the order
			// folder and the next GetTempDirectory call reuses it.
			string datPath = GetTempDatDirectory(!_isCreateDatDirectory);
			

			string tempPath = GetTempDirectory(!_isCreateTempDirectory);
			// Every entity workbook lands in this folder, and the whole folder is zipped at the
			// end.
			string xlsPath = Path.Combine(tempPath, "Excel");
			Directory.CreateDirectory(xlsPath);
			foreach (EntityInfo entity in entityInfos) {
				index++;
				string entityTitle = entity.Title;

				LogStartExportEntity(index, entityTitle, entityInfos.Count, forms.Count);
				// Each entity gets its own randomly named dat subfolder, so the intermediate files
				// of different entities do not mix.
				string entityDatPath = Path.Combine(datPath, OrderGenerator.NewStringOrder());
				Directory.CreateDirectory(entityDatPath);

				// The entity title becomes the workbook file name.
				InitExportExcel(entityTitle, exportExcelParameter.ExcelType, xlsPath, entityDatPath);
				using (_exportExcel) {
					_exportExcel.Begin();
					// The entity's key is read under the dimension name resolved at the start.
					string entityKey = entity.EntityKeys[entityDimension].ToString();
					//这一步是外部传进来的，所以可能为空
					FormOperationHelper formOperationHelper = FormOperationHelper.CreateHepler();
					Dictionary<int, bool> isFormEmpty = null;
					// Emptiness is queried once per entity for all forms. When empty forms are to
					// be exported, the map stays null.
					if (ExpCondition != null && !isExportNullForm) {
						isFormEmpty = formOperationHelper.QueryFormIsEmpty(taskId, entityKey, period, dataAreaCode);
					}
					//表示一个单位中有表单
					bool existOneFormHasData = false;

					int formIndex = 0;

					// Sheet counters are fresh for each entity workbook.
					Dictionary<string, int> dicSheetIndex = InitRebuildSheetIndexDic();
					IList<string> rebuildSheetNames = new List<string>();
					//根据表导出
					foreach (FormInfo form in forms) {
						string formTitle = form.Title;
						formIndex++;
						IList<KeyValuePair<string, GridData>> exportDatas = new List<KeyValuePair<string, GridData>>();

						LogStartExportEntitiyForm(formIndex, formTitle);
						FormDefine rdForm = viewController.QueryFormById(form.Id);
						NameValueSet masterKeyValues = new NameValueSet();
						// Builds the row locator for the activity condition. For example, with
						// entity field E, key 001, period field P and period P1 the string is
						// E:"001",P:"P1".
						string entityKeyField = DataInputCommon.GetEntityFieldKey(rolContext, taskId, false);
						string periodKeyField = DataInputCommon.GetEntityFieldKey(rolContext, taskId, true);
						masterKeyValues.ParseString(string.Format("{0}:\"{1}\",{2}:\"{3}\"", entityKeyField, entityKey, periodKeyField, period));
						ISimpleAccess dataAssist = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
						dataAssist.RowLocator = masterKeyValues;
						//活动条件判断
						if (rdForm.ActiveCondition != null && !dataAssist.JudgeCondition(taskId, rdForm.ActiveCondition,null)) {
							LogFormNotActive(entityTitle, formTitle);
							_exportState.FinishOneStep();
							continue;
						}

						// A form counts as having data if it is absent from the map or mapped to
						// false. When empty forms are exported, every form counts. If the query
						// returned null, no form sets the flag, so the entity ends up skipped.
						if (ExpCondition != null && !isExportNullForm) {
							if (isFormEmpty != null) {
								bool isEmpty = false;
								if (isFormEmpty.TryGetValue(form.Id, out isEmpty)) {
									if (isEmpty) {
										LogFormNoDataInEntity(entityTitle, formTitle);
										_exportState.FinishOneStep();
										continue;
									}
								}
								existOneFormHasData = true;
							}
						}
						else {
							existOneFormHasData = true;
						}
						//判断表导出前的稿纸颜色配置
						if (null != ExpCondition && ExpCondition.IsExportBackGround&&!string.IsNullOrEmpty(SystemOption .EfdcSysOption .EfdcHttpUrl)) {

							extractionHelper.ExtractionContext = rolContext;
							List<int> cwLinks = extractionHelper.GetCwDataLinks(taskId, period, dataAreaCode, entityKey, form.Id);
							if (cwLinks != null && cwLinks.Count > 0) {
								foreach (int id in cwLinks) {

									ExpCondition.DataLinkColor[id.ToString()] = efdcColor;
								}
							}
						}

						try {
							//分多次拼表，而不是一次性拼表
							var exportParameter = new ExportParameter();
							exportParameter.FormIds.Add(form.Id);
							exportParameter.Context = rolContext;
							exportParameter.TaskId = taskId;
							exportParameter.EntityKey = entityKey;
							exportParameter.Period = period;
							exportParameter.DataArea = dataAreaCode;
							exportParameter.IsForPrint = false;
							exportParameter.ExportCondition = ExpCondition;
							DataExportManager dataExpMgr = new DataExportManager(exportParameter);

							var exports = dataExpMgr.QueryGridDatas(ref expException);
							ExportData export;
							// Only the grids for this form id are used. A missing entry leaves
							// exportDatas empty, and the form is skipped below.
							if (exports.TryGetValue(form.Id, out export)) {
								exportDatas = export.Grids;
							}
							Dictionary<int, string> totalInfoMessage = new Dictionary<int, string>();
							// PrepareTotalInfo fills the per-link totals warnings. A non-empty
							// result is logged as a warning, and export of the form continues.
							DataInputCommon.PrepareTotalInfo(ExpCondition, rolContext, form.Id, ref totalInfoMessage);
							_currentTotalInfoMessage = totalInfoMessage;
							if (_currentTotalInfoMessage != null && _currentTotalInfoMessage.Count != 0) {
								LogGenerateGridDataErrorWithTotalInfo(entityTitle, formTitle, _currentTotalInfoMessage);
							}
						}
						catch(Exception ex) {
							// Any failure while generating grids skips only this form, with one
							// progress step.
							LogGenerateGridWithEx(entityTitle, formTitle, ex);
							_exportState.FinishOneStep();
							continue;
						}

						//如果此表单没有内容，就跳过此表单继续导出其他表单
						if (exportDatas.Count == 0) {
							LogGenerateGridDataWithNullGrid(entityTitle, formTitle);
							_exportState.FinishOneStep();
							continue;
						}

						//对多天导出进行优化处理
						foreach (KeyValuePair<string, GridData> onceExport in exportDatas) {
							// The sheet name is form code, a space, the title and the grid key.
							// For example, code "A01", title "Balance" and key "" give "A01
							// Balance"; a non-empty key separates several grids of one form.
							string sheetName = rdForm.Code + " " + form.Title + onceExport.Key;
							string rebuildSheetName = CaltaFen.ROL.Export.ExportExcel.FilterInvalidCharInFileName(BuildSheetName(sheetName, dicSheetIndex, rebuildSheetNames));
							try {
								_exportExcel.GridToExcel(onceExport.Value, rebuildSheetName);
							}
							catch (Exception ex) {
								// The message depends on which writer is active. The loop goes on
								// with the next grid of the same form.
								if (!ExportOption.IsUseNewExportFun) {
									LogSaveDatFileFailure(entityTitle, sheetName, ex.Message);
								}
									
								else {
									LogSaveFormToExcelFailure(entityTitle, sheetName, ex.Message);
								}
									
								_exportState.FinishOneStep();
								continue;
							}
						}
						_exportState.FinishOneStep();
					}
					if (!existOneFormHasData) {
						LogNoNullFormCanExportInEntity(entityTitle);
						_exportState.FinishOneStep();
						continue;
					}
					// Set before End, so an entity whose End fails still prevents the "no data"
					// exception below.
					hasExportExcel = true;
					try {
						_exportExcel.End();
					}
					catch (Exception e) {
						// End writes the workbook. A failure logs the entity with expException
						// appended and moves on to the next entity.
						LogGenerateExcelFailure(entityTitle, e.Message + expException);
						_exportState.FinishOneStep();
						continue;
					}
					// sw holds the time of the previous successful entity, or the method start, so
					// this is that entity's own duration.
					LogGenerateExcelFinished(entityTitle, DateTime.Now - sw);
					sw = DateTime.Now;
					_exportState.FinishOneStep();
				}
			}
			if (!hasExportExcel) {
				// Thrown when every entity was skipped for lacking data.
				throw new ApplicationException("没有任何单位存在有数据的表，无法生成Excel文件");
			}
			//生成xls文件所用的总时间
			DateTime afterXlsZip = DateTime.Now;
			LogGenerateAllExcelFinished(afterXlsZip - allStopwatch);
			string excelRoot = xlsPath;

			//设置文件名称
			string newFileName = CaltaFen.ROL.Export.ExportExcel.CheckFileName(exportExcelParameter.FileName, FileTypes.Zip);

			//压缩之后的文件名。
			string zipFileName = System.IO.Path.Combine(tempPath, newFileName);

			// Zips every entity workbook in one archive placed next to the Excel folder in the
			// order folder.
			ExportManager.SharpZipLibHelper.FastZipFile(excelRoot, zipFileName);
			if (!File.Exists(zipFileName)) {
				throw new ExportException(newFileName, "数据压缩失败！");
			}
			DateTime afterZip = DateTime.Now;
			LogGenerateAllExcelZipFinished(afterZip - allStopwatch);
			_exportState.FinishOneStep();
			return zipFileName;
		}



		/// <summary>
		/// Expects a dictionary from InitRebuildSheetIndexDic. If either key is missing, the name
		/// comes back unchanged. sheetIndex grows on every call. With the new writer, names over 31
		/// characters are cut to 31. A cut name already used becomes its first 27 characters plus
		/// "_" and a 3-digit counter, for example "_001". Names of 31 characters or fewer are
		/// recorded but never changed. With the old writer, a 5-digit running prefix is added, so
		/// the third sheet "Sales" becomes "00003_Sales". From counter 1000 the suffix has four
		/// digits and the name has 32 characters.
		/// </summary>
		private static string BuildSheetName(string sheetName, Dictionary<string, int> sheetIndexDic, IList<string> rebuildSheetNames) {
			if (sheetIndexDic.ContainsKey("curIndex") && sheetIndexDic.ContainsKey("sheetIndex")) {
				sheetIndexDic["sheetIndex"] = sheetIndexDic["sheetIndex"] + 1;
				if (ExportOption.IsUseNewExportFun) {
					if (sheetName.Length > 31) {
						string rebuildSheetName = sheetName.Substring(0, 31);
						if (rebuildSheetNames.Contains(rebuildSheetName)) {
							sheetIndexDic["curIndex"]++;
							int index = sheetIndexDic["curIndex"];
							rebuildSheetName = sheetName.Substring(0, 27) + "_" + Convert.ToString(index).PadLeft(3, '0');
						}
						sheetName = rebuildSheetName;
					}
					rebuildSheetNames.Add(sheetName);
				}
				else {
					string index = Convert.ToString(sheetIndexDic["sheetIndex"]).PadLeft(5, '0');
					sheetName = index + "_" + sheetName;
				}
			}
			else {
				sheetIndexDic = InitRebuildSheetIndexDic();
			}
			return sheetName;
		}

		/// <summary>
		/// Creates the two counters BuildSheetName needs: curIndex for the truncation suffix and
		/// sheetIndex for the running prefix.
		/// </summary>
		private static Dictionary<string, int> InitRebuildSheetIndexDic() {
			Dictionary<string, int> dicSheetIndex = new Dictionary<string, int>();
			dicSheetIndex.Add("curIndex", 0);
			dicSheetIndex.Add("sheetIndex", 0);
			return dicSheetIndex;
		}

		/// <summary>
		/// 取得导出表单的ExportState
		/// </summary>
		/// <param name="index"></param>
		/// <param name="title"></param>
		/// <returns></returns>
		public static LogInfoForShow GetLogStartExportEntitiyForm(int index, string title) {
			// Returns a general entry, shown in the UI, announcing that a form has started. Its
			// private wrapper adds it to _exportState.
			var logInfo = new LogInfoForShow(LogKind.General, ResExportExcel.ExportExcel, string.Format(ResExportExcel.StartExportForm, index, title));
			logInfo.IsShowInUi = true;
			return logInfo;
		}

		public static LogInfoForShow GetLogStartExportEntity(int entityIndex, string title, int entityTotalCount, int formTotalCount) {
			// Returns a general entry, shown in the UI, announcing that an entity has started,
			// with both totals.
			var logInfo = new LogInfoForShow(LogKind.General, ResExportExcel.ExportExcel, string.Format(ResExportExcel.StartExportEntity, entityIndex, title, entityTotalCount, formTotalCount));
			logInfo.IsShowInUi = true;
			return logInfo;
		}

		/// <summary>
		/// Shown in the UI when no form of an entity passed the emptiness filter.
		/// </summary>
		private void LogNoNullFormCanExportInEntity(string title) {
			var logInfo = new LogInfoForShow(LogKind.General, ResExportExcel.ExportExcel, string.Format(ResExportExcel.NoNullFormCanExport, title));
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		private void LogStartExportEntitiyForm(int index, string title) {
			_exportState.AddLogInfoForShow(GetLogStartExportEntitiyForm(index, title));
		}

		private void LogStartExportEntity(int entityIndex, string title, int entityTotalCount, int formTotalCount) {
			_exportState.AddLogInfoForShow(GetLogStartExportEntity(entityIndex, title, entityTotalCount, formTotalCount));
		}

		/// <summary>
		/// Used by the entity loop when the Dat writer fails on a sheet. It is shown in the UI and
		/// also logged to the database.
		/// </summary>
		private void LogSaveDatFileFailure(string entityTitle, string formTitle, string msg) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel, string.Format(ResExportExcel.SaveDatFileFailureWithEntityForm, entityTitle, formTitle, msg));
			logInfo.IsShowInUi = true;
			logInfo.IsLogToDb = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Npoi counterpart of the previous helper, with the same UI and database flags.
		/// </summary>
		private void LogSaveFormToExcelFailure(string entityTitle, string formTitle, string message) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel, string.Format(ResExportExcel.SaveFormToExcelFailure, entityTitle, formTitle, message));
			logInfo.IsShowInUi = true;
			logInfo.IsLogToDb = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Reports the time to build every workbook, measured from the start of the run.
		/// </summary>
		private void LogGenerateAllExcelFinished(TimeSpan timeSpan) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.General, ResExportExcel.ExportExcel, string.Format(ResExportExcel.GenerateAllExcelFinish,
				LogInfoForShow.GetTimeSpanStr(timeSpan)));
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Reports the total time including the zip, also measured from the start of the run.
		/// </summary>
		private void LogGenerateAllExcelZipFinished(TimeSpan timeSpan) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.General, ResExportExcel.ExportExcel, string.Format(ResExportExcel.GenerateAllExcelAndZipFinished,
				LogInfoForShow.GetTimeSpanStr(timeSpan)));
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Reports one entity's duration, as measured between successful entity finishes.
		/// </summary>
		private void LogGenerateExcelFinished(string entityTitle, TimeSpan timeSpan) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.General, ResExportExcel.ExportExcel, string.Format(ResExportExcel.GenerateExcelFinish,
				entityTitle, LogInfoForShow.GetTimeSpanStr(timeSpan)));
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Run-kind entry shown in the UI when End fails for an entity.
		/// </summary>
		private void LogGenerateExcelFailure(string entityTitle, string exportErrorMsg) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.Run, ResExportExcel.ExportExcel, string.Format(ResExportExcel.GenerateExcelFailure,
				entityTitle, exportErrorMsg));
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Public builder for a temp-file finished entry; fileType fills the last placeholder.
		/// </summary>
		public static LogInfoForShow GetLogGenerateTempFileFinished(string entityTitle, string formTitle, TimeSpan timeSpan,string fileType) {
			var logInfo = new LogInfoForShow(LogKind.General, ResExportExcel.ExportExcel, string.Format(ResExportExcel.GenerateDatFileFinish,
			 entityTitle, formTitle, LogInfoForShow.GetTimeSpanStr(timeSpan),fileType));
			logInfo.IsLogToDb = true;
			logInfo.IsShowInUi = true;
			return logInfo;
		}

		/// <summary>
		/// Uses ResExportExcel.TempFileType as the file type.
		/// </summary>
		private void LogGenerateDatFileFinish(string entityTitle, string formTitle, TimeSpan timeSpan) {
			_exportState.AddLogInfoForShow(GetLogGenerateTempFileFinished(entityTitle, formTitle,timeSpan, ResExportExcel.TempFileType));
		}

		/// <summary>
		/// Logged to both the UI and the database when a form produced no grids.
		/// </summary>
		private void LogGenerateGridDataWithNullGrid(string entityTitle, string formTitle) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.Run, ResExportExcel.ExportExcel, string.Format(ResExportExcel.GenerateGridWithNullGrid,
				entityTitle, formTitle));
			logInfo.IsLogToDb = true;
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Writes two entries: the detail with the stack trace goes only to the database, and a
		/// short message goes only to the UI.
		/// </summary>
		private void LogGenerateGridWithEx(string entityTitle, string formTitle, Exception exception) {

			var logInfo = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel,
				string.Format(ResExportExcel.GenerateGridWithEx, entityTitle, formTitle, exception.Message, exception.StackTrace));
			logInfo.IsLogToDb = true;
			logInfo.IsShowInUi = false;
			_exportState.AddLogInfoForShow(logInfo);
			logInfo = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel,
				string.Format(ResExportExcel.GenerateGridWithExForShow, entityTitle, formTitle));
			logInfo.IsLogToDb = false;
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Writes the same database and UI split. Each key and value of _currentTotalInfoMessage is
		/// formatted through DataLinkTotalWarning into one detail text; the parameter is not read.
		/// </summary>
		private void LogGenerateGridDataErrorWithTotalInfo(string entityTitle, string formTitle, Dictionary<int, string> currentTotalInfoMessage) {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<int, string> total in _currentTotalInfoMessage)
			{
				sb.AppendFormat(ResExportExcel.DataLinkTotalWarning, total.Key, total.Value);
			}
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.Warning, ResExportExcel.ExportExcel,
				string.Format(ResExportExcel.TotalInfoWarning, entityTitle, formTitle, sb.ToString()));
			logInfo.IsLogToDb = true;
			logInfo.IsShowInUi = false;
			_exportState.AddLogInfoForShow(logInfo);
			logInfo = new LogInfoForShow(LogKind.Warning, ResExportExcel.ExportExcel,
			   string.Format(ResExportExcel.TotalInfoWarningForShow, entityTitle, formTitle));
			logInfo.IsLogToDb = false;
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Warning shown in the UI for a form skipped because it is empty.
		/// </summary>
		public static LogInfoForShow GetLogFormNoDataInEntity(string entityTitle, string formTitle) {
			var logInfo = new LogInfoForShow(LogKind.Warning, ResExportExcel.ExportExcel, string.Format(ResExportExcel.FormNoData, entityTitle, formTitle));
			logInfo.IsShowInUi = true;
			return logInfo;
		}

		private void LogFormNotActive(string entityTitle, string formTitle) {
			_exportState.AddLogInfoForShow(GetLogNotActive(entityTitle, formTitle));
		}

		/// <summary>
		/// Warning shown in the UI for a form whose activity condition is false.
		/// </summary>
		private static LogInfoForShow GetLogNotActive(string entityTitle, string formTitle) {
			var logInfo = new LogInfoForShow(LogKind.Warning, ResExportExcel.ExportExcel, string.Format(ResExportExcel.FormNotActive, entityTitle, formTitle));
			logInfo.IsShowInUi = true;
			return logInfo;
		}
		private void LogFormNoDataInEntity(string entityTitle, string formTitle) {
			_exportState.AddLogInfoForShow(GetLogFormNoDataInEntity(entityTitle, formTitle));
		}

		/// <summary>
		/// Run-kind entry shown in the UI that carries an enum-config load error message.
		/// </summary>
		private void LogEnumConfigLoadFailure(string loadExcelConfigErrorMsg) {
			var logInfo = new LogInfoForShow(LogKind.Run, ResExportExcel.ExportExcel, string.Format(ResExportExcel.LoadEnumConfigFailure, loadExcelConfigErrorMsg));
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Changes the titles in place and returns the same list. The first entity with a given
		/// title keeps it, and later ones get the dimension key in parentheses. For example, two
		/// "Branch" entries with keys 01 and 02 become "Branch" and "Branch(02)". If a renamed
		/// title is already present, Dictionary.Add throws ArgumentException.
		/// </summary>
		private List<EntityInfo> ModifyEntityInfoForSameName(List<EntityInfo> entityInfos, string entityDimension) {
			Dictionary<string, EntityInfo> titleNames = new Dictionary<string, EntityInfo>(entityInfos.Count);
			foreach (EntityInfo entity in entityInfos) {
				if (!titleNames.ContainsKey(entity.Title)) {
					titleNames.Add(entity.Title, entity);
				}
				else {
					entity.Title = entity.Title + "(" + entity.EntityKeys[entityDimension] + ")";
					titleNames.Add(entity.Title, entity);
				}
			}
			return entityInfos;
		}

        #region  检查传入参数空引用

        /// <summary>
        /// Checks the grid before the parameter, so with both null the grid error is the one
        /// raised.
        /// </summary>
        private void CheckArgument(ExportExcelParameter exportExcelParameter, GridData gridData) {
			if (gridData == null) {
				throw new ArgumentNullException("gridData", "传入的表格数据为空");
			}

			if (exportExcelParameter == null) {
				throw new ArgumentNullException("ExportExcelParameter", "传入的导出参数信息为空");
			}
		}

		/// <summary>
		/// Grid-only check used by ExportExcelWithStream before any other work.
		/// </summary>
		private void CheckArgument(GridData gridData) {
			if (gridData == null) {
				throw new ArgumentNullException("gridData", "传入的表格数据为空");
			}
		}

        #endregion

		/// <summary>
		/// Passes a null sheet name and reads the result into the buffer.
		/// </summary>
		public string ExportExcel(ExportExcelParameter exportExcelParameter, GridData gridData, ref Byte[] excelBuffer) {
			return ExportExcel(exportExcelParameter, gridData, null, ref excelBuffer);
		}

		public string ExportExcel(ExportExcelParameter exportExcelParameter, GridData gridData, string excelPageName, ref Byte[] excelBuffer) {
			string excelFilePath = string.Empty;
			// Never downloads. The buffer is filled only when a path was produced, and the
			// returned message is empty on success.
			string expException = ExportExcelRoot(exportExcelParameter, gridData, excelPageName, false, out excelFilePath);
			if (string.IsNullOrEmpty(excelFilePath)) {
				return expException;
			}
			excelBuffer = File.ReadAllBytes(excelFilePath);
			return expException;
		}

		/// <summary>
		/// Download variant, so exportExcelParameter.Domain must be set. The out path is discarded.
		/// </summary>
		public string ExportExcel(ExportExcelParameter exportExcelParameter, GridData gridData, string excelPageName) {
			string excelFilePath = string.Empty;
			return ExportExcelRoot(exportExcelParameter, gridData, excelPageName, true, out excelFilePath);
		}

		public string ExportExcel(ExportExcelParameter exportExcelParameter, GridData gridData) 
		{
			// Uses the export file name as the sheet name as well.
			return ExportExcel(exportExcelParameter, gridData, exportExcelParameter.FileName);
		}

        public Stream ExportExcelWithStream(GridData gridData) {
            // Null grid data throws ArgumentNullException directly. Every later failure, including
            // a non-empty message from ExportExcelRoot, is wrapped in one ApplicationException.
            CheckArgument(gridData);
            try {
                string outputError = string.Empty;
                // The parameter is built with the file name "Export" and a null domain. The call
                // below never downloads, so the null domain is accepted.
                ExportExcelParameter parameter = new ExportExcelParameter("Export", null, AppDomain.CurrentDomain.BaseDirectory, false, true);

                string filePath = string.Empty;

                outputError = ExportExcelRoot(parameter, gridData, string.Empty, false, out filePath);

                if (!string.IsNullOrEmpty(outputError)) {
                    throw new ApplicationException(outputError);
                }
                // The caller owns the returned FileStream and must dispose it.
                Stream excelStream = new FileStream(filePath, FileMode.Open);
                return excelStream;
            }
            catch (Exception exception) {
                throw new ApplicationException("Excel文件形成文件流失败", exception);
            }
        }

        public string ExportExcels(ExportExcelParameter exportExcelParameter, Dictionary<string, GridData> exportData, ref Byte[] excelBuffer) {

			// One step per grid, reported through OneGridExportFinishedEvent, plus one for the
			// finish. For example, three grids give four steps.
			_exportState = new ExportState();
            int total = exportData != null ? exportData.Count + 1 : 1;
			_exportState.SetTotalStep(total);

            try {
                // GetExportExcelsPath returns null after a failure. ReadAllBytes then throws, and
                // the catch adds another error entry.
                string excelFilePath = GetExportExcelsPath(exportExcelParameter, exportData);
                excelBuffer = File.ReadAllBytes(excelFilePath);

                _exportState.FinishOneStep();
                // Returns the UI log text on success as well as on failure, so callers read
                // messages rather than test for null.
                return _exportState.GetLogInfoForShowToUi();
            }
            catch (Exception exception) {
                LogExportExcelWithEx(exception);
                return _exportState.GetLogInfoForShowToUi();
            }
        }

        public string ExportExcels(ExportExcelParameter exportExcelParameter, Dictionary<string, GridData> exportData) {

			// Same step count as the buffer variant.
			_exportState = new ExportState();
            int total = exportData != null ? exportData.Count + 1 : 1;
			_exportState.SetTotalStep(total);

			//如果没有空数据的话就不导出Excel。
			try {
                string excelFilePath = GetExportExcelsPath(exportExcelParameter, exportData);

				// A null path is harmless here because DownLoadFile first checks File.Exists,
				// which returns false.
				DownLoadFile(excelFilePath, order, exportExcelParameter.Domain);

				_exportState.FinishOneStep();
				return _exportState.GetLogInfoForShowToUi();
			}
			catch (Exception exception) {
				LogExportExcelWithEx(exception);
				return _exportState.GetLogInfoForShowToUi();
			}
		}

        public string ExportExcels(ExportExcelParameter exportExcelParameter, List<FormInfo> forms, List<EntityInfo> entityInfos, IContext rolContext,
			string dataAreaCode, int taskId, string period) {

			_exportState = new ExportState();
            // Example: 2 entities and 3 forms give 2 × 3 + 2 + 1 = 9 steps. With an empty or null
            // list no total is set.
            if (entityInfos != null && entityInfos.Count != 0 && forms != null && forms.Count != 0)
            { 
                _exportState.SetTotalStep(entityInfos.Count * forms.Count + entityInfos.Count + 1);
			}
			try {
                string fileAddress = GetFileAddress(entityInfos, forms, rolContext, dataAreaCode, taskId, period, exportExcelParameter);
				DownLoadFile(fileAddress, order, exportExcelParameter.Domain);
				if (!_exportState.HasError)
				{
					// Null means no error was recorded. Otherwise the UI log text is returned.
					return null;
				}
				return _exportState.GetLogInfoForShowToUi();
			}
			catch (Exception exception) {
				LogExportExcelWithEx(exception);
				return _exportState.GetLogInfoForShowToUi();
			}
		}

        public Guid ExportAsyncExcels(ExportExcelParameter exportExcelParameter, List<FormInfo> forms, List<EntityInfo> entityInfos, IContext rolContext,
                                     string dataAreaCode, int taskId, string period)
        {

			// Same step formula as the synchronous overload.
			_exportState = new ExportState();
            if (entityInfos != null && entityInfos.Count != 0 && forms != null && forms.Count != 0)
            {
                _exportState.SetTotalStep(entityInfos.Count * forms.Count + entityInfos.Count + 1);
            }
            // Inputs are stored in fields because the worker GetFileAddress(IContext) takes only
            // the context. This instance must not start another export while the worker runs,
            // since the worker reads these fields and _exportState.
            _exportExcelParameter = exportExcelParameter;
		    _taskId = taskId;
		    _forms = forms;
		    _entityInfos = entityInfos;
		    _dataArea = dataAreaCode;
		    _period = period;
	        // Registers the state so progress can be looked up by the returned Guid while the
	        // worker runs.
	        ExportState.RegisterExport(_exportState);
			rolContext.AsyncDo(GetFileAddress);
			return _exportState.Guid;
		}

		/// <summary>
		/// There is no try block here, so exceptions from GetFileAddress propagate to the caller.
		/// </summary>
		public string ExportExcels(ExportExcelParameter exportExcelParameter, List<FormInfo> forms, List<EntityInfo> entityInfos, IContext rolContext,
			string dataAreaCode, int taskId, string period, ref Byte[] excelBuffer) {

			_exportState = new ExportState();
			if (entityInfos != null && entityInfos.Count != 0 && forms != null && forms.Count != 0)
			{
				_exportState.SetTotalStep(entityInfos.Count * forms.Count + entityInfos.Count + 1);
			}
			string fileAddress = GetFileAddress(entityInfos, forms, rolContext, dataAreaCode, taskId, period, exportExcelParameter);
			// Both checks return the collected UI log text without filling the buffer.
			if (string.IsNullOrEmpty(fileAddress))
			{
				return _exportState.GetLogInfoForShowToUi();
			}
            if (!File.Exists(fileAddress))
            {
                return _exportState.GetLogInfoForShowToUi();
            }
            excelBuffer = File.ReadAllBytes(fileAddress);
            return _exportState.GetLogInfoForShowToUi();
		}

        /// <summary>
        /// An empty or null dictionary is logged and yields null. Any exception is logged and also
        /// yields null, so callers see null rather than an exception.
        /// </summary>
        private string GetExportExcelsPath(ExportExcelParameter exportExcelParameter, Dictionary<string, GridData> exportData)
        {
            try
            {
                if (null == exportData || exportData.Count == 0)
                {
                    LogNoGridData();
                    return null;
                }

                string rootPath = GetTempDirectory(!_isCreateTempDirectory);

                InitExportExcel(exportExcelParameter.FileName, exportExcelParameter.ExcelType, rootPath, GetTempDatDirectory(!_isCreateDatDirectory));
                using (_exportExcel)
                {
                    _exportExcel.Begin();
                    // Subscribed after Begin, so GridsToExcel reports each grid to the handler,
                    // which advances one step per grid.
                    _exportExcel.OneGridExportFinishedEvent += _exportExcel_OneGridExportFinishedEvent;
                    _exportExcel.GridsToExcel(exportData);
                    _exportExcel.End();
                }
                
                // Reads ExcelFileName after the writer has been disposed, then zips it or returns
                // the plain path.
                return ZipExcelFile(rootPath, _exportExcel.ExcelFileName, exportExcelParameter.IsZip);
            }
            catch (Exception exception)
            {
                LogExportExcelWithEx(exception);
                return null;
            }
        }

		/// <summary>
		/// 处理一个表导出之后的处理器，如果导出错误，那么记录错误信息到日志部分，反之表示单表导出成功。
		/// </summary>
		/// <param name="sheetName">Sheet的名字，一般为单位名+表标题</param>
		/// <param name="ex">是否有异常，异常表示导出失败</param>
		void _exportExcel_OneGridExportFinishedEvent(string sheetName, Exception ex) {
			// A non-null exception marks that sheet as failed. Either way one step is counted,
			// keeping the per-grid step count.
			if (ex != null) {
				LogSaveDatFileFailure(ex, sheetName);
			}
			_exportState.FinishOneStep();
		}
		/// <summary>
		/// Writes a short UI entry that stays out of the database, and a detail entry with the
		/// stack trace hidden from the UI, whose database flag keeps its default.
		/// </summary>
		private void LogExportExcelWithEx(Exception exception) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel, string.Format(ResExportExcel.ExportExcelWithEx, exception.Message));
			logInfo.IsShowInUi = true;
			logInfo.IsLogToDb = false;
			_exportState.AddLogInfoForShow(logInfo);
			logInfo = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel, string.Format(ResExportExcel.ExportExcelWithExDetail, exception.Message, exception.StackTrace));
			logInfo.IsShowInUi = false;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Event-path counterpart of the save failure log, with the same UI and detail split, keyed
		/// by sheet name.
		/// </summary>
		private void LogSaveDatFileFailure(Exception exception, string key) {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel, string.Format(ResExportExcel.SaveDatFileFailure, key, exception.Message));
			logInfo.IsShowInUi = true;
			logInfo.IsLogToDb = false;
			_exportState.AddLogInfoForShow(logInfo);
			logInfo = new LogInfoForShow(LogKind.Error, ResExportExcel.ExportExcel, string.Format(ResExportExcel.SaveDatFileFailureDetail, key, exception.Message, exception.StackTrace));
			logInfo.IsShowInUi = false;
			_exportState.AddLogInfoForShow(logInfo);
		}

		/// <summary>
		/// Run-kind entry shown in the UI when no grid data was passed in.
		/// </summary>
		private void LogNoGridData() {
			LogInfoForShow logInfo = new LogInfoForShow(LogKind.Run, ResExportExcel.ExportExcel, ResExportExcel.NoGridData);
			logInfo.IsShowInUi = true;
			_exportState.AddLogInfoForShow(logInfo);
		}

		#region 打印标签时修改Excel表格，添加打印标签所在行
		/// <summary>
		/// 设置标签所在列
		/// </summary>
		/// <param name="baseGrid"></param>
		/// <param name="masterKey"></param>
		/// <param name="baseParam"></param>
		/// <param name="formId"></param>
		/// <param name="exportCondition"></param>
		/// <param name="expException"></param>
		/// <returns></returns>
		public GridData SetLabelGrid(GridData baseGrid, NameValueSet masterKey, BaseParam baseParam, int formId, ExportCondition exportCondition, ref string expException) {
			// Builds a separate label grid rather than changing baseGrid. BuildPrintLabel rewrites
			// the label expressions in place first, then labels are grouped by Position, skipping
			// page-number labels. Positions 0–2 and 3–5 go above the data, and 6–8 and 9–11 go
			// below, each as left, centre and right. Index 1 is inserted first and index 0 is then
			// inserted above it, and index 2 is appended before index 3. The first call of each
			// pair that inserts rows places the column-0 marker, so the second call gets true and
			// skips it.
			var labelItems = baseGrid.Labels;
			//打印标签列
			GridData tradeGrid = new GridData(13, 1);
			SetColWidth(baseGrid, tradeGrid, exportCondition.ExpLabelWidth);
			// Counted before BuildPrintLabel runs; that method only rewrites expressions and never
			// adds items.
			int cnt = labelItems.size();
			expException = BuildPrintLabel(labelItems, masterKey, baseParam, formId, exportCondition);
			Dictionary<int, List<LabelItem>> labelsDic = new Dictionary<int, List<LabelItem>>();
			for (int i = 0; i < cnt; i++) {
				var labelItem = labelItems.get_Renamed(i);
				int index = labelItem.Position;
				//页码单独处理,不添加
				if (labelItem.Expression.Contains("{#PageNumber}")) continue;
				else
					//局部report文件打印标签有可能没有标签
					if (!labelsDic.ContainsKey(index)) {
						labelsDic.Add(index, new List<LabelItem>() { labelItem });
					}
					else {
						labelsDic[index].Add(labelItem);
					}
			}
			//向表格中添加标签
			//gridData 第0列打印位置信息，不打印 ； 第1-13列是打印标签内容，全部打印
			//向表格中添加标签上面行
			bool posSplitFlag = FillGrid(tradeGrid, labelsDic, 1, false);
			//向表格中添加标签下面的行，必须在后面做，否则gridTemp.rowCount会不正确，导致添加的标签下面行在顶端部分加载到表格中去。
			FillGrid(tradeGrid, labelsDic, 0, posSplitFlag);

			//向表格中添加标签右边面行
			posSplitFlag = FillGrid(tradeGrid, labelsDic, 2, false);
			//向表格中添加标签右边面行，必须在后面做，否则gridTemp.rowCount会不正确，导致添加的标签右边面部分加载到表格中去。
			FillGrid(tradeGrid, labelsDic, 3, posSplitFlag);
			return tradeGrid;
		}

		/// <summary>
		/// 向表格中填入打印标签数据
		/// </summary>
		/// <param name="gridData">导出的数据</param>
		/// <param name="labelsDic">所有的打印标签（按顺序排好的）</param>
		/// <param name="index">表示填入表格的哪个位置的标签</param>
		/// <param name="posSplitFlag">分块标记</param>
		/// <returns>是否分块</returns>
		private static bool FillGrid(GridData gridData, Dictionary<int, List<LabelItem>> labelsDic, int index, bool posSplitFlag) {
			// rowCount is the longest of the left, centre and right lists. Head rows are inserted
			// at row 1, and bottom rows at the current end. In head mode the lists are
			// bottom-aligned: with 2 left items and 1 centre item, row 0 holds left[0] and row 1
			// holds left[1] with centre[0]. In bottom mode item i goes to row rowBegin + i. The
			// returned flag reports whether this call placed the marker.
			bool isHead = index <= 1;
			List<LabelItem> leftLabelItems;
			List<LabelItem> centerLabelItems;
			List<LabelItem> rightLabelItems;
			bool isLeftLabel=labelsDic.TryGetValue(index * 3, out leftLabelItems);
			bool isCenterLabel= labelsDic.TryGetValue(index * 3 + 1, out centerLabelItems);
			bool isRightLabel= labelsDic.TryGetValue(index * 3 + 2, out rightLabelItems);
			bool backPosFlag = false;
			int leftCount = isLeftLabel?leftLabelItems.Count:0;
			int rowCount = leftCount;

			int centerCount = isCenterLabel?centerLabelItems.Count:0;
			if (centerCount > rowCount)
				rowCount = centerCount;

			int rightCount = isRightLabel?rightLabelItems.Count:0;
			if (rightCount > rowCount)
				rowCount = rightCount;

			int rowBegin = 1;

			if (isHead) {
				gridData.insertRow(1, rowCount);//插入标签行
			}
			else {
				rowBegin = gridData.RowCount;
				gridData.insertRow(rowBegin, rowCount);
			}
			// Writes "up" into column 0 of the last inserted head row, or "dw" into the first
			// inserted bottom row. This happens only if an earlier call of the pair has not
			// already marked it.
			if (posSplitFlag == false && rowCount > 0) {
				//标签位置
				GridCell cell = gridData.getCell(0, isHead ? (rowBegin + rowCount - 1) : rowBegin);
				cell.CellData = isHead ? "up" : "dw";

				gridData.setCell(cell);
				backPosFlag = true;
			}
			//以下部分是在排版
			for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)//每行
			{
				// Despite the names, these hold row offsets from rowBegin, with -1 meaning that
				// side has no label on this row.
				int leftColIndex = -1,//左边标签所在列
					centerColIndex = -1,//中间标签所在列
					rightColIndex = -1;//右边标签所在列
				if (isHead) {
					if (leftCount - rowIdx > 0)
						leftColIndex = rowCount - rowIdx - 1;
					if (centerCount - rowIdx > 0)
						centerColIndex = rowCount - rowIdx - 1;
					if (rightCount - rowIdx > 0)
						rightColIndex = rowCount - rowIdx - 1;
				}
				else {
					if (leftCount > rowIdx)
						leftColIndex = rowIdx;
					if (centerCount > rowIdx )
						centerColIndex = rowIdx;
					if (rightCount > rowIdx )
						rightColIndex = rowIdx;

				}
				int maxFontSize = 0; //存放当前行中的标签中最大的字号，FONTSIZE是实际字号
				LabelItem leftTempLabelItem = leftColIndex != -1 ? (isHead ? leftLabelItems[leftCount - rowIdx - 1] : leftLabelItems[rowIdx]) : null;
				LabelItem centerTempLabelItem = centerColIndex != -1 ? (isHead ? centerLabelItems[centerCount - rowIdx - 1] : centerLabelItems[rowIdx]) : null;
				LabelItem rightTempLabelItem = rightColIndex != -1 ? (isHead ? rightLabelItems[rightCount - rowIdx - 1] : rightLabelItems[rowIdx]) : null;

				// A lone label of any position spans columns 1 to 13. Its alignment comes from
				// SetCellData, and the row height comes from that label's font.
				if (leftColIndex != -1 && centerColIndex == -1 && rightColIndex == -1) {
					//表格合并
					gridData.mergeCells(1, rowBegin + leftColIndex, 13, rowBegin + leftColIndex);

					GridCell leftCell = gridData.getCell(1, rowBegin + leftColIndex);
					//指定标签数据表达式
					//在gridData中的哪个单元格里面加特定数据
					SetCellData(leftCell, leftTempLabelItem, 0);
					gridData.setRowHeights(rowBegin + leftColIndex, SetRowHeight(leftTempLabelItem.Font.Size, leftTempLabelItem.Font.Name));
					gridData.setCell(leftCell);
				}
				else if (leftColIndex == -1 && centerColIndex != -1 && rightColIndex == -1) {
					//表格合并
					gridData.mergeCells(1, rowBegin + centerColIndex, 13, rowBegin + centerColIndex);

					GridCell centerCell = gridData.getCell(1, (rowBegin + centerColIndex));
					//指定标签数据表达式
					SetCellData(centerCell, centerTempLabelItem, 1);

					gridData.setRowHeights(rowBegin + centerColIndex, SetRowHeight(centerTempLabelItem.Font.Size, centerTempLabelItem.Font.Name));

					gridData.setCell(centerCell);
				}
				else if (leftColIndex == -1 && centerColIndex == -1 && rightColIndex != -1) {
					//表格合并
					gridData.mergeCells(1, rowBegin + rightColIndex, 13, rowBegin + rightColIndex);

					GridCell rightCell = gridData.getCell(1, rowBegin + rightColIndex);
					//指定标签数据表达式
					SetCellData(rightCell, rightTempLabelItem, 2);

					gridData.setRowHeights(rowBegin + rightColIndex, SetRowHeight(rightTempLabelItem.Font.Size, rightTempLabelItem.Font.Name));

					gridData.setCell(rightCell);
				}
				else if (leftColIndex != -1 && centerColIndex != -1 && rightColIndex == -1) {

					// Left and centre: MergeCells sizes the centre span, and the centre cell
					// starts just right of the merged left cell. The row height follows the larger
					// of the two fonts.
					MergeCells(gridData, (rowBegin + leftColIndex), leftTempLabelItem, centerTempLabelItem);

					int FN1 = leftTempLabelItem.Font.Size;
					string fontName = centerTempLabelItem.Font.Name;
					maxFontSize = centerTempLabelItem.Font.Size;
					if (maxFontSize < FN1) {
						maxFontSize = FN1;
						fontName = leftTempLabelItem.Font.Name;
					}
					gridData.setRowHeights(rowBegin + leftColIndex, SetRowHeight(maxFontSize, fontName));

					GridCell leftCell = gridData.getCell(1, rowBegin + leftColIndex);
					SetCellData(leftCell, leftTempLabelItem, 0);
					GridCell centerCell = gridData.getCell(leftCell.CellRight + 1, rowBegin + centerColIndex);
					SetCellData(centerCell, centerTempLabelItem, 1);

					gridData.setCell(leftCell);
					gridData.setCell(centerCell);
				}
				else if (leftColIndex != -1 && centerColIndex == -1 && rightColIndex != -1) {

					// Left and right: with no centre label, MergeCells gives the left label as
					// many columns as its width needs and merges the rest for the right label.
					MergeCells(gridData, (rowBegin + leftColIndex), leftTempLabelItem, null);

					int FN1 = leftTempLabelItem.Font.Size;
					string fontName = rightTempLabelItem.Font.Name;
					maxFontSize = rightTempLabelItem.Font.Size;
					if (maxFontSize < FN1) {
						maxFontSize = FN1;
						fontName = leftTempLabelItem.Font.Name;
					}
					gridData.setRowHeights(rowBegin + leftColIndex, SetRowHeight(maxFontSize, fontName));

					GridCell leftCell = gridData.getCell(1, rowBegin + leftColIndex);
					SetCellData(leftCell, leftTempLabelItem, 0);
					GridCell rightCell = gridData.getCell(leftCell.CellRight + 1, rowBegin + rightColIndex);
					SetCellData(rightCell, rightTempLabelItem, 2);

					gridData.setCell(leftCell);
					gridData.setCell(rightCell);
				}
				else if (leftColIndex == -1 && centerColIndex != -1 && rightColIndex != -1) {

					// Centre and right: the centre cell is found right of the merged block that
					// starts at column 1, and the right cell right of the centre.
					MergeCells(gridData, (rowBegin + centerColIndex), null, centerTempLabelItem);

					int FN2 = centerTempLabelItem.Font.Size;
					string fontName = rightTempLabelItem.Font.Name;
					maxFontSize = rightTempLabelItem.Font.Size;
					if (maxFontSize < FN2) {
						maxFontSize = FN2;
						fontName = centerTempLabelItem.Font.Name;
					}
					gridData.setRowHeights(rowBegin + centerColIndex, SetRowHeight(maxFontSize, fontName));

					GridCell centerCell = gridData.getCell(gridData.getCell(1, rowBegin + centerColIndex).CellRight + 1, rowBegin + centerColIndex);
					SetCellData(centerCell, centerTempLabelItem, 1);
					GridCell rightCell = gridData.getCell(centerCell.CellRight + 1, rowBegin + rightColIndex);
					SetCellData(rightCell, rightTempLabelItem, 2);

					gridData.setCell(centerCell);
					gridData.setCell(rightCell);
				}
				else {//左中右都有

					// Like the other branches, this one merges at rowBegin plus the label's row
					// index.
					MergeCells(gridData, (rowBegin + leftColIndex), leftTempLabelItem, centerTempLabelItem);

					int FN1 = leftTempLabelItem.Font.Size;//左边标签的字号
					int FN2 = centerTempLabelItem.Font.Size; //中间标签的字号

					string fontName = rightTempLabelItem.Font.Name; //右边标签的字体名称
					maxFontSize = rightTempLabelItem.Font.Size;//右边标签的字号

					// The right font is replaced by the left when the left is larger. The centre
					// is compared only when the left is not larger.
					if (maxFontSize < FN1) {
						maxFontSize = FN1;
						fontName = leftTempLabelItem.Font.Name;
					}
					else
						if (maxFontSize < FN2) {
							maxFontSize = FN2;
							fontName = centerTempLabelItem.Font.Name;
						}
					gridData.setRowHeights(rowBegin + leftColIndex, SetRowHeight(maxFontSize, fontName));

					GridCell leftCell = gridData.getCell(1, rowBegin + leftColIndex);
					SetCellData(leftCell, leftTempLabelItem, 0);
					GridCell centerCell = gridData.getCell(leftCell.CellRight + 1, rowBegin + centerColIndex);
					SetCellData(centerCell, centerTempLabelItem, 1);
					GridCell rightCell = gridData.getCell(centerCell.CellRight + 1, rowBegin + rightColIndex);
					SetCellData(rightCell, rightTempLabelItem, 2);

					gridData.setCell(leftCell);
					gridData.setCell(centerCell);
					gridData.setCell(rightCell);
				}
			}
			return backPosFlag;
		}

		/// <summary>
		/// Copies the label's font and text into the cell. Position 0, 1 and 2 set HorzAlign to 1,
		/// 3 and 2 in turn.
		/// </summary>
		private static void SetCellData(GridCell gridCell, LabelItem labelItem, int position) {
			gridCell.FontName = labelItem.Font.Name;
			gridCell.FontSize = labelItem.Font.Size; ;
			gridCell.CellData = labelItem.Expression;
			if (position == 0) {
				gridCell.HorzAlign = 1;
			}
			else if (position == 1) {
				gridCell.HorzAlign = 3;
			}
			else if (position == 2) {
				gridCell.HorzAlign = 2;
			}
		}

		/// <summary>
		/// With a centre label, i is tried as 2 and then 4, taking the first for which the label
		/// width is at most column 1's width times i. i = 2 merges centre 6–7, left 1–5 and right
		/// 8–13. i = 4 merges centre 4–9, left 1–3 and right 10–13. If neither fits, i ends at 6,
		/// the centre is not merged, and the sides become 1–1 and 12–13. With only a left label,
		/// the first i from 4 to 12 that fits merges 1 to 1 + i, and 2 + i to 13 takes the rest;
		/// for example i = 4 gives 1–5 and 6–13.
		/// </summary>
		private static void MergeCells(GridData gridData, int dataRow, LabelItem label1, LabelItem label2) {
			int i = 2;
			if (label2 != null) {
				int itemWidth1 = GetLabelWidth(label2);
				for (; i < 6; i = i + 2) {
					if (itemWidth1 <= gridData.getColWidths(1) * i) {
						gridData.mergeCells(8 - i, dataRow, 5 + i, dataRow);
						break;
					}
				}
				gridData.mergeCells(1, dataRow, 7 - i, dataRow);
				gridData.mergeCells(6 + i, dataRow, 13, dataRow);
			}
			else if (label1 != null) {
				int itemWidth2 = GetLabelWidth(label1);

				for (i = 4; i < 13; i++) {
					if (itemWidth2 <= gridData.getColWidths(1) * i) {
						gridData.mergeCells(1, dataRow, 1 + i, dataRow);
						break;
					}
				}
				gridData.mergeCells(2 + i, dataRow, 13, dataRow);
			}
			else {
				gridData.mergeCells(1, dataRow, 13, dataRow);
			}
		}


		/// <summary>
		/// Measures the expression's pixel width with GDI+ on a 100×100 bitmap. A size found in the
		/// first list is replaced by the second list's value at the same index: -12 sits at index
		/// 11 and becomes 9. Other sizes are used as they are, and Font throws ArgumentException
		/// for sizes of zero or below.
		/// </summary>
		private static int GetLabelWidth(LabelItem labelItem) {
			//计算中间标签所占的列数
			Graphics g = Graphics.FromImage(new Bitmap(100, 100));
			Font font;
			ArrayList surFontSize = new ArrayList();
			surFontSize.Add(-56);
			surFontSize.Add(-48);
			surFontSize.Add(-35);
			surFontSize.Add(-32);
			surFontSize.Add(-29);
			surFontSize.Add(-24);
			surFontSize.Add(-21);
			surFontSize.Add(-20);
			surFontSize.Add(-19);
			surFontSize.Add(-16);
			surFontSize.Add(-14);
			surFontSize.Add(-12);
			surFontSize.Add(-10);
			surFontSize.Add(-9);
			surFontSize.Add(-7);
			ArrayList mapFontSize = new ArrayList();
			mapFontSize.Add(42);
			mapFontSize.Add(36);
			mapFontSize.Add(26);
			mapFontSize.Add(24);
			mapFontSize.Add(22);
			mapFontSize.Add(18);
			mapFontSize.Add(16);
			mapFontSize.Add(15);
			mapFontSize.Add(14);
			mapFontSize.Add(12);
			mapFontSize.Add(11);
			mapFontSize.Add(9);
			mapFontSize.Add(8);
			mapFontSize.Add(7);
			mapFontSize.Add(5);
			//根据标签字段的各种属性构造Font
			if (surFontSize.Contains(labelItem.Font.Size)) {
				font = new Font(labelItem.Font.Name, Convert.ToInt32(mapFontSize[surFontSize.IndexOf(labelItem.Font.Size)]));
			}
			else {
				font = new Font(labelItem.Font.Name, labelItem.Font.Size);
			}
			return (int)(g.MeasureString(labelItem.Expression, font).Width);
		}


		/// <summary>
		/// Uses the same size substitution as GetLabelWidth. The row height is the measured height
		/// of one CJK sample character in that font, truncated to an integer.
		/// </summary>
		private static int SetRowHeight(int maxFontSize, string fontName) {
			Graphics g = Graphics.FromImage(new Bitmap(100, 100));
			Font font;
			ArrayList surFontSize = new ArrayList();
			surFontSize.Add(-56);
			surFontSize.Add(-48);
			surFontSize.Add(-35);
			surFontSize.Add(-32);
			surFontSize.Add(-29);
			surFontSize.Add(-24);
			surFontSize.Add(-21);
			surFontSize.Add(-20);
			surFontSize.Add(-19);
			surFontSize.Add(-16);
			surFontSize.Add(-14);
			surFontSize.Add(-12);
			surFontSize.Add(-10);
			surFontSize.Add(-9);
			surFontSize.Add(-7);
			ArrayList mapFontSize = new ArrayList();
			mapFontSize.Add(42);
			mapFontSize.Add(36);
			mapFontSize.Add(26);
			mapFontSize.Add(24);
			mapFontSize.Add(22);
			mapFontSize.Add(18);
			mapFontSize.Add(16);
			mapFontSize.Add(15);
			mapFontSize.Add(14);
			mapFontSize.Add(12);
			mapFontSize.Add(11);
			mapFontSize.Add(9);
			mapFontSize.Add(8);
			mapFontSize.Add(7);
			mapFontSize.Add(5);
			//根据标签字段的各种属性构造Font
			if (surFontSize.Contains(maxFontSize)) {
				font = new Font(fontName, Convert.ToInt32(mapFontSize[surFontSize.IndexOf(maxFontSize)]));
			}
			else {
				font = new Font(fontName, maxFontSize);
			}
			return (int)(g.MeasureString("赢", font).Height);

		}


		/// <summary>
		/// A negative expLabelWidth means the total is the sum of the visible base columns from 1
		/// up, with column 0 excluded. Otherwise the given width is the total. The total is divided
		/// by the label grid's column count, column 0 gets zero width, and the others get the
		/// truncated share. For example, a total of 1400 over 14 columns gives 100 each.
		/// </summary>
		private static void SetColWidth(GridData baseGrid, GridData gridData, float expLabelWidth) {
			//原数据列数
			int baseColumnsNumber = baseGrid.ColCount;
			//打印标签表格中的列数
			int tradeColumnsNumber = gridData.ColCount;
			float justifyColWidth = 0;
			//计算总宽
			if (expLabelWidth < 0) {
				for (int j = 1; j < baseColumnsNumber; j++) {
					if (!baseGrid.getHideDataCol(j)) {
						justifyColWidth += baseGrid.getColWidths(j);
					}
				}
			}
			else {
				justifyColWidth = expLabelWidth;
			}

			//标签列数每列的宽度
			float eachlabel = justifyColWidth / tradeColumnsNumber;


			gridData.setColWidths(0, 0);//标签信息列宽度为0
			for (int i = 1; i < tradeColumnsNumber; i++) {
				gridData.setColWidths(i, (int)eachlabel);
			}

		}


		/// <summary>
		/// 处理打印标签公式
		/// </summary>
		/// <param name="labelItems"></param>
		/// <param name="masterKey"></param>
		/// <param name="baseParam"></param>
		/// <param name="formId"></param>
		/// <param name="exportCondition"></param>
		/// <returns>返回错误信息</returns>
		private static string BuildPrintLabel(LabelItems labelItems, NameValueSet masterKey, BaseParam baseParam, int formId, ExportCondition exportCondition) {
			//临时定义失败公式
			int cnt = labelItems.size();
			if (cnt > 0) {
				string failFormula = "";
				IFormulaSyntaxChecker syntaxChecker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(baseParam.RolContext, baseParam.TaskId, formId);
				IDataQuery query = DefaultDataAccessProvider.NewDataQuery(baseParam.RolContext);
				query.DataAreaCode = baseParam.DataArea;
				query.DefaultTaskId = baseParam.TaskId;
				query.MasterKeys = masterKey;
				Dictionary<int, int> map = new Dictionary<int, int>();
				//向数据查询语句中添加表达
				for (int i = 0; i < cnt; i++) {
					var labelItem = labelItems.get_Renamed(i);
					string expression = labelItem.Expression;
					int idxb = expression.IndexOf('{');
					if (idxb >= 0) {
						int idxe = expression.IndexOf('}');
						string expLeft = expression.Substring(0, idxb);
						string expRight = expression.Substring(idxe + 1);
						string token = expression.Substring(idxb + 1, idxe - idxb - 1);
						if (token[0] == '#') {//系统标签
							IRunTimeViewController viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
							FormDefine formDefine = viewCtrl.QueryFormById(formId);
							switch (token) {
								case "#RPTMAINTITLE":
									labelItem.Expression = expLeft + formDefine.Title + expRight;
									break;
								case "#RPTSUBTITLE":
									labelItem.Expression = expLeft + formDefine.SubTitle + expRight;
									break;
								case "#REPORTNUM":
									labelItem.Expression = expLeft + formDefine.SerialNumber + expRight;
									break;
								case "#RPTMONEYUNIT":
									// The user's conversion profile wins. Without one, the export
									// condition's unit title is used when the form's unit is
									// allowable, and otherwise the form's own unit.
									MeasureConvertProfileDefine convertProfile =
										MeasureConvertProfileManager.QueryProfile(Nep.Context.GetRolContext(baseParam.RolContext).UserID);
									var exportCond = exportCondition;
									MeasureConvertProfileDefine measureinfo = null != exportCond ? exportCond.MeasureConvertInfo : null;
									if (null == convertProfile) {
										if (null != measureinfo && null != formDefine.MeasureUnit && AmountUnitManager.IsAllowableMeasureUnit(formDefine.MeasureUnit)) {
											labelItem.Expression = expLeft + measureinfo.UnitTitle + expRight;
										}
										else {
											labelItem.Expression = expLeft + formDefine.MeasureUnit + expRight;
										}
									}
									else {
										labelItem.Expression = expLeft + convertProfile.UnitTitle + expRight;
									}
									break;
								default:
									break;
							}
						}
						else if (token == "[sys_unittitle]") {
							string entityField = DataInputCommon.GetEntityFieldKey(baseParam.RolContext, baseParam.TaskId, false);
							string entityKey = masterKey[entityField].ToString();
							IEntityQuery query2 = DefaultDataAccessProvider.NewEntityQuery(baseParam.RolContext);
							EntityViewDefine viewDefine = GetDefaultEntityViewDefine(baseParam.TaskId, baseParam.RolContext);
							query2.MasterKeys = new NameValueSet();
							query2.LoadMode = EntityLoadMode.Column;
							query2.FilterRowByAuthority = false;
							query2.EntityView = viewDefine;
							query2.DataAreaCode = baseParam.DataArea;
							query2.DefaultTaskId = baseParam.TaskId;
							query2.QueryVersionDate = TableDefine.DateVersionForAll;
							// Reads entity rows with authority filtering off and every date
							// version. An unknown key leaves just the text around the token.
							using (IEntityTable entityTable = query2.ExecuteReader(baseParam.RolContext)) {
								IDataRow dataRow = entityTable.FindByEntityKey(entityKey);
								labelItem.Expression = dataRow != null ? expLeft + dataRow.RowCaption + expRight : expLeft + expRight;
							}
						}
						else {
							string checkMessage;
							if (!syntaxChecker.CheckEvaluateSyntax(token, out checkMessage)) {
								failFormula += "{" + token + "}";
								continue;
							}
							// Records which label each expression column belongs to, so the
							// results can be written back after the single query.
							int columnIndex = query.AddExpressionColumn(token);
							map[columnIndex] = i;
						}
					}
				}
				using (IReadonlyTable dataTable = query.ExecuteReader(baseParam.RolContext)) {


					//如果有列的情况下
					if (dataTable.Count > 0) {
						IDataRow dataRow = dataTable[0];
						foreach (int columnIndex in map.Keys) {
							int labelIndex = map[columnIndex];
							var labelItem = labelItems.get_Renamed(labelIndex);
							string expression = labelItem.Expression;
							int idxb = expression.IndexOf('{');
							int idxe = expression.IndexOf('}');
							string expLeft = expression.Substring(0, idxb);
							string expRight = expression.Substring(idxe + 1);
							labelItem.Expression = expLeft + dataRow.GetAsString(columnIndex) + expRight;
						}
					}
				}
				// Failed formulas are logged outside the transaction and returned as the message
				// that SetLabelGrid hands to its caller.
				if (!string.IsNullOrEmpty(failFormula)) {
					LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Exception, "打印标签公式解析", "用户(" + Nep.Context.GetRolContext(baseParam.RolContext).UserName + ")打印标签公式解析出现异常，异常公式标签：" + failFormula,
						Nep.Context.GetRolContext(baseParam.RolContext).UserID, _moduleName);
					baseParam.RolContext.LogOutsideTransaction(logInfo);
					return "导出表单的打印标签中包含的公式书写错误！\n“{}”为公式标识。如果该标签不是公式表达式，请在打印模板参数中将“{}”去掉！\n出错的标签：" + failFormula;
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Uses the same first-non-period-entity rule as GetEntityDimensionStr. It returns null
		/// when every master entity is a period entity.
		/// </summary>
		private static EntityViewDefine GetDefaultEntityViewDefine(int taskid, IContext context) {
			IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
			TaskDefine taskDefine = runTimeViewCtl.QueryTaskDefine(taskid);
			IEntityViewRuntimeController entityViewCtrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
			ISimpleAccess simpleaccess = DefaultDataAccessProvider.NewSimpleAccess(context);
			int i = 0;
			for (int len = taskDefine.MasterEntitiyCount; i < len; ++i) {
				EntityViewDefine entityView = entityViewCtrl.QueryEntityView(taskDefine.MasterEntitiesID[i]);
				if (!simpleaccess.IsPeriodEntity(entityView.TableID)) {
					return entityView;
				}
			}
			return null;
		}
		/// <summary>
		/// 取得有效的导出的文件名
		/// </summary>
		/// <param name="title">原标题</param>
		/// <param name="fileType">文件类型</param>
		/// <returns>有效的导出的文件名</returns>
		public static string CheckFileName(string title, FileType fileType) {
			// Static passthrough to ExportExcel.CheckFileName.
			return CaltaFen.ROL.Export.ExportExcel.CheckFileName(title, fileType);
		}

		/// <summary>
		/// Carries the task, period, data area and context into BuildPrintLabel. Period is not read
		/// there.
		/// </summary>
		public class BaseParam {
			/// <summary>
			/// 任务ID
			/// </summary>
			public int TaskId { get; set; }
			/// <summary>
			/// 时期
			/// </summary>
			public string Period { get; set; }
			/// <summary>
			/// 数据区域
			/// </summary>
			public string DataArea { get; set; }
			/// <summary>
			/// RolContext
			/// </summary>
			public IContext RolContext { get; set; }
		}
		#endregion

		/// <summary>
		/// Wraps SharpZipLib for the zipping steps of the export methods.
		/// </summary>
		public class SharpZipLibHelper {
			public static void FastZipFile(string sourFolderPath, string zipFileName) {
				// The thread culture is switched to zh-CN while FastZip writes the archive,
				// recursively with no filter, and restored when CreateZip returns normally.
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
				ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
				fastZip.CreateZip(zipFileName, sourFolderPath, true, null);
				Thread.CurrentThread.CurrentCulture = culture;
			}

			/// <summary>
			/// Extracts the whole archive into desFolderPath with no filter.
			/// </summary>
			public static void FastUnZipFile(string zipFileName, string desFolderPath) {
				ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
				fastZip.ExtractZip(zipFileName, desFolderPath, null);
			}

			/// <summary>
			/// The trailing separator matters because Zip cuts entry names after the last backslash
			/// of this root. Level 6 is set before any entry is written.
			/// </summary>
			public static void ZipFile(string strFile, string strZip) {
				if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
					strFile += Path.DirectorySeparatorChar;
				using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(strZip))) {
					s.SetLevel(6); // 压缩质量和压缩速度的平衡点
					Zip(strFile, s, strFile);
				}
			}

			/// <summary>
			/// Recurses into subfolders. Each file is read whole into memory, and its size and CRC
			/// are set before PutNextEntry. Entry names are relative to the root: root "C:\t\" and
			/// file "C:\t\a\b.xls" give "a\b.xls".
			/// </summary>
			private static void Zip(string strFile, ICSharpCode.SharpZipLib.Zip.ZipOutputStream s, string staticFile) {
				if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
					strFile += Path.DirectorySeparatorChar;
				ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
				string[] filenames = Directory.GetFileSystemEntries(strFile);
				foreach (string file in filenames) {
					if (Directory.Exists(file)) {
						Zip(file, s, staticFile);
					}
					else {
						using (FileStream fs = File.OpenRead(file)) {
							byte[] buffer = new byte[fs.Length];
							fs.Read(buffer, 0, buffer.Length);
							string tempfile = file.Substring(staticFile.LastIndexOf("\\", StringComparison.CurrentCultureIgnoreCase) + 1);
							ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(tempfile);

							entry.DateTime = DateTime.Now;

							entry.Size = fs.Length;
							crc.Reset();
							crc.Update(buffer);
							entry.Crc = crc.Value;
							s.PutNextEntry(entry);
							s.Write(buffer, 0, buffer.Length);
						}
					}
				}
			}
		}
	}
}
