/*
 * Creates a BusinessConfigControllerImpl on the first GetController call and returns that same
 * instance on later calls until ResetController clears it; the next call then makes a new one.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;

namespace CaltaFen.ROL.DefinitionImpl.BusinessConfig
{
    public class BusinessConfigControllerManagerImpl : IBusinessConfigControllerManager
    {
        private IBusinessConfigController m_Controller;

        #region IBusinessConfigControllerManager 成员

        /// <summary>
        /// 获得控制器
        /// </summary>
        /// <returns></returns>
        public IBusinessConfigController GetController()
        {
            if (m_Controller == null)
            {
                m_Controller = new BusinessConfigControllerImpl();
            }
            return m_Controller;
        }
        /// <summary>
        /// 重置控制器
        /// </summary>
        public void ResetController()
        {
            m_Controller = null;
        }

        #endregion
    }
}
