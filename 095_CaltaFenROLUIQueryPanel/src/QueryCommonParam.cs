/*
 * Collects string and char constants that the query panel uses as shared keys, block type names,
 * toolbar target names and base URLs, so every user reads one value. DefaultPanelBtnsProvider
 * switches on BlockEditor_Grid, BlockEditor_Chart and BlockEditor_Text. Changing those values
 * changes which title buttons a block type is matched to.
 */
namespace CaltaFen.ROL.UI.QueryPanel
{
    /// <summary>
    /// Holds only const members, which the compiler copies into each caller, so a changed value
    /// reaches another assembly only after that assembly is rebuilt.
    /// </summary>
    public class QueryCommonParam
    {

        public const string EntityViewID = "EntityViewID";

        //当前操作的模型
        public const string Model_Global = "Global";

        //拖拽字段键
        public const string DRAGFIELD = "dragfield";
        //字段取值键
        public const string FIELDVALUE = "dragvalue";

        //步骤Guid
        public const string GuidStep = "Step";
        //周期时期Guid
        public const string GuidTaskPeriod = "TaskPeriod";
        //周期Guid
        public const string GuidPeriod = "Period";
        //周期项Guid
        public const string GuidPeriodItem = "PeriodItem";
        //当前步骤
        public const string CurrentStep = "CurrentStep";
        //模型组Guid
        public const string GuidModalGroup = "ModalGroup";

        //查询服务域名
        public const string Domain = "Query";

        //存储工具条数据对象的
        public const string Model_Toolbar = "Toolbar";



        //存储编辑操作块模型对象块类型的编辑器
        public const string Model_BlockEditor = "BlockEditor";

        //默认来源区域
        public const string Toolbar_Target_Default = "default";
        //表单1
        public const string Toolbar_Target_Form1 = "form";
        //来自可视块中的
        public const string Toolbar_Target_Block = "block";
        //来自可视块中的标题
        public const string Toolbar_Target_Title = "title";


        //表格块类型
        public const string BlockEditor_Grid = "grid";
        //图表块类型
        public const string BlockEditor_Chart = "chart";
        //文字块类型
        public const string BlockEditor_Text = "text";
        //打印块类型
        public const string BlockEditor_Print = "Print";
        //打印预览块类型
        public const string BlockEditor_PrintView = "PrintView";

        //存储查询服务对象（一个步骤一个查询服务）
        public const string Model_QueryService = "QueryService";

        //块url基路径
        public const string BlockBaseUrl = "~/Modules/Query/QueryPanel/Blocks/";
        //网格表操作块基路径
        public const string GridOneUrl = "~/Modules/CaltaFen/GridOne/";

        //引用字段分隔符
        public const char RefFieldSplit = ',';

        //查看字段信息
        public const string FieldInfor = "FieldInfor";
        //字段取值
        public const string FieldValue = "FieldValue";
        //查看字段注意事项
        public const string Field_Caution = "fieldcaution";
        //查询区域的拖拽集合
        public const string QueryBlockDrags = "QueryBlockDrags";

        /// <summary>
        /// Its value equals its own name, as with EntityViewID. The block type values mix
        /// lower-case grid, chart and text with capitalized Print and PrintView, and a switch on
        /// strings matches them case-sensitively.
        /// </summary>
        public const string BlockDragID = "BlockDragID";

    }
}
