namespace CaltaFen.ROL.UI.EntityTree.TaskSelect
{
    /// <summary>
    /// Hands out the operator that keeps the user's current task (in the user's profile).
    /// </summary>
    public static class CurrentTaskOperators
    {
        private static readonly ICurrentTaskOperator Instance = new CurrentTaskOperatorAtProfile();

        public static ICurrentTaskOperator GetInstance()
        {
            return Instance;
        }
    }
}
