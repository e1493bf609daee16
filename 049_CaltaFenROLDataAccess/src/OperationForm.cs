namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// Operation ids of the data authority on forms (DataAuthority.CanOperateForm): sending back
    /// is 3, as DataUploadManageUtil.GetFormOperateId gives for a rejected state.
    /// </summary>
    public static class OperationForm
    {
        public const int Reject = 3;
    }
}
