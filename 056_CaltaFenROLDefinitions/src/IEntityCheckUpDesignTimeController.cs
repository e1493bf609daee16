namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 单位核查的设计时控制接口
    /// </summary>
    public interface IEntityCheckUpDesignTimeController
    {
    }
}
