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
        /// accepted (ModuleButtonConfigDAO)
        /// </summary>
        Accepted = 3,
        /// <summary>
        /// denied (ModuleButtonConfigRuntimeManager)
        /// </summary>
        Denied = 4,
        HIDE = btn_Hide,
        /// <summary>
        /// off (ToolbarPlugin)
        /// </summary>
        OFF = 5,
        /// <summary>
        /// on (ToolbarPlugin)
        /// </summary>
        ON = 6,
        /// <summary>
        /// show button (ButtonConfigModel)
        /// </summary>
        ShowButton = 7,
        /// <summary>
        /// un show button (ButtonConfigModel)
        /// </summary>
        UnShowButton = 8,

    }
}
