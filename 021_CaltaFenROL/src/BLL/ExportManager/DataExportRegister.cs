/*
 * Attribute that pairs a form type with the export builder type meant to serve it, so both can be
 * read back from the decorated type.
 */
using System;
using CaltaFen.Framework.Asm;
using CaltaFen.Framework.LocalMessage;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL.ExportManager
{
    public class DataExportRegister : ExtensionAttribute
    {
        /// <summary>
        /// 导出构造器类型
        /// </summary>
        public Type BuilderType { get; set; }
        /// <summary>
        /// 绑定的表类型
        /// </summary>
        public FormType BindedFormType { get; set; }
        /// <summary>
        /// 绑定的表类型
        /// </summary>
        /// <param name="formType"></param>
        /// <param name="type"></param>
        public DataExportRegister(FormType formType, Type type)
        {
            // Both values are stored as given, with no checks on either.
            BuilderType = type;
            BindedFormType = formType;
        }
    }
}
