/*
 * Tree model registered with the UI framework; its constructor and OnLoad do no work.
 */
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.Model.FieldChoose
{
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FieldSurveyTree : TreeModel
    {
        public FieldSurveyTree()
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
        
        }
    }
}
