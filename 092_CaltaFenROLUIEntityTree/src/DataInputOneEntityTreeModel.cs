/*
 * Tracks which tree tab to show for single-entity data input. On load it registers OnTabChange for
 * DataInputTreeTabChangeMsg, and on the first request only it sets TreeTabPostBack to "0". The
 * handler then writes either the hidden-tab flag or the chosen tab index into the provider as
 * strings.
 */
using System.Web;
using CaltaFen.ROL.BLL.EntityCommon;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Event;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.BLL.BSContext;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.UI.EntityTree
{
    [Model]
    public class DataInputOneEntityTreeModel : Model<IDataInputOneEntityTreeProvider>, IDataInputOneEntityTreeModel
    {
        public DataInputOneEntityTreeModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            Register<DataInputTreeTabChangeMsg>(OnTabChange);
            if (!IsPostBack)
            {
                Provider.TreeTabPostBack = "0";
            }
        }

        /// <summary>
        /// 树选项卡改变时跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnTabChange(object sender, DataInputTreeTabChangeMsg msg)
        {
            // A hide request sets HiddenTab to "1" and leaves TreeTab untouched; otherwise a
            // TabIndex of 1 becomes TreeTab "1".
            if (msg.HiddenTab)
            {
                Provider.HiddenTab = "1";
            }
            else
            {
                Provider.TreeTab = msg.TabIndex.ToString();
            }
        }
    }
}
