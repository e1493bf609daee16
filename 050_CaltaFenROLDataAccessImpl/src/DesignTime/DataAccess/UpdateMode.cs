/*
 * Closed set of operation labels. CheckIsReadOnlyTableAndThrowEx inserts UpdateModeStr into its
 * read-only error message, so each instance carries only display text.
 */
namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess {
    internal class UpdateMode {
        private const string InsertStr = "插入";
        private const string UpdateStr = "更新";
        private const string DeleteStr = "删除";
        private const string CommitTableStr = "提交";
        private const string SetRowStr = "设置行值";

        public static readonly UpdateMode Update = new UpdateMode(UpdateStr);
        public static readonly UpdateMode Insert = new UpdateMode(InsertStr);
        public static readonly UpdateMode Delete = new UpdateMode(DeleteStr);
        public static readonly UpdateMode TableCommit = new UpdateMode(CommitTableStr);
        public static readonly UpdateMode SetRow = new UpdateMode(SetRowStr);
        public readonly string UpdateModeStr;

        /// <summary>
        /// Protected, so only these static instances and subclasses can create values.
        /// </summary>
        protected UpdateMode(string updateMode) {
            this.UpdateModeStr = updateMode;
        }
    }
}
