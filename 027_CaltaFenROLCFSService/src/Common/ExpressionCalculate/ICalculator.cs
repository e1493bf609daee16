namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    /// <summary>
    /// 算法接口
    /// </summary>
    public interface ICalculator
    {
        /// <summary>
        /// 匹配节点
        /// </summary>
        /// <param name="node">节点</param>
        /// <returns>是否匹配该节点</returns>
        bool Match(OperateNode node);
        /// <summary>
        /// 算法
        /// </summary>
        /// <param name="node">节点</param>
        /// <returns>计算结果</returns>
        double Calculate(OperateNode node);

        /// <summary>
        /// 数量
        /// </summary>
        int NumCount { get; }

    }
}
