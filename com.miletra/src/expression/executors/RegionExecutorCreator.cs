using com.miletra.expression.common;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 为一个数据区域建立区域执行器：主维度与区域逐行展开的维度。
    /// </summary>
    public delegate RegionExecutor RegionExecutorCreator(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet openDimensions);
}
