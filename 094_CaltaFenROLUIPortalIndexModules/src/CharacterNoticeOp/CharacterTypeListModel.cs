using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

using System.Web.UI;
using System.Web.UI.WebControls;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// CharacterTypeListModel 的功能实现.
    /// </summary>
    [ModelAttribute]
    public class CharacterTypeListModel : WebList
    {
        /// <summary>
        /// 初始化 CharacterTypeListModel 类的新实例.
        /// </summary>
        /// <param name="name">字符串类型的模型名称</param>
        /// <param name="scope">模型的作用域</param>
        public CharacterTypeListModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 处理页面的加载逻辑.
        /// </summary>
        /// <param name="context">Http 请求的上下文</param>
        public override void OnLoad(HttpContext context)
        { 
        }
    }
}
