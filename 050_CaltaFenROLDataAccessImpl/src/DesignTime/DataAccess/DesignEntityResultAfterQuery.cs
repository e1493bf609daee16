/*
 * Wraps a query helper whose query has already been executed. The constructor rejects a null
 * helper and any helper whose IsExcuteQuery flag is false, so holders can rely on query results.
 */
using System;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess {
    /// <summary>
    /// DesignEntityResultAfterQuery的摘要说明。
    /// </summary>
    internal class DesignEntityResultAfterQuery {
        internal readonly DesignEntityQueryHelper _entityQueryHelper;

        public DesignEntityResultAfterQuery(DesignEntityQueryHelper entityQueryHelper) {
            if (entityQueryHelper == null)
                throw new ArgumentNullException("entityQueryHelper");

            if (!entityQueryHelper.IsExcuteQuery)
                throw new ArgumentException("未进行查询操作，或者查询的数据集不合法", "entityQueryHelper");

            _entityQueryHelper = entityQueryHelper;
        }
    }
}
