namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 显示模式
    /// </summary>
    public enum ShowType
    {
        /// <summary>
        /// 保持之前效果
        /// </summary>
        Default = 0,

        /// <summary>
        /// 横向展示
        /// </summary>
        Vertical = 1,

        /// <summary>
        /// 纵向展示
        /// </summary>
        Horizon = 2,
    }
 }
