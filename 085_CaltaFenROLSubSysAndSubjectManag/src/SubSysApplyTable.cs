/*
 * Table model whose Command forwards the name and arguments held by Provider as a
 * TableItemClickMsg addressed to "JobTableModel"; loading does nothing.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.Model.Model;
    using System.Web;

    [Model]
    public class SubSysApplyTable : WebTable
    {
        public SubSysApplyTable(string name, Model.ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        { }

        /// <summary>
        /// Nothing is checked here; whatever command name and arguments Provider holds are passed
        /// on unchanged.
        /// </summary>
        public override void Command()
        {
            SendMessage(new TableItemClickMsg(
                    "JobTableModel",
                    Provider.CommandName,
                    Provider.CommandArgs));
        }
    }

}
