namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// The access asked of a task (DataAuthority.CanOperateTask): the operation number of the
    /// authority check, read 0 and write 1 as for data areas and formula schemes.
    /// </summary>
    public enum AccessState
    {
        Read = 0,
        Write = 1
    }
}
