/*
 * Key names and flag values shared by every reader and writer of the update ini files. Each file's
 * section holds RegFile set to 1 or 0, plus FileVersion and FileMD5.
 */
namespace CaltaFen.ROL.Portal.Modules.CSWinMain.Updata {
    public class ClientUpdateConst {
        /// <summary>
        /// ini文件中是否注册
        /// </summary>
        public const string IniFileIdentIsReg = "RegFile";
        /// <summary>
        /// ini文件中非注册标识
        /// </summary>
        public const string IniFileIdentNoReg = "0";
        /// <summary>
        /// ini文件中是注册标识
        /// </summary>
        public const string IniFileIdentReg = "1";
        /// <summary>
        /// ini文件中md5串标识
        /// </summary>
        public const string IniFileIdentMd5 = "FileMD5";
        /// <summary>
        /// ini文件中文件版本标识
        /// </summary>
        public const string IniFileIdentVersion = "FileVersion";
    }
}
