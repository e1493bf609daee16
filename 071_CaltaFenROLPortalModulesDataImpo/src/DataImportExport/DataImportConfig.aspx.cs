/*
 * Edits the single stored middle-database import configuration from a modal window. On load,
 * FormModel reads the saved ConfigInfo and sends it to the page as one comma-separated string
 * through ConfigValue, whose script setter hands it to onSetConfigValue. The page sends the edited
 * string back as the "Insert" command. Insert splits it, builds a new ConfigInfo, and inserts or
 * updates the stored record. It then sets CloseWnd so the script setter closes the window.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using Portal.API;

using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;

using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Define;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Authority;


using CaltaFen.ROL.DataTransfer.DataImportExport.DAO;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{
    [UsingModels(typeof(FormModel))]
    public class DataImportConfig : Module
    {
        public string BaseJsUrl { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseJsUrl = "/Modules/DataExchange/DataImportExport/DataImportExport/js/";
        }

        [ModelProvider(typeof(SelectModalProvider))]
        public interface IDataImportModalProvider : IWebFormProvider
        {
            /// <summary>
            /// Assigning ConfigValue on the server runs this script on the client with the assigned
            /// value.
            /// </summary>
            [ModelScriptSetter("this.onSetConfigValue(value);")]
            string ConfigValue { set; }

            /// <summary>
            /// Any non-empty value closes the window; an empty string is falsy in script, so it
            /// leaves the window open.
            /// </summary>
            [ModelScriptSetter("if(value) this.CloseWindow(\"close\");")]
            string CloseWnd { set; }
        }

        public class SelectModalProvider : WebFromProvider, IDataImportModalProvider
        {
            public string ConfigValue { get; set; }

            public string CloseWnd { get; set; }
        }

        [Model]
        public class FormModel : WebForm<IDataImportModalProvider>
        {
            string evalscript = "";

            public FormModel(string name, ScopeCode scope)
                : base(name, scope) { }

            protected virtual string ModelName { get { return "ImportConfig"; } }

            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);

                ConfigInfo info = new ConfigInfoDAO().GetConfigInfo();
                if (info != null)
                {
                    // Field order is Schema, UserName, an always-empty third field, Ip, DataBase,
                    // DoDataType; when no record is stored, ConfigValue is not set at all.
                    Provider.ConfigValue = string.Concat(info.Schema, ",", info.UserName, ",", "", ",", info.Ip, ",", info.DataBase, ",", info.DoDataType);
                }
            }

            public override void Command()
            {
                // Only "Insert" is handled; every other command name is ignored.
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
                if (!string.IsNullOrEmpty(para))
                {
                    string[] args = para.Split(',');
                    ConfigInfo existing = new ConfigInfoDAO().GetConfigInfo();
                    // When the second field is empty and a record already exists, it is filled
                    // from the stored PassWord, so a resubmission that leaves that field blank
                    // keeps the old value.
                    if (args.Length > 1 && string.IsNullOrEmpty(args[1]) && existing != null)
                    {
                        args[1] = existing.PassWord;
                    }
                    // Field 6 is parsed case-insensitively; fewer than seven fields or an unknown
                    // enum name throws here. Fields 0–3 and 5 feed the constructor and field 4 is
                    // not used.
                    DoDataType doDataType = (DoDataType)Enum.Parse(typeof(DoDataType), args[6], true);
                    ConfigInfo configInfo = new ConfigInfo(ImportType.MiddleDB, args[0], args[1], args[2], args[3], args[5], "", doDataType);
                    // Whether a record already exists decides between insert and update; in both
                    // cases the window closes only when the DAO reports success, otherwise it
                    // stays open.
                    if (new ConfigInfoDAO().GetConfigInfo() == null)
                    {
                        bool result = new ConfigInfoDAO().InsertConfigInfo(configInfo);
                        if (result)
                        {
                            Provider.CloseWnd = "close";
                        }
                    }
                    else
                    {
                        bool result = new ConfigInfoDAO().UpdateConfigInfo(configInfo);
                        if (result)
                        {
                            Provider.CloseWnd = "close";
                        }
                    }
                }
                else
                {
                    // An empty or null argument is rejected before any database access.
                    throw new Exception("中间库信息不能为空");
                }
            }

            public void AddScript(string script)
            {
                this.evalscript += script + ";";
                Domain.AfterScript += evalscript;
            }
        }
    }
}
