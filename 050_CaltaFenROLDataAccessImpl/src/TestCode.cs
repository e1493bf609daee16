/*
 * Runs a manual check of entity queries: it loads entity view 11, reads all default rows without
 * authority filtering, and prints the caption of the row whose entity key is "110000".
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.Impl
{
    class TestCode
    {
        IContext _testContext;

        public TestCode()
        {
            // Uses the application's current context for both building and running the query.
            _testContext = AppUtils.CurrentContext;
        }

        public void TestEntityQuery()
        {
            //定义查询实体视图
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewController = manager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = entityViewController.QueryEntityView(11);
            //
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(_testContext);
            entityQuery.EntityView = entityViewDefine;
            entityQuery.LoadMode = EntityLoadMode.AllDefaultRows;
            // Authority filtering is turned off so the check sees every default row whatever the
            // current user's rights.
            entityQuery.FilterRowByAuthority = false;
            //
            IEntityTable tbl = entityQuery.ExecuteReader(_testContext);
            Console.WriteLine(tbl.FindByEntityKey("110000").RowCaption);
        }

    }
}
