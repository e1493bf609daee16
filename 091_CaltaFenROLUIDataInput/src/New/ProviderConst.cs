/*
 * Groups the string keys that models and providers of the data-input module agree on.
 * ProviderConst holds Provider dictionary keys and provider type names for each view. ModelConst
 * holds model names, model types and the action names passed to a model's Action override.
 * SortSettingConst does both for sort settings. ErrorExplain.Action, for example, switches on the
 * ErrorExplainConst action values. Const strings are copied into each compiled caller, and some
 * callers in this module use the same text as literals, so a changed value must match everywhere
 * it is used.
 */
using System;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.New
{
    /// <summary>
    /// Contains only nested classes of keys. Each scopes the keys of one provider, so the same
    /// text, such as EntityKeys, recurs in several of them.
    /// </summary>
    public class ProviderConst
    {
        /// <summary>
        /// 工作空间
        /// </summary>
        public class WorkspaceProviderConst
        {
            public const string TypeCode = "TypeCode";
            public const string Url = "Url";
        }

        /// <summary>
        /// Shares its name with ModelConst.CsPFSToolBarBase, so a reference must be qualified by
        /// the outer class to get the provider type rather than the model names.
        /// </summary>
        public class CsPFSToolBarBase
        {
            public const string ProviderType = "UI.CS.DataInput.ToolBar.Provider";
        }

        /// <summary>
        /// Settings and data use separate keys, so each can be stored or replaced without touching
        /// the other.
        /// </summary>
        public class DataInputChartProviderConst
        {
            public const string ChartSetting = "ChartSetting";
            public const string ChartData = "ChartData";
        }

        public class AttachmentsFormEditorProviderConst
        {
            public const string FileIndex = "FileIndex";
        }
        public class FormEditorProviderConst
        {
            public const string AlertMessage = "AlertMessage";
            /// <summary>
            /// Declared static, not const, so it is read at run time and, unlike the other keys in
            /// this class, cannot serve as a case label or an attribute argument.
            /// </summary>
            public static string CellAttrs = "CellAttrs";
            public const string FocusDataLink = "FocusDataLink";
            public const string FocusDataLinks = "FocusDataLinks";
            public const string DataLinkFontColor = "DataLinkFontColor";
            public const string DataLinkBackgroundColor = "DataLinkBackgroundColor";
            public const string DataLinkEditable = "DataLinkEditable";
            public const string DataWritable = "DataWritable";
            public const string DataModified = "DataModified";
            public const string IsDeleteForm = "IsDeleteForm";
            public const string IsAlert = "IsAlert";
            public const string MesureShiftInfo = "MesureShiftInfo";
            public const string PrintTask = "PrintTask";
            public const string FormType = "FormType";

        }
        /// <summary>
        /// Shape (RowCount, ColumnCount) and cell content use separate keys.
        /// </summary>
        public class GridFormEditorProviderConst
        {
            public const string RowCount = "RowCount";
            public const string ColumnCount = "ColumnCount";
            public const string Cells = "Cells";
        }
        public class EntitySelectorProviderConst
        {
            public const string EntityKeys = "EntityKeys";
            public const string EntityTitle = "EntityTitle";
            public const string Disabled = "Disabled";
            public const string EntityTableId = "EntityTableId";
            public const string NewEntityId = "NewEntityId";
            public const string State = "State";
            public const string EntityKeyString = "EntityKeyString";

            /// <summary>
            /// A type-style name for the entity tree control, unlike the short
            /// UI.CS.DataInput.*.Provider names elsewhere.
            /// </summary>
            public const string ProviderType = "DataInputEntityTreeControlLibrary.DataInputEntityTree.Provider";
        }
        

        #region 表单选择器


        public class FormSelectorProviderConst
        {
            public const string Code = "Code";
            public const string OldCode = "OldCode";
            public const string EntityKeys = "EntityKeys";
            public const string TitlePrefix = "TitlePrefix";
            public const string TitleSuffix = "TitleSuffix";
            public const string FontColor = "FontColor";
            public const string BackgroundColor = "BackgroundColor";

            /// <summary>
            /// Old and new group selection ids use separate keys, so both can be held in the same
            /// provider together.
            /// </summary>
            public const string OldFormGroupSelectId = "OldFormGroupSelectId";
            public const string NewFormGroupSelectId = "NewFormGroupSelectId";
            /// <summary>
            /// The key text is FormGroupItem, which differs from the field name, so a literal
            /// lookup must use that text.
            /// </summary>
            public const string GroupFormItems = "FormGroupItem";

            public const string GroupHiddens = "GroupHiddens";
            public const string FormHiddens = "FormHiddens";

            public const string InitItemByHiddens = "InitItemByHiddens";
            public const string ActiveFormDefine = "ActiveFormDefine";
            public const string ProviderType = "UI.CS.DataInput.FormSelector.Provider";
        }

        #endregion 表单选择器

        #region 数据录入包含基础操作的Global

        /// <summary>
        /// Each key except OldTaskId matches a GlobalProvider property name; GlobalProvider has
        /// further properties with no key here.
        /// </summary>
        public class GlobalBaseProviderConst
        {
            public const string StatusText = "StatusText";
            public const string UserData = "UserData";
            public const string WorkingTaskId = "WorkingTaskId";
            public const string WorkPeriod = "WorkPeriod";
            public const string DataAreaCode = "DataAreaCode";
            public const string AllowPeriodSwitch = "AllowPeriodSwitch";
            public const string AllowEntityManage = "AllowEntityManage";
            public const string IsReadOnlyMode = "IsReadOnlyMode";
            public const string ModuleTabRef = "ModuleTabRef";
            public const string ModuleRef = "ModuleRef";
            public const string CurrentDataVerNo = "CurrentDataVerNo";

            public const string OldTaskId = "OldTaskId";
            public const string ProviderType = "UI.CS.DataInput.GlobalBase.Provider";
        }

        #endregion

        /// <summary>
        /// PluginInited is the only key defined for the studio provider.
        /// </summary>
        public class StudioProviderConst
        {
            public const string PluginInited = "PluginInited";
        }

        #region 提示信息框
        /// <summary>
        /// 提示信息
        /// </summary>
        public class InformationViewerProviderConst
        {
            /// <summary>
            /// InformationViewerBase writes these four keys as literals with the same text, so
            /// changing a value here alone would split the two.
            /// </summary>
            public const string Informations = "Informations";
            public const string OpenView = "OpenView";
            public const string CloseViews = "CloseViews";
            public const string CheckKindName = "CheckKindName";
        }
        #endregion
        #region 表单编辑 数据视图

        public class FormEditorHelperProvider
        {
            public const string EntityKeys = "EntityKeys";
            public const string FormId = "FormId";
            public const string FormPara = "FormPara";
            public const string FloatDatas = "FloatDatas";
            public const string FormSetting = "FormSetting";
            public const string RegionDataLoadInfo = "RegionDataLoadInfo";
            /// <summary>
            /// TaskId and AreaCode have the same text that ErrorExplain reads as literals from its
            /// Provider.
            /// </summary>
            public const string AreaCode = "AreaCode";
            public const string TaskId = "TaskId";
            public const string OnlyReadAuthItems = "OnlyReadAuthItems";
            public const string OnlyWriteAuthItems = "OnlyWriteAuthItems";
            public const string ResultForms = "ResultForms";
            public const string ProviderType = "UI.CS.DataInput.FormEditor.Provider";
        }

        #endregion 

        public class FileProcessProviderConst
        {
            /// <summary>
            /// The field FileBuffer maps to the text FileBuffers, while FileIndexs and the other
            /// keys here match their field names.
            /// </summary>
            public const string FileBuffer = "FileBuffers";
            public const string FileSaveFolder = "FileSaveFolder";
            public const string FileIndexs = "FileIndexs";
            public const string DownLoadFileInfo = "DownLoadFileInfo";
            public const string ProviderType = "UI.CS.DataInput.FileProcess.Provider";
        }
    }

    /// <summary>
    /// Model names and types mostly follow a ModelN/ModelT prefix pair, with each model's action
    /// names kept in the same nested class.
    /// </summary>
    public class ModelConst
    {

        #region 表单编辑助手

        public class FormEditorHelperModel
        {
            public const string ModelName = "ModelNFormEditorHelper";
            public const string ModelType = "ModelTFormEditorHelper";

            public const string ActionGetFormParas = "GetFormParas";
            public const string ActionGetAllForms = "GetAllForms";
            public const string ActionGetFloatDatas = "GetFloatDatas";
            public const string ActionGetAllAuthorityItem = "GetAllAuthorityItem";
        }

        #endregion

        #region 编辑

        public class FormEditorModel
        {
            public const string ModelName = "ModelNFormEditor";
            public const string ModelType = "ModelTFormEditor";

            /// <summary>
            /// The attachment, document and analysis models use ModelType and ModelN prefixes
            /// instead of the ModelT/ModelN pair used just above.
            /// </summary>
            public const string ModelTypeAttach = "ModelTypeAttach";
            public const string ModelNAttach = "ModelNAttach";

            public const string ModelTypeDocument = "ModelTypeDocument";
            public const string ModelNDocument = "ModelNDocument";

            public const string ModelTypeAnalysis = "ModelTypeAnalysis";
            public const string ModelNAnalysis = "ModelNAnalysis";
        }

        #endregion


        #region 图表

        public class ChartModel
        {
            public const string ModelName = "ModelNChart";
            public const string ModelType = "ModelTChart";
        }

        #endregion
        #region 实体选择器基类

        public class EntitySelectBaseConst
        {
            public const string ModelName = "ModelNEntitySelectorBase";
            public const string ModelType = "ModelTEntitySelectorBase";
            /// <summary>
            /// Names a context menu, not a provider key or an action.
            /// </summary>
            public const string ContextMenuName = "entityMenu";
        }

        #endregion

        #region 数据录入包含基础操作的Global脚本


        public class CsDataInputGlobalBase
        {
            public const string ModelName = "ModelNGlobalBase";
            public const string ModelType = "ModelTGlobalBase";
            public const string ActionTaskSelect = "TaskSelect";

            /// <summary>
            /// Identifies the plugin window, kept beside the global base model's TaskSelect action.
            /// </summary>
            public const string WindowName = "CsDataInputPlugin";
        }

        #endregion

        #region 工具栏


        public class CsPFSToolBarBase
        {
            public const string ModelName = "ModelNCsToolBarBase";
            public const string ModelType = "ModelTCsToolBarBase";
        }

        #endregion

        #region 表单选择器


        public class FormSelectorBaseConst
        {
            public const string ModelType = "ModelTFormSelectorBase";
            public const string ModelName = "ModelNFormSelectorBase";
            /// <summary>
            /// A second model name paired with the same ModelType.
            /// </summary>
            public const string ModelAnotherName = "AnotherModelNFormSelectorBase";

            public const string ActionInit = "Init";
            public const string ActionChangeStatu = "ChangeGroupStatus";
            public const string ActionInitItem = "InitItem";
            public const string ActionChangeItemStatu = "ChangeItemStatus";
            public const string ActionSelect = "Select";
            public const string ActionFormSelectorInit = "FormSelectorInit";
        }

        #endregion


        #region 提示信息

        public class InformationConst
        {

            public const string ModelName = "ModelNLoadInformations";
            public const string ModelType = "ModelTLoadInformations";
        }
        #endregion
        #region 出错说明

        /// <summary>
        /// ErrorExplain.Action switches on exactly these three action values.
        /// </summary>
        public class ErrorExplainConst
        {
            public const string ModelName = "ModelNErrorExplain";
            public const string ModelType = "ModelTErrorExplain";

            public const string ActionGetFormTitle = "GetFormTitle";
            public const string ActionSubmit = "Submit";
            public const string ActionDelete = "Delete";
        }
        #endregion

        #region 套打

        /// <summary>
        /// Only a name and a type; no actions are defined here for this model.
        /// </summary>
        public class FormPrintConst
        {
            public const string ModelName = "ModelNFormPrint";
            public const string ModelType = "ModelTFormPrint";
        }
        #endregion 

        #region 文件处理

        public class FileProcessConst
        {
            public const string ModelName = "ModelNFileProcess";
            public const string ModelType = "ModelTFileProcess";
            /// <summary>
            /// Upload and download are action names; the provider keys for the same feature are in
            /// FileProcessProviderConst.
            /// </summary>
            public const string ActionUpLoad = "UpLoad";
            public const string ActionDownLoad = "DownLoad";
        }

        #endregion

        #region 导出数据

        public class ExportDataModelConst
        {
            
            public const string ModelName = "ModelNExportData";
            public const string ModelType = "ModelTExportData";
            /// <summary>
            /// Action names only need to be unique within one model, so Submit also appears in
            /// ErrorExplainConst and AnalysisSelectModalConst.
            /// </summary>
            public const string ActionSubmit = "Submit";

            /// <summary>
            /// Option and data keys for the export live inside this model class rather than under
            /// ProviderConst.
            /// </summary>
            public const string FileType = "FileType";
            public const string IsExportBackColor = "IsExportBackColor";
            public const string IsExportPrintLabel = "IsExportPrintLabel";
            public const string FileName = "FileName";
            public const string ExportData = "ExportData";
            public const string AlertMessage = "AlertMessage";

        }
        #endregion

        #region 分析用选择窗体

        public class AnalysisSelectModalConst
        {
            public const string ModelName = "ModelNAnalysisSelectModal";
            public const string ModelType = "ModelTAnalysisSelectModal";
            public const string ActionSubmit = "Submit";

            public const string FormId = "FormId";
            public const string ModalId = "ModalId";
            /// <summary>
            /// The same text that ErrorExplain uses for its alerts.
            /// </summary>
            public const string AlertMsg = "AlertMsg";
            public const string Const_QueryModal = "QueryModal";

        }

        #endregion

        #region 枚举数据管理

        public class EnumDataManageConst
        {
            public const string ModelName = "ModelNEnumDataManage";
            public const string ModelType = "ModelTEnumDataManage";
            public const string Action_InitEnumTree = "InitEnumTree";
            public const string Action_InitGridData = "InitGridData";
            public const string Action_LoadFormData = "LoadFormData";
            public const string Action_SaveFormData = "SaveFormData";
            public const string EitityViewId = "EitityViewId";
            public const string EnumTreeItems = "EnumTreeItems";
            public const string TableId = "TableId";
            public const string EntityKey = "EntityKey";
            public const string GridColTitles = "GridColTitles";
            public const string FormData = "FormData";
            public const string PageIndex = "PageIndex";
            public const string AlertMsg = "AlertMsg";
            public const string Const_RegionName = "EnumDataRegion";
            /// <summary>
            /// Declared static readonly, so it is read at run time, and a new value reaches callers
            /// without recompiling them, unlike the const keys.
            /// </summary>
            public static readonly int PageSize = 100;
        }
        #endregion
    }

    #region 数据排序设置

    /// <summary>
    /// Declared at namespace level, outside both ModelConst and ProviderConst, and holds both
    /// provider keys and model and action names for sort settings.
    /// </summary>
    public class SortSettingConst
    {
        public const string ProviderDataChanged = "ProviderDataChanged";
        public const string ProviderRegionId = "ProviderRegionId";
        public const string ProviderTaskId = "ProviderTaskId";
        public const string ProviderUseUserState = "ProviderUseUserState";
        /// <summary>
        /// The field ProviderDataSource stores its value under the text ProviderValue.
        /// </summary>
        public const string ProviderDataSource = "ProviderValue";
        public const string ProviderActiveFormId = "ProviderActiveFormId";

        public const string ModelName = "ModelNSortSetting";
        public const string ActionOpen = "Open";
        public const string ActionSave = "Save";
    }
    #endregion

}
