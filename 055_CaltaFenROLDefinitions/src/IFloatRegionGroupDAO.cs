using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for float region groups, which are scoped by task and looked up by title.
    /// </summary>
    public interface IFloatRegionGroupDAO
    {
        /// <summary>
        /// 插入区域组设置
        /// </summary>
        /// <param name="floatRegionGroup"></param>
        void InsertFloatRegionGroup(FloatRegionGroup floatRegionGroup);

        /// <summary>
        /// 获取区域组设置对象
        /// </summary>
        /// <returns></returns>
        FloatRegionGroup CreateFloatRegionGroup();

        /// <summary>
        /// 删除区域组
        /// </summary>
        /// <param name="groupId"></param>
        void DeleteReionGroup(int groupId);

        /// <summary>
        /// 更据名字和任务ID获取区域组对象
        /// </summary>
        /// <param name="title"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        FloatRegionGroup GetFloatRegionGroupByNameInTask(string title, int taskId);

        /// <summary>
        /// 根据任务ID获取区域组对象集合
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        IList<FloatRegionGroup> GetFloatRegionGroupByTaskId(int taskId);
    }
}
