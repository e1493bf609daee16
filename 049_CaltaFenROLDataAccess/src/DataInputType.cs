namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// The data-input operation asked of a task (DataAuthority.CanOperateTask,
    /// GetCanOperateFormsInTask): Input is the operation number that lets a user enter and
    /// calculate data, 1, as CsDataInputFmlPlugin passes when it picks the forms to calculate.
    /// </summary>
    public enum DataInputType
    {
        Input = 1
    }
}
