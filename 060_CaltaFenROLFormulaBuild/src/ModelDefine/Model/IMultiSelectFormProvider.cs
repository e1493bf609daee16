/*
 * Declares the multi-select form model implemented by MultiSelectFormProvider.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 数据模型接口类
    /// </summary> 
    [ModelProvider(typeof(MultiSelectFormProvider))]
    public interface IMultiSelectFormProvider : IWebFormProvider
    {
        /// <summary>
        /// Checks only for null, so an empty string still reaches onAddItems, unlike the truthiness
        /// guards elsewhere.
        /// </summary>
        [ModelScriptSetter("if(value != null) {this.onAddItems(value);}")]
        string addItems { get; set; }

        string[] selTree { get; set; }
    }
}//endnamespace
