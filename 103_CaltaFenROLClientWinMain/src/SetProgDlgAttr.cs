namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 设置进度窗口的属性（是否可见）
    /// </summary>
    public delegate void SetProgDlgAttr(bool isVisible);
}
