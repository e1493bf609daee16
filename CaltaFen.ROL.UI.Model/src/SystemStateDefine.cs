namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 系统状态（SystemStateCtrlWsImpl.ChangeState/GetCurrentState 经业务建模服务读写）；第一次提交没有给出它的成员。
    /// </summary>
    public enum SystemStateDefine
    {
        // value chosen here: the transfer enum's one state (0, the default); GetCurrentState converts the service's answer by name (TransferCopy.ToEnum)
        Normal = 0
    }
}
