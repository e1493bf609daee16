using System;
using System.Collections.Generic;
using System.Web;

using CaltaFen.ROL.Portal.Modules.Common.FormSelect;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormSearchForm
{
    /// <summary>
    /// URL of the form search tree page (FormTreeWithSearch.ascx) for a choice among given forms.
    /// The candidate forms go into the session under a new key that the URL carries (the page reads
    /// them back by that key), the preselected forms become the page's default selection.
    /// </summary>
    public static class FormTreeWithSearchService
    {
        private const string FormUrl = "~/Modules/Common/FormSelect/FormTreeWithSearch.ascx";

        // value chosen here: URL name of the session key of the candidate forms (060's InitForms)
        private const string InitFormsName = "InitForms";

        // value chosen here: URL name of the URL-encoded tree query type (read back by UrlKeyTransfer)
        private const string TreeQueryName = "TreeQuery";

        /// <summary>
        /// 得到表单多选树的Url
        /// </summary>
        /// <param name="domainId">域标识</param>
        /// <param name="prefixModelName">模型名称前缀</param>
        /// <param name="treeQueryKey">树查询类型名，为空时用默认的表单树查询</param>
        /// <param name="formIds">可选的表单</param>
        /// <param name="selectedFormIds">初始选中的表单</param>
        /// <param name="isMultipleChoice">是否多选（三态树）</param>
        public static string GetFormSelectMultiTreeWithUrl(string domainId, string prefixModelName, string treeQueryKey,
            List<int> formIds, List<int> selectedFormIds, bool isMultipleChoice)
        {
            if (formIds == null)
            {
                throw new ArgumentNullException("formIds");
            }
            string initFormGuid = Guid.NewGuid().ToString("N");
            HttpContext.Current.Session[initFormGuid] = formIds;
            FormTreeWithSearchForm.SetDefSelectedForm(selectedFormIds);

            string url = string.Format("{0}?Domain={1}&Prefix={2}&IsMultipleChoice={3}&{4}={5}",
                FormUrl, HttpUtility.UrlEncode(domainId), HttpUtility.UrlEncode(prefixModelName),
                isMultipleChoice ? "True" : "False", InitFormsName, initFormGuid);
            if (!string.IsNullOrEmpty(treeQueryKey))
            {
                url += "&" + TreeQueryName + "=" + HttpUtility.UrlEncode(treeQueryKey);
            }
            return url;
        }
    }
}
