using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.FormSelecterExt
{
    /// <summary>
    /// 表单选择器窗体: empty host window; the caller adds the form selection control, whose
    /// OK/Cancel buttons close it with their dialog result.
    /// </summary>
    public class FormSelecterMain : UIForm
    {
        public FormSelecterMain()
        {
            this.Name = "FormSelecterMain";
            this.Text = "表单选择器";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        }
    }
}
