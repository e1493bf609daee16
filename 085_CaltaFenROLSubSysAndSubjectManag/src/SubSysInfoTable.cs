/*
 * Server model of the subsystem table. It does no work on load; on a command it forwards the
 * clicked row as a message to other models.
 */
using System.Web;

using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 子系统信息
    /// </summary>
    [Model]
    public class SubSysInfoTable : WebTable
    {
        public SubSysInfoTable(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
        }

        public override void Command()
        {
            // The message carries the source name "SubSysInfoTable" along with the provider's
            // command name and arguments, so receivers can tell where the click came from.
            var itemClickMsg = new TableItemClickMsg("SubSysInfoTable", this.Provider.CommandName, this.Provider.CommandArgs);
            base.SendMessage(itemClickMsg);
        }
    }
}
