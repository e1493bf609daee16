/*
 * Declares the formula-option form model, implemented by FormulaOptionFormProvider, with one plain
 * flag and a warning setter.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 数据模型接口类
    /// </summary> 
    [ModelProvider(typeof(FormulaOptionFormProvider))]
    public interface IFormulaOptionFormProvider : IWebFormProvider
    {
        /// <summary>
        /// Has no script attribute, unlike setWarning.
        /// </summary>
        bool cbFloatColSum { get; set; }
        [ModelScriptSetter("if(value) {this.setWarning(value);}")]
        string setWarning { set; }
    }
}//endnamespace
