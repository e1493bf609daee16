/*
 * Wraps two caller-supplied delegates as a SubExecutor so a region can run outside code on its
 * rows; the prepare hook runs in doPreparation and the execute hook in doExecution, and either may
 * be null and is then skipped.
 */
namespace com.miletra.expression.executors
{
    /// <summary>
    /// 把使用者的方法作为区域中的执行器：每个任务（行）先调用准备方法，再调用执行方法（可为 null）。
    /// </summary>
    public class ExternalExecutor : SubExecutor
    {
        private readonly ExternalExecutorHandler _prepareHandler;
        private readonly ExternalExecutorHandler _executeHandler;

        public ExternalExecutor(ExprExecContext execContext, ExternalExecutorHandler prepareHandler, ExternalExecutorHandler executeHandler)
            : base(execContext)
        {
            _prepareHandler = prepareHandler;
            _executeHandler = executeHandler;
            // Priority feeds the ordering RegionExecutor builds with SortByLinks; StatExecutor
            // uses 110.
            Priority = 200;
        }

        public override int Count
        {
            // Counts as one item whether or not any handler is set.
            get { return 1; }
        }

        protected override void doPreparation(object taskInfo)
        {
            if (_prepareHandler != null)
                _prepareHandler(Context, taskInfo);
        }

        protected override bool doExecution(object taskInfo)
        {
            if (_executeHandler != null)
                _executeHandler(Context, taskInfo);
            // Always reports success, so a handler can only signal failure by throwing.
            return true;
        }
    }
}
