/*
 * Pairs drill-down info with a QueryData for a block over given task ids; building it runs no
 * query, and a null DigInfo becomes DigInfo.Empty.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 按钻取信息取查询块的一页数据：QueryData 为该块在任务 taskIds、数据区 dataArea 下第 pageIndex 页
    /// （每页 pageRowCount 行）的数据，尚未加载，由调用者 LoadData。
    /// </summary>
    public class QueryDig
    {
        private readonly QueryData _queryData;

        private readonly DigInfo _digInfo;

        public QueryDig(IContext context, int[] taskIds, string dataArea, IQueryBlock block, int pageRowCount, int pageIndex, DigInfo digInfo)
        {
            _digInfo = digInfo ?? DigInfo.Empty;
            _queryData = new QueryData(new QueryAccess(context, block, taskIds), dataArea, pageRowCount, pageIndex);
        }

        public DigInfo DigInfo
        {
            get { return _digInfo; }
        }

        public QueryData QueryData
        {
            get { return _queryData; }
        }
    }
}
