using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务关联管理器工厂
    /// </summary>
    public class TaskLinkControllerManager : ITaskLinkControllerManager
    {
        #region 字段
        /// <summary>
        /// Each controller is created on first request and cached per manager instance; the Reset
        /// methods clear the cache so the next call builds a new one.
        /// </summary>
        private ITaskLinkDesignController _designTimeLinkCtrl;
        private ITaskLinkRuntimeController _runtimeLinkCtrl;
        private ITaskLinkController _LinkCtrl;
        private ParamType _linkCtrlType;
        
        #endregion 字段
        #region 方法
        /// <summary>
        /// 获得设计器关联管理器
        /// </summary>
        /// <returns></returns>
        public  ITaskLinkDesignController GetDesignTimeController()
        {
            if (_designTimeLinkCtrl == null)
            {
                _designTimeLinkCtrl = new TaskLinkDesinController();
            }
            return _designTimeLinkCtrl;
        }
        /// <summary>
        /// 获得运行时关联管理器
        /// </summary>
        /// <returns></returns>
        public ITaskLinkRuntimeController GetRuntimeController()
        {
            if (_runtimeLinkCtrl == null)
            {
                _runtimeLinkCtrl = new TaskLinkRuntimeController() ;
            }
            return _runtimeLinkCtrl;
        }
        /// <summary>
        /// 获得任务关联管理器
        /// </summary>
        /// <returns></returns>
        public ITaskLinkController GetController(ParamType type)
        {
            // The cached controller is rebuilt when a call passes a different ParamType
            // than the one it was created for.
            if (_LinkCtrl==null || !Equals(_linkCtrlType, type))
            {
                _LinkCtrl = new TaskLinkController(type);
                _linkCtrlType = type;
            }
            return _LinkCtrl;
        }
        /// <summary>
        /// 重置设计器关联管理器
        /// </summary>
        public void ResetDesignTimeController()
        {
            // No reset exists for the controller cached by GetController.
            _designTimeLinkCtrl = null;   
        }
        /// <summary>
        /// 重置运行态任务关联管理器
        /// </summary>
        public void ResetRunTimeController()
        {
            _runtimeLinkCtrl = null;
        }
        #endregion
    }
}
