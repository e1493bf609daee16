using CaltaFen.ROL.Survey.DataType;
using CaltaFen.Framework;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 用于拖动的组件类型
    /// </summary>
    public enum QueryDragType
        : byte
    {
        /// <summary>
        /// 实体
        /// </summary>
        qdt_Entity = 1,

        /// <summary>
        /// 字典
        /// </summary>
        qdt_Dictionary = 2,

        /// <summary>
        /// 数据项
        /// </summary>
        qdt_Field = 3,

        /// <summary>
        /// 某个实体的某个座标
        /// </summary>
        qdt_Caliber = 4,

        /// <summary>
        /// 浮动项
        /// </summary>
        qdt_FloatDetail = 5,

        /// <summary>
        /// 统计项
        /// </summary>
        qdt_Statistic = 6,
        /// <summary>
        /// 自定义公式
        /// </summary>
        qdt_Custom = 7,
        /// <summary>
        /// 网格生成设计的值域
        /// </summary>
        qdt_GridField_Row = 8,
        /// <summary>
        /// 网格生成设计的范围
        /// </summary>
        qdt_GridField_Col = 9,
        /// <summary>
        /// 选择列表
        /// </summary>
        SelectList = 10,
        /// <summary>
        /// biz caliber (EditQueryGlobalBase)
        /// </summary>
        BizCaliber = 11,
        Caliber = qdt_Caliber,
        /// <summary>
        /// col drag (QueryDataCtrl)
        /// </summary>
        ColDrag = 12,
        /// <summary>
        /// col title (BlockEditorType)
        /// </summary>
        ColTitle = 13,
        /// <summary>
        /// conditional drag (QueryGlobalBase.2)
        /// </summary>
        ConditionalDrag = 14,
        Custom = qdt_Custom,
        /// <summary>
        /// custom field (ConditionTree)
        /// </summary>
        CustomField = 15,
        /// <summary>
        /// custom formula (EditQueryGlobalBase)
        /// </summary>
        CustomFormula = 16,
        /// <summary>
        /// custom option (QueryBlockItemService)
        /// </summary>
        CustomOption = 17,
        /// <summary>
        /// detail float (EditQueryGlobalBase)
        /// </summary>
        DetailFloat = 18,
        /// <summary>
        /// dg (RecordQueryModel)
        /// </summary>
        Dg = 19,
        /// <summary>
        /// dim1 (EditQueryGlobalBase)
        /// </summary>
        Dim1 = 20,
        /// <summary>
        /// dim2 (EditQueryGlobalBase)
        /// </summary>
        Dim2 = 21,
        /// <summary>
        /// dimension set (QueryBlockItemService)
        /// </summary>
        DimensionSet = 22,
        /// <summary>
        /// dim item (EditQueryGlobalBase)
        /// </summary>
        DimItem = 23,
        Entity = qdt_Entity,
        /// <summary>
        /// entity table (RecordQueryModel)
        /// </summary>
        EntityTable = 24,
        /// <summary>
        /// entity view (ExpModelBuilder)
        /// </summary>
        EntityView = 25,
        Field = qdt_Field,
        /// <summary>
        /// filter field (EditQueryGlobalBase)
        /// </summary>
        FilterField = 26,
        FloatDetail = qdt_FloatDetail,
        /// <summary>
        /// formula (WordPreview.aspx)
        /// </summary>
        Formula = 27,
        /// <summary>
        /// grid col (EditQueryGlobalBase)
        /// </summary>
        GridCol = 28,
        GridFieldCol = qdt_GridField_Col,
        GridFieldRow = qdt_GridField_Row,
        /// <summary>
        /// grid row (EditQueryGlobalBase)
        /// </summary>
        GridRow = 29,
        /// <summary>
        /// index (QueryWorkspace)
        /// </summary>
        Index = 30,
        /// <summary>
        /// linked view (ExpModelBuilder)
        /// </summary>
        LinkedView = 31,
        /// <summary>
        /// logic test drag (QueryBlockModelManager)
        /// </summary>
        LogicTestDrag = 32,
        /// <summary>
        /// measure caliber (QueryGlobalBase.4)
        /// </summary>
        MeasureCaliber = 33,
        /// <summary>
        /// measure field (QueryGlobalBase.4)
        /// </summary>
        MeasureField = 34,
        /// <summary>
        /// measure group (QueryGlobalBase.4)
        /// </summary>
        MeasureGroup = 35,
        /// <summary>
        /// mulit hier (QueryGlobalBase.4)
        /// </summary>
        MulitHier = 36,
        /// <summary>
        /// normal (QueryGlobalBase.2)
        /// </summary>
        Normal = 37,
        /// <summary>
        /// one hier (QueryGlobalBase.4)
        /// </summary>
        OneHier = 38,
        /// <summary>
        /// row (RecordQueryModel)
        /// </summary>
        Row = 39,
        /// <summary>
        /// row drag (QueryDataCtrl)
        /// </summary>
        RowDrag = 40,
        /// <summary>
        /// row title (BlockEditorType)
        /// </summary>
        RowTitle = 41,
        /// <summary>
        /// self defined (ExpModelBuilder)
        /// </summary>
        SelfDefined = 42,
        /// <summary>
        /// standard (QueryGlobalBase.2)
        /// </summary>
        Standard = 43,
        /// <summary>
        /// table (QueryWorkspace)
        /// </summary>
        Table = 44,
        /// <summary>
        /// time (GatherDetail)
        /// </summary>
        Time = 45,
        time = Time,
        /// <summary>
        /// topic (SurveyGridCommon)
        /// </summary>
        Topic = 46,
        /// <summary>
        /// topic drag (RunTimeQueryController)
        /// </summary>
        TopicDrag = 47,
        /// <summary>
        /// user dim (QueryGlobalBase.4)
        /// </summary>
        UserDim = 48,
        /// <summary>
        /// value ranges (ConditionTree)
        /// </summary>
        ValueRanges = 49,
        /// <summary>
        /// view (DataQuery)
        /// </summary>
        VIEW = 50,
        /// <summary>
        /// zhibiao (RecordQueryModel)
        /// </summary>
        Zhibiao = 51,
    }
    /// <summary>
    /// 数据项的类型
    /// </summary>
    public enum QueryFieldType
        : byte
    {
        /// <summary>
        /// 错误。内部使用。
        /// </summary>
        qft_Error = 0,
        /// <summary>
        /// 实数。
        /// </summary>
        qft_Float = 1,
        /// <summary>
        /// 字符串。
        /// </summary>
        qft_String = 2,
        /// <summary>
        /// 整数。
        /// </summary>
        qft_Integer = 3,
        /// <summary>
        /// 布尔值。
        /// </summary>
        qft_Logic = 4,
        /// <summary>
        /// 日期。
        /// </summary>
        qft_Date = 5,
        /// <summary>
        /// 日期和时间。
        /// </summary>
        qft_DateTime = 6,
        /// <summary>
        /// CodeGenerateTable中描述的Unique Key. 类似Guid.
        /// </summary>
        qft_Guid = 7,
        /// <summary>
        /// 小数点精确小数。
        /// </summary>
        qft_Decimal = 8,
        /// <summary>
        /// 不定长字符串。
        /// </summary>
        qft_Text = 16,
        /// <summary>
        /// 不定长
        /// </summary>
        qft_Picture = qft_Text + 1,
        /// <summary>
        /// 不定长
        /// </summary>
        qft_Binary = qft_Text + 2
        
    }

    /// <summary>
    /// 数据项统计方式
    /// </summary>
    public enum QueryGatherType
    {
        /// <summary>
        /// 显示方式
        /// </summary>
        [LocalLanguageTitle(typeof(CaltaFen.Framework.frmLangResource), "Query_QueryDefinition_ShowType")]
        fg_Default,
        /// <summary>
        /// 统计和
        /// </summary>
        [LocalLanguageTitle(typeof(CaltaFen.Framework.frmLangResource), "Query_QueryDefinition_Sum")]
        fg_Sum,
        /// <summary>
        /// 计数
        /// </summary>
        [LocalLanguageTitle(typeof(CaltaFen.Framework.frmLangResource), "Query_QueryDefinition_Count")]
        fg_Count,
        /// <summary>
        /// 平均值
        /// </summary>
        [LocalLanguageTitle(typeof(CaltaFen.Framework.frmLangResource), "Query_QueryDefinition_Avg")]
        fg_Avg,
        /// <summary>
        /// 最小值
        /// </summary>
        [LocalLanguageTitle(typeof(CaltaFen.Framework.frmLangResource), "Query_QueryDefinition_Min")]
        fg_Min,
        /// <summary>
        /// 最大值
        /// </summary>
        [LocalLanguageTitle(typeof(CaltaFen.Framework.frmLangResource), "Query_QueryDefinition_Max")]
        fg_Max,
        /// <summary>
        /// 与指标的汇总方式相同
        /// </summary>
        SameAsField,
        /// <summary>
        /// none (QueryBlockItemService)
        /// </summary>
        NONE = 7,
    }

    /// <summary>
    /// 数据项水平对齐方式
    /// </summary>
    public enum QueryHorzAlign : byte
    {
        /// <summary>
        /// 默认的对齐方式。 如果是字符串类型，按VARCHAR规则， 否则按居中
        /// </summary>
        qha_default = 1,
        /// <summary>
        /// 左对齐
        /// </summary>
        qha_Left = 2,
        /// <summary>
        /// 居中
        /// </summary>
        qha_Center = 3,
        /// <summary>
        /// 右对齐
        /// </summary>
        qha_Right = 4,
        /// <summary>
        /// 尽量撑满
        /// </summary>
        qha_Fill = 5,
        /// <summary>
        /// 两端对齐
        /// </summary>
        qha_TwoSide = 6,
        /// <summary>
        /// 跨列居中
        /// </summary>
        qha_AcrossColCenter = 7,
        /// <summary>
        /// 分散对齐
        /// </summary>
        qha_Scatter = 8,
        Center = qha_Center,
        /// <summary>
        /// halign center (BlockSettingCtrl)
        /// </summary>
        HAlignCenter = 9,
        /// <summary>
        /// halign general (BlockSettingCtrl)
        /// </summary>
        HAlignGeneral = 10,
        /// <summary>
        /// halign justify (BlockSettingCtrl)
        /// </summary>
        HAlignJustify = 11,
        /// <summary>
        /// halign left (BlockSettingCtrl)
        /// </summary>
        HAlignLeft = 12,
        /// <summary>
        /// halign right (BlockSettingCtrl)
        /// </summary>
        HAlignRight = 13,
        Left = qha_Left,
        /// <summary>
        /// stretch (QueryBlockItem)
        /// </summary>
        Stretch = 14,
    }

    /// <summary>
    /// 定义统计的排列方式
    /// </summary>
    public enum QueryLayoutType
        : byte
    {
        /// <summary>
        /// 不限制。
        /// </summary>
        lyt_none = 0,
        /// <summary>
        /// 行排列
        /// </summary>
        lyt_Row = 1,
        /// <summary>
        /// 列排列
        /// </summary>
        lyt_Col = 2,
        /// <summary>
        /// 条件
        /// </summary>
        lyt_Condition = 3,
        /// <summary>
        /// 单项
        /// </summary>
        Single = 4,
        /// <summary>
        /// both (QueryGlobalBase.2)
        /// </summary>
        Both = 5,
        /// <summary>
        /// col (QueryBlockModelManager)
        /// </summary>
        Col = 6,
        /// <summary>
        /// column (RecordQueryModel)
        /// </summary>
        Column = 7,
        /// <summary>
        /// condition (GridBlockCtrl)
        /// </summary>
        Condition = 8,
        /// <summary>
        /// cond list box (QueryWorkspace)
        /// </summary>
        CondListBox = 9,
        /// <summary>
        /// crosstab (QueryGlobalBase.3)
        /// </summary>
        crosstab = 10,
        /// <summary>
        /// crosstable (ExpModelBuilder)
        /// </summary>
        Crosstable = 11,
        /// <summary>
        /// field (QueryGlobalBase.3)
        /// </summary>
        field = 12,
        /// <summary>
        /// form define (QueryDataCtrl)
        /// </summary>
        FormDefine = 13,
        /// <summary>
        /// hide (WordPreview.aspx)
        /// </summary>
        Hide = 14,
        /// <summary>
        /// lt column (GatherDetail)
        /// </summary>
        ltColumn = 15,
        /// <summary>
        /// lt filter (GatherDetail)
        /// </summary>
        ltFilter = 16,
        /// <summary>
        /// lt row (GatherDetail)
        /// </summary>
        ltRow = 17,
        /// <summary>
        /// nothing (RecordQueryModel)
        /// </summary>
        Nothing = 18,
        /// <summary>
        /// page (QueryBlockItemService)
        /// </summary>
        Page = 19,
        /// <summary>
        /// row (DataQuery)
        /// </summary>
        ROW = 20,
        Row = ROW,
        /// <summary>
        /// row block (QueryGlobalBase.3)
        /// </summary>
        rowBlock = 21,
        /// <summary>
        /// static (TrackDataCtrl)
        /// </summary>
        Static = 22,
        /// <summary>
        /// tree (ExpModelBuilder)
        /// </summary>
        Tree = 23,
        /// <summary>
        /// un show dialog (QueryBlockModelManager)
        /// </summary>
        UnShowDialog = 24,
        /// <summary>
        /// user entities (QueryGlobalBase)
        /// </summary>
        UserEntities = 25,
    }
   
    /// <summary>
    /// 共享方式
    /// </summary>
    public enum QueryModalShareType
    {
        /// <summary>
        /// 继承。
        /// </summary>
        Inherit = 0,
        /// <summary>
        /// 共享
        /// </summary>
        Yes = 1,
        /// <summary>
        /// 不共享 
        /// </summary>
        Not = 2,  
        /// <summary>
        /// not share (ImportModalDataSet)
        /// </summary>
        NotShare = 3,
        /// <summary>
        /// share (GroupAndModalDS)
        /// </summary>
        Share = 4,
    }
}
