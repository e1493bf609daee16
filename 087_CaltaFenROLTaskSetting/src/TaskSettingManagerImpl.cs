/*
 * Hands out one lazily built task setting controller per manager instance, and can drop it so the
 * next request builds a new one.
 */
namespace CaltaFen.ROL.TaskSetting
{
    public class TaskSettingManagerImpl:ITaskSettingManager
    {
        private ITaskSettingController ts_RunController;

        /// <summary>
        /// After ReleaseRunController, the next call builds a fresh controller with new DAOs.
        /// </summary>
        public ITaskSettingController getRuntimeController()
        {
            if (ts_RunController == null)
            {
                ts_RunController = new TaskSettingControllerImpl();
            }
            return ts_RunController;
        }

        public void ReleaseRunController()
        {
            ts_RunController = null;
        }
    }
}
