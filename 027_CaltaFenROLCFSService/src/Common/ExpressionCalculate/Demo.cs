/*
 * Decodes an expression with DemoCalculatorFactory and evaluates the tree. For example,
 * Test("1+2*3") returns 7 and Test("round(3.14159,2)") returns 3.14.
 */
namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class Demo
    {
        public static double Test(string expression)
        {
            DemoCalculatorFactory factory = new DemoCalculatorFactory();

            ExpressionDecoder decoder = new ExpressionDecoder(factory);
            OperateNode root = decoder.Decode(expression);

            return root.Calculate();
        }
    }
}
