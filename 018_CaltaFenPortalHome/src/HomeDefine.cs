using CaltaFen.Nep;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home
{
    /// <summary>
    /// 主页定义
    /// </summary>
    public class HomeDefine
    {
        /// <summary>
        /// 获取或设置主页标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 获取或设置主页标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 获取或设置主页说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取或设置模板标识
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// 获取或设置排序
        /// </summary>
        public string Order { get; set; }

        /// <summary>
        /// 获取或设置是否启用
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// 获取或设置是否是配置类型上的默认主页
        /// </summary>
        public bool Competence { get; set; }
    }
}
