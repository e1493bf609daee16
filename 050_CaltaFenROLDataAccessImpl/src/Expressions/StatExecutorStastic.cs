/*
 * Message payload carrying counts of stat executors and stat items, identified by
 * MsgStatExecutorStastic.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    /// <summary>
    /// 统计执行器数量统计消息
    /// </summary>
    public class StatExecutorStastic
    {
        public const int MsgStatExecutorStastic = 100002;

        public int StatExecutorCount;

        public int StatItemCount;
    }
}
