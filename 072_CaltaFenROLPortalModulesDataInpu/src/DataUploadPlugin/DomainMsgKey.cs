namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    /// <summary>
    /// Comment types of the upload plug-in's comment messages (MSGComment.CommentType), as
    /// ModelTLTUpload and ToolBarPlug write them.
    /// </summary>
    public static class DomainMsgKey
    {
        public const string DataUpLoadPlugin_Upload = "DataUpLoadPlugin_Upload";

        public const string DataUpLoadPlugin_Reject = "DataUpLoadPlugin_Reject";
    }
}
