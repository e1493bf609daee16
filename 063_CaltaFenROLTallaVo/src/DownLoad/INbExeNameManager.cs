using CaltaFen.Library.File;
using CaltaFen.Library.Process;
using CaltaFen.ROL.UI.Controls.SystemUtils;

namespace CaltaFen.ROL.TallaVo.DownLoad
{
    /// <summary>
    /// NB调用名字管理，用于确定快速部署的名称等信息
    /// </summary>
    public interface INbExeNameManager
    {
        /// <summary>
        /// 获取缺省的NB程序名称
        /// </summary>
        /// <returns>快速部署程序的名称</returns>
        string GetDefaultExeName();

        /// <summary>
        /// 获取NB程序默认窗口的名称
        /// </summary>
        /// <returns>快速部署默认窗口的名称</returns>
        string GetDefaultExeFormName();

        /// <summary>
        /// 获取NB程序的名称
        /// </summary>
        /// <returns>NB程序的名称</returns>
        string GetNbExeName();

        /// <summary>
        /// 获取NB程序的文件路径
        /// </summary>
        /// <returns>NB程序的文件</returns>
        string GetNbExeFilePath();

        /// <summary>
        /// 获取NB程序快速部署窗口的名称
        /// </summary>
        /// <returns>快速部署名称</returns>
        string GetNbExeWindowName();

        /// <summary>
        /// 获取NB窗口名称
        /// </summary>
        /// <returns>NB窗口的名称</returns>
        string GetNbExeFormName();

        /// <summary>
        /// 如果系统中NB的文件不存在的话，从服务器取得NB可执行文件和配置文件，如果 下载失败抛出异常，提示服务器端没有这些文件
        /// </summary>
        void CheckFileExists();
    }
}
