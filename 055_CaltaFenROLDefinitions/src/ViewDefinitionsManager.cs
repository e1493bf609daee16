/*
 * Hands out one design-time and one run-time view controller, each created lazily on its first
 * request and reused by the same manager until released. Creation checks for null, locks the
 * manager, and checks again, so a controller is built inside the lock and skipped when another
 * caller already made it.
 */
namespace CaltaFen.ROL.Definitions
{
    ///<summary>
    /// 视图元数据定义管理器,所有操作视图元数据的操作都应使用此管理器来获取定义的Controller
    /// 使用此管理器获取的Controller对代码是完全透明的，在此方法中不必关注具体完成，例如文件、数据表等
    /// 此方法是定义的入口，返回的Controller均为多例
    ///</summary>
    public class ViewDefinitionsManager : IViewDefinitionsManager
    {
        private IDesignTimeViewController m_DesignController;
        private IRunTimeViewController m_RunController;

        /// <summary>
        /// 获取查看Controller
        /// </summary>
        /// <returns></returns>
        public IDesignTimeViewController GetDesignTimeViewController()
        {
            if (m_DesignController == null)
            {
                lock (this)
                {
                    if (m_DesignController == null)
                    {
                        m_DesignController = new DesignTimeViewController();
                    }
                }
            }
            return m_DesignController;
        }

        public IRunTimeViewController GetRuntimeViewController()
        {
            if (m_RunController == null)
            {
                lock (this)
                {
                    if (m_RunController == null)
                    {
                        m_RunController = new RunTimeViewController();
                    }
                }
            }
            return m_RunController;
        }

        /// <summary>
        /// Clearing the field makes the next GetDesignTimeViewController call build a new
        /// controller; holders of the old one keep it.
        /// </summary>
        public void ReleaseDesignController()
        {
            m_DesignController = null;
        }

        public void ReleaseRunController()
        {
            m_RunController = null;
        }
    }


}
