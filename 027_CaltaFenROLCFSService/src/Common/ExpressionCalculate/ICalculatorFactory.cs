namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    /// <summary>
    /// 算法工厂接口
    /// </summary>
    public interface ICalculatorFactory
    {
        /// <summary>
        /// 根据节点创建算法
        /// </summary>
        /// <param name="node">节点</param>
        /// <returns>算法</returns>
        ICalculator CreateCalculator(OperateNode node);
    }
}
