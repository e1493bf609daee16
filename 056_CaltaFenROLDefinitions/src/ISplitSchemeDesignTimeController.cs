namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 拆分方案设计时控制器接口
    /// </summary>
    public interface ISplitSchemeDesignTimeController
    {
    }
}
