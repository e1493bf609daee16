/*
 * A WebFileUpload subclass registered with [Model] that adds no members of its own.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    [Model]
    public class LinkFileUploadOverModel : WebFileUpload
    {

    }
}
