/*
 * Builds the app-relative URLs of the form tree search control that the field picker opens in a
 * window, with query names taken from the constants below. One overload passes a task id and one
 * adds a prefix model name. The third passes a form id list by storing it in the session and
 * sending only its key.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 表单检索服务类
    /// </summary>
    public class FormTreeWithSearchService
    {
        public static readonly int FormSearchChooseWidth = 400;

        public static readonly int FormSearchChooseHeight = 400;

        protected const string TaskIdParamName = "TaskId";

        protected const string DomainId = "Domain";

        protected const string PrefixDomainName = "Prefix";

        protected const string InitForms = "InitForms";

        protected const string FormTreeFormModelName = "FormTreeSearchForm";

        protected const string FormTreeDataSetModelName = "FormTreeDataSetSearchForm";

        protected const string FormTreeTreeModelName = "FormTreeSearchTree";

        protected static readonly char[] _SplitChar = new char[] { ';' };

        protected const string SplitStr = ";";

        public static string GetFormTreeWithSearchUrl(string domainId, int taskId)
        {
            string formUrl =
                "~/Modules/Common/FormSelect/FormTreeWithSearch.ascx?{0}={1}&{2}={3}";
            // For domain d1 and task 5, the result is
            // ~/Modules/Common/FormSelect/FormTreeWithSearch.ascx?Domain=d1&TaskId=5.
            return string.Format(formUrl
                , DomainId, domainId
                , TaskIdParamName, taskId);
        }

        public static string GetFormTreeWithSearchUrl(string domainId, int taskId, string prefixModelName)
        {
            string formUrl =
                "~/Modules/Common/FormSelect/FormTreeWithSearch.ascx?{0}={1}&{2}={3}&{4}={5}";

            // Adds the prefix after the task id, so task 5 and prefix field end in
            // &TaskId=5&Prefix=field.
            return string.Format(formUrl
                , DomainId, domainId
                , TaskIdParamName, taskId
                , PrefixDomainName, prefixModelName);
        }

        /// <summary>
        /// With a form-id list the URL carries InitForms and no TaskId, so the pop-up is limited to
        /// those forms. The list is kept in the session under the InitForms value, where the page reads it.
        /// </summary>
        public static string GetFormTreeWithSearchUrl(string domainId, string prefixModelName, List<int> onlyShowFormIds)
        {
            if (onlyShowFormIds == null)
            {
                throw new ArgumentNullException("onlyShowFormIds");
            }

            // 页面按 InitForms 的值从 Session 取表单列表，所以列表存在这个 key 下
            string formIdStr = GetFormIdStr(onlyShowFormIds);
            // Needs HttpContext.Current with session state. The same ids in the same order give
            // the same key, so a later call replaces the stored list.
            HttpContext.Current.Session[formIdStr] = onlyShowFormIds;
            string formUrl =
                "~/Modules/Common/FormSelect/FormTreeWithSearch.ascx?{0}={1}&{2}={3}&{4}={5}";
            return string.Format(formUrl
                , DomainId, domainId
                , PrefixDomainName, prefixModelName
                , InitForms, formIdStr);
        }


        /// <summary>
        /// 根据表单列表，生成唯一key
        /// </summary>
        /// <param name="formIds">表单ID列表</param>
        /// <returns></returns>
        internal static string GetFormIdStr(List<int> formIds)
        {
            // Joins the ids in list order with semicolons, so 3, 8 and 12 give 3;8;12, and the
            // same ids in another order give another key.
            string[] formIdsArray = new string[formIds.Count];
            int i = 0;
            foreach (int id in formIds)
            {
                formIdsArray[i++] = id.ToString();
            }
            return String.Join(SplitStr, formIdsArray);
        }
    }
}
