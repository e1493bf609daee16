/*
 * Collects string constants for the data-input module: toolbar item and plugin toolbar names,
 * upload actions, state and user-data keys, menu group and order codes, and button group keys.
 * They hold no logic, and the string value is what identifies an item. Any comparison of these
 * strings treats two constants with the same value as one item. DataInupt and DataInput are
 * distinct strings, and several values repeat under different names, so a value must be kept
 * exactly as written.
 */
namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public class PluginConst
    {
        //局部视图插件增加按钮工具栏名称
        public const string ToolBarName_DataInupt_Block_Default_App = "DataInput_Block_App";  
        /// <summary>
        /// Unlike the App entry just above, whose value is DataInput_Block_App, these Default
        /// values start with DataInupt_Block_Default.
        /// </summary>
        public const string ToolBarName_DataInupt_Block_Default_Operation = "DataInupt_Block_Default_Operation";
        public const string ToolBarName_DataInupt_Block_Default_More = "DataInupt_Block_Default_More";
        public const string ToolBarName_DataInupt_Block_Default_Close = "DataInupt_Block_Default_Close";
        public const string ToolBarName_DataInupt_Block_Default_Other = "DataInupt_Block_Default_Other";
        /// <summary>
        /// The Form block values use the DataInput_ spelling, while the Default block values above
        /// use DataInupt_.
        /// </summary>
        public const string ToolBarName_DataInupt_Block_Form_Current = "DataInput_Block_Form_Current";
        public const string ToolBarName_DataInupt_Block_Form_Status = "DataInput_Block_Form_Status";
        public const string ToolBarName_DataInupt_Block_Form_Operation = "DataInput_Block_Form_Operation";
        public const string ToolBarName_DataInupt_Block_Form_More = "DataInput_Block_Form_More";
        public const string ToolBarName_DataInput_Block_Form_FloatPage = "DataInput_Block_Form_FloatPage";
        public const string ToolBarName_DataInupt_Block_Form_Other = "DataInput_Block_Form_Other";

        //公用的更多按钮工具栏名称
        public const string ToolBarName_DataInupt_Default_More = "DataInupt_Default_More";

        //公用的更多按钮工具栏名称
        public const string ToolBarName_DataInupt_Form_More = "DataInupt_Form_More";

        /// <summary>
        /// Module name and upload keys; CurrentState, CurrentFormState and Comment are bare words,
        /// while the other upload values carry a DataInput_ prefix.
        /// </summary>
        public const string DataInput_Module = "DataInput";
        public const string DataInput_Upload_CurrentState = "CurrentState";
        public const string DataInput_Upload_CurrentFormState = "CurrentFormState";
        public const string DataInput_Upload_Comment = "Comment";
        /// <summary>
        /// These three values equal ToolBarName_DataUpload_DataUpload, DataConfirm and DataReject
        /// further down, so either name yields the same string.
        /// </summary>
        public const string DataInput_Upload_DataUpload = "DataInput_Upload_DataUpload";
        public const string DataInput_Upload_DataConfirm = "DataInput_Upload_DataConfirm";
        public const string DataInput_Upload_DataReject = "DataInput_Upload_DataReject";
        public const string DataInput_Upload_ViewTaskUploadState = "DataInput_Upload_ViewTaskUploadState";
        /// <summary>
        /// The value is DataInput_ViewComment, without the Upload segment that the neighbouring
        /// values carry.
        /// </summary>
        public const string DataInput_Upload_ViewComment = "DataInput_ViewComment";
        public const string DataInput_Upload_ViewAllComment = "DataInput_Upload_ViewAllComment";
        public const string DataInput_Upload_SubCheck = "DataInput_Upload_SubCheck";
        public const string DataInput_Plugin_Upload = "Upload";

        public const string ToolBarName_DataInupt_FillStatus = "DataInupt_FillStatus";
        public const string ToolBarName_DataInupt_Close = "DataInupt_Close";
        public const string ToolBarName_DataInput_WorkFlow_Comment = "wfComment";

        public const  string ToolBarName_DataInupt_Trackdata="trackdatadata";

        /// <summary>
        /// Keys for current page, paging, lock, full-screen and read-only state; each value is the
        /// bare word with no prefix.
        /// </summary>
        public const string CurReg = "CurReg";
        public const string CurPageCount = "CurPageCount";
        public const string CurPageSize = "CurPageSize";
        public const string Locked = "Locked";
        public const string CurPage = "CurPage";
        public const string DataInupt_FullScreen = "FullScreen";
        public const string DataInput_ButtonConfig = "ButtonConfig";
        public const string CurFormReadOnly = "CurFormReadOnly";
        public const string CurGoPage = "CurGoPage";

        /// <summary>
        /// Paging settings key and the switches for totals, sorting and filtering, again stored as
        /// bare words.
        /// </summary>
        public const string PagingSetting = "PagingSetting";
        public const string IsTotal = "IsTotal";
        public const string IsSort = "IsSort";
        public const string IsFilter = "IsFilter";

        public const string DataInput_DataChange = "dataChange";
        public const string ToolBarName = "ToolBarName";

        /// <summary>
        /// Keys for the current selection: data links, column titles, row titles and the selected
        /// data itself.
        /// </summary>
        public const string DataInupt_SelectedDataLinks = "DataInupt_SelectedDataLinks";
        public const string DataInupt_SelectedColTitles = "DataInupt_SelectedColTitles";
        public const string DataInupt_SelectedRowTitles = "DataInupt_SelectedRowTitles";
        public const string DataInupt_SelectedData = "DataInupt_SelectedData";

        /// <summary>
        /// Chart keys: titles and a flag on whether row-direction data is the axis.
        /// </summary>
        public const string DataInupt_Chart_Titles = "DataInupt_Chart_Titles";
        public const string DataInupt_Chart_RowDirDataIsAxis = "DataInupt_Chart_RowDirDataIsAxis";


        /// <summary>
        /// Plugin toolbar names; each value is the plugin name with no module prefix.
        /// </summary>
        public const string ToolBarName_Plugin_DataInputPlugin = "DataInputPlugin";

        public const string ToolBarName_Plugin_FmlPlugin = "FmlPlugin";

        public const string ToolBarName_Plugin_OtherPlugin = "OtherPlugin";

        public const string ToolBarName_Plugin_PrintPlugin = "PrintPlugin";

        public const string ToolBarName_Plugin_AttachPlugin = "AttachPlugin";

        public const string ToolBarName_Plugin_EfdcPlugin = "EfdcPlugin";

        public const string ToolBarName_Plugin_ShowGatherPlugin = "ShowGatherPlugin";


        /// <summary>
        /// Print item values are lower case with underscores, unlike the mixed-case data-input
        /// names.
        /// </summary>
        public const string ToolBarName_Print_PreView = "print_preview";
        public const string ToolBarName_Print_Print = "print_print";
        public const string ToolBarName_Print_Print_All = "print_print_all";

        /// <summary>
        /// These three values are shared with ToolBarName_Attach_Upload, Download and Delete below,
        /// so both sets yield the same strings.
        /// </summary>
        public const string ToolBarName_File_Upload = "file_upload";
        public const string ToolBarName_File_Download = "file_download";
        public const string ToolBarName_File_Delete = "file_delete";

        public const string ToolBarName_DataInupt_CurDw = "DataInupt_CurDw";
        /// <summary>
        /// ToolBarName_DataInput_Desc and ToolBarName_DataInupt_Desc further down both hold
        /// DataInupt_Desc.
        /// </summary>
        public const string ToolBarName_DataInput_Save = "DataInupt_Save";
        public const string ToolBarName_DataInput_Desc = "DataInupt_Desc";

        public const string ToolBarName_DataInupt_ViewUnEmptyForm = "DataInupt_ViewUnEmptyForm";
        public const string ToolBarName_DataInupt_FormShowFormat = "DataInupt_FormShowFormat";
        public const string ToolBarName_DataInput_Import = "DataInupt_Import";
        public const string ToolBarName_DataInput_Export = "DataInupt_Export";
        public const string ToolBarName_DataInput_DeleteAll = "DataInput_deleteAll";
        public const string ToolBarName_DataInput_DeleteSurvey = "DataInput_DeleteSurvey";
        public const string ToolBarName_DataInput_ImportSurvey = "DataInput_ImportSurvey";
        public const string ToolBarName_DataInput_ExportSurvey = "DataInput_ExportSurvey";
        public const string ToolBarName_DataInput_Graph = "DataInupt_Graph";
        public const string ToolBarName_DataInput_LockTitle = "DataInput_LockTitle";
        public const string ToolBarName_DataInupt_Cwsjtq = "DataInput_Cwsjtq";
        public const string ToolBarName_DataInupt_Cwsjct = "DataInupt_Cwsjct";

        /// <summary>
        /// The value spells BeforInsert; the AfterInsert names that follow are separate items for
        /// counts of 10, 15, 20, 50, 100 and 200, plus an Any variant.
        /// </summary>
        public const string ToolBarName_DataInput_BeforeInsert = "DataInput_BeforInsert";
        public const string ToolBarName_DataInput_AfterInsert = "DataInput_AfterInsert";
        public const string ToolBarName_DataInput_AfterInsert10 = "DataInput_AfterInsert10";
        public const string ToolBarName_DataInput_AfterInsert15 = "DataInput_AfterInsert15";
        public const string ToolBarName_DataInput_AfterInsert20 = "DataInput_AfterInsert20";
        public const string ToolBarName_DataInput_AfterInsert50 = "DataInput_AfterInsert50";
        public const string ToolBarName_DataInput_AfterInsert100 = "DataInput_AfterInsert100";
        public const string ToolBarName_DataInput_AfterInsert200 = "DataInput_AfterInsert200";
        public const string ToolBarName_DataInput_AfterInsertAny = "DataInput_AfterInsertAny";
        /// <summary>
        /// The value uses lower-case delete, like deleteAll above, while Sort, Filter, GradeTotal
        /// and Total use the DataInupt_ spelling.
        /// </summary>
        public const string ToolBarName_DataInput_Delete = "DataInput_delete";
        public const string ToolBarName_DataInput_Sort = "DataInupt_Sort";
        public const string ToolBarName_DataInput_Filter = "DataInupt_Filter";
        public const string ToolBarName_DataInput_CardInput = "DataInput_CardInput";
        public const string ToolBarName_DataInput_GradeTotal = "DataInupt_GradeTotal";
        public const string ToolBarName_DataInput_Total = "DataInupt_Total";
        public const string ToolBarName_DataInput_PageSetting = "DataInput_PageSetting";
        /// <summary>
        /// The parent value is a prefix of the four direction values, so a prefix test on it also
        /// matches Right, Left, Up and Down.
        /// </summary>
        public const string ToolBarName_DataInput_EnterDirection = "DataInput_EnterDirection";
        public const string ToolBarName_DataInput_EnterDirection_Right = "DataInput_EnterDirection_Right";
        public const string ToolBarName_DataInput_EnterDirection_Left = "DataInput_EnterDirection_Left";
        public const string ToolBarName_DataInput_EnterDirection_Up = "DataInput_EnterDirection_Up";
        public const string ToolBarName_DataInput_EnterDirection_Down = "DataInput_EnterDirection_Down";
        public const string ToolBarName_DataInput_BatchCheck_Children = "DataInput_BatchCheck_Children";
        public const string ToolBarName_DataInput_BatchCheck_AllChildren = "DataInput_BatchCheck_AllChildren";
        public const string ToolBarName_DataInput_Gather_Children = "DataInput_Gather_Children";
        public const string ToolBarName_DataInput_Gather_PartChildren = "DataInput_Gather_PartChildren";
        public const string ToolBarName_DataInput_Gather_AllChildren = "DataInput_Gather_AllChildren";
        public const string ToolBarName_DataInput_Mean = "DataInput_Mean";
        public const string ToolBarName_DataInupt_MeasureUnit = "DataInupt_MeasureUnit";
        public const string ToolBarName_DataInupt_AmountConversion = "DataInupt_AmountConversion";

        /// <summary>
        /// Paging item names; Refresh, Pickup and FinancePickup switch to the DataInupt_ spelling,
        /// and DataInupt_RefreshForSave lacks the ToolBarName_ prefix in its constant name.
        /// </summary>
        public const string ToolBarName_DataInput_FirstPage = "DataInput_FirstPage";
        public const string ToolBarName_DataInput_UpPage = "DataInput_UpPage";
        public const string ToolBarName_DataInput_NextPage = "DataInput_NextPage";
        public const string ToolBarName_DataInput_LastPage = "DataInput_LastPage";
        public const string ToolBarName_DataInput_Go = "DataInput_Go";
        public const string ToolBarName_DataInput_Refresh = "DataInupt_Refresh";
        public const string ToolBarName_DataInput_Pickup = "DataInupt_Pickup";
        public const string ToolBarName_DataInput_FinancePickup = "DataInupt_FinancePickup";
        public const string DataInupt_RefreshForSave = "DataInupt_RefreshForSave";
        public const string ToolBarName_DataInput_GoPage = "DataInput_GoPage";
        public const string ToolBarName_DataInput_PerPage = "DataInput_PerPage";
        public const string ToolBarName_DataInput_CellCode = "DataInput_CellCode";
        public const string UserDataName_DataInput_PerPage = "DataInupt_FormDescription";

        public const string ToolBarName_DataUpload_DataUpload = "DataInput_Upload_DataUpload";
        public const string ToolBarName_DataUpload_DataConfirm = "DataInput_Upload_DataConfirm";
        public const string ToolBarName_DataUpload_DataReject = "DataInput_Upload_DataReject";

        public const string ToolBarName_DataInput_Print = "DataInput_Print";
        public const string ToolBarName_DataInput_PrintAll = "DataInput_PrintAll";

        /// <summary>
        /// Formula items for calculating or checking one form or all forms, with analysis, button
        /// configuration and warning below.
        /// </summary>
        public const string ToolBarName_Fml_CalcForm = "DataInput_Fml_CalcForm";
        public const string ToolBarName_Fml_CalcAll = "DataInput_Fml_CalcAll";
        public const string ToolBarName_Fml_CheckForm = "DataInput_Fml_CheckForm";
        public const string ToolBarName_Fml_CheckAll = "DataInput_Fml_CheckAll";

        public const string ToolBarName_Fml_AnalForm = "DataInput_Fml_AnalForm";
        public const string ToolBarName_Fml_ButtonConfig = "DataInput_Fml_ButtonConfig";
        public const string ToolBarName_Fml_Warning = "DataInput_Fml_Warning";


        public const string ToolBarName_DataInput_CompareDataVersion = "DataInput_CompareDataVersion";
        public const string ToolBarName_DataInput_DataVersion = "DataInput_DataVersion";

        public const string ToolBarName_Fml_SingleFetchCoverCode = "DataInput_Fml_SingleFetchCoverCode";

        public const string ToolBarName_DataInput_CopyChildenData = "DataInput_CopyChildenData";
        public const string ToolBarName_DataInupt_Desc = "DataInupt_Desc";

        //显示公式审核取数查看公式
        public const string ToolBarName_Fml_ViewFml = "DataInput_Fml_ViewFml";

        public const string ToolBarName_DataBrowse_Gather = "databrowse_gather"; //数据汇总
        public const string ToolBarName_DataBrowse_History = "databrowse_history"; //汇总历史
        public const string ToolBarName_DataBrowse_Analdetail = "databrowse_analdetail"; //查看数据取数分析     

        /// <summary>
        /// Both option values below start with this prefix, so a StartsWith test on it also catches
        /// the add and delete option items.
        /// </summary>
        public const string ToolBarName_DataInput_MultiDimPrefix = "DataInput_MultiDim_";
        public const string ToolBarName_DataInput_AddMultiDimOption = "DataInput_MultiDim_AddOption";
        public const string ToolBarName_DataInput_DelMultiDimOption = "DataInput_MultiDim_DelOption";

        /// <summary>
        /// These values carry no DataInput_ prefix.
        /// </summary>
        public const string ToolBarName_DataInput_MSDSynDataSelf = "MSDSynDataSelf";
        public const string ToolBarName_DataInput_MSDSynDataChilds = "MSDSynDataChilds";
        public const string ToolBarName_DataInput_MSDSynDataAllChilds = "MSDSynDataAllChilds";
        public const string ToolBarName_DataInput_MSDSynDataView = "MSDSynDataView";

        /// <summary>
        /// MenuFloatParentId and MenuSummaryParentId drop the Menu prefix in their values.
        /// </summary>
        public const string MenuEntitySelector = "MenuEntitySelector";
        public const string MenuFormEditor = "MenuFormEditor";
        public const string MenuFloatParentId = "FloatParentId";
        public const string MenuSummaryParentId = "SummaryParentId";
        //一级菜单
        public const string MenuACCGroup = "002"; //编辑      
        /// <summary>
        /// First-level group codes are three digits, and every order code below begins with one of
        /// them.
        /// </summary>
        public const string MenuGridEditGroup = "005"; //表格编辑
        public const string MenuCellGroup = "020"; //单元格
        public const string MenuFloatGroup = "015"; //表行
        public const string MenuCalcGroup = "025"; //计算取数

        //分组二级菜单 "-"为二级菜单之间分隔，"_"为三级菜单

        public const string MenuSaveOrder = "005_05"; //表格编辑-保存
        /// <summary>
        /// Order codes join a group code and a position with underscores: 005_10 is position 10
        /// under group 005, MenuGridEditGroup. Zero padding keeps codes of equal width in numeric
        /// order when they are compared as strings.
        /// </summary>
        public const string MenuRefreshOrder = "005_10"; //表格编辑-刷新
        public const string MenuExportExcelOrder = "005_15"; //表格编辑-导出
        public const string MenuChartOrder = "005_20";//表格编辑-查看图表

        /// <summary>
        /// These fall under 002, MenuACCGroup; 020_05 below falls under MenuCellGroup.
        /// </summary>
        public const string MenuCutOrder = "002_05";//编辑-剪切
        public const string MenuCopyOrder = "002_10";//编辑-复制
        public const string MenuPasterOrder = "002_15";//编辑-粘贴
        public const string MenuDelTableOrder = "020_05";//单元格-清空表格数据

        /// <summary>
        /// Under group 025 the position has three digits, so 025_005 is wider than 005_05; a third
        /// segment marks a child, as 025_020_005 sits under 025_020.
        /// </summary>
        public const string MenuCheckOrder = "025_005"; //计算取数-审核
        public const string MenuCalOrder = "025_010"; //计算取数-计算
        public const string MenuShowFmlOrder = "025_015";//计算取数-显示第N套公式
        public const string MenuSummaryOrder = "025_020"; //计算取数-汇总
        public const string MenuSummaryChildOrder = "025_020_005"; //计算取数-汇总-汇总子单元
        public const string MenuSummaryHistoryOrder = "025_020_010"; //计算取数-汇总-汇总历史
       

        /// <summary>
        /// Row menu positions under MenuFloatGroup 015, three digits wide.
        /// </summary>
        public const string MenuAddRowOrder = "015_010"; //表行-新增表行
        public const string MenuDelRowOrder = "015_015"; //表行-删除表行

        public const string ToolBarName_Attach_Upload = "file_upload";
        public const string ToolBarName_Attach_Download = "file_download";
        public const string ToolBarName_Attach_Delete = "file_delete";

        /// <summary>
        /// Button group keys; each value equals its constant name.
        /// </summary>
        public const string Group_ButtonConfig = "Group_ButtonConfig";
        public const string Group_UnitApplication = "Group_UnitApplication";
        public const string Group_Calculate = "Group_Calculate";
        public const string Group_CalculAll = "Group_CalculAll";
        public const string Group_PickupData = "Group_PickupData";
        public const string Group_Refresh = "Group_Refresh";
        public const string Group_Save = "Group_Save";
        public const string Group_Check = "Group_Check";
        public const string Group_CheckAll = "Group_CheckAll";
        public const string Group_UploadReport = "Group_UploadReport";
        public const string Group_DataInputDescribe = "Group_DataInputDescribe";
        public const string Group_DataInputClose = "Group_DataInputClose";
        public const string Group_Confirm = "Group_Confirm";
        public const string Group_Reject = "Group_Reject";
        public const string Group_Comment = "Group_Comment";
        public const string Group_TaskState = "Group_TaskState";
        public const string Group_MultiVersion = "Group_MultiVersion";
        public const string Group_Sync = "Group_Sync";
        public const string Group_Print = "Group_Print";
        public const string Group_Export = "Group_Export";
        public const string Group_Unit = "Group_Unit";
        public const string Group_MoneyChange = "Group_MoneyChange";
        public const string Group_ViewComment = "Group_ViewComment";
        public const string Group_State = "Group_State";
        public const string Group_Close = "Group_Close";
        public const string Group_SelectDim = "Group_SelectDim";
        public const string Group_UploadFile = "Group_UploadFile";
        public const string Group_DownloadFile = "Group_DownloadFile";
        public const string Group_Delete = "Group_Delete";

        public const string Group_Current = "Group_Current";
        public const string Group_Formula = "Group_Formula";
        public const string Group_EnterDirection = "Group_EnterDirection";
        public const string Group_SelectTemplate = "Group_SelectTemplate";
        
        public const string Group_LockHeader = "Group_LockHeader";
        public const string Group_DeleteTable = "Group_DeleteTable";
        public const string Group_Advanced = "Group_Advanced";
        public const string Group_Flow = "Group_Flow";
        public const string Group_InsertLine = "Group_InsertLine";
        public const string Group_Float = "Group_Float";
        public const string Group_DeleteLine = "Group_DeleteLine";
        public const string Group_DisplaySetting = "Group_DisplaySetting";

       
    }
}
