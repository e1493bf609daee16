using System;
using System.Web;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Service;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Model of a web file upload box (the client model started by WebFileUploadControl): the
    /// client sends the chosen files to the upload service under the model's name, and
    /// UploadContext hands them to the model. The service gives a submission out once, so the
    /// model keeps it for the rest of the request; with nothing submitted its UploadFileStream is
    /// null.
    /// </summary>
    public class WebFileUploadBase<TProvider> : Model<TProvider>
        where TProvider : class, IWebFileUploadProvider
    {
        private ModelUploadServiceHandler.UploadContext _uploadContext;

        public WebFileUploadBase()
        {
        }

        public WebFileUploadBase(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public ModelUploadServiceHandler.UploadContext UploadContext
        {
            get
            {
                if (_uploadContext == null)
                {
                    HttpContext context = HttpContext ?? HttpContext.Current;
                    _uploadContext = (context == null ? null : ModelUploadServiceHandler.GetUploadContext(context, Name))
                        ?? new ModelUploadServiceHandler.UploadContext(null);
                }
                return _uploadContext;
            }
        }
    }
}
