/*
 * Defines the data the error-detail page exchanges with its client script. Each getter calls a
 * named script function to read a value. Each setter calls one only when the value is truthy, so
 * 0, empty or null never reaches the script. Paging uses separate get-only and set-only
 * properties, because each side has its own script.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    #region 错误说明与修改Model


    /// <summary>
    /// 检查错误详细信息Model
    /// </summary>
    [ModelProvider(typeof(CheckFormulaErrorDetailProvider))]
    public interface ICheckFormulaErrorDetailProvider : IWebFormProvider
    {
        /// <summary>
        /// No script attribute, unlike most members here.
        /// </summary>
        string ErrorInfo { set; }


        #region 数据采集

        /// <summary>
        /// 从数据采集传递过来的公式ID
        /// </summary>
        [ModelScriptGetter("return this.getTheFmlId();")]
        [ModelScriptSetter("if(value) this.setTheFmlId(value);")]
        int fmlId { get; set; }

        /// <summary>
        /// 从数据采集传递过来的表单ID
        /// </summary>
        [ModelScriptGetter("return this.getTheFormId();")]
        [ModelScriptSetter("if(value) this.setTheFormId(value);")]
        string FormId { get; set; }


        /// <summary>
        /// 初始化
        /// </summary>
        string[] InitData { set; }

        #endregion

        /// <summary>
        /// 树窗口打开时主体依据树形态变化而进行的动态变化
        /// </summary>
        [ModelScriptGetter("return this.onGetTreeItemType();")]
        [ModelScriptSetter("if(value) this.onSetTreeItemType(value);")]
        int treeItemType { get; set; }

        /// <summary>
        /// 用于更新修改后的错误说明
        /// </summary>
        [ModelScriptSetter("if(value) this.modifyErrorExplainStr(value);")]
        string[] ModifyErrorExplainStr { set; }

        /// <summary>
        /// 用于显示弹出提示信息
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetAlertMessage(value);")]
        string AlertMessage { set; }

        /// <summary>
        /// Also has no script attribute.
        /// </summary>
        string DataInputUrl { set; }

        /// <summary>
        /// 当前页
        /// </summary>
        [ModelScriptGetter("return this.loadCurrentPage();")]
        int CurrentPageForGet { get; }

        /// <summary>
        /// Read through loadTotalPage. CurrentPageForGet and PageCountForGet work the same way with
        /// their own functions.
        /// </summary>
        [ModelScriptGetter("return this.loadTotalPage();")]
        int TotalPageForGet { get; }

        [ModelScriptGetter("return this.getPageCount();")]
        int PageCountForGet { get; }

        /// <summary>
        /// 当前页
        /// </summary>
        [ModelScriptSetter("if(value) this.saveCurrentPage(value);")]
        int CurrentPageForSet { set; }

        /// <summary>
        /// A total of 0 fails the if(value) test, so saveTotalPage is never called with it.
        /// </summary>
        [ModelScriptSetter("if(value) this.saveTotalPage(value);")]
        int TotalPageForSet { set; }

        [ModelScriptSetter("if(value) this.setPageCount(value);")]
        int PageCountForSet { set; }

    }

    #endregion

}
