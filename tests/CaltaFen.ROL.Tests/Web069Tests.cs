using System.IO;
using System.Web.UI;
using CaltaFen.ROL.UI.Controls.View;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The web modules of part 069 as their pages set up their controls.
    /// </summary>
    public class Web069Tests
    {
        /// <summary>
        /// 069's pages give a control's domains either as one bare name (FormulaBuildCtrl, UpForm,
        /// FieldChooseCtrl: "Client" or the ShareDomain of the address) or as a script array
        /// (DataAreaMergerSplit: "['DAMegrSplit']"); both reach the client model as an array.
        /// </summary>
        [Fact]
        public void ControlDomainsTakeABareNameOrAnArray()
        {
            Assert.Contains("&quot;Domains&quot;:[&quot;Client&quot;]", Render(new WebDataSetControl { ID = "OperationDataSet", Domains = "Client" }));
            Assert.Contains("&quot;Domains&quot;:[&quot;DAMegrSplit&quot;]", Render(new WebDataSetControl { ID = "CommonTableDs", Domains = "['DAMegrSplit']" }));
            Assert.DoesNotContain("Domains", Render(new WebDataSetControl { ID = "FieldSurveyTreeDataSet", Domains = null }));
        }

        private static string Render(Control control)
        {
            var text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }
    }
}
