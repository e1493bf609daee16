namespace CaltaFen.ROL.Workflow.Report.Comment
{
    /// <summary>
    /// Numbered from 1, so the default value 0 matches neither member.
    /// </summary>
    public enum CommentType
    {
        OneForm = 1,
        MultiForms = 2,
        /// <summary>
        /// Inputting: the value CsWorkflowToolBarPlug.OnComment uses.
        /// </summary>
        Inputting = 3,
        /// <summary>
        /// 多表 (WorkflowToolBarPlug.OnComment): the same as MultiForms.
        /// </summary>
        多表 = MultiForms,
    }
}
