/*
 * Shows a check's base information and statistics as HTML. On first load it fills InitData with
 * the same positional color and show-formula settings that the error detail form uses. On a
 * MsgCheckId message it writes either "-1" (no check) or the combined HTML to InfoData. Command
 * does nothing.
 */
using System;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class CheckStaticFormProvider : WebFromProvider, ICheckStaticFormProvider
    {
        public string[] InitData { get; set; }
        public string InfoData { get; set; }
        public string FunctionName { get; set; }
    }

    [ModelAttribute]
    public class CheckStaticFormModel : WebForm<ICheckStaticFormProvider>, ICommand
    {
        public CheckStaticFormModel(string name, Model.ScopeCode scope) : base(name, scope)
        {
        }
        private static int GetUserId(IContext context)
        {
            ROLContext rolContext = Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }
        public override void OnLoad(System.Web.HttpContext context)
        {
            //进入到这里来说明用户选择了有误解释
            if (Provider.FunctionName == "ErrorExplainShow")
            {
                return;
            }
            Register<MsgCheckId>(onChangCheckId);
            if (!IsPostBack)
            {
                var exists = CheckSysOption.IsShowFml;
                string isShowFml = exists.ToString();
                // Same positional layout as the error detail form's InitData: empty slot, five
                // colors, then the show-formula flag as text.
                Provider.InitData = new[]
                                        {
                                            "",CheckSysOption.ErrorColor,
                                            CheckSysOption.WarningColor,
                                            CheckSysOption.PromptColor,
                                            CheckSysOption.EntityColor,
                                            CheckSysOption.FormColor,
                                            isShowFml
                                        };
            }
        }

        protected void onChangCheckId(object sender, MsgCheckId msg)
        {
            // An empty check id sends "-1" instead of HTML, and no query runs.
            if (msg.CheckId == Guid.Empty)
            {
                Provider.InfoData = "-1";
                return;
            }
            var checkDataAccess = new CheckDataAccessImpl(Context.Dao);

            // The base info HTML comes first and the statistics HTML is appended after it.
            var result = new System.Text.StringBuilder(ErrorInfo.InstanceWithClass(Context.Dao).GetCheckBaseInfoHtml(msg.CheckId));
            result.Append(ErrorInfo.InstanceWithClass(Context.Dao).GetStasticHtml(msg.CheckId));
            Provider.InfoData = result.ToString();
        }


        public override void Command()
        {
        }
    }
}
