/*
 * Name constants for the deleted-data log table and its four columns, so every caller uses one
 * spelling of each.
 */
namespace CaltaFen.ROL.DataAccess.Impl.DeletedDataLog
{
	/// <summary>
	/// 被删除数据的日志记录表
	/// </summary>
	internal static class DeletedDataLogTableDesc
	{
		public const string LogTableName = "SYS_DeletedDataLog";

		public const string ColTableName = "dd_tablename";
		public const string ColRowIdInfo = "dd_rowidinfo";
		public const string ColVerBeginDate = "dd_verbegindate";
		public const string ColDeletedTime = "dd_deletedtime";
	}
}
