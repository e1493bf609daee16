namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// Operation ids of the data authority on entities (DataAuthority.CanOperateEntity): uploading
    /// is 4, confirming (and sending back) is 5, as DataUploadManageUtil.GetEntityOperateId gives.
    /// </summary>
    public static class OperationEntity
    {
        public const int Upload = 4;

        public const int Confirm = 5;
    }
}
