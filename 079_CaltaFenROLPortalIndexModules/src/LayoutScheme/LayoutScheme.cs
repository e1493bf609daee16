/*
 * Describes one layout scheme by its inherited title and order plus a style, a page address and a
 * layout-selection path, with a title check and a field-by-field copy.
 */
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.PortalIndexModules.LayoutScheme
{

    /// <summary>
    /// 布局
    /// </summary>
    public class LayoutScheme : GroupDefine
    {

        /// <summary>
        /// 应用此布局方案的颜色方案
        /// </summary>
        public string SchemeStyle { get; set; }
        /// <summary>
        /// 页面地址
        /// </summary>
        public string SchemePageUrl { get; set; }
        /// <summary>
        /// 布局配置路径
        /// </summary>
        public string SchemePageSelectLayout { get; set; }
        /// <summary>
        /// 对本对象进行检查，检查成功后，调用本方法实现内容补全；
        /// </summary>
        public override void CheckAndComplete()
        {
            // The base check runs first; then Title must be non-empty and 1 to 255 characters
            // long.
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("文章检查错误", "文章标题", Title);
            DefinitionCheck.StringLenCheck("文章检查错误", "文章标题", 1, 255, Title);
        }
        /// <summary>
        /// 浅拷贝
        /// </summary>
        public void CopyFrom(LayoutScheme layoutScheme)
        {
            // Copies the ID through the inherited _ID field, then Title, Order and the three
            // scheme strings.
            _ID = layoutScheme.ID;
            Title = layoutScheme.Title;
            SchemeStyle = layoutScheme.SchemeStyle;
            SchemePageUrl = layoutScheme.SchemePageUrl;
            SchemePageSelectLayout = layoutScheme.SchemePageSelectLayout;
            Order = layoutScheme.Order;
        }
    }
}
