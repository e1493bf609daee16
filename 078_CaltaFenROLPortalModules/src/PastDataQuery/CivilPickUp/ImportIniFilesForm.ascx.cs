/*
 * Opens the parameter import dialog. On load, the model sends a window-open message for the
 * ImportIniFiles control instead of rendering content of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Util;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;


namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp
{
    [UsingModelsAttribute(typeof(ImportIniFilesFormModel))]
    public partial class ImportIniFilesForm : global::Portal.API.Module
    {
        private const string FormUrl = "~/Modules/DataInput/PastDataQuery/CivilPickUp/ImportIniFiles.ascx";

        protected void Page_Load(object sender, EventArgs e)
        {
            ImportIniFilesFormID.ModelName = "ImportIniFilesFormModel";
            ImportIniFilesFormID.ModelType = TypeUtil.GetTypeName(typeof(ImportIniFilesFormModel));
            // The plain IWebFormProvider is enough here, as the model reads no provider
            // properties.
            ImportIniFilesFormID.ProviderType = TypeUtil.GetTypeName(typeof(IWebFormProvider));

        }


        /// <summary>
        /// 导入向导服务端
        /// </summary>
        [ModelAttribute]
        public class ImportIniFilesFormModel : WebForm<IWebFormProvider>
        {

            public override void OnLoad(System.Web.HttpContext context)
            {
                // The dialog is named ImportIniFiles, 400 by 340 and resizable.
                WebWindowDefine defi = new WebWindowDefine("数据提取参数导入", ResolveControlUrl(FormUrl), true);
                defi.Name = "ImportIniFiles";
                defi.Resizable = true;
                defi.Width = 400;
                defi.Height = 340;
                // No IsPostBack check guards this, unlike ImportIniFilesModel.OnLoad, so every
                // load sends an open message.
                SendMessage(new MSGWindowOpen(defi));
            }
        }


    }
}
