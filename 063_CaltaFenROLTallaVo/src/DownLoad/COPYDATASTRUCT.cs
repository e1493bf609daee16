using System;
using System.Runtime.InteropServices;

namespace CaltaFen.ROL.TallaVo.DownLoad
{
    /// <summary>
    /// JIO发送个NB消息的结构体
    /// </summary>
    public struct COPYDATASTRUCT
    {
        /// <summary>
        /// 为传送式带的额外参数
        /// </summary>
        public IntPtr dwData;
        /// <summary>
        /// 传送字符串内容的长度
        /// </summary>
        public int cbData;
        /// <summary>
        /// Marshalled as an ANSI string, so cbData must count bytes in that encoding, not UTF-16
        /// characters.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public String lpData;
    }
}
