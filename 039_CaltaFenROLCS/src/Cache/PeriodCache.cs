using System.Collections.Generic;

namespace CaltaFen.ROL.CS.Cache
{
    /// <summary>
    /// The items the period cache model (ModelNPeriodCache) exchanges with the client's
    /// PeriodCacheCtrl, which names this type as its provider; the names are those of
    /// ModelConst.PeriodCacheProviderConst.
    /// </summary>
    public class PeriodCache
    {
        public int TaskId { get; set; }

        public string[][] Periods { get; set; }

        public List<string[][]> AllPeriods { get; set; }

        public Dictionary<int, string> DimensionNames { get; set; }
    }
}
