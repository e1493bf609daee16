/*
 * Period form view that, on the first request only, builds option markup for period types 1 to 8
 * and gives it to its provider as AddUnit. Postbacks leave AddUnit untouched, and Command does
 * nothing.
 */
using CaltaFen.ROL.UI.Model.Model;
using System;
using com.miletra.period;
using CaltaFen.ROL.UI.Model;
using System.Text;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;
using CaltaFen.Framework.Utilities;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 录入公式视图PeriodForm
    /// </summary>
    [ModelAttribute()]
    public class PeriodWebForm : WebForm<IPeriodFormProvider>
    {
        public PeriodWebForm(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            if (!IsPostBack)
            {
                StringBuilder addUnit = new StringBuilder();
                // The loop is inclusive of 8, so eight options are appended in type order. For
                // each type i, the option value is PeriodConsts.typeToCode(i) passed through
                // Convert.ToChar, and typeToTitle(i) is passed twice as the remaining two
                // arguments.
                for(int i = 1; i <=8; i++)
                {
                    addUnit.Append(PublicFormulaParam.GetOptionString(Convert.ToChar(PeriodConsts.typeToCode(i)).ToString(),
                        PeriodConsts.typeToTitle(i), PeriodConsts.typeToTitle(i)));
                }

                this.Provider.AddUnit = addUnit.ToString();
            }
        }

        public override void Command()
        {
        }
    }
}
