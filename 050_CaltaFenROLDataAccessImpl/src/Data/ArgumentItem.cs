/*
 * Plain data holder for an argument's position, name, field type and period modifier.
 */
using com.miletra.expression.query;
using com.miletra.period;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    public class ArgumentItem
    {
        public int Index;
        public FieldType DataType;
        public string Name;
        public PeriodModifier PeriodSign;
    }
}
