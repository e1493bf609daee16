using System.Drawing.Printing;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.New;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    /// <summary>
    /// 用于打印报表数据的类
    /// </summary>
    public class FormPrinter : Printer, IFormPrinter
    {
    }
}
