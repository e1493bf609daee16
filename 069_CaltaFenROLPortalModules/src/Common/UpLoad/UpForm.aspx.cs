/*
 * Implements a single-file upload page and its model. On the first request, Page_Load copies the
 * domain, target Id, required suffix and required file name from the query string. UpFormModel
 * reads Id, FileName and Suffix back through IUpFormProvider. Upload takes the first section of
 * the shared "CommonUpLoadModel" upload and checks it, then sends it on as a MsgUpLoad tagged with
 * Id and asks the client to close; every failure is reported through ShowMessage instead.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Portal.API;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Common;
using Portal.API.UserControl;
using CaltaFen.ROL.UI.Model;
using FredCK.FCKeditorV2;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Model;
using System.Data.Common;
using Portal.API;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Portal.Modules.Common.UpLoad
{
    [UsingModels(typeof(UpFormModel), typeof(UpLoadModel))]
    public class UpForm : Module
    {
        public const string CmdOk = "CmdOk";
        public const string CmdCancel = "CmdCancel";
        protected WebFormControl UpForm1;
        protected WebFileUploadControl UpLoadModel1;
        protected string BaseJs { get; set; }
        public string Id { get; set; }
        protected string Suffix { get; set; }
        protected string FileName { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                
                // Both controls always get the same domain string, which is "Client" when no
                // Domain parameter is given.
                if (Request.QueryString["Domain"] != null)
                {
                    this.UpLoadModel1.Domains = Request.QueryString["Domain"];
                    this.UpForm1.Domains = Request.QueryString["Domain"];
                }
                else
                {
                    this.UpLoadModel1.Domains = "Client";
                    this.UpForm1.Domains = "Client";
                }
                this.BaseJs = this.ResolveUrl("~/Modules/Common/UpLoad/UpForm.js");
                // Id, Suffix and FileName stay null when their parameter is missing.
                if (Request.QueryString["Id"]!=null)
                {
                    this.Id = Request.QueryString["Id"];
                }
                if (Request.QueryString["suffix"]!=null)
                {
                    this.Suffix = Request.QueryString["suffix"];
                }
                if (Request.QueryString["fileName"] != null)
                {
                    this.FileName = Request.QueryString["fileName"];
                }
            }
        }
    }

    
    [Model]
    public class UpLoadModel : WebFileUpload
    {
    }


    public class UpFormProvider : WebFromProvider, IUpFormProvider
    {

        public string ShowMessage { get; set; }

        public string Id { get; set; }

        public string FileName { get; set; }

        public string Suffix { get; set; }

        public string CloseWnd { get; set; }
    }

    [ModelProvider(typeof(UpFormProvider))]
    public interface IUpFormProvider : IWebFormProvider
    {
        /// <summary>
        /// Client script runs CloseWindowWithMsg only when the message is truthy.
        /// </summary>
        [ModelScriptSetter("if(value) this.CloseWindowWithMsg(value);")]
        string ShowMessage { set; }
        [ModelScriptSetter("if(value) this.CloseWindow(\"close\");")]
        string CloseWnd { set; }
        string Id { get; }
        string FileName { get; }
        string Suffix { get; }
    }

    [Model]
    public class UpFormModel : WebForm<IUpFormProvider>
    {
        public UpFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }

        public override void Command()
        {
        }
        public void Upload()
        {
            try
            {
                // Looks up the upload model by its fixed name; a failed lookup or cast throws and
                // ends in the catch below.
                var model = (WebFileUpload)Domain["CommonUpLoadModel"];
                var context = model.UploadContext;
                if (context.UploadFileStream == null)
                {
                    Provider.ShowMessage = "没有上传任何文件";
                    return;
                }
                // NextSection is called once, so at most the first uploaded section is handled.
                var section = context.UploadFileStream.NextSection();
                if (section == null || section.FileSize == 0)
                {
                    Provider.ShowMessage = "没有上传任何文件";
                    return;
                }
                if (string.IsNullOrEmpty(Provider.FileName) == false)
                {
                    // The expected name arrives URL-encoded and is decoded, then compared exactly
                    // and case-sensitively with the uploaded name.
                    var fileName = HttpContext.Current.Server.UrlDecode(Provider.FileName);
                    if (section.FileName != fileName)
                    {
                        Provider.ShowMessage = "请上传文件" + fileName;
                        return;
                    }
                }
                // The lowercased extension includes the dot, so Suffix must be lowercase with a
                // leading dot. For "Data.XLS" the extension becomes ".xls", which matches ".xls"
                // but not "xls" or ".XLS".
                if (String.IsNullOrEmpty(Provider.Suffix) == false && Path.GetExtension(section.FileName).ToLower() != Provider.Suffix)
                {
                    Provider.ShowMessage = "请上传后缀名为" + Provider.Suffix + "的文件";
                    return;
                }
                // Reached only after every check passes; CloseWnd then makes the client run
                // CloseWindow("close").
                SendMessage(new CaltaFen.ROL.UI.Common.UpLoad.MsgUpLoad(section, Provider.Id));
                Provider.CloseWnd = "close";

            }
            catch (Exception ex)
            {
                // Any exception from the lookup, reading or sending ends here, and ex.Message is
                // appended to the failure text.
                Provider.ShowMessage = "文件上传失败,原因为 " + ex.Message;
            }

        }

    }
}
