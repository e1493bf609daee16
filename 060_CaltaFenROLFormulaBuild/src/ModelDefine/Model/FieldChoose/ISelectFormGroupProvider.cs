/*
 * Declares a web-form model, implemented by SelectFormGroupProvider, that exchanges selected items
 * and a group value.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldChoose
{
    /// <summary>
    /// 数据模型接口类
    /// </summary> 
    [ModelProvider(typeof(SelectFormGroupProvider))]
    public interface ISelectFormGroupProvider : IWebFormProvider
    {
        /// <summary>
        /// Falsy script values such as an empty string add nothing.
        /// </summary>
        [ModelScriptSetter("if(value) this.onAddSelItems(value);")]
        string SelectItems { set; }
        
        string selFormGroup { get; }
    }
}//endnamespace
