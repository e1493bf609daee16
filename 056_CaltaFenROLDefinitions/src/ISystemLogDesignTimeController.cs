namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 系统日志的设计区存储对象管理器
    /// </summary>
    public interface ISystemLogDesignTimeController
    {
    }
}
