/*
 * On first load, builds the three tabs of the check result page: statistics, by entity and by
 * formula. It selects the formula tab and queues a client script that runs JudgeHideCtrl on this
 * tab model.
 */
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    [ModelAttribute]
    public class CheckResultShowTab : WebTab
    {
        public const string ModelName = "CheckResultTab";
        public CheckResultShowTab(string name, Model.ScopeCode scope) : base(name, scope)
        {
            
        }
        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                Provider.Items = new[]
                                     {
                                         new WebTabItem("ShowStastic", "统计信息", true),
                                         new WebTabItem("ShowEntity", "按单位显示", true),
                                         new WebTabItem("ShowFormula", "按公式显示", true)
                                     };
                // Index 2 is the third item, "ShowFormula".
                Provider.SelectedIndex = 2; //默认按公式显示
                // The client model name in the script matches ModelName.
                Domain.AfterScript = "$.m(\"CheckResultTab\").JudgeHideCtrl();";
            }
        }
    }
}
