using com.miletra.authority.control;

namespace com.miletra.authority.impl.actors
{
    /// <summary>
    /// 参与者（用户、职责）资源类别：登记代码，以及对一个参与者可执行也可授权的控制串。
    /// </summary>
    public static class ActorResourceCategory
    {
        /// <summary>类别代码</summary>
        public const string CODE = "sys_actors";

        /// <summary>参与者类别的操作个数（操作号 0～5）</summary>
        private const int OperationCount = 6;

        /// <summary>每个操作都可执行、可授权的控制串（资源所有者的控制串）</summary>
        public static readonly string FullAccessControlString =
            new string(ControlDataPacking.getPackedData(ControlData.FullAccess), OperationCount);
    }
}
