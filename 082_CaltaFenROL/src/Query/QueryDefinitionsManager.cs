/*
 * Hands out lazily created controllers for query design, runtime queries and runtime parameters.
 * Each one is cached in a field, so repeated Get calls return the same instance until the matching
 * Release method clears it. It also creates the query tables and sequences together with the
 * shared notice tables and sequences.
 */
namespace CaltaFen.ROL.Query
{
    public class QueryDefinitionsManager : IQueryDefinitionsManager
    {
        private IDesignTimeQueryController m_DesignController;
        private IRunTimeQueryController m_RunController;
        private IRunTimeQueryController m_AuthRunController;
        private IQueryParaController m_RunParaController;

        #region IQueryDefinitionsManager 成员

        public IDesignTimeQueryController GetDesignTimeQueryController()
        {
            // Created only on first request. After ReleaseDesignController, the next call builds a
            // fresh controller, which in turn obtains new DAOs.
            if (m_DesignController == null)
            {
                m_DesignController = new DesignTimeQueryController();
            }
            return m_DesignController;
        }

        public IRunTimeQueryController GetRuntimeQueryController()
        {
            if (this.m_RunController == null)
            {
                this.m_RunController = new RunTimeQueryController();
            }
            return this.m_RunController;
        }

        public void ReleaseDesignController()
        {
            this.m_DesignController = null;
        }

        public void ReleaseRunController()
        {
            this.m_RunController = null;
            // The parameter controller is cleared here as well, so after a runtime release
            // GetRuntimeParaController also creates a new instance.
            this.m_RunParaController = null;
        }

        #endregion

        #region IQueryDefinitionsManager 成员

        /// <summary>
        /// 创建所有数据表
        /// </summary>
        public void CreateAllQueryTable()
        {
            // One call sets up both the query tables and the shared notice tables, so callers need
            // not create the notice tables separately.
            QueryTableProvider.CreateAllQueryTable();
            //创建公用表
            ROL.PortalIndexModules.NoticeTableProvider.CreateAllCharacterNoticeTable();
        }

        public void CreateAllQuerySequence()
        {
            QueryTableProvider.CreateAllSequence();
            //创建公用序列
            ROL.PortalIndexModules.NoticeTableProvider.CreateAllSequence();
        }

        #endregion

        #region IQueryDefinitionsManager 成员


        public IQueryParaController GetRuntimeParaController()
        {
            if (this.m_RunParaController == null)
            {
                this.m_RunParaController = new QueryParaController();
            }
            return this.m_RunParaController;
        }
        #endregion
    }
}
