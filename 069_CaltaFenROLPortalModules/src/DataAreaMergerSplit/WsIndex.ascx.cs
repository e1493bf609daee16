using System.Web;
using com.miletra.grid;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace  CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 页面重码实体视图
    /// </summary>
    public class WsIndex
    {

        #region 页面控件
        /// <summary>
        /// 关联的页面控件，提升速度
        /// </summary>

        protected HtmlGenericControl guidepanel;

        #endregion
    }
}
