namespace com.miletra.expression.executors
{
    /// <summary>
    /// 外部执行器调用的方法：执行环境与当前任务（区域中为当前行的维度值）。
    /// </summary>
    public delegate void ExternalExecutorHandler(ExecutorContext context, object taskInfo);
}
