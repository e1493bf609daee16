/*
 * Joins the WebFileUpload control to the IFileUpload interface without adding any members, so all
 * of its behaviour is inherited.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Plugin;

using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.BLL;

using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.BLL.Intf;
using CaltaFen.ROL.Definitions.Services;
namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    public class FileUploadBase : WebFileUpload, IFileUpload
    {
    }
}
