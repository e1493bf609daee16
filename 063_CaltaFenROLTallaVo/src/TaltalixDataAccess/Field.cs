/*
 * Describes a table column by name and DbType and checks, before a value is bound, that the
 * value's CLR type matches that DbType.
 */
using System;
using System.Data;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{
    public class Field
    {
        internal string Name { get; private set; }
        internal DbType Type { get; private set; }

        /// <summary>
        /// The constructor is internal, so fields are created only inside this assembly, and Name
        /// and Type cannot change afterwards.
        /// </summary>
        internal Field(string name, DbType type)
        {
            Name = name;
            Type = type;
        }
        /// <summary>
        /// 检查提供的值是否符合数据库支持的范围
        /// </summary>
        public bool CheckParamType(object value)
        {
            // Matching is by exact CLR type through is, with no conversion: an Int32 field given
            // 5L (an Int64) returns false, and null fails every case except Binary and String.
            switch (Type)
            {
                case DbType.Binary:
                    if (value == null)
                    {
                        return true;
                    }
                    return (value is Byte[]);
                case DbType.Boolean:
                    return (value is Boolean);
                case DbType.Byte:
                    return (value is Byte);
                case DbType.Currency:
                    // Currency accepts Double, Int32 or Int64, but not Decimal.
                    return (value is Double || value is Int32 || value is Int64);
                // Date, DateTime, DateTime2 and Time all require a DateTime value.
                case DbType.Date:
                    return (value is DateTime);
                case DbType.DateTime:
                    return (value is DateTime);
                case DbType.DateTime2:
                    return (value is DateTime);
                case DbType.Double:
                    return (value is Double);
                case DbType.Int16:
                    return (value is Int16);
                case DbType.Int32:
                    return (value is Int32);
                case DbType.Int64:
                    return (value is Int64);
                case DbType.Time:
                    return (value is DateTime);
                case DbType.UInt16:
                    return (value is UInt16);
                case DbType.UInt32:
                    return (value is UInt32);
                case DbType.UInt64:
                    return (value is UInt64);
                case DbType.String:
                    if (value == null)
                    {
                        return true; // 要在插入数据库之前，将null转换为空字符串，否则数据库会报错
                    }
                    return (value is String);
                // AnsiString, DateTimeOffset and every DbType not listed above, such as Decimal or
                // Guid, throw NotSupportedException rather than returning false.
                case DbType.AnsiString:
                case DbType.DateTimeOffset:
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
