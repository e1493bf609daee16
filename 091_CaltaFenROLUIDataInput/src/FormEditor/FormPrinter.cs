using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// 表单打印类
    /// </summary>
    public class FormPrinter : Printer, IFormPrinter
    {
    }
}
