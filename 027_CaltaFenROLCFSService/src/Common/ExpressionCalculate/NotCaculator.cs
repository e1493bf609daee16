/*
 * Evaluates the unary "~" node that the decoder creates for a leading minus, negating its only
 * child.
 */
namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class NotCaculator : ICalculator
    {
        public bool Match(OperateNode node)
        {
            return node.Operation == "~";
        }

        public double Calculate(OperateNode node)
        {
            return -1 * node.LeftNode.Calculate();
        }

        public int NumCount
        {
            get { return 1; }
        }
    }
}
