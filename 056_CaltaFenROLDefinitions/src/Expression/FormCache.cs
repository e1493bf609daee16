/*
 * Feeds FormCacheBase the form's links, fetched from the runtime view controller by form ID.
 */
namespace CaltaFen.ROL.Definitions.Expression
{
    /// <summary>
    /// 运行期的表单分析缓存，数据链接取自运行期视图控制器
    /// </summary>
    public class FormCache : FormCacheBase
    {
        public FormCache(IRunTimeViewController controller, FormDefine formDefine)
            : base(formDefine, controller.GetAllLinksInForm(formDefine.ID))
        {
        }
    }
}
