using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据区域组连接表DAO
    /// </summary>
    public interface IRegionGroupLinkDAO
    {
        /// <summary>
        /// 将一个数据区域插入到组中
        /// </summary>
        /// <param name="regionId">数据区域ID</param>
        /// <param name="groupId">组ID</param>
        void AddRegionToGroup(int regionId, int groupId);

        /// <summary>
        /// 从浮动区域组中删除一个浮动区域
        /// </summary>
        /// <param name="regionId">浮动区域ID</param>
        /// <param name="groupId">浮动区域组ID</param>
        void RemoveRegionFromGroup(int regionId, int groupId);

        /// <summary>
        /// Takes a list of group IDs so links for several groups can be removed in one call; the
        /// regions themselves are passed by group, not by region ID.
        /// </summary>
        void RemoveAllRegionInGroup(IList<int> groupIds);

        /// <summary>
        /// 获得组中的浮动区域
        /// </summary>
        /// <param name="groupId">组ID</param>
        /// <returns>浮动区域列表</returns>
        IList<DataRegionDefine> GetRegionInGroup(int groupId);

        /// <summary>
        /// Within one task, returns the regions that have no group link, that is, those that
        /// GetFloatRegionGroupByRegionId would find no group for.
        /// </summary>
        IList<DataRegionDefine> GetRegionNotInAnyGroupByTask(int taskId);

        /// <summary>
        /// 通过region id获得filoatRegionGroup
        /// </summary>
        FloatRegionGroup GetFloatRegionGroupByRegionId(int regionId);
    }
}
