/*
 * Converts int, float and currency values reached by the expression library's data visitor into
 * scaled AbstractData, using the divisor, fraction digits and manner from an AmountConversionInfo
 * passed as the user object. Instance lazily creates one shared default visitor, and its three
 * callbacks pass the value to the manner's Do extension.
 */
using com.miletra.expression.data;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 数额转换的数据访问者。
    /// </summary>
    public abstract class AmountConversionDataVisitor : IDataVisitor<AbstractData, AmountConversionInfo>
    {
        #region Instance

        private static volatile AmountConversionDataVisitor _visitor;

        public static AmountConversionDataVisitor Instance()
        {
            // Reads the volatile field once, so the null check and the return use the same
            // reference.
            var localVisitor = _visitor;

            if (localVisitor == null)
            {
                localVisitor = new DefaultAmountConversionDataVisitor();
                _visitor = localVisitor;
            }

            return localVisitor;
        }

        #endregion

        public abstract AbstractData OnInt(int value, AmountConversionInfo userObj);

        public abstract AbstractData OnFloat(double value, AmountConversionInfo userObj);

        public abstract AbstractData OnCurrency(decimal value, AmountConversionInfo userObj);

        #region 访问者的实现

        private class DefaultAmountConversionDataVisitor : AmountConversionDataVisitor
        {
            public override AbstractData OnInt(int value, AmountConversionInfo userObj)
            {
                // The int is widened to double and takes the double path. For example, 12345 with
                // divisor 100 and 2 digits gives 123.45.
                return AbstractData.valueOf(userObj.Manner.Do((double)value, userObj));
            }

            public override AbstractData OnFloat(double value, AmountConversionInfo userObj)
            {
                return AbstractData.valueOf(userObj.Manner.Do(value, userObj));
            }

            public override AbstractData OnCurrency(decimal value, AmountConversionInfo userObj)
            {
                return AbstractData.valueOf(userObj.Manner.Do(value, userObj));
            }
        }

        #endregion
    }
}
