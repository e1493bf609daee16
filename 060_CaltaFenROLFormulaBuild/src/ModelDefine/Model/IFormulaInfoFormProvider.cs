/*
 * Declares the model for a formula-information form implemented by FormulaInfoFormProvider. Each
 * attributed getter carries a script that returns the result of a method on the form. Each
 * attributed setter carries a script that calls a form method, usually passing the value, so reads
 * and writes on this interface map onto script calls.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 数据模型接口类
    /// </summary> 
    [ModelProvider(typeof(FormulaInfoFormProvider))]
    public interface IFormulaInfoFormProvider : IWebFormProvider
    {
        [ModelScriptGetter("return this.GetCurrentFormula();")]
        string getCurrentFormula { get; }

        [ModelScriptGetter("return this.onGetCurrentFormulaType();")]
        string getCurrentFormulaType { get; }

        /// <summary>
        /// The if(value) guard means an empty or null message makes no call; the same guard is on
        /// every attributed setter here.
        /// </summary>
        [ModelScriptSetter("if(value) this.Warning(value);")]
        string setWarning { set; }

        [ModelScriptSetter("if(value) this.initErrMsg(value);")]
        string setInitErrMsg { set; }

        [ModelScriptSetter("if(value) this.initFieldData(value);")]
        string setInitFieldData { set; }

        [ModelScriptGetter("return this.GetAllFmlExprs();")]
        string[] AllFormulas { get; }

        [ModelScriptGetter("return this.GetAllDataItems();")]
        string[] AllSceneDatas { get; }

        [ModelScriptGetter("return this.GetAllFmlType();")]
        string[] AllFmlType { get; }

        [ModelScriptGetter("return this.GetCurrentIndex();")]
        int CurrentIndex { get; }

        /// <summary>
        /// Only true triggers the call, and the value is not passed on, so assigning false does not
        /// undo an earlier hide.
        /// </summary>
        [ModelScriptSetter("if(value) this.HideBtnUpDown();")]
        bool HideUpDownBtn { set; }

        [ModelScriptSetter("if(value) this.HideErrorMsg();")]
        bool HideErrorMsg { set; }

        [ModelScriptSetter("if(value) this.HideSceneData();")]
        bool HideSceneData { set; }

        [ModelScriptSetter("if(value) this.ChangeErrorMsg(value);")]
        string ChangeErrorMsgTitle { set; }

        [ModelScriptSetter("if(value) this.AddFormulaList(value);")]
		string FormulaHtml { set; }

        [ModelScriptSetter("if(value) this.onSetNextFml(value);")]
        string SetNextFml { set; }

        [ModelScriptSetter("if(value) this.onSetGroupExprType(value);")]
        string SetExprType { set; }

        /// <summary>
        /// Unlike its neighbours, this setter has no script attribute.
        /// </summary>
        bool SetIsMulti { set; }

        [ModelScriptSetter("if(value) this.onSetIsCreateNew(value);")]
        bool SetIsCreateNew { set; }

        [ModelScriptSetter("if(value) this.onSetBtnUpEnable(value);")]
        bool SetBtnUpEnable { set; }

        [ModelScriptGetter("return this.onGetCurrentSceneData();")]
        string getCurrentSceneData { get; }
        
    }
}//endnamespace
