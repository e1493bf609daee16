/*
 * Hosts the form picker page and its helper service. On the first request, Page_Load reads the
 * domain, prefix, task id, session key, tree query key and choice mode from the URL. It then
 * points the data set, form and tree controls at models named by the prefix plus a fixed suffix.
 * FormTreeWithSearchService rebuilds those same names so the models can find each other in the
 * domain. The service also parses id strings, reads URL parameters and, for a custom tree query
 * key, creates the ITreeDBQuery type that the key names by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Portal.API;
using Module = Portal.API.Module;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Controls.PlugIn.FormUIPlugIn;
using CaltaFen.ROL.UI.Controls.PlugIn.FormComplex;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using FredCK.FCKeditorV2;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.MultiChoiceTree;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.MultiChoiceTree.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;

using CaltaFen.ROL.UI.CommonQuery;
 
namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    /// <summary>
    /// Declares the four model types that the controls below are bound to.
    /// </summary>
    [UsingModels(typeof(FormTreeWithSearchForm), typeof(FormTreeWithSearchDataSet), typeof(FormTreeWithSearchTree), typeof(MultiTreeModel<IMyTreeProvider, ITreeDBQuery>))]
    public class FormTreeWithSearch : Module
    {
        protected WebDataSetControl FormTreeDataSourceId;

        protected WebFormControl FormTreeSearchFormId;

        protected TreeControl FormTreeSearchTreeId;

        protected bool IsMultipleChoice { get; set; }
        
        protected string Prefix { get; set; }

        protected string BaseUrl { get; set; }

        // the task, the session key of the forms shown and the tree query the opener's address gives
        protected int TaskId { get; set; }

        protected string InitFormGuid { get; set; }

        protected string TreeQueryStr { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Configuration happens once; postbacks keep the control settings from the first pass.
            if (!IsPostBack)
            {
                BaseUrl = ResolveUrl("~/Modules/Common/FormSelect/");
                string domainId = FormTreeWithSearchService.GetDomainIdByUrl(this.Context.Request);
                Prefix = FormTreeWithSearchService.GetPrefixModelName(this.Context.Request);
                TaskId = FormTreeWithSearchService.GetTaskId(this.Context.Request);
                InitFormGuid = FormTreeWithSearchService.GetInitFormGuid(this.Context.Request);
                TreeQueryStr = FormTreeWithSearchService.GetTreeQuery(this.Context.Request);

                // Appending the prefix to control ids keeps several pickers on one page distinct;
                // with prefix "P" and id "X", the id becomes "XP".
                FormTreeDataSourceId.ID = FormTreeDataSourceId.ID + Prefix;
                FormTreeDataSourceId.Domains = domainId;
                FormTreeDataSourceId.ModelType = typeof(FormTreeWithSearchDataSet).FullName;
                // For prefix "P" this is "PFormTreeDataSetSearchForm". GetTreeDsModelName builds
                // the same string, which is how the tree and page models find this data set later.
                FormTreeDataSourceId.ModelName = FormTreeWithSearchService.GetFormTreeDataSourceFormModelName(this.Context.Request);

                FormTreeSearchFormId.ID = FormTreeSearchFormId.ID + Prefix;
                FormTreeSearchFormId.Domains = domainId;
                FormTreeSearchFormId.ModelType = typeof(FormTreeWithSearchForm).FullName;
                FormTreeSearchFormId.ProviderType = typeof(IFormTreeWithSearchFormProvider).FullName;
                // For prefix "P" this is "PFormTreeSearchForm", the name that
                // FormTreeWithSearchForm.GetFormTreeModel looks up.
                FormTreeSearchFormId.ModelName = FormTreeWithSearchService.GetFormTreeFormModelName(this.Context.Request);
                FormTreeSearchFormId.ClientModelDefine = "FormTreeSearchFormClientModel";

                FormTreeSearchTreeId.ID = FormTreeSearchTreeId.ID + Prefix;
                FormTreeSearchTreeId.Domains = domainId;
                FormTreeSearchTreeId.ModelType = typeof(FormTreeWithSearchTree).FullName;
                // Must equal GetFormTreeModelName(prefix), which GetSelectResult and GetSelectKeys
                // use to reach the tree.
                FormTreeSearchTreeId.ModelName = FormTreeWithSearchService.GetFormTreeTreeModelName(this.Context.Request);
                FormTreeSearchTreeId.ProviderType = typeof(IMyTreeProvider).FullName;
                FormTreeSearchTreeId.ClientModelDefine = "FormTreeSearchTreeClientModel";
                // Binds the tree to the data set model. The name is JavaScript-escaped because it
                // sits inside a single-quoted literal, so a quote in the prefix stays part of the
                // string.
                FormTreeSearchTreeId.Binds = "{model:'" + HttpUtility.JavaScriptStringEncode(FormTreeDataSourceId.ModelName) + "',query:'> *'}";

                IsMultipleChoice = FormTreeWithSearchService.GetIsMultipleChoice(this.Context.Request);
                if (IsMultipleChoice)
                {
                    // Only multiple choice changes the tree mode; otherwise the control keeps its
                    // default mode.
                    FormTreeSearchTreeId.Mode = TreeMode.MultiChoiceTwoFixedNode;
                }
            }
        }
    }

    public class FormTreeWithSearchService : CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormTreeWithSearchService
    {
        /// <summary>
        /// 根据Guid得到选中的表单们的值
        /// </summary>
        /// <param name="guidStr"></param>
        /// <returns></returns> 
        internal static List<int> GetInItForms(string guidStr)
        {
            // No key, no session value, or a value that is not a List<int> all give an empty list,
            // so callers never receive null.
            if (string.IsNullOrEmpty(guidStr)) return new List<int>();
            return (HttpContext.Current.Session[guidStr] as List<int>) ?? new List<int>();
        }

        /// <summary>
        /// 根据表单标识字符串得到表单标识列表
        /// </summary>
        /// <param name="formIdStr"></param>
        /// <returns></returns>
        public static List<int> GetFormIds(string formIdStr)
        {
            // Splits on the base class's _SplitChar, and each part must parse as an integer. An
            // empty part, such as one left by a trailing separator, throws FormatException, and a
            // null string also throws.
            string[] arr = formIdStr.Split(_SplitChar);
            List<int> list = new List<int>(arr.Length);
            foreach (string str in arr)
            {
                list.Add(Convert.ToInt32(str));
            }
            return list;
        }

        /// <summary>
        /// 通过FromId得到格式化后的字符串
        /// </summary>
        /// <param name="forms"></param>
        /// <returns></returns>
        internal static string FormsStr(List<int> forms)
        {
            // Null or empty input gives ""; otherwise the ids are joined by ";", so [1, 22] gives
            // "1;22".
            if (forms == null || forms.Count == 0) return string.Empty;
            string[] arr = new string[forms.Count];
            int i = 0;
            foreach (int num in forms)
            {
                arr[i++] = num.ToString();
            }
            return string.Join(";", arr);
        }

        /// <summary>
        /// 根据表单标识字符串得到哈希表
        /// </summary>
        /// <param name="formIdStr"></param>
        /// <returns></returns>
        public static HashSet<int> GetFormIdsHashSet(string formIdStr)
        {
            string[] arr = formIdStr.Split(_SplitChar);
            HashSet<int> set = new HashSet<int>();
            foreach (string str in arr)
            {
                // Repeated ids collapse, so parts 1, 1, 2 give {1, 2}; parsing follows the same
                // rules as GetFormIds.
                if (!set.Contains(Convert.ToInt32(str)))
                    set.Add(Convert.ToInt32(str));
            }
            return set;
        }

        internal static List<int> GetFormIds(string[] formIds)
        {
            // Joins the parts with ";" and parses the result with the string overload.
            return GetFormIds(string.Join(";", formIds));
        }

        /// <summary>
        /// 得到域标识符
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        internal static string GetDomainIdByUrl(HttpRequest request)
        {
            // HttpRequest's indexer searches the query string, form, cookies and server variables,
            // and returns null when the name is absent.
            string domainId = request["Domain"];
            return domainId;
        }

        /// <summary>
        /// 得到前缀
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        internal static string GetPrefixModelName(HttpRequest request)
        {
            return request["Prefix"];
        }

        /// <summary>
        /// 得到任务标识（没有时为0）
        /// </summary>
        internal static int GetTaskId(HttpRequest request)
        {
            // Convert.ToInt32 turns a missing parameter (null) into 0, meaning no task; a
            // non-numeric value throws.
            return Convert.ToInt32(request[TaskIdParamName]);
        }

        /// <summary>
        /// 得到初始表单在Session中的key
        /// </summary>
        internal static string GetInitFormGuid(HttpRequest request)
        {
            // InitForms is a parameter name inherited from the base class; its value is the
            // session key of the preset form list.
            return request[InitForms];
        }

        /// <summary>
        /// 得到自定义树查询的url编码（089 FormTreeWithSearchService的TreeQuery）
        /// </summary>
        internal static string GetTreeQuery(HttpRequest request)
        {
            // The url-encoded key of a custom tree query type, which GetTreeDbQuery decodes.
            return request["TreeQuery"];
        }

        /// <summary>
        /// 得到表单查询选择表单树中的窗体类模型的名称
        /// </summary>
        /// <param name="request">Url中的传递的参数</param>
        /// <returns></returns>
        internal static string GetFormTreeFormModelName(HttpRequest request)
        {
            // Prefix "P" gives "PFormTreeSearchForm", the same result as GetWebFormModelName.
            return GetPrefixModelName(request) + "FormTreeSearchForm";
        }

        /// <summary>
        /// 得到加载表单查询选择表单树中数据来源树的窗体类名称
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        internal static string GetFormTreeDataSourceFormModelName(HttpRequest request)
        {
            // Returns the same string as GetTreeDataSourceModelName and GetTreeDsModelName for the
            // same prefix.
            return GetPrefixModelName(request) + "FormTreeDataSetSearchForm";
        }

        /// <summary>
        /// 得到表单查询选择表单树中数据来源树的模型中数据集名称
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        internal static string GetTreeDataSourceModelName(string prefix)
        {
            return prefix + "FormTreeDataSetSearchForm";
        }

        /// <summary>
        /// 得到web窗体名称
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        internal static string GetWebFormModelName(string prefix)
        {
            return prefix + "FormTreeSearchForm";
        }

        /// <summary>
        /// 得到三态树模型名称
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        internal static string GetFormTreeModelName(string prefix)
        {
            return prefix + "FormTreeSearchTree";
        }




        internal static string GetTreeDsModelName(string prefix)
        {
            return prefix + "FormTreeDataSetSearchForm";
        }

        /// <summary>
        /// 得到表单查询选择表单树中的三态树模型名称
        /// </summary>
        /// <param name="request">Url中的传递的参数</param>
        /// <returns></returns>
        internal static string GetFormTreeTreeModelName(HttpRequest request)
        {
            return GetFormTreeModelName(GetPrefixModelName(request));
        }

        /// <summary>
        /// 得到IsMultipleChoice布尔值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        internal static bool GetIsMultipleChoice(HttpRequest request)
        {
            // Only the exact strings "True" and "False" are accepted. An absent value means single
            // choice, and any other value, such as "true", throws ArgumentException.
            string isMultipleChoice = request["IsMultipleChoice"];
            if (string.IsNullOrEmpty(isMultipleChoice))
            {
                return false;
            }
            if (isMultipleChoice.Equals("True"))
            {
                return true;
            }
            else if (isMultipleChoice.Equals("False"))
            {
                return false;
            }
            else
            {
                throw new ArgumentException("URL中是否显示三态树参数错误！", "request");
            }
        }

        /// <summary>
        /// 根据自定义表单查询树的Xml文件名得到ITreeDBQuery实例
        /// </summary>
        /// <param name="key"></param>
        /// <param name="context"></param>
        /// <param name="modelDomain"></param>
        /// <param name="defSelect"></param>
        /// <returns></returns>
        internal static ITreeDBQuery GetTreeDbQuery(string key, IContext context, ModelDomain modelDomain, HashSet<string> defSelect)
        {
            // The key is converted to a type name and then to a Type through the form-select type
            // registry; an unknown name gives null, which throws here.
            string name = CaltaFen.ROL.UI.Common.FormSelect.FormSearchForm.UrlKeyTransfer.GetTypeStrByUrlEncode(key);
            Type t = CaltaFen.ROL.UI.Common.FormSelect.FormSearchForm.FormSelectTypeManager.GetTypeValue(name);
            if (t == null)
            {
                throw new Exception(string.Format("根据key【{0}】得到的类型值为空！", name));
            }
            // Compares only the direct base type, by full name; other ITreeDBQuery implementations
            // are handled by the next branch and built the same way.
            if (t.BaseType != null && t.BaseType.FullName == "CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeQuery")
            {
                ITreeDBQuery formTreeQuery = null;
                // Requires a public constructor taking (IContext, ModelDomain, HashSet<string>);
                // if there is none, null is returned instead of an exception.
                ConstructorInfo cr = t.GetConstructor(new Type[] { typeof(IContext), typeof(ModelDomain), typeof(HashSet<string>) });
                if (cr != null)
                    formTreeQuery = (ITreeDBQuery)cr.Invoke(new object[] { context, modelDomain, defSelect });
                return formTreeQuery;
            }
            else if (t.GetInterface("ITreeDBQuery") != null)
            {
                ITreeDBQuery treeDbQuery = null;
                ConstructorInfo cr = t.GetConstructor(new Type[] { typeof(IContext), typeof(ModelDomain), typeof(HashSet<string>) });
                if (cr != null)
                    treeDbQuery = (ITreeDBQuery)cr.Invoke(new object[] { context, modelDomain, defSelect });
                return treeDbQuery;
            }
            else
            {
                throw new Exception(string.Format("类型{0}没有实现接口ITreeDBQuery！", t));
            }
        }

    }
}
