namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// Rights on a form checked through DataAuthority.CanOperateForm: Normal is the upload right
    /// (operation id 2), Check the right to confirm or send back (operation id 3), the ids
    /// DataUploadManageUtil.GetFormOperateId gives for the uploaded and confirmed/rejected states.
    /// </summary>
    public enum FormOperation
    {
        Normal = 2,
        Check = 3
    }
}
