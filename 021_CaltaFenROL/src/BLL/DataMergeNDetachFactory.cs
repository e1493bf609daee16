/*
 * Each call builds a new DataMergeNDetachService from the given context and returns it. Callers
 * that want one service across several calls must keep the returned instance themselves.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Class DataMergeNDetachFactory 的工厂类,供调用者方便地获取某个实现类的工具类。
    /// </summary>
    public class DataMergeNDetachFactory
    {
        #region "IDataMergeNDetach"

        /// <summary>
        /// Field _dataMergeNDetachService
        /// </summary>
        private static IDataMergeNDetachService _dataMergeNDetachService;


        /// <summary>
        /// Method GetDataMergeNDetachService
        /// </summary>
        public static IDataMergeNDetachService GetDataMergeNDetachService(IContext rolContext)
        {
            // A new service is built on every call, so separate calls never share one instance.
            IDataMergeNDetachService dataMergeNDetachService = new DataMergeNDetachService(rolContext);
            DataMergeNDetachFactory._dataMergeNDetachService = dataMergeNDetachService;
            return dataMergeNDetachService;
        }
        #endregion

    }
}
