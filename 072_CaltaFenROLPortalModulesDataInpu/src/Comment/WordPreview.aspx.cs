/*
 * Builds a server-rendered preview of an approval document for one entity, period and task, and
 * lets the user export, print, edit or delete two editable fields. OnLoad assembles the entity key
 * and reads the configuration first, then PreviewWord runs a query template whose text embeds
 * Exp(...) formulas. It substitutes the queried values into that text and appends each configured
 * form as an attachment section. While substituting, it records the values of the two editable
 * formulas in a write-back dictionary. The toolbar model reads that dictionary to enable buttons,
 * edit mode copies it into PFWH/PFYJ, and save or delete writes those fields to storage and
 * rebuilds the preview.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Management.Instrumentation;
using System.Text;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.Library.CacheFrameWork;
using CaltaFen.Library.WordBuilder;
using CaltaFen.Library.WordBuilder.PageDef;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Service;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess.Cache;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.DownLoad;
using DeleteType = CaltaFen.ROL.UI.Common.DownLoad.DeleteType;
using DownLoadConst = CaltaFen.ROL.UI.Common.DownLoad.DownLoadConst;
using DownloadUrlInfo = CaltaFen.ROL.UI.Common.DownLoad.DownloadUrlInfo;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.DataAccess;
using Portal.API;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    /// <summary>
    /// Page module that hosts a form control bound to WordPreviewModel and a toolbar control bound
    /// to ToolbarModel, both within the 'WordPreview' domain.
    /// </summary>
    [UsingModels(typeof(WordPreviewModel), typeof(ToolbarModel))]
    public class WordPreview : Module
	{
		protected WebFormControl WordPreviewControl;
		protected WebToolbarControl toolbarControl;

		/// <summary>
		/// The model names set here are the keys later used by GetWordPreviewModel and
		/// GetToolbarModel to look the models up in the domain, so they must stay identical to
		/// those strings.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			WordPreviewControl.ModelName = "WordPreviewModel";
			WordPreviewControl.ModelType = TypeUtil.GetTypeName(typeof(WordPreviewModel));
            WordPreviewControl.ProviderType = TypeUtil.GetTypeName(typeof(IWordPreviewProvider));
			WordPreviewControl.Domains = "['WordPreview']";
			toolbarControl.ModelName = "WordPreviewToolbarModel";
			toolbarControl.ModelType = TypeUtil.GetTypeName(typeof(ToolbarModel));
			toolbarControl.ProviderType = TypeUtil.GetTypeName(typeof(IWebToolbarProvider));
			toolbarControl.Domains = "['WordPreview']";
		}

		/// <summary>
		/// Concrete provider holding per-page state: rendered HTML, the two editable text values,
		/// and the task, entity, period and entity name that OnLoad uses to build the query key.
		/// </summary>
		public class WordPreviewProvider : WebFromProvider, IWordPreviewProvider
		{
			public string HtmlText { get; set; }
			public string PFWH { get; set; }
			public string PFYJ { get; set; }
			public int TaskId { get; set; }

			public string EntityKeyData { get; set; }

			public string Period { get; set; }
			public string EntityName { get; set; }
		}

		/// <summary>
		/// Model behind the preview form; every query and write-back method depends on _baseParam,
		/// so OnLoad must run before any of them.
		/// </summary>
		[Model]
		public class WordPreviewModel : WebForm<IWordPreviewProvider>
		{
			/// <summary>
			/// These codes are static, so each ReadPfhPara call overwrites them for every instance
			/// in the application domain; they combine as table[field] to form the formula keys
			/// compared throughout the class.
			/// </summary>
			private static string _pfhWhCode = "";
			private static string _pfhYjCode = ""; 
			private static string _pfhTableCode = "";
			/// <summary>
			/// Set to false by ReadPfhPara when the editable-field configuration keys are missing;
			/// the toolbar uses it to enable the edit and delete-copy buttons.
			/// </summary>
			private bool _canEdit = true;


			/// <summary>
			/// Maps formula codes of the form table[field] to their current non-blank values;
			/// ReplaceExpForBlock fills it during preview, and a non-empty dictionary tells the
			/// toolbar that stored values exist.
			/// </summary>
			private readonly Dictionary<string, string> _writeBackDic = new Dictionary<string, string>();
			public bool CanEdit
			{
				get { return _canEdit; }
				private set { _canEdit = value; }
			}
			/// <summary>
			/// 基础参数
			/// </summary>
			private BaseParam _baseParam;
			/// <summary>
			/// Holds the builder produced by the latest PreviewWord call; ExportWord reads it right
			/// after calling PreviewWord(true), and it is null when the export parameters could not
			/// be read.
			/// </summary>
			private WordBuilder _wordBuilder;


			
			/// <summary>
			/// Builds the entity key, reads the editable-field configuration, and renders the
			/// preview only on the first request when configuration reading reported no error.
			/// </summary>
			public override void OnLoad(System.Web.HttpContext context)
			{
				var entityKey = new NameValueSet();
				// The two keys come from the same call with false and true; the resulting key
				// pairs the first with EntityKeyData and the second with Period.
				var taskIdKey = DataInputCommon.GetEntityFieldKey(Context, Provider.TaskId,false);
				var periodKey = DataInputCommon.GetEntityFieldKey(Context, Provider.TaskId, true);
				// Example: keys K1 and K2, entity E1 and period P1 produce the string
				// K1:"E1",K2:"P1", which is parsed into the name/value set used as the master key
				// for every query.
				entityKey.ParseString(string.Format("{0}:\"{1}\",{2}:\"{3}\"", taskIdKey, Provider.EntityKeyData, periodKey, Provider.Period));
				_baseParam = new BaseParam
					{
						EntityKey = entityKey,
						TaskId = Provider.TaskId,
						EntityTitle = Provider.EntityName
					};
				// ReadPfhPara returns true as an error flag, not as success, and it has already
				// queued an alert that closes the window.
				var hasError = ReadPfhPara();
				if (!IsPostBack && !hasError)
				{
					Provider.HtmlText = PreviewWord(false);
				}
				
			}
			/// <summary>
			/// 获得预览Model
			/// </summary>
			/// <param name="domain"></param>
			/// <returns></returns>
			public static WordPreview.WordPreviewModel GetWordPreviewModel(ModelDomain domain)
			{
				// The lookup name must match the ModelName assigned in Page_Load, or the toolbar
				// cannot reach this model.
				return domain.GetModel<WordPreview.WordPreviewModel>("WordPreviewModel");
			}
			/// <summary>
			/// 打印文档
			/// </summary>
			public void PrintWord()
			{
				// Printing is delegated entirely to ApprovalDocument, which receives this model.
				var appDocument = new ApprovalDocument(Context, Provider.TaskId, Provider.Period, Provider.EntityKeyData);
				appDocument.PrintWord(this);
			}
			/// <summary>
			/// 导出文档
			/// </summary>
			internal void ExportWord()
			{
				#region 粘贴
				// The timestamp format gives a unique suffix to the generated file names, while
				// the per-call GUID folder keeps concurrent exports apart.
				const string formatFilter = "yyyy_MM_dd_hhmmssffff";
				var folderName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
				folderName = Path.Combine(folderName, "WordData");
				folderName = Path.Combine(folderName, DateTime.Today.ToString("yyyy-MM-dd"));
				folderName = Path.Combine(folderName, Guid.NewGuid().ToString("N"));
				var zipSrcFolderPath = folderName;
				// Files are written into a subfolder of the GUID folder so that, in Excel mode,
				// the whole subfolder can be archived into the GUID folder beside it.
				folderName = Path.Combine(folderName, "批复文档");
				if (!Directory.Exists(folderName))
				{
					Directory.CreateDirectory(folderName);
				}
				// Rebuilds the document with export styling and hidden-row filtering; this
				// replaces _wordBuilder, so the preview builder is not reused here.
				PreviewWord(true);
				if (_wordBuilder == null)
				{
					return;
				}
				var wordName = string.Format("{0}_{1}.doc", _wordBuilder.DocTitle, DateTime.Now.ToString(formatFilter));
				var excelName = string.Format("{0}_{1}.xlsx", _wordBuilder.DocTitle, DateTime.Now.ToString(formatFilter));
				var rarName = _wordBuilder.DocTitle + "批复文档.rar";
				var downPath = Path.Combine(folderName, wordName);
				_wordBuilder.SaveAsDoc(downPath);
				var downFile = downPath;
				// In combined mode the forms were left out of the Word document and are exported
				// to one Excel workbook instead, and both files are archived together.
				if (ExportWordAndExcel())
				{
					var paraHelper = FinalAccountsParasHelper.GetInstace();
				var formCodes = paraHelper.ParamForWordExport["FormCodesForWord"];
				var runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
				var dictGridData = new Dictionary<string, GridData>();
				for (int i = 0,count = formCodes.Count; i < count; i++)
				{
					var formCode = formCodes[i];
					var formDefine = runtimeController.QueryFormByCodeInTask(_baseParam.TaskId, formCode);
					// A missing form is skipped with an alert, so the workbook contains only the
					// forms that resolved.
					if (formDefine == null)
					{
						Domain.AfterScript += AlertMessage(formCode + "对应的表单不存在，请检查决算配置文件！",true);
						continue;
					}
					var conditon = new ExportCondition()
					{
						IsExportBackGround = false,
						IsExportPrintLabel = true
					};
					var gridHeader = new FromDataToGridData(formDefine.ID, Context, _baseParam.EntityKey,
						 false, true, "", _baseParam.TaskId)
						{
							ExpCondition = conditon
						};
					Dictionary<int, string> tips = new Dictionary<int, string>();
					DataInputCommon.PrepareTotalInfo(conditon, Context, formDefine.ID, ref tips);
					gridHeader.ExpCondition.IsFloatGroup = DataOptions.UseGroupingForNumber;
					gridHeader.ExpCondition.IsIntGroup = DataOptions.UseGroupingForNumber;
					var gridDataNoPassword = gridHeader.GetGridData();
					// Keyed by form title, so two configured forms sharing a title would make Add
					// throw.
					dictGridData.Add(formDefine.Title, gridDataNoPassword);
				}
				var exportExcelParameter = new ExportExcelParameter("批复文档", ExcelType.XLS, Domain, folderName);
				exportExcelParameter.TaskId = _baseParam.TaskId;
				exportExcelParameter.DataAreaCode = "";
				exportExcelParameter.IsZip = false;
				exportExcelParameter.Period = _baseParam.Period;

				var exportManager = new ExportManager(false);
				exportManager.ExpCondition.IsExportPrintLabel = true;
				byte[] stream = null;
				exportManager.ExportExcels(exportExcelParameter, dictGridData, ref stream);
				File.WriteAllBytes(folderName + "\\" + excelName, stream);

				var downloadFile = zipSrcFolderPath + "\\" + rarName;
				ExportManager.SharpZipLibHelper.ZipFile(folderName, downloadFile);
				// The download then points at the archive rather than the Word file, and uses
				// forward slashes.
				downFile = downloadFile.Replace("\\", "/");
				}
				var url = DownLoadConst.GetDownLoadUrl(new DownloadUrlInfo(downFile, string.Empty, DeleteType.DeleteFile), System.Web.HttpContext.Current);
				// This is a plain assignment, so the redirect replaces any script text that was
				// appended earlier in this request.
				Domain.AfterScript = "window.location='" + ResolveUrl(url) + "'";
				#endregion
			}
			#region 文字编辑相关
			/// <summary>
			/// 更改数据存储
			/// </summary>
			/// <param name="data"></param>
			/// <returns></returns>
			internal Dictionary<string, string> SetWriteBackDic(KeyValuePair<string, string> data)
			{
				string value = data.Value;
				// Values that are null, empty or made only of spaces are ignored, so a blank field
				// never enters the dictionary; for example, "  " is skipped, while "A 1" is
				// stored.
				if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(value.Replace(" ", "")))
				{
					string oldValue;
					string key = data.Key;
					// An existing key is overwritten, so each formula code keeps only its latest
					// value.
					if (_writeBackDic.TryGetValue(key, out oldValue))
					{
						_writeBackDic[key] = value;
					}
					else
					{
						_writeBackDic.Add(data.Key, data.Value);
					}
				}
				return _writeBackDic;
				
			}
			/// <summary>
			/// 获得数据存储字典
			/// </summary>
			/// <returns></returns>
			internal Dictionary<string, string> GetWriteBackDic()
			{
				// Returns the live dictionary rather than a copy, so callers see later changes.
				return _writeBackDic;
			}
			/// <summary>
			/// 初始化存储数据的临时字典。
			/// </summary>
			internal void ClearWriteBackDic()
			{
				// Also empties PFWH and PFYJ, so no edit value survives into the next edit
				// session.
				_writeBackDic.Clear();
				Provider.PFWH = Provider.PFYJ = "";
			}
			/// <summary>
			/// 保存
			/// </summary>
			public void SaveBackToPreview()
			{
				// The write is logged, the dictionary cleared, and then the preview is rebuilt;
				// that rebuild refills the dictionary from stored data, so the toolbar state
				// reflects what was actually saved.
				try
				{
					WriteDataBack(false);
					SetPfLog(true, false);
					ClearWriteBackDic();
				}
				catch (InstanceNotFoundException ex)
				{
					SetPfLog(false, false);
					Domain.AfterScript += AlertMessage("保存编辑内容过程错误，无法创建" + ex.Message + "。请与管理员联系！",false);
				}
				catch (IncorrectQueryException ex)
				{
					// A missing table or field, raised by GetFieldDefines, only alerts here and
					// writes no failure log, unlike the other two handlers.
					Domain.AfterScript += AlertMessage("数据查询失败，请检查" + ex.Message+"指标是否存在！",false);
				}
				catch (Exception ex)
				{
					SetPfLog(false, false);
					Domain.AfterScript += AlertMessage("保存编辑异常：" + ex.Message + "。请联系管理员！",false);
				}
				// Runs whether or not the save succeeded, so the preview and toolbar always return
				// to view mode.
				Provider.HtmlText = PreviewWord(false);
				ToolbarModel.GetToolbarModel(Domain).SetToolBarState(true);
			}
			/// <summary>
			/// 删除
			/// </summary>
			public void DeleteBackToPreview()
			{
				// After a delete, the rebuilt preview yields blank values that SetWriteBackDic
				// ignores, so the dictionary stays empty and the delete-copy button is disabled.
				try
				{
					WriteDataBack(true);
					SetPfLog(true, true);
					ClearWriteBackDic();
				}
				catch (InstanceNotFoundException ex)
				{
					SetPfLog(false, true);
					Domain.AfterScript += AlertMessage("删除编辑内容过程错误，无法创建" + ex.Message + "。请与管理员联系！", false);
				}
				catch (Exception ex)
				{
					SetPfLog(false, true);
					Domain.AfterScript += AlertMessage("删除编辑异常：" + ex.Message + "。请联系管理员！", false);
				}
				Provider.HtmlText = PreviewWord(false);
				ToolbarModel.GetToolbarModel(Domain).SetToolBarState(true);
			}
			/// <summary>
			/// 文本预览执行方式
			/// </summary>
			/// <param name="isForExport">是否为导出word调取</param>
			/// <returns></returns>
			internal string PreviewWord(bool isForExport)
			{
				//文档模板
				string templateTitle;
				// GetWordBuilder also refreshes the write-back dictionary as a side effect of
				// substituting the template formulas.
				_wordBuilder = GetWordBuilder(out templateTitle, isForExport);
				return _wordBuilder == null ? string.Empty : _wordBuilder.HtmlText;
			}
			/// <summary>
			/// Word预览保存写回参数。
			/// </summary>
			/// <param name="writeBackDic">key值为公式Code。value公式计算值</param>
			internal void SetValueForEdit(Dictionary<string, string> writeBackDic)
			{
				// Only the two keys table[wh] and table[yj], built from the configured codes, are
				// copied into PFWH and PFYJ; other entries are ignored.
				foreach (KeyValuePair<string, string> keyValuePair in writeBackDic)
				{
					if (keyValuePair.Key.Equals(_pfhTableCode + "[" + _pfhWhCode + "]"))
					{
						Provider.PFWH = keyValuePair.Value;
					}
					else if (keyValuePair.Key.Equals(_pfhTableCode + "[" + _pfhYjCode + "]"))
					{
						Provider.PFYJ = keyValuePair.Value;
					}
				}
			}
			#endregion

			#region 私有方法

			#region 生成文档报表
			/// <summary>
			/// Returns null when the export parameters are missing or the title is empty; otherwise
			/// the template text becomes section 1 of an A4 document titled with the entity name.
			/// </summary>
			private WordBuilder GetWordBuilder(out string templateTitle, bool isForExport)
			{
				List<string> formCodes;
				if (!ReadWordExportParas(out templateTitle, out formCodes))
				{
					return null;
				}
				var sqlText = GetQueryTextByTitle(templateTitle);
				var pageDefine = new A4();
				var sectionDefine = new PageSectionDefinition(pageDefine, 1, false, false);
				var pageSection = new PageSection(sqlText, sectionDefine);
				var builder = new WordBuilder(pageSection, _baseParam.EntityTitle, false);
				// Forms and styles are appended only in Word-only mode; in combined mode
				// ExportWord sends the forms to Excel instead.
				if (!ExportWordAndExcel())
				{
					builder.AppendGlobalStyle(BuildGlobalStyle(isForExport));
					AppendFormByCodes(builder, formCodes, isForExport);
				}
				return builder;
			}
			/// <summary>
			/// Reads the first value of the PFExportWordAndExcel setting: "1" gives true and "0"
			/// gives false, while anything else queues a closing alert and also returns false.
			/// </summary>
			private bool ExportWordAndExcel()
			{
				bool exportExcel;
				var paraHelper = FinalAccountsParasHelper.GetInstace();
				var mode = paraHelper.ParamForWordExport["PFExportWordAndExcel"][0];
				if (mode.Equals("1"))
				{
					exportExcel = true;
				}
				else if (mode.Equals("0"))
				{
					exportExcel = false;
				}
				else
				{
					const string message = "导出附件模式配置错误，请检查决算配置文件！";
					Domain.AfterScript += AlertMessage(message, true);
					return false;
				}
				return exportExcel;
			}
			/// <summary>
			/// 根据参数决定是否过滤隐藏行列
			/// </summary>
			/// <param name="wordBuilder"></param>
			/// <param name="test"></param>
			/// <param name="isForExport"></param>
			/// <returns></returns>
			private string FilterZeroRow(WordBuilder wordBuilder, string test, bool isForExport)
			{
				// A null or empty fragment, which occurs when a form code did not resolve, becomes
				// an empty string, so the section is still appended but is blank.
				if (string.IsNullOrEmpty(test))
					return "";
				var after = test;
				// Only exported HTML is filtered; four passes remove tr and td elements carrying
				// hidden-style markers, and the preview keeps the original HTML.
				if (isForExport)
				{
					test = wordBuilder.FilterHiddenLabel(test, "tr", "height:1px;overflow:hidden;");
					test = wordBuilder.FilterHiddenLabel(test, "tr", "display:none;");
					test = wordBuilder.FilterHiddenLabel(test, "td", "display:none;");
					after = wordBuilder.FilterHiddenLabel(test, "td", "width:1px;overflow:hidden;");
				}
				return after;
			}
			/// <summary>
			/// Export uses a fixed-layout, collapsed-border grid style, while the preview uses the
			/// resource stylesheet with its two exact white-background declarations stripped out.
			/// </summary>
			private string BuildGlobalStyle(bool isForExport)
			{
				string styleStr;
				if (isForExport)
				{
					styleStr = ".ui-grid table\r\n{\r\n\ttable-layout: fixed;\r\n\tborder-collapse: collapse;\r\n}";
					return styleStr;
				}
				string style = Resource.formStyle;
				var after = style.Replace("background-color: White;", "").Replace("background-color: #ffffff;", "");
				return after;
			}
			/// <summary>
			/// 读取直接拼接词语的参数（文档、报表）
			/// </summary>
			/// <param name="title"></param>
			/// <param name="formCodes"></param>
			/// <returns></returns>
			private bool ReadWordExportParas(out string title, out List<string> formCodes)
			{
				// A missing configuration section raises KeyNotFoundException and returns false; a
				// missing helper leaves the title empty, so the method also returns false after
				// its alert.
				try
				{
					FinalAccountsParasHelper paraHelper = FinalAccountsParasHelper.GetInstace();
					if (paraHelper == null)
					{
						title = "";
						formCodes = new List<string>();
						Domain.AfterScript += AlertMessage("当前程序未启动决算业务！", true);
					}
					else
					{
						title = paraHelper.ParamForWordExport["TemplateTitleForWord"][0];
						formCodes = paraHelper.ParamForWordExport["FormCodesForWord"];
						if (formCodes == null)
						{
							formCodes = new List<string>();
						}
					}
				}
				catch (KeyNotFoundException)
				{
					Domain.AfterScript += AlertMessage("请正确配置WordExport节点,在~/WebConfig/FinalAccountsAudit.xml。", true);
					title = "";
					formCodes = null;
					return false;
				}
				// An empty title is treated as not configured, even when form codes exist.
				if (string.IsNullOrEmpty(title))
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Returns true only when the final-accounts business is off or the helper is null, and
			/// that true means an error; missing field-code keys only disable editing and still
			/// return false.
			/// </summary>
			private bool ReadPfhPara()
			{
				FinalAccountsParasHelper paraHelper = FinalAccountsParasHelper.GetInstace();
				if (FinalAccountsFactory.GetServiceForFinalAccounts().IsFinalAccountBusiness()==false||paraHelper == null)
				{
					Domain.AfterScript += AlertMessage("当前程序未启动决算业务！", true);
					return true;
				}
				try
				{
					_pfhTableCode = paraHelper.ParamForWordExport["PFHTableCode"][0];
					var pfhFieldCode = paraHelper.ParamForWordExport["PFHFieldCode"];
					_pfhWhCode = pfhFieldCode[0];
					_pfhYjCode = pfhFieldCode[1];
					CanEdit = true;
				}
				catch (KeyNotFoundException)
				{
					CanEdit = false;
				}
				return false;
			}
			/// <summary>
			/// Builds a client alert script; when asked to close, the confirm callback destroys the
			/// editor instance and closes the preview window.
			/// </summary>
			private static string AlertMessage(string message, bool isCloseCurrentWindow)
			{
				if (!isCloseCurrentWindow)
				{
					return ("jAlert(\"" + message + "\", \"系统提示\", null);");
				}
				else
				{
					return ("jAlert(\"" + message + "\", \"系统提示\", function callback(result){if(result){CKEDITOR.instances.pfeditor.destroy();$.ui.window.close('ItemName_WordPreview');}});");
				}
			}

			/// <summary>
			/// Requires exactly one query template visible to the user with this title; none or
			/// several titles both give an empty string and a closing alert.
			/// </summary>
			private string GetQueryTextByTitle(string templateTitle)
			{
				var queryController = QueryCacheFactory.GetAuthQueryController(Context);
				var allQueryModalDefines = queryController.GetAllQueryModalDefines(0);
				var modalDefines = allQueryModalDefines.Where(q => q.Title == templateTitle).ToList();
				if (!modalDefines.Any())
				{
					Domain.AfterScript += AlertMessage("“" + templateTitle + "”查询模板不存在，或当前用户对该模板没有读权限!", true);
					return string.Empty;
				}
				if (modalDefines.Count() != 1)
				{
					Domain.AfterScript += AlertMessage("“" + templateTitle + "”查询模板名称重复!", true);
					return string.Empty;
				}
				var modalDefine = modalDefines[0];
				var queryModelRuntimeController = queryController;
				// Only the first query block of the template is used.
				var queryBlock = queryModelRuntimeController.FindQueryBlockByModal(modalDefine.ID)[0];
				var blockItem = QueryBlockItemService.BlockToItem(queryBlock);//获得文本模板查询代码
				var text = ((Dictionary<string, object>)blockItem.Tag)["QueryInnerHtml"].ToString();
				// Registers the template's formulas as hidden columns first; the query that
				// ReplaceExpForBlock runs then returns one value per formula.
				var hasExpForBlockItem = AddExpForBlockItem(queryBlock, text);
				if (hasExpForBlockItem)
				{
					text = ReplaceExpForBlock(queryBlock, text);
				}
				return text;
			}
			/// <summary>
			/// 处理正文文档查询模板得到数据，并替换文本
			/// </summary>
			/// <param name="block"></param>
			/// <param name="textData"></param>
			/// <returns></returns>
			private string ReplaceExpForBlock(IQueryBlock block, string textData)
			{
				// The query info pins the block to the current task, and through
				// GetQueryDragDefine it also pins the block to the current entity and period.
				block.QueryInfo = GetQueryInfo(block);	//文档查询对象块集合，可以通过块集合得到表指标值。
				var taskIds = new int[] { _baseParam.TaskId };
				var queryDig = new QueryDig(Context, taskIds, "", block, block.PageRowCount, 0, DigInfo.Empty);	////封装块集合
				QueryData queryData = queryDig.QueryData;													//查询数据集合
				queryData.LoadData(Context, 0);
				// Maps each formula code to the first-row value returned for that column.
				var warpHtml = Execute(queryData);      //公式代码与公式计算值构成的键值对集合
				foreach (var keyValuePair in warpHtml)
				{
					
                    var expression = keyValuePair.Key;
					const string windingString = "Exp({0})";        //公式通过“Exp(公式)”来保存。
					if (expression.Equals(_pfhTableCode + "[" + _pfhWhCode + "]") ||
					expression.Equals(_pfhTableCode + "[" + _pfhYjCode + "]"))
					{
						SetWriteBackDic(keyValuePair);              //附件批复文号批复意见可编辑性，保存失败和编辑内容不可查看性	
					}
				    // Example: key T[F] with value abc turns every Exp(T[F]) in the text into abc;
				    // the Exp( prefix and the parentheses must match exactly for the replacement
				    // to happen.
				    textData = textData.Replace(string.Format(windingString, expression), keyValuePair.Value);		//文字替换
				}
				return textData;
			}
			/// <summary>
			/// 通过表单编码生成报表到WordBuilder
			/// </summary>
			/// <param name="wordBuilder">wordbuilder</param>
			/// <param name="formCodes">指定排序</param>
			/// <param name="isForExport">是否为导出Word模式</param>
			private void AppendFormByCodes(WordBuilder wordBuilder, List<string> formCodes, bool isForExport)
			{
				// Each configured form becomes one page section after the body section.
				var runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
				for (int i = 0, count = formCodes.Count; i < count; i++)
				{
					var formCode = formCodes[i];
					var formHtml = GetHtmlByFormCode(runtimeController, formCode, i + 1, isForExport);
					formHtml = FilterZeroRow(wordBuilder, formHtml, isForExport);//是否过滤0行
					var pageDefine = new A4();
					// Section numbers start at 2 because the template body is section 1; for
					// example, three codes give attachments 1 to 3 in sections 2 to 4.
					var sectionDefine = new PageSectionDefinition(pageDefine, Convert.ToUInt32(i + 2), true, false);
					var pageSection = new PageSection(formHtml, sectionDefine);
					wordBuilder.AppendSection(pageSection);
				}
			}
			/// <summary>
			/// 根据表单编码获得报表html文本
			/// </summary>
			/// <param name="controller">运行时元数据控制器</param>
			/// <param name="formCode">表单编码</param>
			/// <param name="formIndex">附件索引目前不一定从1开始，可能会出现非连续附件，因此通过形参解决</param>
			/// <param name="isForExport">是否是为导出其他文件类型服务的HTML。</param>
			/// <returns></returns>
			private string GetHtmlByFormCode(IRunTimeViewController controller, string formCode, int formIndex, bool isForExport)
			{
				// A missing form queues a closing alert and returns null, which FilterZeroRow
				// turns into an empty section.
				var formDefine = controller.QueryFormByCodeInTask(_baseParam.TaskId, formCode);
				if (formDefine == null)
				{
					Domain.AfterScript += AlertMessage(formCode + "对应的表单不存在，请检查决算配置文件！", true);
					return null;
				}
				// Backgrounds are kept only for the on-screen preview, and print labels are never
				// exported here.
				var conditon = new ExportCondition()
				{
					IsExportBackGround = !isForExport,
					IsExportPrintLabel = false
				};
				var gridHeader = new FromDataToGridData(formDefine.ID, Context, _baseParam.EntityKey,
					!isForExport, false, "", _baseParam.TaskId)

				{
					ExpCondition = conditon
				};
				Dictionary<int, string> tips = new Dictionary<int, string>();
				DataInputCommon.PrepareTotalInfo(conditon, Context, formDefine.ID, ref tips);
				gridHeader.ExpCondition.IsFloatGroup = DataOptions.UseGroupingForNumber;
				gridHeader.ExpCondition.IsIntGroup = DataOptions.UseGroupingForNumber;
				var gridDataNoPassword = gridHeader.GetGridData();
				// One adapter entry per attribute name, each of them the same data source
				// instance, as the converter expects parallel arrays.
				var attributeAdapters = new List<com.miletra.grid.ITDAttributeAdapter>();
				IGridDataSource gridDataSource = new GridDataDaoSource(formDefine.ID);
				gridDataSource.IsPermillage = DataOptions.UseGroupingForNumber;
				var gridDataSourceAttributeNamesLength = gridDataSource.AttributeNames.Length;
				for (int i = 0; i < gridDataSourceAttributeNamesLength; i++)
				{
					attributeAdapters.Add((com.miletra.grid.ITDAttributeAdapter)gridDataSource);
				}
				var convertor = new com.miletra.grid.GridHtmlConvertor(com.miletra.grid.GridHtmlConvertor.ModeCode.V2010, gridDataSource.AttributeNames, attributeAdapters.ToArray(), isForExport)
				{
					GridData = gridDataNoPassword
				};
				var stringBuilder = AddFormLabel(formDefine, formIndex);
				stringBuilder.AppendLine("<div id='ui-grid' class='ui-grid' align='center'>");
				var formHtml = convertor.ToString();
				// Locates the hidden scroll-state input tag that the converter emits.
				var index = formHtml.IndexOf("<input type='hidden' class='hiddenSTATE' id='hiddenSTATE' ScrollTopCol=", StringComparison.InvariantCultureIgnoreCase);
				var lastIndex = -1;
				if (index >= 0)
				{
					lastIndex = formHtml.IndexOf("/>", index, StringComparison.InvariantCultureIgnoreCase) + "/>".Length;
				}
				// Cuts from that tag's start through its "/>" end; Replace removes every identical
				// copy of the tag, and if no tag is found the HTML passes through unchanged.
				var filter = lastIndex > index ? formHtml.Replace(formHtml.Substring(index, lastIndex - index), "") : formHtml;// 从滚动条开始到结尾。
				stringBuilder.AppendLine(filter);
				stringBuilder.AppendLine("</div>");
				return stringBuilder.ToString();
			}

			/// <summary>
			/// Builds the heading block: the attachment number, a centred form title, and a
			/// right-aligned unit, where a null unit becomes empty.
			/// </summary>
			private StringBuilder AddFormLabel(FormDefine formDefine,int formIndex)
			{
				string measureUnit = (formDefine.MeasureUnit == null) ? "" : formDefine.MeasureUnit;
				var tablePrefix = "<div style=\"font-size: 18.7px; font-family: 宋体;\">附件" + formIndex + ":</div>";
				var stringBuilder = new StringBuilder(tablePrefix);
				stringBuilder.AppendLine("<div style=\"text-align:center;font-size: 20px; font-family: 仿宋; font-weight: bold;\">" + formDefine.Title + "</div>");
				stringBuilder.AppendLine("<div style=\"text-align:right;font-size:16px; font-family: 宋体; \">单位：" + measureUnit + "</div>");
				return stringBuilder;
			}
			#endregion

			#region 查询模板相关
			/// <summary>
			/// 将查询模板指标加入查询块
			/// </summary>
			/// <param name="blockItem"></param>
			/// <param name="textData"></param>
			/// <returns></returns>
			private bool AddExpForBlockItem(IQueryBlock blockItem, string textData)
			{
				QueryDragDefine queryDragDefine;
				// Reading BlockId from a null block throws here, and that case is the only one
				// that returns false.
				try
				{
					queryDragDefine = new QueryDragDefine
					{
						Id = 220000000,
						Title = "指标",
						BlockId = blockItem.BlockId,
						DragType = QueryDragType.Formula,
						LayoutType = QueryLayoutType.Hide,
						IsTemp = true
					};
				}
				catch (NullReferenceException)
				{
					return false;
				}
				IList<QuerySelectItem> selectItems = new List<QuerySelectItem>();
				// Formulas are extracted from the HTML-decoded text.
				var trim = HttpContext.Server.HtmlDecode(textData);
				var queryFormulas = LoadFormulas(trim);
				if (queryFormulas == null)
				{
					return true;
				}
				// Every formula shares the one temporary hidden drag, so the added columns do not
				// appear in the layout.
				AddExpVal(selectItems, queryFormulas, queryDragDefine.Id);
				queryDragDefine.SelectItems = selectItems.ToArray();
				queryDragDefine.HasSelectItem = queryDragDefine.SelectItems.Length > 0;
				blockItem.QueryDrags.Add(queryDragDefine);
				return true;
			}
			/// <summary>
			/// Each formula's result type is judged against the task before its select item is
			/// created; a formula that fails is logged and skipped, so the others are still
			/// queried.
			/// </summary>
			private void AddExpVal(IList<QuerySelectItem> selectItems, IList<string> queryFormulas, int dragDefineId)
			{
				int queryFormulaCount = queryFormulas.Count;
				var dataAssit = DefaultDataAccessProvider.NewDataAssist(Context);
				for (int i = 0; i < queryFormulaCount; i++)
				{
					try
					{
						var queryFormula = queryFormulas[i];
						var type = (FieldType)dataAssit.JudegExpressionResultType(_baseParam.TaskId, queryFormula);
						var selectItem = QueryBlockItemService.CreateFormulaSelectItem(queryFormula, queryFormula, type, dragDefineId);
						selectItems.Add(selectItem);
					}
					catch (Exception ex)
					{
						LogInfo info = LogUtils.NewLogInfo(LogKind.ExportEArchiving, "批复文档查询模板公式异常", "【formula】:" + ex.Message, Nep.Context.GetRolContext(Context).UserID, "导出批复文档");
						Context.LogOutsideTransaction(info);
					}
				}
			}

			/// <summary>
			/// 执行数据查询
			/// </summary>
			/// <param name="queryData"></param>
			private Dictionary<string, string> Execute(QueryData queryData)
			{
				// Only leaf column nodes are read, and only row 0; with zero rows every value is
				// empty, and a duplicate field name keeps its first value.
				var dict = new Dictionary<string, string>();
				var levelNodes = queryData.Access.Cols.GetLeafLevelNodes();
				string value;
				foreach (var node in levelNodes)
				{
					value = string.Empty;
					if (queryData.QueryCount > 0)
					{
                        value = queryData.GetValue(node.NodeIndex, 0);
					}
					if (!dict.Keys.Contains(node.FieldName))
					{
						dict.Add(node.FieldName, value);
					}
				}
				return dict;
			}
			/// <summary>
			/// The range is the task ids joined with semicolons, which here is only the single
			/// current task id.
			/// </summary>
			private IQueryInfo GetQueryInfo(IQueryBlock block)
			{
				return new QueryInfo
				{
					CanChangerange = false,
					Condition = string.Empty,
					ConditionDrags = GetQueryDragDefine(block.QueryDrags),
					DataArea = string.Empty,
					ModalId = block.ModalId,
					Range = QueryInfo.joinIntArray(";", new[] { _baseParam.TaskId }),
					Setting = false,
					TaskIds = new[] { _baseParam.TaskId }
				};
			}
			/// <summary>
			/// Mutates the passed drags in place before returning them as an array.
			/// </summary>
			private QueryDragDefine[] GetQueryDragDefine(List<QueryDragDefine> queryDragDefines)
			{
				int entityEntityViewId;
				int periodEntityViewId;
				GetCurrentPeriodEntity(out entityEntityViewId, out periodEntityViewId);
				AddPeriodEntityForDragDefine(queryDragDefines, periodEntityViewId, entityEntityViewId);
				return queryDragDefines.ToArray();
			}
			/// <summary>
			///  给区域查询字段赋值（值是当前决算表的值）
			/// </summary>
			/// <param name="queryDragDefines"></param>
			/// <param name="periodEntityViewId"></param>
			/// <param name="entityEntityViewId"></param>
			private void AddPeriodEntityForDragDefine(IEnumerable<QueryDragDefine> queryDragDefines, int periodEntityViewId, int entityEntityViewId)
			{
				// Drags for the period view get Provider.Period, and drags for the entity view get
				// Provider.EntityKeyData; all other drags are left unchanged.
				foreach (var queryDragDefine in queryDragDefines)
				{
					if (queryDragDefine.ViewId == periodEntityViewId)
					{
						queryDragDefine.SelectItems = new[] { new QuerySelectItem { Code = Provider.Period } };
						queryDragDefine.SelectCode = Provider.Period;

					}
					else if (queryDragDefine.ViewId == entityEntityViewId)
					{
						//Provider根据决算表不同而改变。
						queryDragDefine.SelectItems = new[] { new QuerySelectItem { Code = Provider.EntityKeyData } };
						queryDragDefine.SelectCode = Provider.EntityKeyData;
					}
				}
			}
			/// <summary>
			/// 获得当前任务区域和时期维度实体
			/// </summary>
			/// <param name="entityEntityViewId"></param>
			/// <param name="periodEntityViewId"></param>
			private void GetCurrentPeriodEntity(out int entityEntityViewId, out int periodEntityViewId)
			{
				// Zero means not found; the loop stops once both ids are non-zero.
				entityEntityViewId = periodEntityViewId = 0;
				var taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(_baseParam.TaskId);
				var dataAssist = DefaultDataAccessProvider.NewSimpleAccess(Context);
				var entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
				for (int i = 0, count = taskDefine.MasterEntitiyCount; i < count; i++)
				{
					// The first non-period master entity wins the entity slot, while a later
					// period entity overwrites an earlier one until the early exit fires.
					if (entityEntityViewId != 0 && periodEntityViewId != 0)
					{
						return;
					}
					var entityViewDefine = entityViewRuntimeController.QueryEntityView(taskDefine.MasterEntitiesID[i]);
					var isPeriod = dataAssist.IsPeriodEntity(entityViewDefine.TableID);
					if (isPeriod)
					{
						periodEntityViewId = entityViewDefine.ID;
					}
					else if (entityEntityViewId == 0)
					{
						entityEntityViewId = entityViewDefine.ID;
					}
				}
			}

			/// <summary>
			/// Collects the text inside each Exp( ... ) by counting nested parentheses up to the
			/// next Exp( or the end of the text; an unclosed formula is dropped, and the method
			/// never returns null.
			/// </summary>
			private IList<string> LoadFormulas(string textData)
			{
				var result = new List<string>();
				var exp = textData.IndexOf("Exp(", 0, StringComparison.CurrentCultureIgnoreCase);
				while (exp >= 0)
				{
					var index = exp + "Exp(".Length;
					var nextExp = textData.IndexOf("Exp(", index, StringComparison.CurrentCultureIgnoreCase);
					var exKey = nextExp > 0 ? nextExp : textData.Length;
					var n = 0; var tmpTxt = "";
					for (var i = index; i < exKey; i++)
					{
						var c = textData[i];
						if (c.Equals('('))
						{
							n++;
						}
						else if (c == ')')
						{
							n--;
							if (n < 0)
							{
								result.Add(tmpTxt);
								break;
							}
						}
						tmpTxt += c;
					}
					exp = nextExp;
				}
				return result;
			}
			#endregion

			#region 编辑回写数据库相关
			/// <summary>
			/// 获得fielddefines
			/// </summary>
			/// <param name="fieldDefines"></param>
			/// <param name="runtimeController"></param>
			/// <param name="fieldCode"></param>
			/// <param name="tableCode"></param>
			/// <exception cref="IncorrectQueryException"></exception>
			private void GetFieldDefines(List<FieldDefine> fieldDefines, IDataDefinitionsRuntimeController runtimeController, string fieldCode, string tableCode)
			{
				// A missing table or field throws IncorrectQueryException with the table[field]
				// code, which SaveBackToPreview reports specifically.
				var fieldDefine = QueryFieldInTable(runtimeController, fieldCode, tableCode);
				if (fieldDefine == null)
				{
					throw new IncorrectQueryException(tableCode + "[" + fieldCode + "]");
				}
				fieldDefines.Add(fieldDefine);
			}
			/// <summary>
			/// Returns null when either the table code or the field code does not resolve.
			/// </summary>
			private FieldDefine QueryFieldInTable(IDataDefinitionsRuntimeController runtimeController,
				string fieldCode, string tableCode)
			{
				var tableDefine = runtimeController.QueryTableDefineByCode(tableCode);
				if (tableDefine == null)
				{
					return null;
				}
				return runtimeController.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);
			}
			/// <summary>
			/// 封装数据指标查询
			/// </summary>
			/// <param name="taskId"></param>
			/// <param name="entitys"></param>
			/// <param name="dataArea"></param>
			/// <returns></returns>
			private IDataQuery GenerateDataQuery(int taskId, NameValueSet entitys, string dataArea)
			{
				// Builds a query scoped to the task and master key; a blank data area code is
				// passed by all callers.
				var dataQuery = DefaultDataAccessProvider.NewDataQuery(Context);
				dataQuery.DataAreaCode = dataArea;
				dataQuery.DefaultTaskId = taskId;
				dataQuery.MasterKeys = new NameValueSet();
				dataQuery.MasterKeys = entitys;
				return dataQuery;
			}
			/// <summary>
			/// 封装数据指标查询
			/// </summary>
			/// <param name="taskId"></param>
			/// <param name="entitys"></param>
			/// <param name="dataArea"></param>
			/// <param name="fields"></param>
			/// <returns></returns>
			private IDataQuery GenerateDataQuery(int taskId, NameValueSet entitys, string dataArea, List<string> fields)
			{
				// A null query throws InstanceNotFoundException, which the save and delete
				// handlers report as a creation error.
				var dataQuery = GenerateDataQuery(taskId, entitys, dataArea);
				if (dataQuery == null)
				{
					throw new InstanceNotFoundException("dataQuery");
				}
				if (fields != null && fields.Count > 0)
				{
					foreach (var field in fields)
					{
						dataQuery.AddColumn(field);
					}
				}
				return dataQuery;
			}
			/// <summary>
			/// 回写数据
			/// </summary>
			/// <param name="fieldDefines"></param>
			/// <param name="fieldDic"></param>
			private void SetValueForDataQuery(IEnumerable<FieldDefine> fieldDefines,IDictionary<string, string>fieldDic)
			{
				// The keys of the dictionary become the query columns, and each field definition's
				// code must exist as a key or the indexer throws.
				var fieldCodes = fieldDic.Select(keyValuePair => keyValuePair.Key).ToList();
				var dataQuery = GenerateDataQuery(_baseParam.TaskId, _baseParam.EntityKey, "", fieldCodes);
				using (var table = dataQuery.ExecuteQuery(Context))
				{
					if (table == null)
					{
						throw new InstanceNotFoundException("dataTable");
					}
					// Creates a new row when none exists for this master key, otherwise updates
					// the first row, so saving works the same for new and existing data.
					var dataRow = table.TotalCount < 1 ? table.AppendRow(new DimValueSet(table.RowDimensions)) : table[0];
					foreach (var fieldDefine in fieldDefines)
					{
						dataRow.SetValue(fieldDefine, fieldDic[fieldDefine.Code]);
					}
					table.CommitChanges(true);
				}
			}
			/// <summary>
			/// 根据词语编码删除指标数据
			/// </summary>
			/// <param name="fieldCodes"></param>
			private void DeleteByFieldCode(List<string> fieldCodes)
			{
				// Deletes the whole row for the master key through an updator limited to the two
				// field columns.
				var dataQuery = GenerateDataQuery(_baseParam.TaskId, _baseParam.EntityKey, "", fieldCodes);
				using (var dataUpdator = dataQuery.OpenForUpdate(Context))
				{
					if (dataUpdator == null)
					{
						throw new InstanceNotFoundException("dataUpdator");
					}
					// The master key is rebuilt by parsing the text form of the entity key into
					// the updator's dimensions.
					var masterKey = new DimValueSet(dataUpdator.MasterDimensions);
					masterKey.ParseString(_baseParam.EntityKey + "");
					dataUpdator.AddDeletedRow(masterKey);
					dataUpdator.CommitChanges(true);
				}
			}
			/// <summary>
			/// 根据编辑属性写回数据
			/// </summary>
			/// <param name="isDelete"></param>
			private void WriteDataBack(bool isDelete)
			{
				// Both branches act on the same two configured field codes; save writes the PFWH
				// and PFYJ values, and null becomes an empty string.
				var fieldCodes = new List<string> { _pfhWhCode, _pfhYjCode };
				if (isDelete)
				{
					DeleteByFieldCode(fieldCodes);
				}
				else
				{
					//文号、意见字典
					var pfDic = new Dictionary<string, string>();
					var fieldDefines = new List<FieldDefine>();
					pfDic.Add(_pfhWhCode, Provider.PFWH ?? "");
					pfDic.Add(_pfhYjCode, Provider.PFYJ ?? "");
					var runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
					GetFieldDefines(fieldDefines, runtimeController, _pfhWhCode, _pfhTableCode);
					GetFieldDefines(fieldDefines, runtimeController, _pfhYjCode, _pfhTableCode);
					SetValueForDataQuery(fieldDefines, pfDic);
				}
			}
			/// <summary>
			/// 设置文档编辑保存日志
			/// </summary>
			/// <param name="isSuccessed"></param>
			/// <param name="isDeleteOperation"></param>
			private void SetPfLog(bool isSuccessed, bool isDeleteOperation)
			{
				// Success is logged inside the current transaction, while failure is logged
				// outside it and the context is then marked as failed.
				var editOprStr = isDeleteOperation ? "删除" : "保存";
				if (isSuccessed)
				{
					var log = LogUtils.NewLogInfo(LogKind.SaveDataSuccess, editOprStr + "批复函信息表指标成功",
						editOprStr + "数据指标：批复文号" + _pfhTableCode + "[" + _pfhWhCode + "]、" +
						"批复意见" + _pfhTableCode + "[" + _pfhYjCode + "]", Nep.Context.GetRolContext(Context).UserID,
						"批复预览");
					Context.LogInsideTransaction(log);
				}
				else
				{
					var log = LogUtils.NewLogInfo(LogKind.SaveDataSuccess, editOprStr + "批复函信息表指标失败",
						"尝试" + editOprStr + "数据指标：批复文号" + _pfhTableCode + "[" + _pfhWhCode + "]、" +
						"批复意见" + _pfhTableCode + "[" + _pfhYjCode + "]", Nep.Context.GetRolContext(Context).UserID,
						"批复预览");
					Context.LogOutsideTransaction(log);
					Context.MarkException(new Exception());
				}
			}
			#endregion
			#endregion
		}

		/// <summary>
		/// Toolbar with group 1 buttons for view mode and group 2 buttons for edit mode;
		/// SetToolBarState swaps between the two groups.
		/// </summary>
		[Model]
		public class ToolbarModel : WebToolbar
		{
			/// <summary>
			/// 获得工具条ToolBarModel（可以用于操作当前工具条）
			/// </summary>
			/// <param name="domain"></param>
			/// <returns></returns>
			public static WordPreview.ToolbarModel GetToolbarModel(ModelDomain domain)
			{
				// The lookup name must match the toolbar ModelName set in Page_Load.
				return domain.GetModel<WordPreview.ToolbarModel>("WordPreviewToolbarModel");
			}
			/// <summary>
			/// 添加工具条按钮
			/// </summary>
			/// <param name="name"></param>
			/// <param name="title"></param>
			/// <param name="imageCss"></param>
			/// <param name="itemStyle"></param>
			/// <param name="target"></param>
			/// <param name="group"></param>
			/// <param name="canClick"></param>
			/// <param name="onClick"></param>
			private void AddToolbarItem(string name, string title, string imageCss, string itemStyle, string target, string group, bool canClick,
				ToolBarItemClick onClick)
			{
				// Every button is routed to WordPreviewOperation, which dispatches on the item
				// name.
				var toolItem = new ToolItem
				{
					Name = name,
					Title = title,
					CanClick = canClick,
					ImageCssClass = imageCss,
					Style = itemStyle,
					Target = target,
					Group = group
				};
				AddItem(toolItem, onClick);
			}

			/// <summary>
			/// Buttons are added on every request so their click handlers exist on postback, but
			/// the initial state is set only on the first load.
			/// </summary>
			public override void OnLoad(System.Web.HttpContext context)
			{
				AddToolbarItem("ItemName_Export", "导出文档", "", "buttongroupblock", "default", "1", true, WordPreviewOperation);
				AddToolbarItem("ItemName_Print", "打印文档", "", "buttongroupblock", "default", "1", true, WordPreviewOperation);
				AddToolbarItem("ItemName_EditCopy", "编辑副本", "", "buttongroupblock", "default", "1", true, WordPreviewOperation);
				AddToolbarItem("ItemName_DelCopy", "删除副本", "", "buttongroupblock", "default", "1", true, WordPreviewOperation);
				AddToolbarItem("ItemName_Close", "关闭预览", "", "buttongroupblock", "default", "1", true, WordPreviewOperation);
				//添加编辑工具条
				AddToolbarItem("ItemName_EditConfirm", "保存编辑", "", "buttongroupblock", "default", "2", true, WordPreviewOperation);
				AddToolbarItem("ItemName_EditCancel", "取消编辑", "", "buttongroupblock", "default", "2", true, WordPreviewOperation);
				if (!IsPostBack)
				{
					SetToolBarState(true);
				}
			}
			/// <summary>
			/// 预览界面工具条操作。
			/// </summary>
			/// <param name="name"></param>
			private void WordPreviewOperation(string name)
			{
				// Unknown names do nothing.
				switch (name)
				{
					case "ItemName_Export":
						ExportDoc();
						break;
					case "ItemName_EditCopy":
						EditCopy();
						break;
					case "ItemName_DelCopy":
						DelCopy();
						break;
					case "ItemName_Close":
						CloseWindow();
						break;
					case "ItemName_EditCancel":
						EditCancel();
						break;
					case "ItemName_EditConfirm":
						EditConfirm();
						break;
					case "ItemName_Print":
						OpenPrint();
						break;
					default:
						break;
				}
			}
			/// <summary>
			/// Printing runs on the client through the preview model's script.
			/// </summary>
			internal void OpenPrint()
			{
				Domain.AfterScript += "$.m('WordPreviewModel').printApproval();";
			}
			/// <summary>
			/// View mode leaves edit and delete-copy enabled only when the model allows editing,
			/// and delete-copy also requires stored values; edit mode turns on only the save and
			/// cancel buttons.
			/// </summary>
			internal void SetToolBarState(bool hasPreview)
			{
				if (hasPreview)
				{
					const bool approvalDocBtnState = true;
					var wordModel = WordPreview.WordPreviewModel.GetWordPreviewModel(Domain);
					var fieldChanged = wordModel.GetWriteBackDic().Count > 0;
					var canEdit = wordModel.CanEdit;
					SetItemState("ItemName_Export", true, approvalDocBtnState);
					SetItemState("ItemName_EditCopy", canEdit, approvalDocBtnState);
					SetItemState("ItemName_DelCopy", canEdit, approvalDocBtnState && fieldChanged);
					SetItemState("ItemName_Close", true, true);
					SetItemState("ItemName_EditCancel", false, false);
					SetItemState("ItemName_EditConfirm", false, false);
				}
				else
				{
					SetItemState("ItemName_Export", false, false);//导出预览区HTML数据，预览区不安在在时隐藏
					SetItemState("ItemName_EditCopy", false, false);
					SetItemState("ItemName_DelCopy", false, false);
					SetItemState("ItemName_Close", false, false);
					SetItemState("ItemName_EditCancel", true, true);
					SetItemState("ItemName_EditConfirm", true, true);
				}
				Update();
			}
			/// <summary>
			/// 导出文档
			/// </summary>
			private void ExportDoc()
			{
				// The export and its download redirect run in the preview model.
				WordPreview.WordPreviewModel.GetWordPreviewModel(Domain).ExportWord();
			}
			/// <summary>
			/// 编辑副本
			/// </summary>
			private void EditCopy()
			{
				// Copies the recorded field values into PFWH and PFYJ before the client switches
				// to the editor and loads them.
				var wordModel = WordPreview.WordPreviewModel.GetWordPreviewModel(Domain);
				var writeBackDic = wordModel.GetWriteBackDic();        //键值对集合，公式编码与对应的值。
				wordModel.SetValueForEdit(writeBackDic);
				SetToolBarState(false);	//隐藏预览工具条，显示编辑工具条。
				Domain.AfterScript += "$.m('WordPreviewModel').onTextView(false);";
				Domain.AfterScript += "$.m('WordPreviewModel').SetEditValue();";
			}
			/// <summary>
			/// 删除副本
			/// </summary>
			private void DelCopy()
			{
				// Clearing is started on the client, which then drives the server-side delete.
				Domain.AfterScript += "$.m('WordPreviewModel').onClearEditData();";
			}
			/// <summary>
			/// 关闭窗口
			/// </summary>
			private void CloseWindow()
			{
				// The editor instance is destroyed before its window closes.
				Domain.AfterScript += "CKEDITOR.instances.pfeditor.destroy();";
				Domain.AfterScript += "$.ui.window.close('ItemName_WordPreview');";
			}
			/// <summary>
			/// 编辑情况取消编辑
			/// </summary>
			private void EditCancel()
			{
				// Discards edited values and rebuilds the preview from storage, which refills the
				// dictionary with the values actually stored.
				var wordModel = WordPreview.WordPreviewModel.GetWordPreviewModel(Domain);
				SetToolBarState(true);
				wordModel.ClearWriteBackDic();
				wordModel.Provider.HtmlText = wordModel.PreviewWord(false);
				Domain.AfterScript += "$.m('WordPreviewModel').onTextView(true);";
			}
			/// <summary>
			/// 编辑情况保存结果
			/// </summary>
			private void EditConfirm()
			{
				// Switches the client back to text view and asks it to send the edited data back
				// for saving.
				Domain.AfterScript += "$.m('WordPreviewModel').onTextView(true);";
				Domain.AfterScript += "$.m('WordPreviewModel').onSaveBackData();";
			}
		}

		/// <summary>
		/// The interface exposes TaskId, EntityKeyData, Period and EntityName as read-only, while
		/// the HTML and the two editable values stay writable by the model.
		/// </summary>
		[ModelProvider(typeof(WordPreviewProvider))]
		public interface IWordPreviewProvider : IWebFormProvider
		{
			string HtmlText { get; set; }
			string PFWH { get; set; }
			string PFYJ { get; set; }
			int TaskId { get; }
			string EntityKeyData { get; }
			string Period { get; }
			string EntityName { get; }
		}
	}
}
