/*
 * Model of the formula input form. Setting addItems passes the picked items to onAddItems. Setting
 * enumEntityViewID calls onChangeEnum. Both are skipped for falsy values, so an enumEntityViewID
 * of 0 triggers nothing. FirstSelectFieldId and ShowAllChild carry no script and are plain model
 * values.
 */
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    /// <summary>
    /// _WebFormEditor的Model接口
    /// </summary>
    [ModelProvider(typeof(FormulaFieldFormProvider))]
    public interface IFormulaFieldFormProvider : IWebFormProvider {
        /// <summary>
        /// 添加指标
        /// </summary>
        [ModelScriptSetter("if(value) {this.onAddItems(value);}")]
        string addItems {
            get;
            set;
        }
        /// <summary>
        /// 修改枚举
        /// </summary>
        [ModelScriptSetter("if(value){this.onChangeEnum(value);}")]
        int enumEntityViewID {
            get;
            set;
        }
        /// <summary>
        /// 第一个指标
        /// </summary>
        int FirstSelectFieldId {
            get;
        }

        bool ShowAllChild {
            get;
            set;
        }

    }
}
