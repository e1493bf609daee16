/*
 * Evaluates "/" nodes. The divisor is LeftNode, the operand written second, so "6/3" has children
 * [3,6] and gives 6/3=2.
 */
using System;

namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class DivCaculator : ICalculator
    {
        public bool Match(OperateNode node)
        {
            return node.Operation[0] == '/';
        }

        public double Calculate(OperateNode node)
        {
            // Throws when the divisor evaluates to 0 instead of returning infinity or NaN. The
            // divisor is evaluated twice, once here and once below.
            if (node.LeftNode.Calculate().Equals(0))
            {
                throw new Exception("除数不能为0");
            }

            int sign = node.Operation.Length == 1 ? 1 : -1;
            return node.RightNode.Calculate() / node.LeftNode.Calculate() * sign;
        }

        public int NumCount
        {
            get { return 2; }
        }
    }
}
