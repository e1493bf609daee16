/*
 * Supplies an empty provider and web form for the check-result print window. It also provides a
 * static helper that encodes print parameters into a query string for a fixed handler path and
 * reads them back from an HttpContext. The URL builders and the readers must use the same
 * parameter names, which the private constants hold. Entity ids travel as one semicolon-joined
 * value, and the flag travels as its default bool text. The interface ties itself to the provider
 * class through the ModelProvider attribute.
 */
using System;
using System.Linq;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// Adds no members; all behaviour comes from WebFromProvider.
    /// </summary>
    public class CheckResultExportPrint : WebFromProvider, ICheckResultExportPrint
    {
        
    }

    [ModelAttribute]
    public class CheckResultExportPrintForm : WebForm<ICheckResultExportPrint>, IWebForm, ICommand
    {
        public CheckResultExportPrintForm(string name, ScopeCode scope)
            : base(name,scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
        }
    }

    public class PrintCheckResultUtil
    {
        private const string PrintUrl = "~/Modules/Formula/DataCheckResult/CheckResultPrint.ashx";
        private const string CheckIdName = "CheckId";
        private const string ExportTabIndexName = "ExportIndex";
        private const string EntitysName = "Entitys";
        private const string ShowAllEntitys= "ShowAllEntitys";
        private const string FormIdName = "FormId";
        private const string FmlIdName = "FmlId";
        /// <summary>
        /// Char form of the separator, used for splitting in GetSelectEntitys; SplitStr is the
        /// string form used for joining.
        /// </summary>
        private static readonly char[] Split = ";".ToCharArray();
        private const string SplitStr= ";";
        /// <summary>
        /// 获取静态报表的打印Url
        /// </summary>
        /// <param name="checkId"></param>
        /// <param name="exportTabIndex"></param>
        /// <returns></returns>
        public static string GetStaticPrintUrl(string checkId, int exportTabIndex)
        {
            // For checkId "abc" and index 2, the query part is ?CheckId=abc&ExportIndex=2, with
            // the values placed exactly as given.
            return
                string.Format(
                    "{0}?{1}={2}&{3}={4}",PrintUrl,CheckIdName, checkId, ExportTabIndexName, exportTabIndex);
        }
        /// <summary>
        /// 获取Entity的打印Url
        /// </summary>
        /// <param name="checkId"></param>
        /// <param name="exportTabIndex"></param>
        /// <param name="entitys"></param>
        /// <param name="isShowAllEntitys"></param>
        /// <returns></returns>
        public static string GetEntityPrintUrl(string checkId, int exportTabIndex, string[] entitys, bool isShowAllEntitys)
        {
            // A null array becomes an empty Entitys value, which GetSelectEntitys reads back as an
            // empty array. A true flag is written as True, which Convert.ToBoolean accepts.
            var strEntity = entitys != null ? string.Join(SplitStr, entitys) : string.Empty;
            return
                string.Format(
                    "{0}?{1}={2}&{3}={4}&{5}={6}&{7}={8}", PrintUrl, CheckIdName, checkId, 
                                               ExportTabIndexName, exportTabIndex,
                                               EntitysName, strEntity,
                                               ShowAllEntitys, isShowAllEntitys);
        }
        /// <summary>
        /// Carries a form id and a formula id in place of the entity list; GetFormId and GetFmlId
        /// read them back.
        /// </summary>
        public static string GetFormulaUrl(string checkId, int exportTabIndex,int formId,int fmlId)
        {
            return
                string.Format(
                    "{0}?{1}={2}&{3}={4}&{5}={6}&{7}={8}", PrintUrl, CheckIdName, checkId, 
                                               ExportTabIndexName, exportTabIndex,
                                               FormIdName,formId,
                                               FmlIdName, fmlId);
        }

        /// <summary>
        /// 获取打印Url的ExportTabIndex
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static int GetExportTabIndexByUrl(HttpContext context)
        {
            // A missing ExportIndex makes Convert.ToInt32 return 0 rather than throw; text that is
            // not a number does throw.
            return Convert.ToInt32(context.Request[ExportTabIndexName]);
        }
        /// <summary>
        /// 获取打印Url的CheckId
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string GetCheckId(HttpContext context)
        {
            // A missing CheckId parameter gives null, and calling ToString on it throws.
            return context.Request[CheckIdName].ToString();
        }
        /// <summary>
        /// 获取打印Url的选择的实体Id
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string[] GetSelectEntitys(HttpContext context)
        {
            var strEntitys = context.Request[EntitysName];
            if (string.IsNullOrEmpty(strEntitys))
            {
                return new string[0];
            }
            // Splitting keeps empty pieces, so "a;;b" gives three ids, one of them empty.
            return strEntitys.Split(Split);
        }
        /// <summary>
        /// 获取打印Url是否显示所有的实体
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool GetIsShowAllEntitys(HttpContext context)
        {
            // A missing parameter reads as false.
            return Convert.ToBoolean(context.Request[ShowAllEntitys]);
        }
        /// <summary>
        /// As with the other integer readers, a missing FormId gives 0.
        /// </summary>
        public static int GetFormId(HttpContext context)
        {
            return Convert.ToInt32(context.Request[FormIdName]);
        }
        public static int GetFmlId(HttpContext context)
        {
            return Convert.ToInt32(context.Request[FmlIdName]);
        }
    }

    /// <summary>
    /// 审核结果打印窗口的数据模型接口
    /// </summary>
    [ModelProvider(typeof(CheckResultExportPrint))]
    public interface ICheckResultExportPrint : IWebFormProvider
    {
    }
}
