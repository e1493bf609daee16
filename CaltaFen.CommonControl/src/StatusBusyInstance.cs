namespace CaltaFen.CommonControl
{
    /// <summary>
    /// 忙碌状态窗口: ShowInstance shows the wait window (ShowGIFProc's), SetCurrentStatus shows
    /// the step and how far the work has come, CloseInstance closes it.
    /// </summary>
    public static class StatusBusyInstance
    {
        public static void ShowInstance()
        {
            ShowGIFProc.Start(null, "请稍候...");
        }

        /// <param name="status">当前步骤</param>
        /// <param name="current">已完成数</param>
        /// <param name="total">总数</param>
        public static void SetCurrentStatus(string status, int current, int total)
        {
            ShowGIFProc.Start(null, string.Format("{0} ({1}/{2})", status, current, total));
        }

        public static void CloseInstance()
        {
            ShowGIFProc.End();
        }
    }
}
