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

    }
}
