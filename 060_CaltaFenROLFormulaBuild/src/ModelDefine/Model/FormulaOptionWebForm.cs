/*
 * Declares the view state for the formula-options form (cbFloatColSum, setWarning, identifyFlag)
 * and the form itself. The form's OnLoad and Command are empty, so it registers no messages and
 * handles no commands; the provider values are only held for the page.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.DataAccess.Functions.Complex;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls.TreeView;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 公式选项Form的ViewProvider
    /// </summary>
    public class FormulaOptionFormProvider : WebFromProvider, IFormulaOptionFormProvider
    {
        public bool cbFloatColSum { get; set; }
        public string setWarning { get; set; }
        public string identifyFlag { get; set; }
    }
}

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 公式选项Form
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FormulaOptionWebForm : WebForm<IFormulaOptionFormProvider>
    {
        public FormulaOptionWebForm(string name, ScopeCode scope)
            : base(name,scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }

        public override void Command()
        {
            
        }       
    }
}
