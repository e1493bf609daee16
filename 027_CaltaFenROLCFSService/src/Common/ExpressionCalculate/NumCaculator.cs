/*
 * Evaluates number leaves by parsing their text with double.Parse, using the current culture's
 * decimal separator.
 */
namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class NumCaculator : ICalculator
    {

        public bool Match(OperateNode node)
        {
            return node.NodeType == NodeType.Number;
        }

        public double Calculate(OperateNode node)
        {
            return double.Parse(node.Operation);
        }

        public int NumCount
        {
            get { return 0; }
        }
    }
}
