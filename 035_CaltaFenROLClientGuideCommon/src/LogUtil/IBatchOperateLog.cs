/*
 * Describes one kind of batch operation log for a shared log window: the model and title it uses,
 * whether data can be downloaded and as what file type, and the three action names the window
 * invokes.
 */
namespace CaltaFen.ROL.Client.GuideCommon.LogUtil
{
    /// <summary>
    /// 批量操作日志的设置：日志所用的模型、窗口标题、能否下载及下载文件的类型，以及更新日志、
    /// 下载数据、下载日志三个动作（"模型名.动作"）
    /// </summary>
    public interface IBatchOperateLog
    {
        string ModelName { get; }

        string ModelType { get; }

        bool IsDownLoadEnable { get; }

        /// <summary>
        /// 保存对话框的文件过滤串，如"描述|*.zip"
        /// </summary>
        string FileType { get; }

        string FormTitle { get; }

        string ActionUpdateLog();

        string ActionDownloadData();

        string ActionDownloadLog();
    }
}
