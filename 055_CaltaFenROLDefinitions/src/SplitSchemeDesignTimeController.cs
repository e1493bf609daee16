namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 拆分方案设计时控制器
    /// </summary>
    public class SplitSchemeDesignTimeController : ISplitSchemeDesignTimeController
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SplitSchemeDesignTimeController()
        {
        }
    }
}
