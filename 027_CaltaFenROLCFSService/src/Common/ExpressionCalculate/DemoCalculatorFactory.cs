/*
 * Supplies the calculator for each node by testing a fixed list of calculators in order.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class DemoCalculatorFactory : ICalculatorFactory
    {
        private List<ICalculator> _allCalculators = new List<ICalculator>();

        public DemoCalculatorFactory()
        {
            // Order matters because the first matching calculator wins. NotCaculator checks for
            // exactly "~", while RoundCaculator takes every function node, whatever its name.
            _allCalculators.Add(new NotCaculator());
            _allCalculators.Add(new AddCaculator());
            _allCalculators.Add(new SubCaculator());
            _allCalculators.Add(new MulCaculator());
            _allCalculators.Add(new DivCaculator());
            _allCalculators.Add(new NumCaculator());
            _allCalculators.Add(new ParamCaculator());
            _allCalculators.Add(new RoundCaculator());
        }

        public ICalculator CreateCalculator(OperateNode node)
        {
            foreach (ICalculator cal in _allCalculators)
            {
                if (cal.Match(node))
                {
                    return cal;
                }
            }

            // Returns null when nothing matches, and OperateNode.Calculate turns that into an
            // exception.
            return null;
        }
    }
}
