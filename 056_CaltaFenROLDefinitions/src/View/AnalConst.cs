/*
 * Holds the fixed names and preset values shared by the analysis form code. These are the section
 * and key names of the text block that FormAnalDefine writes and reads, and the UnitFindMode
 * values. The rest is the preset definition of the cover-code form with its group, data region,
 * data link, entity table, entity view and fields. The static arrays at the end are parallel, with
 * one entry per field.
 */
using System;

namespace CaltaFen.ROL.Definitions.View
{
    /// <summary>
    /// 分析计算固定表单工具常量
    /// </summary>
    public class AnalConst 
    {
        /// <summary>
        /// Ends every line of a list section; FormAnalDefine also splits the stored text on this
        /// same pair when reading it back.
        /// </summary>
        public const String Separator = "\r\n";

        #region 分析表配置段

        /// <summary>
        /// Section names are written in square brackets as headers, for example "[ColCondition]".
        /// The reader finds headers and keys by plain substring search over the lines, so these
        /// strings must not occur inside other lines' text.
        /// </summary>
        public const string SecColCondition = "ColCondition";//列过滤条件

        public const string SecRowCondition = "RowCondition"; //行过滤条件

        public const string SecFetchFormula = "FetchFormula"; //取数公式

        /// <summary>
        /// Format string for a floating row header: Num 3 gives "F3", written as "[F3]", and the
        /// reader gets 3 back by cutting off the first two characters and the last.
        /// </summary>
        public const string SecFloatingRow = "F{0}"; //浮动行

        /// <summary>
        /// These keys follow a floating row's item lines in this fixed order. The reader takes them
        /// by position, not by key, except GroupID and NeedPlusRow, which it checks by key because
        /// they may be absent; the order here and in ToAnalData must match.
        /// </summary>
        public const string SecListCondition = "ListCondition"; //浮动行的数据范围
        public const string SecListFilter = "ListFilter"; //浮动行的数据过滤
        public const string SecSortFields = "SortFields"; //排序字段
        public const string SecSortFlags = "SortFlags"; //排序方式
        public const string SecMaxRowCount = "MaxRowCount"; //最大行数
        public const string SecClassifyFields = "ClassifyFields";//分类列名
        public const string SecClassifyWidths = "ClassifyWidths";//层次缩近
        public const string SecClassifySumOnly = "ClassifySumOnly";//是否分类汇总
        public const string SecGroupID = "GroupID";//所属分组
        public const string SecNeedPlusRow = "NeedPlusRow";//汇总加行
        /// <summary>
        /// Differs from SecAnalGetInfo only in letter case, and IndexOf is case-sensitive, so the
        /// two do not match each other's lines when reading.
        /// </summary>
        public const String SecSysInfo = "SYS_INFO";//来源数据库表约定段
        public const String SecSysEmpty = "SYS_Empty";//来源数据库表约定段-空
        public const String SecSourceUnitSelect = "SourceUnitSelect";//是否来源数据库单位多选约定段
        public const String SecUnitSelAll = "UnitSelAll";//是否只能多选全部单位约定段

        #endregion

        #region 获取方式配置正文

        /// <summary>
        /// Header of the section that ToAnalData writes only when MenuCaption is set; the keys
        /// below it belong to that section.
        /// </summary>
        public const string SecAnalGetInfo = "SYS_Info"; //表菜单和来源数据库
        public const string SecMenuCaption = "MenuCaption"; //表菜单
        public const string SecSourceTask = "SourceTask"; //来源数据库
        public const string SecDeleteData = "DeleteData"; //删除数据主体
        public const string SecSelectionCondition = "SelectionCondition"; //数据范围
        public const string SecShowTableSel = "ShowTableSel"; //显示表列表
        public const string SecSelUnitAll = "SelUnitAll"; //只选下属全部

        #endregion

        #region 分析计算参数段

        /// <summary>
        /// 通用参数节名
        /// </summary>
        public const string SecAnalCalcGeneral = "General";

        /// <summary>
        /// Keys of the General section; ToAnalDefine reads them starting from the first line,
        /// before any list section moves the start index.
        /// </summary>
        public const string SecShowCondition = "ShowCondition"; //显示条件
        public const string SecShowCaption = "ShowCaption"; //嵌入分析时的按钮上的标题
        public const string SecAutoExecute = "AutoExecute"; //直接分析
        public const string SecUnitFindMode = "UnitFindMode"; //基础单位取数方式
        public const string SecFindCondition = "FindCondition"; //基础单位过滤条件

        #endregion

        #region UnitFindMode参数值

        /// <summary>
        /// Values for the UnitFindMode key; FormAnalDefine stores the chosen one as plain text and
        /// does not check it against this list.
        /// </summary>
        public const string FindMode_Brothers = "Brothers";
        public const string FindMode_Children = "Children";
        public const string FindMode_SubTree = "SubTree";
        public const string FindMode_All = "All";
        public const string FindMode_Condition = "Condition";
        public const string FindMode_Selection = "Selection";
        public const string FindMode_Self = "Self";

        #endregion

        #region 封面代码固定区域常量

        //表分组常量
        public const string FormGroup_Title = "封面代码";
        public const string FormGroup_Description = "";
        public const int FormGroup_ID = 0;
        public const int FormGroup_ParentID = 0;
        public const int FormGroup_TaskId = 0;

        //封面代码固定表单常量定义
public const string Form_Title = "封面代码";
/// <summary>
/// Same code as TableDefine_Code, so the form and its entity table carry one code.
/// </summary>
public const string Form_Code = "FMDM";
public const string Form_Description = "封面代码";
public const string Form_FetchCondition = "";
public const string Form_FillingGuide  = "";
/// <summary>
/// Marks the cover-code form as a fixed form, matching the simple region kind set for its data
/// region below.
/// </summary>
public const FormType Form_FormType = FormType.ft_FixForm;
public const bool Form_FormulaShare = false;
public const string Form_MeasureUnit = "";
public const string Form_SerialNumber = "";
public const string Form_SubTitle = "";
public const string Form_TextData = "";
public const string Form_ActiveCondition  = "";
public const string Form_BinaryData = "";
public const string Form_VersionFlag = "";
public const string Form_XlsData = "";
public const string Form_AnalData = "";

 //数据区域所需的共有常量
public const string DataRegion_BindingExpression = "";
public const string DataRegion_FilterCondition= "";
public const bool DataRegion_FormHasDataProof = false;
public const int DataRegion_FormID = 0;
public const bool DataRegion_FullDeleteByForm= false;
public const int DataRegion_ID = 0;
public const int DataRegion_InputOrderFieldID = 0;
public const int DataRegion_ListPageSize = 0;
/// <summary>
/// The region spans rows 1 to 10 and columns 1 to 2, which matches the ten rows and two columns of
/// Form_Content.
/// </summary>
public const int DataRegion_RegionBottom = 10;
public const DataRegionKind DataRegion_RegionKind = DataRegionKind.dr_Simple;
public const int DataRegion_RegionLeft = 1;
public const int DataRegion_RegionRight = 2;
public const int DataRegion_RegionTop = 1;
public const int DataRegion_SingleTableID = 0;
public const string DataRegion_SortFieldsList = "";
public const string DataRegion_Title  = "封面代码固定区域";
public const int DataRegion_RowsInFloatRegion = 0;
public const string DataRegion_GatherFields = "";
public const string DataRegion_GetherSetting = "";

 //联动体中常用的公共常量
public const string DataLink_BindingExpression  = "";
public const int DataLink_ColNum = 0;
public const string DataLink_DataRegionID  = "";
public const DataLinkEditMode DataLink_EditMode  = DataLinkEditMode.dl_None;
public const string DataLink__ID = "";
public const string DataLink_LinkExpression = "";
public const int DataLink_PosX = 2;
public const int DataLink_PosY = 0;
public const int DataLink_RowNum = 0;
public const int DataLink_SelectorViewID = 0;
public const DataLinkEnumStyle DataLink_EnumStyle = DataLinkEnumStyle.de_CodeTitle;
public const bool DataLink_FormMaked = false;

//表定义常量
public const string TableDefine_Title = "封面代码固定区域";
/// <summary>
/// Same value as Form_Code.
/// </summary>
public const string TableDefine_Code = "FMDM";
public const string TableDefine_Description = "封面代码固定区域";
public const TableKind TableDefine_Kind = TableKind.tk_Entity;
public const bool TableDefine_UseDataAreas = false;
public const bool TableDefine_AllowBalanceGather = false;
public const bool TableDefine_HugeRecord = false;
public const TableGatherType TableDefine_GatherType = TableGatherType.tg_None;
public const int TableDefine_RowIDFieldID = 0;
public const int TableDefine_PeriodFieldID = 0;
public const string TableDefine_BizKeyFieldsStr = "";
public const string TableDefine_VersionFlag = "";
public const bool TableDefine_NeedSynchronize = true;
public const string TableDefine_DictTreeStruct = "";
public const bool TableDefine_SupportDatedVersion = false;

//实体视图定义常量
public const string EntityView_Title = "单位";
public const bool EntityView_IsDefault = true;
public const string EntityView_CaptionFieldsStr = "";
public const int EntityView_IconId = 0;
public const int EntityView_ParentPointerFieldID = 0;
public const int EntityView_ParentPrefixCodeFieldID = 0;
public const string EntityView_SortFieldsList = "";
public const string EntityView_RowFilterExpr = "";
public const EntityCacheMode EntityView_CacheMode = EntityCacheMode.ec_Normal;
public const bool EntityView_AllowUserSigns = false;

//字段组定义常量
public const int FieldGroup_PID = 0;

//字段定义常量
public const string FieldDefine_Description = "";
/// <summary>
/// Single-field presets; the arrays at the end hold per-field values for type, size, value type,
/// gather type, money flag and fraction digits, and FieldDefine_Size is their usual size.
/// </summary>
public const FieldType FieldDefine_Type = FieldType.ft_String;
public const int FieldDefine_Size = 50;
public const bool FieldDefine_Nullable = false;
public const bool FieldDefine_FixedSize = false;
public const bool FieldDefine_GlobalUnique = false;
public const bool FieldDefine_Temporary = false;
public const bool FieldDefine_IsMoneyMeasure = false;
public const bool FieldDefine_NeedSynchronize = false;
public const byte FieldDefine_FractionDigits = 255;
public const FieldValueType FieldDefine_ValueType = FieldValueType.fv_Default;
public const FieldGatherType FieldDefine_GatherType = FieldGatherType.fg_None;
public const bool FieldDefine_AllowUndDeineCode = false;
public const bool FieldDefine_AllowMultSelect = false;
public const bool FieldDefine_AllowNotLeafNodeRefer = false;
public const string FieldDefine_ShowFormat = "";
public const string FieldDefine_DefaultValue = "";
public const string FieldDefine_Verification = "";
public const string FieldDefine_Calculation = "";

/// <summary>
/// Ten caption rows with empty values; in order, the captions equal the titles of entries 1 to 10
/// of FieldDefine_CodeAndTitle.
/// </summary>
public static string[,] Form_Content ={
{"分析结果编码",""},
{"分析结果名称",""},
{"分析时间",""},
{"分析来源数据库",""},
{"分析范围说明",""},
{"备用码一",""},
{"备用码二",""},
{"备注",""},
{"舍位除数",""},
{"金额单位",""}
};  
/// <summary>
/// Eleven code and title pairs; entry 0 (FXZID) has no row in Form_Content, and index i here lines
/// up with index i in every list below.
/// </summary>
public static string[,] FieldDefine_CodeAndTitle ={//字段代码和标题
{"FXZID","主代码"},
{"CSBM","分析结果编码"}, 
{"CSMC","分析结果名称"}, 
{"CSTIME","分析时间"}, 
{"CSSJK","分析来源数据库"}, 
{"CSDWSM","分析范围说明"}, 
{"CSBYM1","备用码一"}, 
{"CSBYM2","备用码二"}, 
{"CSBZ","备注"}, 
{"CSSWCS","舍位除数"}, 
{"CSJEDW","金额单位"}};
//字段定义常量数组
public static FieldType[] FieldDefine_TypeList = {
FieldType.ft_String,
FieldType.ft_String,
FieldType.ft_String,
FieldType.ft_DateTime,
FieldType.ft_String,
FieldType.ft_String,
FieldType.ft_String,
FieldType.ft_String,
FieldType.ft_String,
FieldType.ft_Decimal,
FieldType.ft_String};
/// <summary>
/// Entry 3 (CSTIME, the DateTime field) has size 0 and entry 9 (CSSWCS, the Decimal field) has size
/// 18; the rest use FieldDefine_Size, which is 50.
/// </summary>
public static int[] FieldDefine_SizeList = { FieldDefine_Size,FieldDefine_Size,FieldDefine_Size,0,FieldDefine_Size,FieldDefine_Size ,FieldDefine_Size,FieldDefine_Size,FieldDefine_Size ,18,FieldDefine_Size };
/// <summary>
/// Only entry 9 (CSSWCS) is periodic here, and the same entry is also the only one that is summed,
/// money-measured and given two fraction digits in the next three arrays.
/// </summary>
public static FieldValueType[] FieldDefine_ValueTypeList = { 
FieldValueType.fv_Default,
FieldValueType.fv_Default,
FieldValueType.fv_Default,
FieldValueType.fv_Default,
FieldValueType.fv_Default,
FieldValueType.fv_Default,
FieldValueType.fv_Default,
FieldValueType.fv_Default,
FieldValueType.fv_Default,
FieldValueType.fv_Periodic,
FieldValueType.fv_Default
};
/// <summary>
/// Entry 9 alone uses fg_Sum; all other fields are not gathered.
/// </summary>
public static FieldGatherType[] FieldDefine_GatherTypeList = {
FieldGatherType.fg_None,
FieldGatherType.fg_None,
FieldGatherType.fg_None,
FieldGatherType.fg_None,
FieldGatherType.fg_None,
FieldGatherType.fg_None,
FieldGatherType.fg_None,
FieldGatherType.fg_None,
FieldGatherType.fg_None,
FieldGatherType.fg_Sum,
FieldGatherType.fg_None
};
/// <summary>
/// Entry 9 alone is a money measure.
/// </summary>
public static bool[] FieldDefine_MoneyMeasureList = {
false,
false,
false,
false,
false,
false,
false,
false,
false,
true,
false
};
/// <summary>
/// Entry 9 alone has fraction digits, 2; all other entries are 0.
/// </summary>
public static int[] FieldDefine_FractionList = {
0,
0,
0,
0,
0,
0,
0,
0,
0,
2,
0
};
#endregion 封面代码固定区域常量
    }
}
