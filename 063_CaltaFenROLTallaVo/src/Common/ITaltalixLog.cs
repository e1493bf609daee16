/*
 * Lets worker code write one log entry tagged with kind, module name, task id and data area code.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.TallaVo.Common
{
    /// <summary>
    /// 在worker记录日志的接口
    /// </summary>
    public interface ITaltalixLog
    {
        void WriteLog(LogKind logKind, string description, string detail, string moduleName, int taskId, string dataAreaCode);
    }
}
