using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Log severity levels; values start at 1, so a default value of 0 matches none of them.
    /// </summary>
    public enum LogType
    {
        Warming = 1,
        Error = 2,
        Info = 3,
        Success = 4,
        /// <summary>
        /// config error (ConfigureDlg.ascx)
        /// </summary>
        CONFIG_ERROR = 5,
        /// <summary>
        /// config success (ConfigureDlg.ascx)
        /// </summary>
        CONFIG_SUCCESS = 6,
        /// <summary>
        /// definfo none (ConfigureDlg.ascx)
        /// </summary>
        DEFINFO_NONE = 7,
        /// <summary>
        /// warn (index.ascx)
        /// </summary>
        Warn = 8,
    }
}
