/*
 * Holds a module button DAO created in its constructor and exposes no other members.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    public class ToolBarConfigDesignTimeManager : IToolBarConfigDesignTimeController
    {
        private IModuleButtonConfigDAO m_configDAO;

        #region IToolBarConfigDesignTimeController Members

        public ToolBarConfigDesignTimeManager() {
            //基础功能
            m_configDAO =new ModuleButtonConfigDAO();
        }

        #endregion
    }
}
