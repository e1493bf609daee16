namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// For each check kind, the highest task submit check level (TaskDefine.SubmitCheckLevel) at
    /// which an error of that kind still lets the unit upload (AutoCheckParent.LogCheckError:
    /// canUpload = task level &lt;= the kind's level). The levels rise with strictness
    /// (ts_IgnoreAll 0 .. ts_NoIgnore 3, see TaskSubmitCheckLevel).
    /// </summary>
    public static class UploadCanCheckErrorLevel
    {
        // value chosen here: nothing in the tree ranks the three kinds, so each lets the unit
        // upload only when the task ignores all checks.
        public const TaskSubmitCheckLevel TotalFormula = TaskSubmitCheckLevel.ts_IgnoreAll;

        // value chosen here: as TotalFormula.
        public const TaskSubmitCheckLevel Credit = TaskSubmitCheckLevel.ts_IgnoreAll;

        // value chosen here: as TotalFormula.
        public const TaskSubmitCheckLevel Business = TaskSubmitCheckLevel.ts_IgnoreAll;
    }
}
