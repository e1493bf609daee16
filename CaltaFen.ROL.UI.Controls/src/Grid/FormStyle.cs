/*
 * Immutable pair of a form ID and its table HTML; both are set once in the constructor and never
 * checked.
 */
using System;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表单的样式：表单号与表单表格的 HTML，由 FormStyleProvider 写成静态样式文件。
    /// </summary>
    public class FormStyle
    {
        public FormStyle(String formId, String content)
        {
            FormId = formId;
            Content = content;
        }

        public String FormId { get; private set; }

        public String Content { get; private set; }
    }
}
