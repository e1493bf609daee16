/*
 * Declares a tab model implemented by FormulaTableItemProvider, built on IWebTabProvider rather
 * than IWebFormProvider, exposing two read-only strings.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 数据模型接口类
    /// </summary> 
    [ModelProvider(typeof(FormulaTableItemProvider))]
    public interface IFormulaTableItemProvider: IWebTabProvider
    {
        string CommandName { get;}

        string CommandArgs { get;}
    }
}//endnamespace
