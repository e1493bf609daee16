using CaltaFen.ROL.Definitions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CaltaFen.Nep;
namespace CaltaFen.ROL.Survey.Controllers
{
    /// <summary>
    /// 发布控制器接口
    /// </summary>
    public interface IPublishCtrl
    {
        /// <summary>
        /// 发布一个任务的调查问卷
        /// </summary>
        /// <param name="task">任务</param>
        /// <param name="context">调用上下文</param>
        /// <returns>任务下的题目ID（用逗号隔开）</returns>
        string PublishTask(TaskDefine task, IContext context);

        /// <summary>
        /// 发布一个任务的调查问卷
        /// </summary>
        /// <param name="context">调用上下文</param>
        /// <returns>任务下的调查问卷编码</returns>
        string PublishEntity(IContext context);

        /// <summary>
        /// 重置调查问卷缓存
        /// </summary>
        /// <param name="context">调用上下文</param>
        void ResetCache(IContext context);

        /// <summary>
        /// 创建调查问卷结果表
        /// </summary>
        /// <param name="tableCode">表编码</param>
        void CreateEntityTable(string tableCode);

        /// <summary>
        /// 删除调查问卷结果表
        /// </summary>
        /// <param name="tableCode">表编码</param>
        void DelEntityTable(string tableCode);

    }
}
