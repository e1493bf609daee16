using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.CWExtraction
{
    /// <summary>
    /// 提取财务数据窗体: empty host window of the extraction progress and of its log; the caller
    /// adds the control and sets caption, size and border.
    /// </summary>
    public class FormLogMain : UIForm
    {
        public FormLogMain()
        {
            this.Name = "FormLogMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        }
    }
}
