namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// A task's run option read as a number (the TSK_RunOptions value TaskDefine.RunOptions
    /// carries, see TaskRunOptions). The six members are the run options under which a task is
    /// submitted form by form: the values SystemParameterJudger counts as each-form upload
    /// (3, 7, 19) or as both whole-unit and each-form upload (4, 8, 20).
    /// UploadPluginManager.CheckTaskUploadType treats all six alike; which name stands for which of
    /// these numbers is not known from the callers.
    /// </summary>
    public enum RunOptions
    {
        // value chosen here: which of the six numbers each name takes (the numbers are SystemParameterJudger's).
        SelectiveSubmitFromTask = 3,
        SelectiveSubmitFromForm = 4,
        SelectivSubmitFromTaskCanGathered = 7,
        SelectivSubmitFromFormCanGathered = 8,
        ForceSubmitFromTask = 19,
        SelectiveSubmitByEntity = 20
    }
}
