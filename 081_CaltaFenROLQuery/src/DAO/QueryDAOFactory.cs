/*
 * A static factory that hands out query and caliber data-access objects through their interfaces.
 * Callers depend only on the IQuery and ICaliber interface types, while the concrete classes come
 * from QueryImpl.DAO. Nothing is cached, so two calls never share state through the returned
 * objects.
 */
using CaltaFen.ROL.QueryImpl.DAO;

namespace CaltaFen.ROL.Query.DAO
{
    /// <summary>
    /// 统计数据访问对象工厂: each call gives a new DAO of the default parameter type.
    /// </summary>
    public class QueryDAOFactory
    {
        public static IQueryModalDAO NewQueryModalDAOInstance()
        {
            return new QueryModalDAO();
        }

        public static IQueryModalGroupDAO NewQueryModalGroupDAOInstance()
        {
            return new QueryModalGroupDAO();
        }

        public static IQueryServiceDAO NewQueryServiceDAOInstance()
        {
            return new QueryServiceDAO();
        }

        public static IQueryBlockDAO NewQueryBlockDAOInstance()
        {
            return new QueryBlockDAO();
        }

        public static IQueryDragDefineDAO NewQueryDragDefineDAOInstance()
        {
            return new QueryDragDefineDAO();
        }

        public static IQueryTitleDefineDAO NewQueryTitleDefineDAOInstance()
        {
            return new QueryTitleDefineDAO();
        }

        public static IQueryLevelDefineDAO NewQueryLevelDefineDAOInstance()
        {
            return new QueryLevelDefineDAO();
        }

        public static IQuerySelectItemDAO NewQuerySelectItemDAOInstance()
        {
            return new QuerySelectItemDAO();
        }

        /// <summary>
        /// Caliber, caliber group and caliber item DAOs are created exactly like the query ones, by
        /// a plain constructor call with no arguments.
        /// </summary>
        public static ICaliberDAO NewCaliberDAOInstance()
        {
            return new CaliberDAO();
        }

        public static ICaliberGroupDAO NewCaliberGroupDAOInstance()
        {
            return new CaliberGroupDAO();
        }

        public static ICaliberItemDAO NewCaliberItemDAOInstance()
        {
            return new CaliberItemDAO();
        }
    }
}
