/*
 * Builds the app-relative address of the form chooser control from the task, domain, form source,
 * calling module and result mode.
 */
using System.Web;

namespace CaltaFen.ROL.UI.Common.FormSelect
{
    /// <summary>
    /// 表单选择窗口（FormContainer）的地址
    /// </summary>
    public static class FormChooseUtil
    {
        /// <summary>
        /// 表单选择窗口的地址
        /// </summary>
        /// <param name="isGetFormsByOut">是否由业务模块（callModuleTitle 注册的 IFormChoose）给出可选的表单</param>
        /// <param name="callModuleTitle">调用的业务模块的标识，随选择结果返回</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="resultMode">选择结果的返回方式</param>
        /// <param name="domainId">接收结果的域</param>
        public static string GetFormChooseCtrlUrl(bool isGetFormsByOut, string callModuleTitle, int taskId, FormChooseGetResultMode resultMode, string domainId)
        {
            // The domain and module title are URL-encoded, the flag becomes 1 or 0, and resultMode
            // is written as its byte value. For example, task 5 and domain D give
            // "TaskId=5&Domain=D". The parameter names for the flag and the module title come from
            // FormChooseService.
            return string.Format("~/Modules/DataInput/PastDataQuery/FormContainer.ascx?TaskId={0}&Domain={1}&{2}={3}&{4}={5}&GetResultType={6}",
                taskId, HttpUtility.UrlEncode(domainId),
                FormChooseService.UrlParam_IsGetFormsByOut, isGetFormsByOut ? 1 : 0,
                FormChooseService.UrlParam_CallModuleTitle, HttpUtility.UrlEncode(callModuleTitle),
                (byte)resultMode);
        }
    }
}
