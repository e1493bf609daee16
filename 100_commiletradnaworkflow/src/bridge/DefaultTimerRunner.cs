/*
 * Default timer bridge that BridgeManager holds until another TimerRunner is set. It owns one
 * System.Timers.Timer built in the constructor, and CustomTimerTask pairs this runner with an
 * IThreadRunnable so a timer callback has an action to run.
 */
namespace com.miletra.dna.workflow.bridge
{
	using System.Timers;
	using com.miletra.dna.workflow.bridge;
	
	/// <summary>
	/// Title: 引擎系统
	/// </summary>
	internal partial class DefaultTimerRunner:TimerRunner
	{
		//定时器
		private System.Timers.Timer timer;
		
		internal DefaultTimerRunner()
		{
			// The timer is created with default settings, so no interval is set and it is not
			// started here.
			timer = new System.Timers.Timer();
		}

	    private class CustomTimerTask
	    {
	        private DefaultTimerRunner enclosingInstance;

	        private void InitBlock(DefaultTimerRunner enclosingInstance)
	        {
	            this.enclosingInstance = enclosingInstance;
	        }

	        /// <summary>
	        /// 动作
	        /// </summary>
	        private IThreadRunnable action = null;

	        /// <summary>
	        /// 构造实例
	        /// </summary>
	        /// <param name="enclosingInstance"></param>
	        /// <param name="action"></param>
	        public CustomTimerTask(DefaultTimerRunner enclosingInstance, IThreadRunnable action)
	        {
	            InitBlock(enclosingInstance);
	            this.action = action;
	        }

	        /// <summary>
	        /// 按action所设定动作执行
	        /// </summary>
	        public void Run()
	        {
	            // Run only forwards to the wrapped action, so a null action passed to the
	            // constructor fails here with a NullReferenceException.
	            action.Run();
	        }

	        public DefaultTimerRunner Enclosing_Instance
	        {
	            get { return enclosingInstance; }

	        }
	    }
	}
}
