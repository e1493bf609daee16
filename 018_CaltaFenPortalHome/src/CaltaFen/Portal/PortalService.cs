/*
 * Static factory for the portal's controllers. Each Create method builds a new controller over the
 * caller's IContext, so every call returns a fresh instance and nothing is cached between calls.
 * The template controllers' constructors are internal, so code outside the assembly gets them
 * through these methods. TemplateDefineControler also calls CreateTemplateGroupControler itself
 * whenever it needs group data.
 */
using CaltaFen.Library.Data;
using CaltaFen.Nep;
using CaltaFen.Portal.Home.Content;
using CaltaFen.Portal.Home.Block;
using CaltaFen.Portal.Home.Template;
using CaltaFen.Portal.Home;
using CaltaFen.Portal.Home.NoticeManager;

namespace CaltaFen.Portal
{
    public class PortalService
    {
      
        public static TemplateDefineControler CreateTemplateDefineControler(IContext context)
        {
            return new TemplateDefineControler(context);
        }
        public static TemplateGroupControler CreateTemplateGroupControler(IContext context)
        {
            return new TemplateGroupControler(context);
        }
        public static ContentDefineControler CreateContentDefineControler(IContext context)
        {
            return new ContentDefineControler(context);
        }
        public static ContentGroupControler CreateContentGroupControler(IContext context)
        {
            return new ContentGroupControler(context);
        }
        public static HomeControler CreateHomeControler(IContext context)
        {
            return new HomeControler(context);
        }
        public static BlockControler CreateBlockControler(IContext context)
        {
            return new BlockControler(context);
        }

        /// <summary>
        /// 获取系统默认的信息公告管理类
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <returns></returns>
        public static NoticeDefineControler CreateNoticeControler(IContext context)
        {
            // The method name says Notice, but it builds a NoticeDefineControler over the same
            // context.
            return new NoticeDefineControler(context);
        }
    }
}
