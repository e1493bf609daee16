namespace com.miletra.authority.control
{
    /// <summary>
    /// 控制串的存取。控制串每个操作一个字符（见 ControlDataPacking）。
    /// </summary>
    public abstract class ControlStringDAO
    {
        /// <summary>参与者对资源（或资源组）的控制串，没有设置时为 null</summary>
        public abstract string getControlString(int actorKey, object resItemKey);
    }
}
