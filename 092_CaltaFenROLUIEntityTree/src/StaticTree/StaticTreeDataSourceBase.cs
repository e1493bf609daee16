/*
 * Loads an entity table for a static tree by building an entity query from the view definition,
 * authority filter, operation and version date, then running it. The constructor does all loading,
 * and the property hands out the result. The data source owns the table, so disposing it disposes
 * the table.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using System;

namespace CaltaFen.ROL.UI.EntityTree.StaticTree
{
    public class StaticTreeDataSourceBase : IDisposable
    {
        private IEntityTable _table;
        public IEntityTable IEntityTable
        {
            get { return _table; }
        }
        public StaticTreeDataSourceBase(IContext context, EntityViewDefine entityViewDefine, string versionDate, bool filterRowsByAuthority, int operation)
        {
            _table = GetEntityTable(context, entityViewDefine, versionDate, filterRowsByAuthority, operation);
        }

        private static IEntityTable GetEntityTable(IContext context, EntityViewDefine entityViewDefine, string aVersionTime, bool filterRowByAuthority, int operation)
        {
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.FilterRowByAuthority = filterRowByAuthority;
            entityQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
            DateTime dateTime;

            // A null or empty version falls back to the all-versions date, formatted as
            // yyyy-MM-dd.
            if (string.IsNullOrEmpty(aVersionTime))
                aVersionTime = TableDefine.DateVersionForAll.ToString("yyyy-MM-dd");

            // A parseable result becomes the query's version date; otherwise the raw string is
            // passed as the "时期" master key.
            if (DateTime.TryParse(StaticTreeCacheManager.GetBJTimeBystrTimeString(aVersionTime), out dateTime))
                entityQuery.QueryVersionDate = dateTime;
            else
                entityQuery.MasterKeys["时期"] = aVersionTime;
            entityQuery.AuthorityOperations = operation;
            entityQuery.LoadMode = EntityLoadMode.All;
            entityQuery.EntityView = entityViewDefine;
            var entityTable = entityQuery.ExecuteReader(context);
            // Runs before returning so callers receive a table whose tree is already built.
            entityTable.BuildFullTree();

            return entityTable;
        }

        #region IDisposable 成员

        public void Dispose()
        {
            _table.Dispose();
        }

        #endregion
    }
}
