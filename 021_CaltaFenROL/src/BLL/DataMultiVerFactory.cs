/*
 * Hands out the multi-version data service. Each call builds a new DataMultiVerServices and also
 * stores it in a static field, replacing any earlier one.
 */
namespace CaltaFen.ROL.BLL
{
    public class DataMultiVerFactory
    {
        #region IDataMultiVerServices 数据多版本操作接口
        private static IDataMultiVerServices _dataMultiVerServices = null;

        public static IDataMultiVerServices GetDataMultiVerServiceInstance()
        {
            _dataMultiVerServices =
                new CaltaFen.ROL.BLL.DataMultiVerServices();

            return _dataMultiVerServices;
        }

        #endregion
    }
}
