/*
 * Evaluates "[value]" param nodes by stripping the brackets and parsing the inner text as a
 * double.
 */
namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class ParamCaculator : ICalculator
    {
        public bool Match(OperateNode node)
        {
            return node.Operation[0] == '[';
        }
        public double Calculate(OperateNode node)
        {
            return double.Parse(node.Operation.Substring(1, node.Operation.Length - 2));//去掉两边的括号
        }
        

        public int NumCount
        {
            get { return 0; }
        }
    }
}
