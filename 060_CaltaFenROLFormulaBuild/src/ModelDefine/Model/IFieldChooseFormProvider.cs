/*
 * Declares the model of the field-selection dialog. The server sets properties that control which
 * tabs, field kinds, trees and buttons the dialog offers, and reads back what the user chose.
 * Members marked ModelScriptGetter are read by calling the named page function, such as
 * onGetAllResult for SelectResult. Members marked ModelScriptSetter call a page function, and
 * their if(value) guard skips falsy values such as an empty string. The server sets IdentifyFlag
 * when the dialog opens and reads it back when the choice is finished, so the result can be routed
 * to the control that opened the dialog.
 */
using System;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    /// <summary>
    /// 指标选择中设置属性
    /// </summary>
    [ModelProvider(typeof(FieldChooseFormProvider))]
    public interface IFieldChooseFormProvider : IWebFormProvider {

        /// <summary>
        /// 传给后台的单元格公式
        /// </summary>
        string[] InitSelect { set; }
        /// <summary>
        /// 所有单元格数据选择页树结构显示的结果的值
        /// </summary>
        [ModelScriptGetter("return this.onGetAllResult();")]
        string[] SelectResult { get; set; }
        /// <summary>
        /// 关闭选择界面
        /// </summary>
        [ModelScriptSetter("if(value) this.onCloseFieldWindow();")]
        string CloseFieldWindow { get; set; }
        /// <summary>
        /// 标识每次打开的选择界面，是通过哪个按钮弹出来的
        /// 该值由服务端赋值，在页面被选择完成时，可以该值进行判断，通过该值，找到对应的控件对其赋值。
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetIdentifyFlag(value);")]
        [ModelScriptGetter("return this.onGetIdentifyFlag();")]
        String IdentifyFlag { get; set; }

        /// <summary>
        /// 设置选择界面应该显示的选择页
        /// </summary>
        String SetFormTabIndex { set; }

        /// <summary>
        /// 允许选择的指标类型
        /// </summary>
        String FieldChooseType { set; }

        /// <summary>
        /// 如果指标是DataLink类型的，只有设置该属性为True时，只返回DataLink指标的结果
        /// 否则，将返回并包括DataLink单元格指代的值。
        /// </summary>
        bool ResultIsDataLinkField { set; }


        /// <summary>
        /// 限定必须要选取的指标类型
        /// </summary>
        int DesignatedFieldType { set; }
        /// <summary>
        /// 忽略的指标类型
        /// </summary>
        int NotDesignatedFieldType { set; }
        /// <summary>
        /// 取得或设置AutoCalCellChoose的值
        /// </summary>
        string AutoCalCellChooseType { get; set; }

        /// <summary>
        /// 设置指标树的显示状态：1 - 显示；0 - 不显示
        /// </summary>
        int HideOrShowFieldTree { set; }

        /// <summary>
        /// 枚举树型页中显示OR隐藏枚举表格
        /// </summary>
        /// <value></value>
        string EnumFieldChooseType { set; }


        /// <summary>
        /// 数据链接的表格显示方式
        /// </summary>
        string EnumDatalinkChooseType { set; }
        /// <summary>
        /// 枚举调查表任务显示方式
        /// </summary>
        string EnumSurveyTopicChooseType { set; }

        /// <summary>
        /// 允许选择根节点
        /// </summary>
        bool CanChooseAllItem { set; }

        /// <summary>
        /// Readable and writable, with no script attached, so it travels as a plain model value.
        /// </summary>
        bool IsTryFormulaToField { get; set; }

        /// <summary>
        /// Like the flags below, this has no script snippet; it is read and written directly.
        /// </summary>
        bool FieldIsCanCommon {
            get;
            set;
        }


        /// <summary>
        /// Read-write switch with no script, kept alongside IsEnableFormulaEditBtn.
        /// </summary>
        bool IsEnableAddRowBtn { get; set; }


        bool IsEnableFormulaEditBtn { get; set; }

        /// <summary>
        /// 设置当前公式
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetCurFormular(value);")]
        string SetCurFormular { set; }

        /// <summary>
        /// Write-only. Unlike SetCurFormular, no page function is named, so the values are only
        /// handed to the model.
        /// </summary>
        ErrorFormula[] ErrorFormulas {
            set;
        }

        string IsHaveValue {
            set;
        }

        /// <summary>
        /// Takes IChooseItem instances themselves, each able to produce its own JSON through
        /// GetJsonStr, rather than pre-built strings.
        /// </summary>
        IChooseItem[] CommonField {
            set;
        }

    }
}
