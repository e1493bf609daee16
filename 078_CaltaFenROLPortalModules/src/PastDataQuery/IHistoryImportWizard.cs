using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    /// <summary>
    /// Contract for one history extraction run: callers set the selections, call HistoryImport,
    /// then read TxtInfo for the result text.
    /// </summary>
    public interface IHistoryImportWizard
    {
        /// <summary>
        /// 待拾取的实体key
        /// </summary>
        string[] EntityKeys { get; set; }

        /// <summary>
        /// 需要拾取的表单id
        /// </summary>
        string[] FormIds { get; set; }

        /// <summary>
        /// 数据上报源任务时期的选择结果
        /// </summary>
        MsgSourDesTaskSelect TaskSelectResult { get; set; }

        /// <summary>
        /// 当前模型
        /// </summary>
        Model CurModel { get; set; }

        /// <summary>
        /// 日志信息
        /// </summary>
        string TxtInfo { get; }

        /// <summary>
        /// 是否继填
        /// </summary>
        bool IsChoose { get; set; }

        /// <summary>
        /// 历史数据提取
        /// </summary>
        void HistoryImport();
    }
}
