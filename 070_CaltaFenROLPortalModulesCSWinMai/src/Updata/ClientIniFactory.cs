/*
 * Gives static access to the ini helpers for the update process. Each helper instance is created
 * on first use and then reused for every later call, so ClientFileInfo and ClientUpdata share one
 * ClientFileAttr and one ClientIniOper. The methods pass their arguments unchanged to
 * ClientIniOper.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain.Updata {
    /// <summary>
    /// 客户端更新工厂
    /// </summary>
    public class ClientIniFactory {
        /// <summary>
        /// Both fields start null and are filled lazily by the methods below; nothing resets them.
        /// </summary>
        static ClientFileAttr _fileAttr;
        static ClientIniOper _fileIniOper;
        /// <summary>
        /// 实例化文件属性类
        /// </summary>
        /// <returns></returns>
        public static ClientFileAttr NewFileAttrInstance() {
            if (_fileAttr == null) {
                _fileAttr = new ClientFileAttr();
            }
            return _fileAttr;
        }

        /// <summary>
        /// 创建客户端更新ini文件
        /// </summary>
        /// <param name="iniFilePath">ini文件路径</param>
        /// <param name="appFilePath">exe执行文件路径</param>
        public static bool CreateUpdateIni(string iniFilePath, string appFilePath) {
            if (_fileIniOper == null) {
                _fileIniOper = new ClientIniOper();
            }
            // Calls the two-argument overload, which writes every file in the folder to the ini,
            // not only those already listed.
            return _fileIniOper.CreateUpdateIni(iniFilePath, appFilePath);
        }

        /// <summary>
        /// 获取更新文件信息
        /// </summary>
        /// <param name="iniFilesPath">ini文件路径</param>
        /// <returns>文件信息</returns>
        public static List<ClientFileInfo> GetFileInfos(string iniFilesPath) {
            if (_fileIniOper == null) {
                _fileIniOper = new ClientIniOper();
            }
            return _fileIniOper.GetFileInfos(iniFilesPath);
        }

        /// <summary>
        /// 生成服务器最终更新文件信息
        /// </summary>
        /// <remarks>
        /// 有文件版本的文件以文件版本对比，否则以文件MD5码对比。
        /// </remarks>
        /// <param name="serverUpdateIni">服务器端的updateIni文件路径</param>
        /// <param name="tempIni">临时ini文件名</param>
        /// <param name="serverAllFileInfo">服务器端的更新文件的文件信息指纹文件</param>
        /// <param name="updateFolder">更新文件的文件夹</param>
        public static void GenerateIniFiles(string serverUpdateIni, string tempIni, string serverAllFileInfo, string updateFolder) {
            if (_fileIniOper == null) {
                _fileIniOper = new ClientIniOper();
            }
            // Builds the server-wide fingerprint file from a copy of the update ini, or waits
            // while another caller is building it.
            _fileIniOper.GenerateIniFiles(serverUpdateIni, tempIni, serverAllFileInfo, updateFolder);
        }

    }
}
