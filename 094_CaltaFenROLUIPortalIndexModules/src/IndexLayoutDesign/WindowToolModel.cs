using System.Web;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 临时窗体图片上传
    /// </summary>
    [Model.Common.Model]
    public class TitleBarIconImgModel : WebFileUpload
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public TitleBarIconImgModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(System.Web.HttpContext context)
        {
        }
    }

    /// <summary>
    /// 临时窗体图片上传
    /// </summary>
    [Model.Common.Model]
    public class TitleBarImgModel : WebFileUpload
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public TitleBarImgModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(System.Web.HttpContext context)
        {
        }
    }

    /// <summary>
    /// 窗体背景图片
    /// </summary>
    [Model.Common.Model]
    public class WindowBgImgModel : WebFileUpload
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public WindowBgImgModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(System.Web.HttpContext context)
        {
        }
    }
}
