using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// SQL pieces that differ between the databases (parameter token, dates, sequences, the
    /// current time), written for the database of the context's connection.
    /// </summary>
    public class DatabaseHelper
    {
        private readonly IContext _context;

        public DatabaseHelper(IContext context)
        {
            _context = context;
        }

        private DatabaseType DatabaseType
        {
            get { return _context.Dao.DatabaseType; }
        }

        /// <summary>The prefix of a bound parameter's name in SQL text (":" or "@"...).</summary>
        public string ParameterToken
        {
            get { return _context.Dao.DatabaseParameterToken; }
        }

        /// <summary>The SQL expression of the database's current date and time.</summary>
        public string DataBaseTimestamp
        {
            get
            {
                switch (DatabaseType)
                {
                    case DatabaseType.Oracle:
                        return "systimestamp";
                    case DatabaseType.SqlServer:
                        return "sysdatetime()";
                    case DatabaseType.MySql:
                    case DatabaseType.Sqlite:
                        return "current_timestamp";
                    default:
                        throw new DatabaseException(string.Format("不支持的数据库类型{0}", DatabaseType));
                }
            }
        }

        /// <summary>
        /// The SQL that turns date text in the given form into a date. value is a bound
        /// parameter's placeholder when isParameter is true, else the date text itself, which is
        /// put in quotes.
        /// </summary>
        public string ToDateSql(string value, DateFormatString format, bool isParameter)
        {
            string text = isParameter ? value : "'" + (value ?? string.Empty).Replace("'", "''") + "'";
            bool toSecond = format == DateFormatString.YearToSecond;
            switch (DatabaseType)
            {
                case DatabaseType.Oracle:
                    return string.Format("to_date({0}, '{1}')", text, toSecond ? "yyyy-mm-dd hh24:mi:ss" : "yyyy-mm-dd");
                case DatabaseType.SqlServer:
                    // Style 120 reads yyyy-mm-dd hh:mi:ss and its date part alone.
                    return string.Format("convert(datetime, {0}, 120)", text);
                case DatabaseType.MySql:
                    return string.Format("str_to_date({0}, '{1}')", text, toSecond ? "%Y-%m-%d %H:%i:%s" : "%Y-%m-%d");
                case DatabaseType.Sqlite:
                    return string.Format(toSecond ? "datetime({0})" : "date({0})", text);
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", DatabaseType));
            }
        }

        /// <summary>The name of the sequence that numbers the rows of a table (or key): SEQ_name.</summary>
        public string GetSequenceName(string name)
        {
            return "SEQ_" + name;
        }

        /// <summary>The SQL expression of the next value of the sequence SEQ_name.</summary>
        public string GetNextSequenceValueSql(string name)
        {
            return GetNextSequenceValueSqlBySeqName(GetSequenceName(name));
        }

        /// <summary>The SQL expression of the next value of the sequence.</summary>
        public string GetNextSequenceValueSqlBySeqName(string sequenceName)
        {
            switch (DatabaseType)
            {
                case DatabaseType.Oracle:
                    return sequenceName + ".nextval";
                case DatabaseType.SqlServer:
                    return "next value for " + sequenceName;
                case DatabaseType.MySql:
                    return "nextval(" + sequenceName + ")";
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", DatabaseType));
            }
        }

        /// <summary>The SQL expression of the current value of the sequence SEQ_name.</summary>
        public string GetCurrentSequenceValueSql(string name)
        {
            return GetCurrentSequenceValueSqlSeqName(GetSequenceName(name));
        }

        /// <summary>The SQL expression of the current value of the sequence.</summary>
        public string GetCurrentSequenceValueSqlSeqName(string sequenceName)
        {
            switch (DatabaseType)
            {
                case DatabaseType.Oracle:
                    return sequenceName + ".currval";
                case DatabaseType.SqlServer:
                    return "(select current_value from sys.sequences where name = '" + sequenceName.Replace("'", "''") + "')";
                case DatabaseType.MySql:
                    return "lastval(" + sequenceName + ")";
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", DatabaseType));
            }
        }
    }
}
