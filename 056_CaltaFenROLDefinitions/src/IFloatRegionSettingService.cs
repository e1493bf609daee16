using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary> 
    /// 浮动域设置服务接口
    /// </summary>
    public interface IFloatRegionSettingService
    {
        #region 浮动域分组设置

        /// <summary>
        /// 创建浮动域分组
        /// </summary>
        /// <returns>浮动域分组实例</returns>
        FloatRegionGroup CreateFloatRegionGroup();

        /// <summary>
        /// 添加浮动域分组
        /// </summary>
        /// <param name="floatRegionGroup">浮动域分组</param>
        void AddFloatRegionGroup(FloatRegionGroup floatRegionGroup);

        /// <summary>
        /// 添加浮动域分组list
        /// </summary>
        /// <param name="floatRegionGroups">浮动域分组列表</param>
        void AddFloatRegionGroups(IList<FloatRegionGroup> floatRegionGroups);

        /// <summary>
        /// 删除浮动域分组列表
        /// </summary>
        /// <param name="groupIds">浮动域分组ID列表</param>
        void DeleteReionGroups(IList<int> groupIds);

        /// <summary>
        /// 将指定的数据域加入浮动域分组
        /// </summary>
        /// <param name="regionId">数据域ID</param>
        /// <param name="groupId">浮动域分组ID</param>
        void AddRegionToGroup(IList<int> regionId, int groupId);

        /// <summary>
        /// 将指定的数据域移出浮动域分组
        /// </summary>
        /// <param name="regionId">数据域ID</param>
        /// <param name="groupId">浮动域分组ID</param>
        void RemoveRegionFromGroup(IList<int> regionId, int groupId);

        /// <summary>
        /// 移除所有浮动域分组里的数据域
        /// </summary>
        /// <param name="groupIds">浮动域分组ID集合</param>
        void RemoveAllRegionInGroup(IList<int> groupIds);

        #endregion

        #region 浮动域方案设置

        /// <summary>
        /// 创建浮动域方案
        /// </summary>
        /// <returns>浮动域实例</returns>
        FloatRegionScheme CreateFloatRegionScheme();

        /// <summary>
        /// 添加浮动域方案
        /// </summary>
        /// <param name="floatRegionScheme">浮动域方案</param>
        void AddFloatReigonScheme(FloatRegionScheme floatRegionScheme);

        /// <summary>
        /// 删除浮动域方案
        /// </summary>
        /// <param name="schemeId">方案ID</param>
        void RemoveFloatRegionScheme(int schemeId);

        /// <summary>
        /// 添加浮动域方案条件设置
        /// </summary>
        /// <param name="settings">浮动域条件设置集合</param>
        void AddFloatRegionSetting(IList<FloatRegionSetting> settings);

        /// <summary>
        /// 更新浮动域方案条件设置
        /// </summary>
        /// <param name="settings">浮动域条件设置集合</param>
        void UpdateFloatRegionSetting(IList<FloatRegionSetting> settings);

        /// <summary>
        /// 删除浮动域方案条件设置
        /// </summary>
        /// <param name="settings">浮动域方案条件设置集合</param>
        void RemoveFloatRegionSettings(IList<FloatRegionSetting> settings);

        #endregion

        #region 浮动域分组查询

        /// <summary>
        /// 查询浮动域组里所有数据域
        /// </summary>
        /// <param name="groupId">浮动域组ID</param>
        /// <returns>浮动域集合</returns>
        IList<DataRegionDefine> GetRegionInGroup(int groupId);

        /// <summary>
        /// 查询任务下不在任何浮动域组里的数据域
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>数据域集合</returns>
        IList<DataRegionDefine> GetRegionNotInAnyGroupByTask(int taskId);

        #endregion

        #region 浮动域方案查询

        /// <summary>
        /// 查询指定任务下所有浮动域组
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>浮动域组集合</returns>
        IList<FloatRegionGroup> GetFloatRegionGroupByTaskId(int taskId);

        /// <summary>
        /// 查询指定任务下所有浮动域方案
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>浮动域方案集合</returns>
        IList<FloatRegionScheme> GetFloatRegionSchemeByTask(int taskId);

        /// <summary>
        /// 查询指定方案下所有条件设置 
        /// </summary>
        /// <param name="schemeId">方案ID</param>
        /// <returns>浮动域方案设置集合</returns>
        IList<FloatRegionSetting> GetFloatRegionSettingBySchemeId(int schemeId);

        /// <summary>
        /// 根据名称查询指定任务下的浮动域组
        /// </summary>
        /// <param name="title">名称</param>
        /// <param name="taskId">指定任务</param>
        /// <returns>指定名称任务下的浮动域组</returns>
        FloatRegionGroup GetFloatRegionGroupByNameInTask(string title, int taskId);

        /// <summary>
        /// 根据名称查询指定任务下的浮动域方案
        /// </summary>
        /// <param name="title">名称</param>
        /// <param name="taskId">指定任务</param>
        /// <returns>指定名称任务下的浮动域方案</returns>
        FloatRegionScheme GetFloatRegionSchemeByNameInTask(string title, int taskId);


        /// <summary>
        /// 根据数据域ID查询所在的浮动域组
        /// </summary>
        /// <param name="regionId">指定的数据域ID</param>
        /// <returns>浮动域组</returns>
        FloatRegionGroup GetFloatRegionGroupByRegionId(int regionId);

        #endregion
    }
}
