/*
 * Evaluates "+" nodes. Because the decoder stores the later-written operand first, "1+2" becomes
 * children [2,1] and gives 1*2+1=3.
 */
namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class AddCaculator : ICalculator
    {
        public bool Match(OperateNode node)
        {
            return node.Operation[0] == '+';
        }

        public double Calculate(OperateNode node)
        {
            int sign = node.Operation.Length == 1 ? 1 : -1;
            return sign * node.LeftNode.Calculate() + node.RightNode.Calculate();
        }

        public int NumCount
        {
            get { return 2; }
        }
    }
}
