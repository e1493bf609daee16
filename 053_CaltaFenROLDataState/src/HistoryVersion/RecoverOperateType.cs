/*
 * Lists the recovery operations: none, add, modify or delete.
 */
namespace CaltaFen.ROL.DataState.HistoryVersion
{
    public enum RecoverOperateType
    {
        NoOperate,
        Add,
        Modify,
        Delete
    }
}
