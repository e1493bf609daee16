/*
 * Tree model whose load step only reads the post-back flag and adds nothing further to TreeModel.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet
{
    [Model]
    public class FormTreeModel : TreeModel
    {
        public override void OnLoad(HttpContext context)
        {
            var isPostBack = IsPostBack;
        }
    }
}
