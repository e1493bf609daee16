/*
 * Each instance creates a definition-sync data-access object and a publish manager. Both analysis
 * entry points have empty bodies and change nothing.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Library;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.MultiStageDeploy;

using CaltaFen.JavaLib.Xml;

namespace CaltaFen.ROL.Definitions
{
    class DataDefinitionSyn
    {
        DefinitionSyncDAO m_SynDao = new DefinitionSyncDAO();

        /// <summary>
        /// IPublishManager is the plain class declared in this namespace, not an interface, so it
        /// can be constructed with new.
        /// </summary>
        IPublishManager m_PublishManager = new IPublishManager();

        public void ExecAnalyse(DataAreaDefine dataAreaDefine)
        {
           
           
        }

        public void ExecAnalyseTableDefine()
        {


        }
    }
}
