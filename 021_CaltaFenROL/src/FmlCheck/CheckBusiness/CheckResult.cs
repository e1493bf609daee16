/*
 * Builds relative query-string URLs for the CheckResult.ascx result control and parses those
 * parameters back out of an incoming request. The session-based overloads store the entity key
 * list under "CheckEntityInfos" before building the URL, because CorrectStyle reads that list to
 * pick the button style written into the URL. If the requested style is anything but
 * NoShowAnyButton and no non-empty list is in the session, URL building throws. Every built URL
 * ends with a Time parameter holding the current UTC tick count. ParseCheckResultUrl reads the
 * values back and falls back to defaults when a parameter is missing or cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.nodes;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions.Expression.Functions;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 提供每次检查出错后的检查结果，包含Url以及html内容的对象
    /// </summary>
    public class CheckResult
    {
        /// <summary>
        /// 显示等级分布图
        /// </summary>
        private const string ShowQueryDiv = "ShowQueryDiv";
        /// <summary>
        /// 显示检查历史记录
        /// </summary>
        private const string ShowHistoryInfo = "ShowHistoryInfo";
        /// <summary>
        /// 回写按钮类型
        /// </summary>
        private const string WriteBackBtnStyle = "WriteBackBtnStyle";
        /// <summary>
        /// 返回到默认页面
        /// </summary>
        private const string ReturnDefaultPage = "ReturnDefaultPage";
        /// <summary>
        /// 检查ID
        /// </summary>
        private const string CheckIdInParam = "CheckIdInParam";
        /// <summary>
        /// 回写/审核时是否生成链接
        /// </summary>
        private const string IsShowLink = "IsShowLink";
        /// <summary>
        /// 任务ID
        /// </summary>
        private const string TaskIdStr = "TaskId";
        /// <summary>
        /// 时期
        /// </summary>
        private const string PeriodStr = "Period";
        /// <summary>
        /// 数据域
        /// </summary>
        private const string DataAreaStr = "DataAreaCode";

        /// <summary>
        /// Only code in the same assembly can create instances; the class holds only constants, so
        /// any instance behaves the same.
        /// </summary>
        internal CheckResult() { }

        /// <summary>
        /// 通过Url的方式获取检查的结果
        /// </summary>
        /// <param name="isShowQuery">是否显示等级统计</param>
        /// <param name="isShowCheckHistoryInfo">是否显示检查历史记录</param>
        /// <param name="writeBackButtonStyle">等级过关显示的按钮状态</param>
        /// <param name="isBackDefaultPage">通过等级过关时是否跳转到默认页面</param>
        /// <returns></returns>
        public string GetCheckResultUrl(bool isShowQuery, bool isShowCheckHistoryInfo, WriteBackButtonStyle writeBackButtonStyle, bool isBackDefaultPage)
        {
            // Passes an empty check ID and isShowLink true. It does not write the session list, so
            // CorrectStyle uses whatever entity list an earlier call left in the session.
            return GetCheckResultUrl(isShowQuery, isShowCheckHistoryInfo, writeBackButtonStyle, isBackDefaultPage, Guid.Empty, true);
        }
        /// <summary>
        /// 通过会话以及url的方式获取检查的结果，并且仅显示通过或不过关的按钮
        /// </summary>
        /// <param name="isShowQuery">是否显示等级统计</param>
        /// <param name="isShowCheckHistoryInfo">是否显示检查历史记录</param>
        /// <param name="isShowButton">是否显示过关或者通过的按钮，如果为true则采用writeBackButtonStyle为ShowPassAndNoPassButton，否则采用NoShowAnyButton</param>
        /// <param name="isBackDefaultPage">通过等级过关时是否跳转到默认页面</param>
        /// <param name="checkId">检查ID</param>
        /// <param name="entityKey">单位</param>
        /// <returns></returns>
        public string GetCheckResultUrlWithPassAndNoPass(bool isShowQuery, bool isShowCheckHistoryInfo, bool isShowButton, bool isBackDefaultPage, Guid checkId, string entityKey)
        {
            // Wraps the single key in a list and stores it in the session, so CorrectStyle sees a
            // count of one and returns ShowPassAndNoPassButton for any style except
            // NoShowAnyButton.
            List<string> entitys = new List<string>();
            entitys.Add(entityKey);
            HttpContext.Current.Session["CheckEntityInfos"] = entitys;
            if (isShowButton)
            {
                return GetCheckResultUrl(isShowQuery, isShowCheckHistoryInfo, WriteBackButtonStyle.ShowPassAndNoPassButton, isBackDefaultPage, checkId, false);
            }
            else
            {
                // NoShowAnyButton passes through CorrectStyle unchanged, so the session list has
                // no effect on this URL.
                return GetCheckResultUrl(isShowQuery, isShowCheckHistoryInfo, WriteBackButtonStyle.NoShowAnyButton, isBackDefaultPage, checkId, false);//这个仅供查看使用
            }
        }
        /// <summary>
        /// 过通通过会话以及url获取检查的结果，并且显示所有按钮
        /// </summary>
        /// <param name="isShowQuery">是否显示等级统计</param>
        /// <param name="isShowCheckHistoryInfo">是否显示检查历史记录</param>
        /// <param name="isBackDefaultPage">通过等级过关时是否跳转到默认页面</param>
        /// <param name="checkId">检查ID</param>
        /// <param name="entityKeys">单位</param>
        /// <returns></returns>
        public string GetCheckResultUrlWithWriteBack(bool isShowQuery, bool isShowCheckHistoryInfo, bool isBackDefaultPage, Guid checkId, List<string> entityKeys)
        {
            // Stores the caller's list object in the session. With exactly one key, CorrectStyle
            // replaces ShowWriteBackButton with ShowPassAndNoPassButton. With a null or empty list
            // it throws ArgumentException.
            HttpContext.Current.Session["CheckEntityInfos"] = entityKeys;
            return GetCheckResultUrl(isShowQuery, isShowCheckHistoryInfo, WriteBackButtonStyle.ShowWriteBackButton, isBackDefaultPage, checkId, false);
        }
        /// <summary>
        /// 根据检查后返回的单位个数以及等级过关时的设置确定是否显示写回按钮。当单位为1时，不显示写回，仅显示通过或是不过关的按钮。只有当参数不为NoShowAnyButton并且单位大于1时才显示写回按钮
        /// </summary>
        /// <param name="writeBackButtonStyle"></param>
        /// <returns></returns>
        private WriteBackButtonStyle CorrectStyle(WriteBackButtonStyle writeBackButtonStyle)
        {
            // Returns before the session is read, so this style works even when no entity list has
            // been stored.
            if (writeBackButtonStyle == WriteBackButtonStyle.NoShowAnyButton)
            {
                return WriteBackButtonStyle.NoShowAnyButton;
            }
            // The as cast gives null when the session value is missing or is not a List<string>;
            // both cases then throw.
            List<string> entitys = HttpContext.Current.Session["CheckEntityInfos"] as List<string>;
            if (entitys == null || entitys.Count == 0)
            {
                throw new ArgumentException("单位数为0", "entitys");
            }
            // Only NoShowAnyButton is kept as requested; any other input is replaced by a choice
            // based on count. For example, ShowPassAndNoPassButton with 3 entities becomes
            // ShowWriteBackButton.
            if (entitys.Count == 1)
            {
                return WriteBackButtonStyle.ShowPassAndNoPassButton;
            }
            return WriteBackButtonStyle.ShowWriteBackButton;
        }
        /// <summary>
        /// 获取检查的结果
        /// </summary>
        /// <param name="isShowQuery">是否显示等级统计</param>
        /// <param name="isShowCheckHistoryInfo">是否显示检查历史记录</param>
        /// <param name="writeBackButtonStyle">等级过关显示的按钮状态</param>
        /// <param name="isBackDefaultPage">通过等级过关时是否跳转到默认页面</param>
        /// <param name="checkId">检查ID</param>
        /// <param name="isShowLink">是否生成链接，仅在回写时不生成链接，其他情况全部生成</param>
        /// <returns></returns>
        public string GetCheckResultUrl(bool isShowQuery, bool isShowCheckHistoryInfo, WriteBackButtonStyle writeBackButtonStyle, bool isBackDefaultPage, Guid checkId, bool isShowLink)
        {
            // The style is corrected before building, so the URL carries the style chosen from the
            // session count, not the one the caller passed.
            writeBackButtonStyle = this.CorrectStyle(writeBackButtonStyle);
            StringBuilder sb = new StringBuilder(128);
            sb.Append("~/Modules/Formula/DataCheckResult/CheckResult.ascx?").Append(ShowQueryDiv).Append("=");//url写死
            sb.Append(isShowQuery.ToString().ToLower()).Append("&").Append(ShowHistoryInfo).Append("=");
            sb.Append(isShowCheckHistoryInfo.ToString().ToLower()).Append("&").Append(WriteBackBtnStyle).Append("=");
            // The enum name is lowercased, for example ShowWriteBackButton becomes
            // "showwritebackbutton". This matches the case labels that ParseCheckResultUrl
            // compares against.
            sb.Append(writeBackButtonStyle.ToString().ToLower()).Append("&").Append(ReturnDefaultPage).Append("=").Append(isBackDefaultPage.ToString().ToLower()).Append("&").Append(CheckIdInParam).Append("=").Append(checkId.ToString()).Append("&").Append(IsShowLink).Append("=").Append(isShowLink.ToString().ToLower()).Append("&");
            // The UTC tick count is the last parameter, so URLs built for the same arguments at
            // different moments differ.
            sb.Append("Time=").Append(DateTime.UtcNow.Ticks);
            return sb.ToString();
        }
        /// <summary>
        /// 通过Url的方式获取检查的结果
        /// </summary>
        /// <param name="isShowQuery">是否显示等级统计</param>
        /// <param name="isShowCheckHistoryInfo">是否显示检查历史记录</param>
        /// <param name="writeBackButtonStyle">等级过关显示的按钮状态</param>
        /// <param name="isBackDefaultPage">通过等级过关时是否跳转到默认页面</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据域</param>
        /// <returns></returns>
        public string GetCheckResultUrl(bool isShowQuery, bool isShowCheckHistoryInfo, WriteBackButtonStyle writeBackButtonStyle, bool isBackDefaultPage, int taskId, string period, string dataAreaCode)
        {
            // Same correction rule as the check-ID overload. This form carries task, period and
            // data area instead of CheckIdInParam and IsShowLink, so a parser reading IsShowLink
            // falls back to true.
            writeBackButtonStyle = this.CorrectStyle(writeBackButtonStyle);
            StringBuilder sb = new StringBuilder(128);
            sb.Append("~/Modules/Formula/DataCheckResult/CheckResult.ascx?");
            sb.Append(ShowQueryDiv).Append("=").Append(isShowQuery.ToString().ToLower()).Append("&");
            sb.Append(ShowHistoryInfo).Append("=").Append(isShowCheckHistoryInfo.ToString().ToLower()).Append("&");
            sb.Append(WriteBackBtnStyle).Append("=").Append(writeBackButtonStyle.ToString().ToLower()).Append("&");
            sb.Append(ReturnDefaultPage).Append("=").Append(isBackDefaultPage.ToString().ToLower()).Append("&");
            // The integer task ID is appended as its decimal text.
            sb.Append(TaskIdStr).Append("=").Append(taskId).Append("&");
            sb.Append(PeriodStr).Append("=").Append(period).Append("&");
            sb.Append(DataAreaStr).Append("=").Append(dataAreaCode).Append("&");
            sb.Append("Time=").Append(DateTime.UtcNow.Ticks);
            return sb.ToString();
        }
        /// <summary>
        /// 当查询兼容之前的任务、时期、数据域代码、实体时使用
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="entitys"></param>
        /// <param name="isReturnDefaultPage"></param>
        /// <returns></returns>
        public string GetUrlWhenQueryEntitys(int taskId, string period, string dataArea, string[] entitys, bool isReturnDefaultPage)
        {
            // EntityKeys is added only for a non-empty array, with keys joined by semicolons. For
            // example, {"A","B"} gives "&EntityKeys=A;B". A null or empty array leaves the
            // parameter out.
            string entitysStr = string.Empty;
            if (entitys != null && entitys.Length != 0)
            {
                entitysStr = string.Format("&EntityKeys={0}", string.Join(";", entitys));
            }
            // Placeholders 4 to 6 take the parameter names from the constants. isReturnDefaultPage
            // is formatted by bool.ToString as "True" or "False", not lowercased; bool.TryParse in
            // ParseCheckResultUrl accepts either case.
            string url = string.Format("~/Modules/Formula/DataCheckResult/CheckResult.ascx?{4}={0}&{5}={1}&{6}={2}{3}&IsQuery=1&Time={7}&ReturnDefaultPage={8}", taskId, period, dataArea, entitysStr, TaskIdStr, PeriodStr, DataAreaStr, DateTime.UtcNow.Ticks, isReturnDefaultPage);
            return url;
        }
        /// <summary>
        /// 根据传递的任务、时期、数据域代码、实体进行查询
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="entityInfos"></param>
        /// <param name="isReturnDefaultPage"></param>
        /// <returns></returns>
        public string GetUrlWhenQueryEntitys(int taskId, string period, string dataArea, string entityInfos, bool isReturnDefaultPage)
        {
            // The parameter names are written literally but match the constants. EntityKeys is
            // always present, and string.Format renders a null entityInfos as empty text.
            string url = string.Format("~/Modules/Formula/DataCheckResult/CheckResult.ascx?TaskId={0}&Period={1}&DataAreaCode={2}&EntityKeys={3}&IsQuery=1&Time={4}&ReturnDefaultPage={5}", taskId, period, dataArea, entityInfos, DateTime.UtcNow.Ticks, isReturnDefaultPage);
            return url;
        }
        /// <summary>
        /// 解析Url，获取相应信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="isShowQuery"></param>
        /// <param name="isShowCheckHistory"></param>
        /// <param name="writeBackButtonStyle"></param>
        /// <param name="isReturnDefaultPage"></param>
        /// <param name="isShowLink"></param>
        public void ParseCheckResultUrl(HttpRequest request, out bool isShowQuery, out bool isShowCheckHistory, out WriteBackButtonStyle writeBackButtonStyle, out bool isReturnDefaultPage, out bool isShowLink)
        {
            // Null is rejected before any query value is read. The seven-output overload relies on
            // this check too.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            string showQueryDiv = request.QueryString[ShowQueryDiv];
            // A missing, empty or non-boolean value falls back to true. bool.TryParse is
            // case-insensitive, so both "true" and "True" parse.
            if (string.IsNullOrEmpty(showQueryDiv) || !bool.TryParse(showQueryDiv, out isShowQuery))
            {
                isShowQuery = true;
            }
            string showHistoryInfo = request.QueryString[ShowHistoryInfo];
            if (string.IsNullOrEmpty(showHistoryInfo) || !bool.TryParse(showHistoryInfo, out isShowCheckHistory))
            {
                isShowCheckHistory = true;
            }
            string writeBackBtnStyle = request.QueryString[WriteBackBtnStyle];
            if (string.IsNullOrEmpty(writeBackBtnStyle))
            {
                writeBackButtonStyle = WriteBackButtonStyle.NoShowAnyButton;
            }
            else
            {
                // Matching is case-sensitive against the lowercase names that GetCheckResultUrl
                // writes. Any other text, including a differently cased name, yields
                // NoShowAnyButton.
                switch (writeBackBtnStyle)
                {
                    case "showwritebackbutton":
                        writeBackButtonStyle = WriteBackButtonStyle.ShowWriteBackButton;
                        break;
                    case "showpassandnopassbutton":
                        writeBackButtonStyle = WriteBackButtonStyle.ShowPassAndNoPassButton;
                        break;
                    default:
                        writeBackButtonStyle = WriteBackButtonStyle.NoShowAnyButton;
                        break;
                }
            }
            //只有回写时为false
            string isShowLinkString = request.QueryString[IsShowLink];
            // As with the other flags, a missing or unparseable value defaults to true. URLs from
            // the task/period overload carry no IsShowLink, so they parse as true.
            if (string.IsNullOrEmpty(isShowLinkString) || !bool.TryParse(isShowLinkString, out isShowLink))
            {
                isShowLink = true;
            }
            string returnDefaultPage = request.QueryString[ReturnDefaultPage];
            // A missing or unparseable value gives true, so links without ReturnDefaultPage return
            // to the default page.
            if (string.IsNullOrEmpty(returnDefaultPage) || !bool.TryParse(returnDefaultPage, out isReturnDefaultPage))
            {
                isReturnDefaultPage = true;
            }
        }
        /// <summary>
        /// 解析Url，获取相应信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="isShowQuery"></param>
        /// <param name="isShowCheckHistory"></param>
        /// <param name="writeBackButtonStyle"></param>
        /// <param name="isReturnDefaultPage"></param>
        /// <param name="checkIdInParam"></param>
        /// <param name="isShowLink"></param>
        public void ParseCheckResultUrl(HttpRequest request, out bool isShowQuery, out bool isShowCheckHistory, out WriteBackButtonStyle writeBackButtonStyle, out bool isReturnDefaultPage, out string checkIdInParam, out bool isShowLink)
        {
            // The inner call validates the request before it is used here. The check ID is
            // returned as raw text and is null when the parameter is absent.
            this.ParseCheckResultUrl(request, out isShowQuery, out isShowCheckHistory, out writeBackButtonStyle, out isReturnDefaultPage, out isShowLink);
            checkIdInParam = request.QueryString[CheckIdInParam];
        }
    }
}
