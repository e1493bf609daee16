/*
 * Portal module page for ETL parameter settings. Its FormModel loads three parameter strings from
 * the database through DaoBase, and saves them back. IFormProvider links the model to page script:
 * its getters call script functions to read the strings being saved, and its setters pass messages
 * and loaded values back to script callbacks. FormProvider is the server-side implementation with
 * plain properties. Page_Load only resolves the folder address used by the ETL script files.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.Nep.Extensions.Proxy.Services;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.CWExtractionInterface;
using CaltaFen.ROL.UI.Controls.View;
using com.miletra.expression.data;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl
{
    [UsingModels(typeof(FormModel))]
    public class EtlExcuteTask : global::Portal.API.Module
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            EtlJsFileAddress = base.ResolveUrl("~/Modules/DataInput/PastDataQuery/Etl/");//上传控件用了getCurrentScriptPath方法，这个方法会自动加上/.开头字符，所以这里这样写
        }
        public string EtlJsFileAddress { get; set; }

        private static readonly object OperatorLog = new object();

        [ModelAttribute]
        public class FormModel : WebForm<IFormProvider>
        {
            private DaoBase daoBase;

            public FormModel(string name, ScopeCode scope) : base(name, scope)
            {
            }
            public override void OnLoad(HttpContext context)
            {

            }
            //从数据库加载参数
            public void LoadDataFromDB()
            {
                // A new DaoBase is created on each call, so nothing from an earlier load or save
                // is kept.
                daoBase = new DaoBase();
                try
                {
                    daoBase.LoadDataFromDB();
                    // The three strings are joined with '#' in the order bool, ETL, RO; the script
                    // has to split them in that order.
                    Provider.DBParamStr = daoBase.BoolStr + "#" + daoBase.EtlParamStr + "#" + daoBase.RoParamStr;//中间用井号区分开
                    // On success the fixed token _LoadDataSuccess is sent; on failure the
                    // exception message is sent through the same setter.
                    Provider.ParamMsg = "_LoadDataSuccess";
                }
                catch (Exception e)
                {
                    // Every exception is caught and only reported through ParamMsg; nothing is
                    // rethrown to the page.
                    Provider.ParamMsg = e.Message;
                }
            }
            //保存参数到数据库
            public void Save()
            {
                daoBase = new DaoBase();
                try
                {
                    // The three values are read from the provider, whose getters run the page
                    // script functions to fetch the current strings.
                    daoBase.BoolStr = Provider.BoolStr;
                    daoBase.EtlParamStr = Provider.EtlParamStr;
                    daoBase.RoParamStr = Provider.RoParamStr;
                    daoBase.Save();
                    Provider.ParamMsg = "参数保存成功！";
                }
                catch (Exception e)
                {
                    Provider.ParamMsg = e.Message;
                }
            }
            //保存参数到数据库
            public void SaveAfterDelete()
            {
                daoBase = new DaoBase();
                try
                {
                    // Performs the same save as Save; only the success message sent to the page
                    // differs.
                    daoBase.BoolStr = Provider.BoolStr;
                    daoBase.EtlParamStr = Provider.EtlParamStr;
                    daoBase.RoParamStr = Provider.RoParamStr;
                    daoBase.Save();
                    Provider.ParamMsg = "数据删除成功！";
                }
                catch (Exception e)
                {
                    Provider.ParamMsg = e.Message;
                }
            }
        }
        protected WebFormControl ParamWin;
        [ModelProviderAttribute(typeof(FormProvider))]
        public interface IFormProvider : IWebFormProvider
        {
            /// <summary>
            /// Reading this property evaluates the given script on the page and uses its return
            /// value.
            /// </summary>
            [ModelScriptGetterAttribute("return this.onReturnEtlParamStr();")]
            string EtlParamStr { get; }

            [ModelScriptGetterAttribute("return this.onReturnRoParamStr();")]
            string RoParamStr { get; }

            [ModelScriptGetterAttribute("return this.onReturnBoolStr();")]
            string BoolStr { get; }

            /// <summary>
            /// Assigning this property runs the given script on the page, with the assigned text
            /// passed as value.
            /// </summary>
            [ModelScriptSetterAttribute("this.onExcuteMsg(value);")]
            string ExcuteMsg { set; }

            [ModelScriptSetterAttribute("this.onParamMsg(value);")]
            string ParamMsg { set; }


            [ModelScriptSetterAttribute("this.onDBParamStr(value);")]
            string DBParamStr { set; }
        }
        /// <summary>
        /// Server-side implementation with auto-properties only, holding the values that pass
        /// between the model and the page.
        /// </summary>
        public class FormProvider : WebFromProvider, IFormProvider
        {
            public string EtlParamStr { get; set; }

            public string RoParamStr { get; set; }

            public string BoolStr { get; set; }

            public string ExcuteMsg { get; set; }

            public string ParamMsg { get; set; }

            public string DBParamStr { get; set; }
        }
    }
}
