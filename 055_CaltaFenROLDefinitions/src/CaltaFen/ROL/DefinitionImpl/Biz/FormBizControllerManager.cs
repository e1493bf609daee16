/*
 * Hands out a design-time form business controller, created on first request and cached in this
 * manager instance, and can drop it so the next request builds a fresh
 * FormBizDesignControllerImpl.
 */
using CaltaFen.ROL.Definitions.Biz;

namespace CaltaFen.ROL.DefinitionImpl.Biz
{
    /// <summary>
    ///表单业务管理类
    /// </summary>
    public class FormBizControllerManager : IFormBizControllerManager
    {
        private IFormBizDesignController m_FormBizDesignController;

        /// <summary>
        /// Static, so all manager instances share one lock object while each keeps its own cached
        /// controller.
        /// </summary>
        private static readonly object _lock = new object();

        #region IFormBizControllerManager 成员

        /// <summary>
        /// 获得设计时期的FormBizController
        /// </summary>
        /// <returns></returns>
        public IFormBizDesignController GetFormBizDesignTimeController()
        {
            if (null == m_FormBizDesignController)
            {
                lock (_lock)
                {
                    m_FormBizDesignController = new FormBizDesignControllerImpl();
                }
            }
            return m_FormBizDesignController;
        }
        /// <summary>
        /// 释放设计Controller
        /// </summary>
        public void ReleaseDesignController()
        {
            // After this, the next GetFormBizDesignTimeController call creates a new controller.
            m_FormBizDesignController = null;
        }
        #endregion
    }

}
