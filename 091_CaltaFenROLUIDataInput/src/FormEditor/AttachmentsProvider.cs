/*
 * Serves template file bytes over HTTP. The request's formId and attach query values select a form
 * definition and a file inside its binary data, and the response carries that file's bytes.
 */
using System;
using System.Web;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.BLL;
using com.miletra.io;
using CaltaFen.ROL.BLL.Intf;
using CaltaFen.ROL.Definitions.Intf;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    public class AttachmentsProvider : IResourceProvider
    {
        private IRunTimeViewController m_SyncDao;

        /// <summary>
        /// Creates the view controller on first use and reuses it for later requests to this
        /// instance.
        /// </summary>
        protected IRunTimeViewController SyncDao
        {
            get
            {
                if (m_SyncDao == null)
                {
                    m_SyncDao = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                }
                return m_SyncDao;
            }
        }

        #region IResourceProvider

        public ResourceManager.ResourceResponse GetSource(HttpContext context)
        {
            HttpRequest request = context.Request;

            int formID;
            string fileKey = request.QueryString["attach"];
            // Starts as an empty array, so every failed lookup still returns an empty byte
            // response rather than null. Failed lookups include a bad formId, a missing attach
            // value, a non-attachment form type, absent binary data and an unknown key.
            byte[] content = new byte[0];
            if (Int32.TryParse(request.QueryString["formId"], out formID) && fileKey != null)
            {
                FormDefine formDefine = SyncDao.QueryFormById(formID);
                if (formDefine != null && formDefine.FormType == FormType.FORM_TYPE_ATTACH 
                    && formDefine.BinaryData != null && formDefine.BinaryData.Length > 0)
                {
                    FileDataAccess fileAccess = new FileDataAccess(formDefine.BinaryData);
                    FileData fileData = fileAccess.Find(fileKey);
                    if (fileData != null)
                    {
                        content = fileData.Data;
                    }
                }
            }
            return new ResourceResponse.ByteResponse(content);
        }

        #endregion IResourceProvider
    }
}
