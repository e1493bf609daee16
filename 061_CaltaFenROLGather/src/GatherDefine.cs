
namespace CaltaFen.ROL.Gather
{
    #region 归集事件相关接口

    /// <summary>
    /// 归集进度事件处理函数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="arg"></param>
    public delegate void GatheredEventHandler(object sender, GatherEventArg arg);

    /// <summary>
    /// 开始归集和归集结束事件绑定
    /// </summary>
    public interface IGatherEventBinding
    {
        /// <summary>
        /// 开始归集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        void BeforeTableGathered(object sender, GatherEventArg arg);
        /// <summary>
        /// 结束归集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        void AfterTableGathered(object sender, GatherEventArg arg);
    }

    #endregion

    #region 汇总扩展接口

    /// <summary>
    /// 汇总接口绑定，可以用于实现在归集前和归集后的过程绑定处理事件接口
    /// </summary>
    public interface IGatherFuncBinding
    {
        /// <summary>
        /// Runs before the gather process starts.
        /// </summary>
        void BeforeGathered(object sender, GatherArg arg);
        /// <summary>
        /// Runs after the gather process ends.
        /// </summary>
        void AfterGathered(object sender, GatherArg arg);
    }

    #endregion

    #region 生成SQL相关

    /// <summary>
    /// Each method returns the SQL statements for one kind of table, in the order they must run.
    /// </summary>
    interface ISqlGenerater
    {
        /// <summary>
        /// 设置或者获取汇总最大支持的字段数量
        /// </summary>
        int MaxsFieldSupport { get; set; }
        /// <summary>
        /// 企业固定表归集语句
        /// </summary>
        /// <param name="gtTable">业务表结构信息</param>
        /// <param name="periodsValue">业务期间值</param>
        /// <returns>固定表归集语句</returns>
        string[] BuildFixTableSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue);
        /// <summary>
        /// 企业浮动表归集语句
        /// </summary>
        /// <param name="gtTable">业务表结构信息</param>
        /// <param name="periodsValue">业务期间值</param>
        /// <returns>浮动表归集语句</returns>
        string[] BuildFloatClassifySql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue);
        /// <summary>
        /// Statements for float tables whose figures are computed.
        /// </summary>
        string[] BuildFloatCalcSql(GatherTableInfo gtTable, GatherAssistantTable assTable, string periodsValue);
        /// <summary>
        /// Statements for float tables whose rows are listed one by one, not grouped.
        /// </summary>
        string[] BuildFloatListSql(GatherTableInfo gtTable,GatherAssistantTable assTable,string periodsValue);
        /// <summary>
        /// Statements for classify gathering within a level hierarchy.
        /// </summary>
        string[] BuildFloatLevelClassifySql(GatherTableInfo gtTable,GatherAssistantTable assTable,string periodsValue);
        /// <summary>
        /// Statements for list gathering within a level hierarchy.
        /// </summary>
        string[] BuildFloatLevelListSql(GatherTableInfo gtTable,GatherAssistantTable assTable,string periodsValue);
    }

    #endregion
}
