/*
 * Holds the key names and flag values shared by the code that writes and the code that reads the
 * update ini file, so both sides agree on the per-file keys and on "1" and "0" as registered and
 * not registered.
 */
namespace CaltaFen.ROL.Client.WinMain.DllFileLoad.Update
{
    public class ClientUpdateConst
    {
        /// <summary>
        /// 用于标识是否注册
        /// </summary>
        public const string IniFileIdentIsReg = "RegFile";
        /// <summary>
        /// 标识未注册
        /// </summary>
        public const string IniFileIdentNoReg = "0";
        /// <summary>
        /// 标识已注册
        /// </summary>
        public const string IniFileIdentReg = "1";
        /// <summary>
        /// ini中描述的 文件MD5 参数
        /// </summary>
        public const string IniFileIdentMd5 = "FileMD5";
        /// <summary>
        /// ini中描述的 文件版本号 参数
        /// </summary>
        public const string IniFileIdentVersion = "FileVersion";
    }
}
