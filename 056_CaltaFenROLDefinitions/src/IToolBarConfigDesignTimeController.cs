namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 工具栏配置设计时控制器接口
    /// </summary>
    public interface IToolBarConfigDesignTimeController
    {
    }
}
