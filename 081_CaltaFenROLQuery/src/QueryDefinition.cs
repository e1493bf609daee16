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
        /// Biz caliber: the value EditQueryGlobalBase.SetSelectItems and EditQueryGlobalBase.GetAllCalibers use.
        /// </summary>
        BizCaliber = 11,
        Caliber = qdt_Caliber,
        /// <summary>
        /// Col drag: the value QueryDataCtrl.GetSelectEntitys uses.
        /// </summary>
        ColDrag = 12,
        /// <summary>
        /// Col title: the value BlockEditorType.InitExecuteBlockItem uses.
        /// </summary>
        ColTitle = 13,
        /// <summary>
        /// Conditional drag: the value QueryGlobalBase.UpdateBlockConditionDrags and QueryGlobalBase.PopSetSortLevelWindow use.
        /// </summary>
        ConditionalDrag = 14,
        Custom = qdt_Custom,
        /// <summary>
        /// Custom field: the value ConditionTreeDS.GetScriptObjects uses.
        /// </summary>
        CustomField = 15,
        /// <summary>
        /// Custom formula: the value EditQueryGlobalBase.SetSelectItems uses.
        /// </summary>
        CustomFormula = 16,
        /// <summary>
        /// Custom option: the value QueryBlockItemService.InitSelectCodeAndSelectTitle uses.
        /// </summary>
        CustomOption = 17,
        /// <summary>
        /// Detail float: the value EditQueryGlobalBase.SetSelectItems uses.
        /// </summary>
        DetailFloat = 18,
        /// <summary>
        /// Dg: the value RecordQueryModel.ReloadQueryDrags uses.
        /// </summary>
        Dg = 19,
        /// <summary>
        /// Dim1: the value EditQueryGlobalBase.SetSelectItems uses.
        /// </summary>
        Dim1 = 20,
        /// <summary>
        /// Dim2: the value EditQueryGlobalBase.SetSelectItems uses.
        /// </summary>
        Dim2 = 21,
        /// <summary>
        /// Dimension set: the value QueryBlockItemService.InitSelectCodeAndSelectTitle uses.
        /// </summary>
        DimensionSet = 22,
        /// <summary>
        /// Dim item: the value EditQueryGlobalBase.SetSelectItems uses.
        /// </summary>
        DimItem = 23,
        Entity = qdt_Entity,
        /// <summary>
        /// Entity table: the value RecordQueryModel.InitSelectItemsOfLinkTasks and RecordQueryModel.ReloadQueryDrags use.
        /// </summary>
        EntityTable = 24,
        /// <summary>
        /// Entity view: the value ExpModelBuilder.InitSleectitems and ExpModelBuilder.GetConditionSelectCode use.
        /// </summary>
        EntityView = 25,
        Field = qdt_Field,
        /// <summary>
        /// Filter field: the value EditQueryGlobalBase.OnDragTitleSet and EditQueryGlobalBase.SetSelectItems use.
        /// </summary>
        FilterField = 26,
        FloatDetail = qdt_FloatDetail,
        /// <summary>
        /// Formula: the value WordPreviewModel.AddExpForBlockItem uses.
        /// </summary>
        Formula = 27,
        /// <summary>
        /// Grid col: the value EditQueryGlobalBase.onUpdateQueryBlock and EditQueryGlobalBase.GetSelectItems use.
        /// </summary>
        GridCol = 28,
        GridFieldCol = qdt_GridField_Col,
        GridFieldRow = qdt_GridField_Row,
        /// <summary>
        /// Grid row: the value EditQueryGlobalBase.GetSelectItems and EditQueryGlobalBase.UpdatePageSelectItems use.
        /// </summary>
        GridRow = 29,
        /// <summary>
        /// Index: the value QueryWorkspace.CreatePanelDefine and QueryWorkspace.GetConditionSelectCode use.
        /// </summary>
        Index = 30,
        /// <summary>
        /// Linked view: the value ExpModelBuilder.InitSleectitems uses.
        /// </summary>
        LinkedView = 31,
        /// <summary>
        /// Logic test drag: the value QueryBlockModelManager.QueryBlock uses.
        /// </summary>
        LogicTestDrag = 32,
        /// <summary>
        /// Measure caliber: the value QueryGlobalBase.GetAllCalibers uses.
        /// </summary>
        MeasureCaliber = 33,
        /// <summary>
        /// Measure field: the value QueryGlobalBase.HotFieldSetForm and QueryGlobalBase.GetAllItems use.
        /// </summary>
        MeasureField = 34,
        /// <summary>
        /// Measure group: the value QueryGlobalBase.HotFieldSetForm and QueryGlobalBase.GetAllItems use.
        /// </summary>
        MeasureGroup = 35,
        /// <summary>
        /// Mulit hier: the value QueryGlobalBase.GetAllItems uses.
        /// </summary>
        MulitHier = 36,
        /// <summary>
        /// Normal: the value QueryGlobalBase.UpdateBlockConditionDrags uses.
        /// </summary>
        Normal = 37,
        /// <summary>
        /// One hier: the value QueryGlobalBase.HotFieldSetForm and QueryGlobalBase.GetAllItems use.
        /// </summary>
        OneHier = 38,
        /// <summary>
        /// Row: the value RecordQueryModel.InitSelectItemsOfLinkTasks and RecordQueryModel.ReloadQueryDrags use.
        /// </summary>
        Row = 39,
        /// <summary>
        /// Row drag: the value QueryDataCtrl.GetSelectEntitys and QueryDataCtrl.GetSelectPeriods use.
        /// </summary>
        RowDrag = 40,
        /// <summary>
        /// Row title: the value BlockEditorType.InitExecuteBlockItem uses.
        /// </summary>
        RowTitle = 41,
        /// <summary>
        /// Self defined: the value ExpModelBuilder.InitSleectitems uses.
        /// </summary>
        SelfDefined = 42,
        /// <summary>
        /// Standard: the value QueryGlobalBase.UpdateBlockConditionDrags uses.
        /// </summary>
        Standard = 43,
        /// <summary>
        /// Table: the value QueryWorkspace.FindQueryBlock and QueryWorkspace.CreatePanelDefine use.
        /// </summary>
        Table = 44,
        /// <summary>
        /// Time: the value GatherDetail.SetLabelText and GatherDetail.cmbPeriod_SelectedIndexChanged use.
        /// </summary>
        Time = 45,
        time = Time,
        /// <summary>
        /// Topic: the value SurveyGridCommon.FixGridDataForSurvey and SurveyGridCommon.IsSurveyQueryBlock use.
        /// </summary>
        Topic = 46,
        /// <summary>
        /// Topic drag: the value RunTimeQueryController.SetQueryDragToBlock uses.
        /// </summary>
        TopicDrag = 47,
        /// <summary>
        /// User dim: the value QueryGlobalBase.GetAllItems uses.
        /// </summary>
        UserDim = 48,
        /// <summary>
        /// Value ranges: the value ConditionTreeDS.GetScriptObjects uses.
        /// </summary>
        ValueRanges = 49,
        /// <summary>
        /// View: the value ImportQueryDataFromExcelBAT.ToBlockItem uses.
        /// </summary>
        VIEW = 50,
        /// <summary>
        /// Zhibiao: the value RecordQueryModel.OnPeriodSelect and RecordQueryModel.GetSelectFields use.
        /// </summary>
        Zhibiao = 51,
        MEASURE = MeasureField,
        /// <summary>
        /// 调研表查询的拖放项
        /// </summary>
        SURVEY_GRID_QUERY = 52,
        TABLE_FIELD = Field,
        单位 = Entity,
        指标 = Field,
        /// <summary>
        /// 维度 (PostQuery's dimension drag over an entity view)
        /// </summary>
        维度 = 53, // value chosen here: next free
        /// <summary>
        /// 枚举 (PostQuery's enum drag, captions from its SelectList)
        /// </summary>
        枚举 = 54, // value chosen here: next free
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
        /// None: the value QueryBlockItemService.QuerySelectItemOfTopic and QueryBlockItemService.CreateFormulaSelectItem use.
        /// </summary>
        NONE = 7,
        DoNothing = NONE,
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
        /// Halign center: the value BlockSettingCtrl uses.
        /// </summary>
        HAlignCenter = 9,
        /// <summary>
        /// Halign general: the value BlockSettingCtrl uses.
        /// </summary>
        HAlignGeneral = 10,
        /// <summary>
        /// Halign justify: the value BlockSettingCtrl uses.
        /// </summary>
        HAlignJustify = 11,
        /// <summary>
        /// Halign left: the value BlockSettingCtrl uses.
        /// </summary>
        HAlignLeft = 12,
        /// <summary>
        /// Halign right: the value BlockSettingCtrl uses.
        /// </summary>
        HAlignRight = 13,
        Left = qha_Left,
        /// <summary>
        /// Stretch: the value QueryBlockItem uses.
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
        /// Both: the value QueryGlobalBase.PopSetSortLevelWindow uses.
        /// </summary>
        Both = 5,
        Col = lyt_Col,
        /// <summary>
        /// Column: the value RecordQueryModel.OnPeriodSelect and RecordQueryModel.OnEntitySelect use.
        /// </summary>
        Column = 6,
        Condition = lyt_Condition,
        /// <summary>
        /// Cond list box: the value QueryWorkspace.RefreshAllBlocks and QueryWorkspace.InitSelectItems use.
        /// </summary>
        CondListBox = 7,
        /// <summary>
        /// Crosstab: the value QueryGlobalBase.OnPeriodChoose and QueryGlobalBase.OnEntityChoose use.
        /// </summary>
        crosstab = 8,
        /// <summary>
        /// Crosstable: the value ExpModelBuilder.GetMaxCount uses.
        /// </summary>
        Crosstable = 9,
        /// <summary>
        /// Field: the value QueryGlobalBase.OnPeriodChoose and QueryGlobalBase.OnEntityChoose use.
        /// </summary>
        field = 10,
        /// <summary>
        /// Form define: the value QueryDataCtrl.GetSelectEntitys uses.
        /// </summary>
        FormDefine = 11,
        /// <summary>
        /// Hide: the value WordPreviewModel.AddExpForBlockItem uses.
        /// </summary>
        Hide = 12,
        /// <summary>
        /// Lt column: the value GatherDetail.btnTransfer_Click uses.
        /// </summary>
        ltColumn = 13,
        /// <summary>
        /// Lt filter: the value GatherDetail.SetLabelText and GatherDetail.cmbPeriod_SelectedIndexChanged use.
        /// </summary>
        ltFilter = 14,
        ltRow = lyt_Row,
        /// <summary>
        /// Nothing: the value RecordQueryModel.OnPeriodSelect and RecordQueryModel.OnEntitySelect use.
        /// </summary>
        Nothing = 15,
        /// <summary>
        /// Page: the value QueryBlockItemService.CreateDefaultDrags uses.
        /// </summary>
        Page = 16,
        ROW = lyt_Row,
        Row = lyt_Row,
        /// <summary>
        /// Row block: the value QueryGlobalBase.PrintExcel and QueryGlobalBase.GetMaxCount use.
        /// </summary>
        rowBlock = 17,
        /// <summary>
        /// Static: the value TrackDataCtrl.InitConditionDrag and TrackDataCtrl.comboBox_SelectedValueChanged use.
        /// </summary>
        Static = 18,
        /// <summary>
        /// Tree: the value ExpModelBuilder.InitSleectitems uses.
        /// </summary>
        Tree = 19,
        /// <summary>
        /// Un show dialog: the value QueryBlockModelManager.CallExecute and QueryBlockModelManager.QueryBlock use.
        /// </summary>
        UnShowDialog = 20,
        /// <summary>
        /// User entities: the value QueryGlobalBase.ChangeModalId uses.
        /// </summary>
        UserEntities = 21,
        COLUMN = lyt_Col,
        SINGLE = Single,
        行布局 = lyt_Row,
        列布局 = lyt_Col,
        条件选择 = lyt_Condition,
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
        /// Not share: the value ImportModalDataSet.GetScriptObjects uses.
        /// </summary>
        NotShare = 3,
        /// <summary>
        /// Share: the value TreeItem.SharePolicy uses.
        /// </summary>
        Share = 4,
    }
}
