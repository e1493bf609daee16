/*
 * Mutable holder of a dimension's column index, integer data-type code and value index.
 */
using com.miletra.expression.query;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    internal class DimensionInfo
    {
        public int ColIndex;
        public int DataType;
        public int DimValueIndex;
    }
}
