/*
 * Tree model whose provider carries the selection and unfolding state that InitPageModel sets;
 * loading needs no server-side work.
 */
using System.Web;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    [Model]
    public class FormTreeModel : Model<ITreeProvider>
    {
        public FormTreeModel(string name, Model.ScopeCode scope) : base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
        }
    }
}
