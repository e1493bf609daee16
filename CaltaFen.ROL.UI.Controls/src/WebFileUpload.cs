using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A web file upload model whose provider has no members of its own.
    /// </summary>
    public class WebFileUpload : WebFileUploadBase<IWebFileUploadProvider>
    {
        public WebFileUpload()
        {
        }

        public WebFileUpload(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
