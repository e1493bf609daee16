/*
 * Contract for resolving a name, or a row and column coordinate, within a task and group into a
 * data node while parsing, plus queries that list coordinates in a group. Finders signal a miss by
 * returning null, which lets GlobalParser try the next finder.
 */
using com.miletra.expression.nodes;
using com.miletra.lists;

namespace com.miletra.expression.parsing
{
    /// <summary>
    /// 解析时把名称（或行列坐标）解析为数据节点；找不到时返回 null。
    /// </summary>
    public interface DynamicDataFinder
    {
        /// <summary>
        /// defaultGroupName is the parser's default group. GlobalParser passes its DefaultGroupName
        /// here.
        /// </summary>
        DynamicDataNode findItem(int taskTag, string groupName, string itemName, string defaultGroupName);

        DynamicDataNode findItem(int taskTag, string groupName, int rowCoord, int colCoord);

        IntList[] findAllColRows(int taskTag, string groupName);

        IntList findMatchRows(int taskTag, string groupName, int colCoord);

        IntList findMatchCols(int taskTag, string groupName, int rowCoord);
    }
}
