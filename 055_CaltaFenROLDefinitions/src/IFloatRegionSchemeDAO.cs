using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for float region schemes, which are scoped by task and looked up by title.
    /// </summary>
    public interface IFloatRegionSchemeDAO
    {
        /// <summary>
        /// 插入浮动区域方案
        /// </summary>
        /// <param name="floatRegionScheme"></param>
        void InsertFloatReigonScheme(FloatRegionScheme floatRegionScheme);

        /// <summary>
        /// 获取浮动方案对象
        /// </summary>
        /// <returns></returns>
        FloatRegionScheme CreateFloatRegionScheme();

        /// <summary>
        /// 更据名字和任ID获取浮动方案对象
        /// </summary>
        /// <param name="title"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        FloatRegionScheme GetFloatRegionSchemeByNameInTask(string title, int taskId);

        /// <summary>
        /// 根据任务ID获取浮动方案对象集合
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        IList<FloatRegionScheme> GetFloatRegionSchemeByTask(int taskId);

        /// <summary>
        /// 删除浮动区域方案
        /// </summary>
        /// <param name="schemeId"></param>
        void RemoveFloatRegionScheme(int schemeId);
    }
}
