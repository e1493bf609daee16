namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Both getters are declared to return IPrintTempletRunTimeController, so design-time callers
    /// receive the runtime interface type, not IPrintTempletDesignController.
    /// </summary>
    public interface IPrintTempletManager
    {
        /// <summary>
        /// 获取设计时控制器
        /// </summary>
        /// <returns>设计时控制器实例</returns>
        IPrintTempletRunTimeController GetDesignTimeController();

        /// <summary>
        /// 获取运行时控制器
        /// </summary>
        /// <returns>运行时控制器实例</returns>
        IPrintTempletRunTimeController GetRuntimeController();

        /// <summary>
        /// 重置设计时控制器
        /// </summary>
        void ResetDesignTimeController();

        /// <summary>
        /// 重置运行时控制器
        /// </summary>
        void ResetRunTimeController();
    }
}
