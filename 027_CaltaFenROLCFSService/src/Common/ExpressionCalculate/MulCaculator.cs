/*
 * Evaluates "*" nodes by multiplying both children; a two-character operation flips the sign of
 * the product.
 */
namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class MulCaculator : ICalculator
    {

        public bool Match(OperateNode node)
        {
            return node.Operation[0] == '*';
        }

        public double Calculate(OperateNode node)
        {
            int sign = node.Operation.Length == 1 ? 1 : -1;
            return node.LeftNode.Calculate() * node.RightNode.Calculate() * sign;
        }

        public int NumCount
        {
            get { return 2; }
        }
    }
}
