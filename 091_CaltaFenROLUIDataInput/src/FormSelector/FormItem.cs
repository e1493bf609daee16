using System;

namespace CaltaFen.ROL.UI.DataInput.FormSelector
{
    /// <summary>
    /// Serializable form node of the form-group tree (FormGroupItem.Forms): the form's id, code,
    /// titles and serial number as the selectors show them.
    /// </summary>
    [Serializable]
    public class FormItem
    {
        public Int32 FormId { set; get; }

        public String Code { get; set; }

        public String Title { get; set; }
        /// <summary>
        /// 表单副标题
        /// </summary>
        public String SubTitle { set; get; }
        /// <summary>
        /// 表单编号
        /// </summary>
        public String SerialNumber { set; get; }
        /// <summary>
        /// 表单类型（FormDefine.FormType的整数值）
        /// </summary>
        public Int32 FormType { set; get; }
    }
}
