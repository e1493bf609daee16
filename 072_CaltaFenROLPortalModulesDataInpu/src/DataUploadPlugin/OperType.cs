namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    /// <summary>
    /// Operation ids that the toolbar hands to DataAuthority: forms take the task ids (2 commit,
    /// 3 confirm or reject), entities their own (4 commit, 5 confirm or reject), as in
    /// DataUploadManageUtil.GetFormOperateId and GetEntityOperateId.
    /// </summary>
    public enum OperType
    {
        Form_Commit = 2,
        Form_Reject = 3,
        Entity_Commit = 4,
        Entity_Reject = 5,
        Entity_Confirm = 5,
    }
}
