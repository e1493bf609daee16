/*
 * Query filter for system logs read by SystemLogCache: rowStart and rowEnd bound the page window,
 * IsLoad selects the full list, and a non-empty FindContent together with CacheType Search selects
 * the search list.
 */
using CaltaFen.Framework.Caching;
using CaltaFen.Framework.Objects;
using CaltaFen.Nep;
using CaltaFen.Nep.DataAccess.SqlClient;



namespace CaltaFen.ROL.Definitions
{
    public class LogCondition:ISystemLogCondition
    {
        public string User { get; set; }
        public string LogType { get; set; }
        public string ParentModule { get; set; }
        public string ComputerName { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string SortColumn { get; set; }
        public string SortType { get; set; }
        public bool SetDataFlag { get; set; }
        public string FindContent { get; set; }

        public string CurrentTask { get; set; }
        public string CurrentDataArea { get; set; }
        public int rowStart { get; set; }
        public int rowEnd { get; set; }
        public bool IsLoad { get; set; }
        private LogCacheType _cacheType { get; set; }
        public LogCacheType CacheType
        {
            get { return _cacheType; }
            set
            {
                // Keeps the old value in PreCache before replacing it, so PreCache always holds
                // the type from before the latest assignment; setting Search twice leaves both
                // equal to Search.
                PreCache = _cacheType;
                _cacheType = value;
            }
        }
        public LogCacheType PreCache { get; set; }
    }
}
