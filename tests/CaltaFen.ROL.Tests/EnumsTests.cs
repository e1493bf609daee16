using System.Data;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.Definitions;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Enum members (part 056's FieldType) through part 049's ROLConvert tables.
    /// </summary>
    public class EnumsTests
    {
        [Fact]
        public void RolConvertMapsFieldTypesToDbAndExpressionTypesAndBack()
        {
            Assert.Equal(DbType.Double, ROLConvert.ToDbType(FieldType.FT_FLOAT));
            Assert.Equal(DbType.Binary, ROLConvert.ToDbType(FieldType.FIELDTYPE_FILE));
            Assert.Equal(DbType.Decimal, ROLConvert.ToDbType(FieldType.FIELDTYPE_ACCURATE));
            Assert.Equal(32, ROLConvert.ToExprssionType(FieldType.FIELDTYPE_FMT_STRING));
            Assert.Equal(FieldType.FIELDTYPE_ACCURATE, ROLConvert.ToFieldType(37));
            Assert.Equal(FieldType.ft_Picture, ROLConvert.ToFieldType(32));
            Assert.Equal(FieldType.ft_String, ROLConvert.ToFieldType(2));
            // Text has no entry in the tables: the conversion refuses it.
            Assert.Throws<com.miletra.expression.data.DataTypeError>(() => ROLConvert.ToDbType(FieldType.ft_Text));
        }
    }
}
