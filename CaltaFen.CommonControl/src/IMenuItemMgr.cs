namespace CaltaFen.CommonControl
{
    /// <summary>
    /// 菜单管理接口
    /// </summary>
    public interface IMenuItemMgr
    {
        /// <summary>
        /// 清除所有菜单
        /// </summary>
        void Reset();
    }
}
