namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务间关联的设计区存储对象管理器
    /// </summary>
    public interface ITaskDependDesignTimeController
    {
    }
}
