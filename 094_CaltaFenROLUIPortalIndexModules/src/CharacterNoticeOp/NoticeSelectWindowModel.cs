/*
 * Defines the shared state of the notice window selection dialog, while NoticeSelectWindowModel
 * adds no behavior of its own, with empty OnLoad and Command. WaitSelectLeftListModel reads
 * NoticeType and AlreadySelectedItems from this provider and writes IsChangeStatus back to it.
 */
using System.Web;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.PortalIndexModules.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.DifferencesMarking;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    public class NoticeSelectWindowProvider : WebFromProvider, INoticeSelectWindowProvider
    {
        /// <summary>
        /// 文章类型
        /// </summary>
        public string NoticeType { get; set; }

        /// <summary>
        /// 窗体id  
        /// </summary>
        public string StrWinId { get; set; }

        /// <summary>
        /// 已经选中的项
        /// </summary>
        public List<string> AlreadySelectedItems
        {
            // Window ids as strings; a window whose ID.ToString() equals one of them is left out
            // of the waiting list.
            get;
            set;
        }

        /// <summary>
        /// 是否有从未选中到选中的状态变化
        /// </summary>
        public string IsChangeStatus { get; set; }
    }

    [ModelAttribute]
    public class NoticeSelectWindowModel : WebForm<INoticeSelectWindowProvider>
    {
        public NoticeSelectWindowModel(string name, ScopeCode scope) :
            base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
        }

        /// <summary>
        /// Commands are accepted but none is handled.
        /// </summary>
        public override void Command()
        {
        }
    }
}
