/*
 * Message payload counting execution regions; InitJobState sends it and reads RegionCount.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    /// <summary>
    /// 执行域数量统计消息
    /// </summary>
    public class RegionStastic
    {
        public const int MsgRegionStastic = 100001;

        public int RegionCount;
    }
}
