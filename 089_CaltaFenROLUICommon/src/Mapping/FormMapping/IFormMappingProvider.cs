/*
 * Provider contract for the form mapping page, implemented by FormMappingProvider. Its only member
 * sends an alert message to the client when an error occurs.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Mapping.FormMapping
{
    [ModelProvider(typeof(FormMappingProvider))]
    public interface IFormMappingProvider : IWebFormProvider
    {
        #region 控件属性

        /// <summary>
        /// 发生错误时通过js方法alert提示用户错误信息
        /// </summary>
        string AlertMessage
        {
            set;
        }
        #endregion
    }
}
