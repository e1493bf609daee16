namespace CaltaFen.ROL.Definitions.Biz
{
    public interface IFormBizDesignController
    {
        /// <summary>
        /// 检查布局里回退指定的数据使用哪个实体表
        /// </summary>
        /// <param name="form"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        bool IsSameEntityTableOnly(FormDefine form, out int tableId);

        /// <summary>
        /// Returns whether the form can be shared with the given task.
        /// </summary>
        bool CanBeShareToTask(FormDefine form, TaskDefine task);
    }
}
