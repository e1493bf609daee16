/*
 * Declares the show-style form model implemented by ShowStyleFormProvider, with three read-only
 * selections and three scripted setters.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 数据模型接口类
    /// </summary> 
    [ModelProvider(typeof(ShowStyleFormProvider))]
    public interface IShowStyleFormProvider : IWebFormProvider
    {
        string selShowContext { get; }

        string selDesStyle { get; }

        string selTask { get; }

        [ModelScriptSetter("if(value) this.OnSelTaskInit(value);")]
        string SelTaskInit { set; }

        /// <summary>
        /// The if(value) guard treats 0 as false, so setting 0 makes no script call; the same holds
        /// for ShowTaskSelect.
        /// </summary>
        [ModelScriptSetter("if(value) this.OnSetSelectTask(value);")]
        int SetSelectTask { set; }

        [ModelScriptSetter("if(value) this.OnShowTaskSelect(value);")]
        int ShowTaskSelect { set; }
    }
}//endnamespace
