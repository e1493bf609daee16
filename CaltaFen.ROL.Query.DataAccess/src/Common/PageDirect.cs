/*
 * Direction in which query results are paged, either by rows or by columns.
 */
namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 查询结果分页的方向：记录沿行排列时按行分页，沿列排列时按列分页
    /// </summary>
    public enum PageDirect
    {
        Row = 0,

        Col = 1
    }
}
