using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for float region settings. They are read by scheme, updated or removed in
    /// batches, or removed by group ids.
    /// </summary>
    public interface IFloatRegionSettingDAO
    {
        /// <summary>
        /// 插入区域组设置
        /// </summary>
        /// <param name="floatRegionSetting"></param>
        void InsertFloatRegionSetting(FloatRegionSetting floatRegionSetting);


        /// <summary>
        /// 通过浮动方案Id获取区域组设置对象
        /// </summary>
        /// <param name="schemeId"></param>
        /// <returns></returns>
        IList<FloatRegionSetting> GetFloatRegionSettingBySchemeId(int schemeId);

        /// <summary>
        /// 根据组Id，批量删除区域组设置
        /// </summary>
        /// <param name="settings"></param>
        void RemoveFloatRegionSettings(IList<FloatRegionSetting> settings);

        /// <summary>
        /// 批量更新区域组设置
        /// </summary>
        /// <param name="settings"></param>
        void UpdateFloatRegionSetting(IList<FloatRegionSetting> settings);

        /// <summary>
        /// 根据分组ID批量删除区域组设置
        /// </summary>
        /// <param name="groupIds"></param>
        void RemoveFloatRegionSettingsByGroup(IList<int> groupIds);
    }
}
