using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;


namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    /// <summary>
    /// 过滤设置控件使用的常量
    /// </summary>
    public static class FilterSelectModelConst
    {
        /// <summary>
        /// 控件模型名称
        /// </summary>
        public const string ModelName = "ModelNFilterSelect";
        /// <summary>
        /// 控件模型类型
        /// </summary>
        public const string ModelType = "ModelTFilterSelect";
        /// <summary>
        /// 初始化我们自定义的公式
        /// </summary>
        public const string ActionInitFormula = "InitFormula";
        /// <summary>
        /// 初始化选择的标签页的公式
        /// </summary>
        public const string ActionAppendFormula = "AppendFormula";
        /// <summary>
        /// 控件提交事件名
        /// </summary>
        public const string ActionSubmit = "Submit";
        /// <summary>
        /// 控件显示所有数据事件名
        /// </summary>
        public const string ActionShowAll = "ShowAll";
        /// <summary>
        /// 当前数据项区域编码
        /// </summary>
        public const string FloadCode = "FloadCode";
        /// <summary>
        /// 只显示总和数据
        /// </summary>
        public const string FloadOnlySum = "FloadOnlySum";
        /// <summary>
        /// 当前限制规则
        /// </summary>
        public const string FormulaStr = "FormulaStr";
        /// <summary>
        /// 区域ID
        /// </summary>
        public const string RegId = "RegId";
        /// <summary>
        /// 表单ID
        /// </summary>
        public const string FormId = "FormId";
        /// <summary>
        /// 任务ID
        /// </summary>
        public const string TaskId = "TaskId";
        /// <summary>
        /// 公式列表
        /// </summary>
        public const string FormulaList = "FormulaList";
    }
}

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 过滤设置控件的WebForm接口
    /// </summary>
    [ModelProvider(typeof(FilterSelectProvider))]
    public interface IFilterSelectProvider : IWebFormProvider
    {
        /// <summary>
        /// 过滤设置ID
        /// </summary>
        string FilterId { get;}

 
        /// <summary>
        /// 当前数据项区域编码
        /// </summary>
        string FloadCode { get; set; }
        /// <summary>
        /// 当前限制规则
        /// </summary>
        [ModelScriptGetter("return this.DataInputFilter_FormulaText.val();")]
        [ModelScriptSetter("if(value){this.DataInputFilter_FormulaText.val(value);}")]
        string FormulaStr { get; set; }

    }

    /// <summary>
    /// 常用限制前端模型
    /// </summary>
    [Model]
    public interface IFilterSelectModel : IWebForm, ICommand
    {
        /// <summary>
        /// 创建公式
        /// </summary>
        void CreateFormula();

        /// <summary>
        /// 自定义公式设置
        /// </summary>
        void FormulaManage();
    }
}
