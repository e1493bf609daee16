namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    /// <summary>
    /// 定制控件完成加载后向右侧向导摸块发送MsgCtrlLoaded 消息。
    /// 向导接受后发送MsgCtrlInitRequest 消息 给已加载控件传输参数信息
    /// </summary>
    public class MsgCtrlLoaded
    {
        public int StepNum { get; set; }
    }
}
