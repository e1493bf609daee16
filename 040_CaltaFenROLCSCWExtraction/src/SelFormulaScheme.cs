/*
 * Empty fixed-size window centered on screen; FormulaSchemeControl adds its FormulaScheme control
 * and resizes it before showing.
 */
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.CWExtraction
{
    /// <summary>
    /// 选择方案窗体
    /// </summary>
    public partial class SelFormulaScheme : UIForm
    {
        public SelFormulaScheme()
        {
            InitializeComponent();
        }
    }
}
