namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 主界面请求重新登录
    /// </summary>
    public delegate void DeleRelogin();
}
