/*
 * Evaluates "-" nodes as RightNode minus LeftNode. "5-3" gives 5-3=2, and "-~" flips the
 * subtrahend's sign.
 */
namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class SubCaculator : ICalculator
    {
        public bool Match(OperateNode node)
        {
            return node.Operation[0] == '-';
        }

        public double Calculate(OperateNode node)
        {
            int sign = node.Operation.Length == 1 ? 1 : -1;
            return node.RightNode.Calculate() - sign * node.LeftNode.Calculate();
        }

        public int NumCount
        {
            get { return 2; }
        }
    }
}
