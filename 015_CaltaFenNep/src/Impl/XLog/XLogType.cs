/*
 * A closed set of log levels. Each level is a shared instance whose four-letter code is written
 * into every record, and the private constructor allows no others.
 */
namespace CaltaFen.Nep.Impl.XLog
{
    internal sealed class XLogType
    {
        #region Constructors
        private XLogType(string code)
        {
            this.Code = code;
        }
        #endregion

        #region Fields
        internal readonly string Code;
        #endregion

        #region Properties
        internal static readonly XLogType Information = new XLogType("INFO");

        internal static readonly XLogType Warning = new XLogType("WARN");

        internal static readonly XLogType Error = new XLogType("ERRR");
        #endregion
    }
}
