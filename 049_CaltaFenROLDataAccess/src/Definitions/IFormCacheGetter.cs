using CaltaFen.ROL.Definitions.Expression;

namespace CaltaFen.ROL.DataAccess.Definitions
{
    /// <summary>
    /// 表达式分析时获取表单分析缓存的途径（运行期与设计期各有实现）
    /// </summary>
    public interface IFormCacheGetter
    {
        /// <summary>
        /// 按任务与表单标识（代码、标题或序号）获取表单分析缓存
        /// </summary>
        /// <returns>错误信息；成功时返回null，formCache为找到的缓存</returns>
        string GetFormCache(int taskId, string formCode, out FormCacheBase formCache);
    }
}
