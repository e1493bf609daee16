namespace CaltaFen.Portal.Home.HomeBlockType
{
    /// <summary>
    /// 主页单元属性接口
    /// </summary>
    public interface IHomeBlockVisible
    {
        /// <summary>
        /// 获取当前块是否可见
        /// </summary>
        /// <returns>bool值</returns>
        bool GetVisible();
    }
}
