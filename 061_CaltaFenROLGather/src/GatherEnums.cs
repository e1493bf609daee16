
namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 执行器类型，该枚举是为了调用不同的执行过程使用
    /// </summary>
    public enum ExecuterType : int
    {
        /// <summary>
        /// 节点汇总归集
        /// </summary>
        et_NodeGather,
        /// <summary>
        /// 动态查询归集
        /// </summary>
        et_SelGather,
        /// <summary>
        /// 批量查询归集
        /// </summary>
        et_BatchGather,
        /// <summary>
        /// 估值归集
        /// </summary>
        et_Evaluate,
        /// <summary>
        /// 归集上检查执行，执行具备就是验证性质的数据汇总处理
        /// </summary>
        et_Check
    }

    /// <summary>
    /// 归集方向
    /// </summary>
    public enum GatherDirection
    {
        /// <summary>
        /// 从归集表向分组表方向归集
        /// </summary>
        cd_GatherToGroupTable,
        /// <summary>
        /// 从归集表向差集表方向归集
        /// </summary>
        cd_GatherToMinusTable,
        /// <summary>
        /// Cd group to table: the value GatherExecuter.ExecuteGather uses.
        /// </summary>
        cd_GroupToTable = 2,
        /// <summary>
        /// To group: the value NodeGatherCtrl.UI2Condition uses.
        /// </summary>
        ToGroup = 3,
        /// <summary>
        /// To minus: the value NodeGatherCtrl.UI2Condition uses.
        /// </summary>
        ToMinus = 4,
        /// <summary>
        /// Down: the ordinary node gather of the children into the parent (CsDataInputFmlPlugin.PreparaAndGather), to the group table.
        /// </summary>
        Down = cd_GatherToGroupTable, // value chosen here: no source names the member Down stands for
        /// <summary>
        /// Up: the upward gather that CsDataInputFmlPlugin.PreparaAndGather fills the report-type flags for.
        /// </summary>
        Up = 5, // value chosen here: distinct from the other directions
    }
}

namespace CaltaFen.ROL.Collection
{
    /// <summary>
    /// 汇总表的类型
    /// </summary>
    public enum GatherTempletType
    {
        /// <summary>
        /// 浮动汇总表
        /// </summary>
        gtt_FloatGatherTemplet,
        /// <summary>
        /// 固定汇总表
        /// </summary>
        gtt_LotGatherTemplet
    }
    /// <summary>
    /// 汇总期间类型（只有固定表具备该业务）
    /// </summary>
    public enum GatherPeriod
    {
        /// <summary>
        /// 当期汇总，暂时无效
        /// </summary>
        gp_CurMonth,
        /// <summary>
        /// 历史累计总和
        /// </summary>
        gp_AllMonth
    }
}

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 归集功能类型
    /// </summary>
    public enum GatherFuncType
    {
        /// <summary>
        /// 节点归集
        /// </summary>
        gt_NodeGather,
        /// <summary>
        /// 节点检查
        /// </summary>
        gt_NodeCheck,
        /// <summary>
        /// 动态查询归集
        /// </summary>
        gt_SelGather,
        /// <summary>
        /// 批量动态查询归集
        /// </summary>
        gt_BatchSelGather,
        /// <summary>
        /// 估值归集
        /// </summary>
        gt_EvaluateValue,
        /// <summary>
        /// 批量归集
        /// </summary>
        gt_BatchGather,
    }

    #region 归集内部使用的枚举

    /// <summary>
    /// Picks which float-table build path to use.
    /// </summary>
    enum GatherTypeEnum
    {
        /// <summary>
        /// 分类
        /// </summary>
        fg_Classify,
        /// <summary>
        /// 罗列
        /// </summary>
        fg_List,
        /// <summary>
        /// 计算
        /// </summary>
        fg_Calc,
        /// <summary>
        /// 层级中的分类
        /// </summary>
        fg_LevelClassify,
        /// <summary>
        /// 层级中的罗列
        /// </summary>
        fg_LevelList,
        /// <summary>
        /// Used when nothing more specific applies.
        /// </summary>
        fg_Default,
        /// <summary>
        /// Marks a table that takes no gather.
        /// </summary>
        fg_None
    }
    #endregion
}
