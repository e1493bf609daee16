/*
 * Exposes WebFileUpload's behaviour as a model class under the Model attribute, adding nothing of
 * its own.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityForm;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.EntityTree
{
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FileUploadModel : WebFileUpload
    {
    }
}
