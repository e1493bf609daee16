using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Common.FormulaVar
{
    /// <summary>
    /// 输入参变量值
    /// </summary>
    public interface IVarInput
    {
        /// <summary>
        /// 弹出框消息
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="varCodes">变量Codes</param>
        /// <param name="model">界面容器空间</param>
        void OpenWindow(int taskid, HashSet<string> varCodes, Model.Common.Model model);

        /// <summary>
        /// 弹出框消息
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="varCodes">变量Codes</param>
        /// <param name="model">界面容器空间</param>
        /// <param name="msgFlag">参变量保存后返回的消息标志</param>
        void OpenWindow(int taskid, HashSet<string> varCodes, Model.Common.Model model, string msgFlag);
    }
}
