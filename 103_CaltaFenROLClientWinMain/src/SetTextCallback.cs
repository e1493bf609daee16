namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 把一行进度文本加到进度窗口
    /// </summary>
    public delegate void SetTextCallback(string text);
}
