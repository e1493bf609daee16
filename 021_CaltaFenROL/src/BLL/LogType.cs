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
        CONFIG_ERROR = Error,
        CONFIG_SUCCESS = Success,
        /// <summary>
        /// Definfo none: the value ConfigureModel.UpConfigFileComplete and ConfigureModel.GetConfigInfoByImportFile use.
        /// </summary>
        DEFINFO_NONE = 5,
        /// <summary>
        /// Warn: the value DefaultModel.Import and AnalysisImportManager.DoImport use.
        /// </summary>
        Warn = 6,
    }
}
