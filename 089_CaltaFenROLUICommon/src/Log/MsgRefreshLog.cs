namespace CaltaFen.ROL.UI.Common.Log
{
    ///<summary>
    /// 刷新日志网格的消息
    ///</summary>
    public class MsgRefreshLog
    {
        public MsgRefreshLog()
        {
        }
    }

    /// <summary>
    /// 定时器消息
    /// </summary>
    public class MsgTimer
    {
        ///<summary>
        /// 自动刷新间隔
        ///</summary>
        public readonly int Interval;
        ///<summary>
        /// 已完成
        ///</summary>
        public readonly bool IsEnd;
        ///<summary>
        /// 计时器消息
        ///</summary>
        ///<param name="interval">自动刷新间隔,小于等于0表示没有自动刷新间隔</param>
        ///<param name="isEnd">已完成</param>
        public MsgTimer(int interval, bool isEnd)
        {
            // Interval is stored as given. A value of 0 or below means no auto-refresh, so no
            // range check is done here.
            IsEnd = isEnd;
            Interval = interval;
        }
    }
}
