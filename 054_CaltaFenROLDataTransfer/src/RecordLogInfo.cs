using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 表示日志记录器。
    /// </summary>
    /// <param name="sender">触发日志记录的对象。</param>
    /// <param name="logInfo">日志对象。</param>
    public delegate void RecordLogInfo(object sender, LogInfoForShow logInfo);
}
