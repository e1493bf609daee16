using System;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.CS
{
    /// <summary>
    /// The comment window of an upload, confirm or reject (041 ConfirmComment, ModelNDataUploadComment):
    /// Comment hands the entered comment, its type (DataUpLoadPlugin_Confirm, DataUpLoadPlugin_Reject)
    /// and the error flag to the upload tool bar of the same domain as an MSGComment, as ModelTLTUpload
    /// hands on an upload's comment.
    /// </summary>
    public class ModelTDataUploadComment : Model
    {
        public override void Action(string name)
        {
            if (name != "Comment")
            {
                return;
            }
            bool hasError;
            Boolean.TryParse(Convert.ToString(Provider["HasError"]), out hasError);
            this.SendMessage(typeof(MSGComment).FullName,
                new MSGComment((string)Provider["ProviderComment"], (string)Provider["ProviderCommentType"], hasError));
        }
    }
}
