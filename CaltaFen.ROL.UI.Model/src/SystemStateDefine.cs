namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 系统状态（SystemStateCtrlWsImpl.ChangeState/GetCurrentState 经业务建模服务读写）；第一次提交没有给出它的成员。
    /// </summary>
    public enum SystemStateDefine
    {
    }
}
