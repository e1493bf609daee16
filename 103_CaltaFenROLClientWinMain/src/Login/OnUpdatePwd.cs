namespace CaltaFen.ROL.Client.WinMain.Login
{
    /// <summary>
    /// 保存新密码。Returns false to reject it, with the reason in errStr.
    /// </summary>
    public delegate bool OnUpdatePwd(string userName, string oldPwd, string newPwd, out string errStr);
}
