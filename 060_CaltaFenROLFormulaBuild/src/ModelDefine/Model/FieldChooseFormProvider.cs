/*
 * Carries the state exchanged between the field chooser form and the page: values to preselect,
 * the selection result, the choose type, field type filters, flags that show or hide the field
 * tree and enable buttons, the current formula, formulas with errors, and common fields. It holds
 * only auto-properties with no logic of its own, adding these members to WebFromProvider to
 * implement IFieldChooseFormProvider. Every string, array and object property starts as null,
 * every flag as false and every number as 0 until something sets it.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    public class FieldChooseFormProvider : WebFromProvider, IFieldChooseFormProvider
    {
        /// <summary>
        /// 选择对话框需要回填的数据
        /// </summary>
        public string[] InitSelect
        {
            get;
            set;
        }

        public string[] SelectResult
        {
            get;
            set;
        }

        /// <summary>
        ///点确定后，是否关闭窗口
        /// </summary>
        public string CloseFieldWindow
        {
            get;
            set;
        }

        public string IdentifyFlag
        {
            get;
            set;
        }

        public string SetFormTabIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 指标选择的类型  1.数据链接2.公式
        /// </summary>
        public string FieldChooseType
        {
            get;
            set;
        }

        /// <summary>
        /// 返回对象是否是指标类型 true 指标 false 常量
        /// </summary>
        public bool ResultIsDataLinkField
        {
            get;
            set;
        }

        public int DesignatedFieldType
        {

            get;
            set;
        }

        public int NotDesignatedFieldType
        {
            get;
            set;
        }

        public int HideOrShowFieldTree
        {
            get;
            set;
        }

        public string AutoCalCellChooseType
        {
            get;
            set;
        }

        public string EnumFieldChooseType
        {
            get;
            set;
        }

       

        public string EnumDatalinkChooseType
        {
            get;
            set;
        }

        public string EnumSurveyTopicChooseType 
        {
            get;
            set;
        }
        /// <summary>
        /// 指标过滤树是否可以选择全部item节点
        /// </summary>
        public bool CanChooseAllItem
        {
            get;
            set;
        }

        public bool IsTryFormulaToField
        {
            get;
            set;
        }

        public bool FieldIsCanCommon
        {
            get;
            set;
        }

        /// <summary>
        /// 设置当前公式
        /// </summary>
        public string SetCurFormular
        {
            get;
            set;
        }

        /// <summary>
        /// Each entry is an ErrorFormula, pairing a formula ID with its expression text.
        /// </summary>
        public ErrorFormula[] ErrorFormulas
        {
            get;
            set;
        }

        /// <summary>
        /// 判断常量选择的是否为空
        /// </summary>
        public string IsHaveValue
        {
            get;
            set;
        }

        /// <summary>
        /// Common fields are held as IChooseItem, the same interface family DataLinkInfo implements
        /// through ChooseItem.
        /// </summary>
        public IChooseItem[] CommonField
        {
            get;
            set;
        }

        public bool IsEnableAddRowBtn
        {
            get;
            set;
        }

        public bool IsEnableFormulaEditBtn
        {
            get;
            set;
        }
    }
}
