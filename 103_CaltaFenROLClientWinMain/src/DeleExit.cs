namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 主界面请求退出程序
    /// </summary>
    public delegate void DeleExit();
}
