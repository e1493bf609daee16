/*
 * Hosts a modal page whose model adds a UserName value to the base form provider and routes the
 * "Insert" command to Insert.
 */
using System;

using System.Web;
using System.Web.UI;
using Portal.API;

using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;

using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Controls.Define;


using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Authority;


using CaltaFen.ROL.DataTransfer.DataImportExport.DAO;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{
    [UsingModels(typeof(FormModel))]
    public class DataImportFormatExport : Module
    {
        public string BaseJsUrl { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Sets the same script base path as the other import pages, on every request.
            BaseJsUrl = "/Modules/DataExchange/DataImportExport/DataImportExport/js/";
        }

        [ModelProvider(typeof(SelectModalProvider))]
        public interface IDataImportModalProvider : IWebFormProvider
        {
            /// <summary>
            /// UserName is the only value this provider adds to the base form provider.
            /// </summary>
            string UserName { get; set; }
        }

        public class SelectModalProvider : WebFromProvider, IDataImportModalProvider
        {
            /// <summary>
            /// 用户名称
            /// </summary>
            public string UserName { get; set; }
        }

        [Model]
        public class FormModel : WebForm<IDataImportModalProvider>
        {
            public FormModel(string name, ScopeCode scope)
                : base(name, scope) { }

            /// <summary>
            /// Model name for this page, distinct from the configuration page's "ImportConfig".
            /// </summary>
            protected virtual string ModelName { get { return "FormatExport"; } }

            public override void Command()
            {
                // Only "Insert" is dispatched, with its arguments passed through unparsed; other
                // command names do nothing.
                switch (Provider.CommandName)
                {
                    case "Insert":
                        this.Insert(Provider.CommandArgs);
                        break;
                    default:
                        break;
                }
            }

            public void Insert(string para)
            {
            }
        }
    }
}
