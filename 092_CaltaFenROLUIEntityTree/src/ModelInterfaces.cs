/*
 * Declares the model and provider contracts behind the entity tree screens. Model interfaces list
 * the operations a screen can invoke, and provider interfaces list the state exchanged with the
 * page. The ModelProvider attribute ties each provider interface here to a provider type.
 * Properties tagged with ModelScriptSetter or ModelScriptGetter carry a client-side script snippet
 * that reacts to an incoming value or returns one read from the page. Two enums give the task
 * kinds and the time error kinds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
	[ModelProvider(typeof(BatchEditKeysProvider))]
	public interface IBatchEditKeysProvider
	{
		/// <summary>
		/// The setter script opens an alert only when the value is truthy, so setting null or an
		/// empty string shows nothing; the same pattern recurs on the other AlertMessage setters in
		/// this file.
		/// </summary>
		[ModelScriptSetter("if(value){jAlert(value,'提示');}")]
		string AlertMessage { set; }
	}

	[Model]
	public interface IDWManageModel
	{
		void SaveChange();
		void RefreshTables();
	}

	[ModelProvider(typeof(DWManageProvider))]
	public interface IDWManageProvider
	{
		string CurrentEntityID { get; set; }
		string CurrentTitle { get; set; }
		string CurrentDate { get; set; }
		Table[] Tables { get; set; }
		Table[] NewTables { get; set; }
		int ViewID { get; set; }
		int ViewTableID { get; set; }
	}

	[Model]
	public interface IDataInputEntityTreeModel
	{
		void OnSelectChanged();
		void SelectEntitys();
		void OnOpenSetEntityGroupWindow();
		void OnDeleteEntityGroup();
	}

	[ModelProvider(typeof(DataInputEntityTreeProvider))]
	public interface IDataInputEntityTreeProvider
	{
		int AllEntityCount { get; set; }
		int ViewEntityCount { get; set; }
		int TaskType { get; set; }
		/// <summary>
		/// Task info is split into a write-only and a read-only property of the same nested type,
		/// so writing and reading go through different names.
		/// </summary>
		DataInputEntityTreeModel.TaskInfo SetTaskInfo { set; }
		DataInputEntityTreeModel.TaskInfo GetTaskInfo { get; }
		string[] Domains { get; set; }
		EntityData CurrentEntity { get; }
		string OriginalWork { get; }
		string DataInputModuleTabRef { get; }
		string DataInputModuleRef { get; }
		string DefaultEntityKey { get; set; }
		string EntityViewsAndGroups { get; set; }
		string EntityGroupSelFlag { get; set; }
		bool IsRefreshEntityTree { get; set; }
		bool IsAddSelFlag { get; set; }
		bool IsBanSwitch { get; set; }
	}

	[ModelProvider(typeof(DataInputOneEntityTreeProvider))]
	public interface IDataInputOneEntityTreeProvider
	{
		string KeyWords { get; }
		/// <summary>
		/// TreeTab and TreeTabPostBack both call onTreeTabChange with the value and true; they
		/// differ only in the third argument, false here and true for TreeTabPostBack.
		/// </summary>
		[ModelScriptSetter("if(value){this.onTreeTabChange(value,true,false);}")]
		string TreeTab { set; }
		[ModelScriptSetter("if(value){this.onTreeTabChange(value,true,true);}")]
		string TreeTabPostBack { set; }
		[ModelScriptSetter("if(value){this.hiddenTab(value);}")]
		string HiddenTab { set; }
	}

	[ModelProvider(typeof(EntityEditProvider))]
	public interface IEntityEditProvider
	{
		string SelectParentBindsModel { get; set; }
		/// <summary>
		/// The field setters are write-only and GetFieldsValue is read-only, so values go out and
		/// come back under different property names.
		/// </summary>
		string FieldsInfo { set; }
		string SetFieldsValue { set; }
		string GetFieldsValue { get; }
	}

	[Model]
	public interface IEntityManage
	{
		void ChangeEntity();
		void ChangeEntityView();
		void GridReloadData();
		void GridSetPageIndex();
		void SingleInput();
		/// <summary>
		/// This overload takes an explicit entity view id, unlike the parameterless SingleInput.
		/// </summary>
		void SingleInput(int entityViewID);
		void GridInput();
		void Import();
		void AddNewDiffForm();
		void SingleDelete();
		void LoadFields();
		void AddNew();
		void DeleteSelf();
		/// <summary>
		/// The delete variants combine a scope (self, direct children or all children) with whether
		/// the user is deleted too; the logout variants vary only the scope.
		/// </summary>
		void DeleteSelfAndUser();
		void DeleteSelfAndDirectChildren();
		void DeleteSelfAndDirectChildrenAndUser();
		void DeleteSelfAndAllChildren();
		void DeleteSelfAndAllChildrenAndUser();
		void LogoutSelf();
		void LogoutSelfAndDirectChildren();
		void LogoutSelfAndAllChildren();
		void Save();
		void EntityManageCurrent();
		void EnumMaint();
		void ExTime();
		void ShowErrDetail(string dwzdm);
	}

	[ModelProvider(typeof(EntityManageProvider))]
	public interface IEntityManageProvider
	{
		[ModelScriptSetter("if(value){jAlert(value,'提示');}")]
		string AlertMessage { set; }
		/// <summary>
		/// On a truthy value a confirm dialog opens, and only an affirmative answer calls
		/// AddNewDiffForm, which matches the IEntityManage operation of that name; self captures
		/// this because inside the callback this no longer refers to the model.
		/// </summary>
		[ModelScriptSetter("if(value){var self = this;jConfirm('您刚刚创建了一个集团表，是否继续创建一个差额表？','提示',function(result){if(result){self.AddNewDiffForm();}});}")]
		string RequestAddDiffForm { set; }
		/// <summary>
		/// On confirmation the script assigns window.location.href to itself, which reloads the
		/// current page.
		/// </summary>
		[ModelScriptSetter("if(value){jConfirm('静态树已经更新成功，是否刷新页面？','提示',function(result){if(result){window.location.href=window.location.href;}});}")]
		string RefreshPage { set; }
		/// <summary>
		/// Both eval setters run the value as script only when it is truthy; EnumCurrentEvalScript
		/// can also be read back, EvalScript cannot.
		/// </summary>
		[ModelScriptSetter("if(value){eval(value);}")]
		string EvalScript { set; }
		[ModelScriptSetter("if(value){eval(value);}")]
		string EnumCurrentEvalScript { get; set; }
		HtmlTreeItem EntityItem { get; }
		string FilterData { get; set; }
		string PageData { get; set; }
		int InputMode { get; set; }
		bool SupportInputOrder { get; set; }
		bool CanInsert { get; set; }
		int Mode { get; set; }
		EntityData CurrentEntity { get; }
		string CurrentEntityTitle { get; }
		bool SupportDatedVersion { get; set; }
		/// <summary>
		/// Here the version date is a string, matching the version tree provider, while
		/// IEntityTreeProvider and the export and insert providers expose it as long.
		/// </summary>
		string QueryVersionDate { get; }
		string VersionPeriod { get; set; }
		int TaskId { get; set; }
		string CommandArgs { get; set; }
		string CommandName { get; set; }
		bool IsDisplaceMode { get; }
		string ExTimeString { get; }
	}

	[ModelProvider(typeof(EntitySelectForDeleteProvider))]
	public interface IEntitySelectForDeleteProvider : IWebFormProvider
	{
		/// <summary>
		/// Both getters read the page: the checked entities come from getCheckEntity, and the
		/// delete-user flag from the checked attribute of the DelUserAlso element.
		/// </summary>
		[ModelScriptGetter("return this.getCheckEntity();")]
		ArrayList CheckedEntity { get; }
		[ModelScriptGetter("return $('#DelUserAlso').attr('checked');")]
		bool IsDeleteUser { get; }
		[ModelScriptSetter("if(value){this.onCloseWindow(value);}")]
		string CloseWindow { set; }
	}

	[Model]
	public interface IEntityTreeModel
	{
		void Filter();
		void ResetTree();
		void SetectViewEntitys();
		void SelectEntitys();
		void SetFilterPageIndex();
		void ChangeView();
		void RefreshTreeByShowId();
	}

	[ModelProvider(typeof(EntityTreeProvider))]
	public interface IEntityTreeProvider
	{
		[ModelScriptSetter("if(value){jAlert(value,'提示');}")]
		string AlertMessage { set; }
		string KeyWords { get; }
		bool HasRootNode { get; }
		int EntityViewId { get; set; }
		int EntityGroupId { get; set; }
		int OldEntityViewId { get; set; }
		int OldEntityGroupId { get; set; }
		bool CanChangeView { get; }
		/// <summary>
		/// The script sets CanChangeView to true only when the value is exactly the string "true";
		/// any other truthy string sets it to false, and a falsy value leaves it unchanged.
		/// </summary>
		[ModelScriptSetter("if(value){this.CanChangeView=(value==\"true\");}")]
		string SetCanChangeView { set; }
		int TaskId { get; set; }
		string PeriodId { get; set; }
		string AreaCode { get; set; }
		long QueryVersionDate { get; set; }
		string DefaultEntityKey { get; }
		bool DSLoaded { get; set; }
		string ModelNameBase { get; }
		EntityData CurrentEntity { get; }
		/// <summary>
		/// The filter page index can only be read and the page count only written through this
		/// interface.
		/// </summary>
		int FilterPageIndex { get; }
		int FilterPageCount { set; }
		bool IsDefaultSelectLastEntity { get; }
		/// <summary>
		/// Jagged array: each inner array is one view's string data.
		/// </summary>
		string[][] AllViews { get; set; }
		int DisPlayViewMode { get; set; }
		string BindDS { get; set; }
		int AuthorityOperations { get; set; }
		string ShowFlag { get; set; }
		int ShowEntityViewId { get; set; }
		int ShowEntityGroupId { get; set; }
	}

	[Model]
	public interface IExportEntitysModel
	{
		void Export();
	}

	[ModelProvider(typeof(ExportEntitysProvider))]
	public interface IExportEntitysProvider
	{
		[ModelScriptSetter("if(value){eval(value);}")]
		string EvalScript { set; }
		int EntityViewId { get; }
		long QueryVersionDate { get; }
		string[] SelectedEntityKeyDatas { get; }
		/// <summary>
		/// The file type is the current value of the ExportEntitys_FileTypeSelect element.
		/// </summary>
		[ModelScriptGetter("return this.ExportEntitys_FileTypeSelect.val();")]
		string FileType { get; }
	}

	[ModelProvider(typeof(FieldsSelectProvider))]
	public interface IFieldsSelectProvider
	{
		int TableId { get; }
	}

	public interface IFormTemplate
	{
		char FieldSperator { get; }
		/// <summary>
		/// Takes a row index, a column index and the raw string value, and returns the value as an
		/// object.
		/// </summary>
		object GetValue(int rowIndex, int colIndex, string aValue);
		int FieldsCount { get; }
	}

	public interface IInsertBATGuideModel
	{
		void InsertBAT();
	}

	[ModelProvider(typeof(InsertBATGuideProvider))]
	public interface IInsertBATGuideProvider
	{
		[ModelScriptSetter("if(value){eval(value);}")]
		string EvalScript { set; }
		int EntityViewId { get; }
		long QueryVersionDate { get; }
		string[] SelectedEntityKeyDatas { get; }
	}

	/// <summary>
	/// Derives from IDisposable, so holders release it with Dispose or a using block once its rows
	/// have been consumed.
	/// </summary>
	public interface IInsertEntityDataSource : IDisposable
	{
		int Count { get; }
		/// <summary>
		/// The isNew flag tells the implementation whether the given row is newly created.
		/// </summary>
		void InitRow(int rorIndex, IDataRow dataRow, bool isNew);
		com.miletra.expression.common.DimValueSet GetMasterKeySet(int rowIndex);
		bool IgnoreLogicCheck { get; }
		bool IsDisplaceMode { get; }
	}

	[Model]
	public interface IOneEntitySelect
	{
		void OnSubmit();
	}

	[ModelProvider(typeof(OneEntitySelectProvider))]
	public interface IOneEntitySelectProvider
	{
		int EntityViewId { get; }
		EntityData CurrentEntityData { get; }
		string CurrentTitle { get; }
		string OperateName { get; }
	}

	[Model]
	public interface ISelectEntitysModel
	{
		void ChildrenSelect();
		void AllChildrenSelect();
		void AllSelect();
		void SearchEntityName();
		void OpenImportWindow();
		void Import();
		void Submit();
		void LoadDatas();
		void CreateFormula();
		void FormulaSelect();
		void FormulaManage();
		void SelectByBBLX();
		void SelectByUploadState();
		void SetFlag();
		void SelectByFlag();
	}

	[ModelProvider(typeof(SelectEntitysProvider))]
	public interface ISelectEntitysProvider
	{
		[ModelScriptSetter("if(value){jAlert(value,'提示');}")]
		string AlertMessage { set; }
		int AllEntityCount { get; set; }
		bool IsFromSelected { get; }
		bool IsFromChildTree { get; }
		int TaskId { get; set; }
		int TaskIdToFindView { get; set; }
		int DisPlayViewMode { get; set; }
		int EntityGroupId { get; set; }
		IList<string> EntityKeysInGroup { get; set; }
		int EntityViewId { get; set; }
		string Period { get; }
		string DataArea { get; }
		/// <summary>
		/// The div is shown only for a truthy value, but the value is always stored in this.IsUnit,
		/// so setting false stores it without hiding the div.
		/// </summary>
		[ModelScriptSetter("if(value){this.unitSelectDiv.show();}this.IsUnit = value;")]
		bool IsUnit { get; set; }
		/// <summary>
		/// The select's options are replaced with the value and a change event is triggered, so
		/// change handlers run as if the user had picked a period.
		/// </summary>
		[ModelScriptSetter("if(value){this.SelectEntitys_PeriodSelect.html(value).trigger('change');}")]
		string PeriodOptions { set; }
		string KeyWords { get; }
		string CurrentEntityKeyData { get; }
		string[] SelectedEntityKeyDatas { get; }
		WebListItem[] AddedItems { set; }
		string[] AddedEntityKeyDatas { set; }
		string[] NeedToLoadEntityKeyDatas { get; }
		/// <summary>
		/// True once the selected count reaches AllEntityCount: with AllEntityCount 5, five or six
		/// selected keys give true and four give false.
		/// </summary>
		[ModelScriptGetter("return this.SelectedEntityKeyDatas.length >= this.AllEntityCount")]
		bool IsAllChecked { get; }
		int MaxCount { get; set; }
		string FormulaStr { get; set; }
		long QueryVersionDate { get; }
		string OperateName { get; }
		/// <summary>
		/// A truthy code enables the button and a falsy one disables it; either way the value is
		/// stored, and the getter returns that stored value.
		/// </summary>
		[ModelScriptSetter("if(value){this.bblxBtn.imgbutton('enable');}else{this.bblxBtn.imgbutton('disable');}this.BBLXFieldCode = value;")]
		[ModelScriptGetter("return this.BBLXFieldCode;")]
		string BBLXFieldCode { get; set; }
		/// <summary>
		/// The prefix is computed on the page by GetModelNamePrefix.
		/// </summary>
		[ModelScriptGetter("return this.GetModelNamePrefix();")]
		string ModelNamePrefix { get; }
		int AuthorityOperations { get; set; }
		bool IsContainSelf { get; set; }
	}

	public interface ISelectEntitys_BBLXModel
	{
		void OnSubmit();
	}

	[ModelProvider(typeof(SelectEntitys_BBLXProvider))]
	public interface ISelectEntitys_BBLXProvider
	{
		string OperateName { get; set; }
		[ModelScriptGetter("return $('#SelectEntitys_BBLX_FromCurrent').attr('checked');")]
		bool FromCurrent { get; }
		[ModelScriptGetter("return this.OnGetPrefixModelName();")]
		string PrefixModelName { get; }
	}

	public interface ISelectEntitys_FlagModel
	{
		void OnSubmit();
	}

	[ModelProvider(typeof(SelectEntitys_FlagProvider))]
	public interface ISelectEntitys_FlagProvider
	{
		int EntityViewId { get; }
		int MaxFlagCount { get; set; }
		List<int> RefEntityViewIds { get; set; }
		int Mode { get; }
		int Index { get; }
		int TaskId { get; set; }
		string OperateName { get; }
		string[] EntityKeys { get; }
		/// <summary>
		/// Flags are written through SetFlags and read through GetFlags, the same split as the task
		/// info properties.
		/// </summary>
		EntityFlag[] SetFlags { set; }
		EntityFlag[] GetFlags { get; }
		[ModelScriptGetter("return this.OnGetPrefixModelName();")]
		string PrefixModelName { get; }
	}

	public interface ISelectEntitys_UploadStateModel
	{
		void OnSubmit();
	}

	[ModelProvider(typeof(SelectEntitys_UploadStateProvider))]
	public interface ISelectEntitys_UploadStateProvider
	{
		string OperateName { get; set; }
		/// <summary>
		/// Each upload state is the checked attribute of its own element, so several states can be
		/// true at once.
		/// </summary>
		[ModelScriptGetter("return this.SelectEntitys_UploadState_Original.attr('checked');")]
		bool Original { get; }
		[ModelScriptGetter("return this.SelectEntitys_UploadState_Confirmed.attr('checked');")]
		bool Confirmed { get; }
		[ModelScriptGetter("return this.SelectEntitys_UploadState_Uploaded.attr('checked');")]
		bool Uploaded { get; }
		[ModelScriptGetter("return this.SelectEntitys_UploadState_Rejected.attr('checked');")]
		bool Rejected { get; }
		/// <summary>
		/// Unlike the four states, FromCurrent is found by element id.
		/// </summary>
		[ModelScriptGetter("return $('#SelectEntitys_UploadState_FromCurrent').attr('checked');")]
		bool FromCurrent { get; }
		[ModelScriptGetter("return this.OnGetPrefixModelName();")]
		string PrefixModelName { get; }
	}

	[Model]
	public interface ITaskSelectModel
	{
		void Submit();
	}

	[ModelProvider(typeof(TaskSelectProvider))]
	public interface ITaskSelectProvider : IWebFormProvider
	{
		[ModelScriptSetter("if(value){jAlert(value,'提示');}")]
		string AlertMessage { set; }
		string TaskGroupName { get; set; }
		string TaskId { get; set; }
		string PeriodKeyData { get; set; }
		string DataAreaCode { get; set; }
		TaskType TaskType { get; set; }
		bool HasPeriodTable { get; set; }
		string PeriodViewId { get; set; }
		string PeriodTableId { get; set; }
		bool IsMemory { get; set; }
		/// <summary>
		/// Read from the widget's options, so the value is returned as whatever string the options
		/// hold.
		/// </summary>
		[ModelScriptGetter("return this.options['IsOnLoad']")]
		string IsOnLoad { get; }
		[ModelScriptGetter("return this.onGetAllSelectInfo();")]
		string AllSelectInfo { get; }
		/// <summary>
		/// These setters pass the value on with no truthy check, so the handlers also receive empty
		/// or null values.
		/// </summary>
		[ModelScriptSetter("this.onSetTask(value);")]
		string TaskList { set; }
		[ModelScriptSetter("this.onSetTaskGroup(value);")]
		string TaskGroupList { set; }
		[ModelScriptSetter("this.onSetPeriod(value);")]
		string PeriodList { set; }
		[ModelScriptSetter("this.onSetDataArea(value);")]
		string DataAreaList { set; }
		[ModelScriptSetter("this.onAllPeriodsOfTask(value);")]
		string AllPeriodsOfTask { set; }
		int BeforeTask { get; set; }
	}

	[ModelProvider(typeof(WhyMatchFieldProvider))]
	public interface IWhyMatchFieldProvider : IWebFormProvider
	{
		string ReturnValue { get; set; }
		string[] ExcelFields { get; set; }
		string[] SysFields { get; set; }
		/// <summary>
		/// The table body is replaced unconditionally, so an empty value clears it.
		/// </summary>
		[ModelScriptSetter("$('#MatchTbody').html(value);")]
		string FieldsHtml { set; }
	}

	/// <summary>
	/// 任务类型
	/// </summary>
	public enum TaskType
	{
		/// <summary>
		/// AllTasks is 0, the default value of an unset TaskType.
		/// </summary>
		AllTasks = 0,
		AnalyzeTask = 1,
		CommonTask = 2,
		/// <summary>
		/// Un known task: the value TaskSelectModelBase.FilterTask uses.
		/// </summary>
		UnKnownTask = 3,
	}

	/// <summary>
	/// 时间错误类型
	/// </summary>
	public enum TimeError
	{
		/// <summary>
		/// Duplicate and Reverse are distinct bits and DandR's value 3 equals their bitwise OR,
		/// although the enum has no Flags attribute.
		/// </summary>
		None = 0,
		Duplicate = 1,
		Reverse = 2,
		DandR = 3,
	}
}
