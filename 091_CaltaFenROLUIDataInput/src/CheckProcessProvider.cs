/*
 * Holds the progress values that CheckProcessForm writes on each timer tick: percentage, current
 * and total step counts, and status text. It also holds hideProcess, which that form sets to
 * "hide" once the job finishes or the polling fails.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput
{
    public class CheckProcessProvider : WebFromProvider, ICheckProcessProvider
    {
        /// <summary>
        /// 过程完成百分比
        /// </summary>
        public int processRate
        {
            set;
            get;
        }

        /// <summary>
        /// 当前步骤
        /// </summary>
        public int currentStep
        {
            set;
            get;
        }

        /// <summary>
        /// 总共步骤数
        /// </summary>
        public int totalStep
        {
            set;
            get;
        }

        /// <summary>
        /// 运行状态
        /// </summary>
        public string Status
        {
            set;
            get;
        }

        public string closeWindow
        {
            set;
            get;
        }

        public string[] alertMsg
        {
            set;
            get;
        }

        public string hideProcess
        {
            set;
            get;
        }
    }
}
