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
        SelectList = 10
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
        SameAsField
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
        qha_Scatter = 8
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
        Single = 4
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
        Not = 2  
    }
}
