namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 按键的状态枚举
    /// </summary>
    public enum ButtonStatus
    {
        /// <summary>
        /// 无操作
        /// </summary>
        btn_None = 0,
        /// <summary>
        /// 隐藏
        /// </summary>
        btn_Hide = 1,
        /// <summary>
        /// 只读
        /// </summary>
        btn_OnlyRead = 2,
        /// <summary>
        /// Accepted: the value ModuleButtonConfigDAO.QueryAllButtons uses.
        /// </summary>
        Accepted = 3,
        /// <summary>
        /// Denied: the value ModuleButtonConfigRuntimeManager.QueryUserConfigs uses.
        /// </summary>
        Denied = 4,
        HIDE = btn_Hide,
        /// <summary>
        /// Off: the value ToolbarPlugin.ButtonState and ToolbarPlugin.InitButton use.
        /// </summary>
        OFF = 5,
        /// <summary>
        /// On: the value ToolbarPlugin.ButtonState and ToolbarPlugin.InitButton use.
        /// </summary>
        ON = 6,
        /// <summary>
        /// Show button: the value ButtonConfigModel.SaveConfigResult uses.
        /// </summary>
        ShowButton = 7,
        /// <summary>
        /// Un show button: the value ButtonConfigModel.SaveConfigResult uses.
        /// </summary>
        UnShowButton = 8,
        /// <summary>
        /// 隐藏 (hide): the name ModelButtonConfig uses for btn_Hide.
        /// </summary>
        隐藏 = btn_Hide,

    }
}
