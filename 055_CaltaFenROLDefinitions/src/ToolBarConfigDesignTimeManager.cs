/*
 * Design-time toolbar configuration manager that only creates a ToolBarConfigDAO in its
 * constructor and defines no other members.
 */
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    public class ToolBarConfigDesignTimeManager : IToolBarConfigDesignTimeController
    {
        /// <summary>
        /// DAO接口
        /// </summary>
        private IToolBarConfigDAO m_configDAO;
        public ToolBarConfigDesignTimeManager()
        {
            m_configDAO = new ToolBarConfigDAO();
        }
    }
}
