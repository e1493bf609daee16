namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 系统状态（SystemStateCtrlWsImpl.ChangeState/GetCurrentState 经业务建模服务读写）；第一次提交没有给出它的成员。
    /// </summary>
    public enum SystemStateDefine
    {
        // value chosen here: the one named state (0, the default); the serializer needs a member to build the BMBusinessService proxy at all
        Normal = 0
    }
}
