/*
 * Delivers a message string to a running NB program by finding its window by title and sending
 * WM_COPYDATA; the window's reply becomes the returned status. NbExeNameManager must be set first,
 * otherwise every send reports NoResponse.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.TallaVo.Queue;

namespace CaltaFen.ROL.TallaVo.DownLoad
{
    /// <summary>
    /// 通过窗口消息（WM_COPYDATA）跟NB程序通讯
    /// </summary>
    public static class TaltalixNbExeFactory
    {
        private const int WM_COPYDATA = 0x004A;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// 给出NB程序及其窗口名称，未设置时找不到NB程序
        /// </summary>
        public static INbExeNameManager NbExeNameManager { get; set; }

        /// <summary>
        /// 把消息串发给NB程序的窗口，返回NB程序的处理状态（TaltalixTaskManager.TaltalixDeployStatus的值）；
        /// 找不到NB程序的窗口时返回NoResponse
        /// </summary>
        public static int SendMessage(TaltalixDownConst.TaltalixTaskType taskType, string message)
        {
            IntPtr hWnd = FindNbExeWindow();
            if (hWnd == IntPtr.Zero)
            {
                return (int)TaltalixTaskManager.TaltalixDeployStatus.NoResponse;
            }
            COPYDATASTRUCT data = new COPYDATASTRUCT();
            // The task type's byte value travels in dwData, separately from the text.
            data.dwData = (IntPtr)(byte)taskType;
            data.lpData = message;
            // Byte count in the system default encoding plus one for a terminating zero, so "abc"
            // gives 4.
            data.cbData = Encoding.Default.GetByteCount(message ?? string.Empty) + 1;
            // SendMessage waits until the target window has handled the message and returns its
            // result.
            return SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, ref data);
        }

        private static IntPtr FindNbExeWindow()
        {
            INbExeNameManager names = NbExeNameManager;
            if (names == null)
            {
                return IntPtr.Zero;
            }
            try
            {
                // The window name is tried first, then the form name. A null class name matches
                // any window class.
                IntPtr hWnd = FindWindow(null, names.GetNbExeWindowName());
                if (hWnd == IntPtr.Zero)
                {
                    hWnd = FindWindow(null, names.GetNbExeFormName());
                }
                return hWnd;
            }
            catch (DllNotFoundException)
            {
                // 没有user32（非Windows系统），NB程序不可能在运行
                return IntPtr.Zero;
            }
            catch (EntryPointNotFoundException)
            {
                // A missing FindWindow entry point is treated the same as the window not being
                // found.
                return IntPtr.Zero;
            }
        }
    }
}
