/*
 * Evaluates any function node as Math.Round(first argument, digits). The digits argument is the
 * last one written, so it is LeftNode.
 */
using System;

namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class RoundCaculator : ICalculator
    {

        public bool Match(OperateNode node)
        {
            return node.NodeType == NodeType.Formula;
        }

        public double Calculate(OperateNode node)
        {
            
            // The digits are truncated to int, so 1.9 means 1 digit. Math.Round rounds halves to
            // even by default, so round(2.5,0) gives 2.
            if(((int)node.LeftNode.Calculate())<0)
            {
                throw new Exception("保留小数位长度不能小于0");
            }
            

            return Math.Round(node.RightNode.Calculate(), (int)node.LeftNode.Calculate());
        }

        public int NumCount
        {
            get { return 2; }
        }
    }
}
