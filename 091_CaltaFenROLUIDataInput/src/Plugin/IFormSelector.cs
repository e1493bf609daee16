/*
 * Plugin form selector holding the active form's ID, type and definition. It updates per-form
 * title prefixes and suffixes, colors and the empty-form list, sets up hidden groups and forms,
 * filters the forms shown through an external delegate, and raises prioritized events around a
 * form change.
 */
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.BLL.MultiDimInput;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    /// <summary>
    /// Form-change handler that receives the previous and the new form ID.
    /// </summary>
    public delegate void ActiveFormChange(int oldFormId, int newFormId);

    /// <summary>
    /// 判断是否显示报表
    /// </summary>
    /// <param name="formDefine"></param>
    /// <returns></returns>
    public delegate bool FormShowFilter(FormDefine formDefine);

    public interface IFormSelector : IPluginModel {
        /// <summary>
        /// 当前表单的唯一标识
        /// </summary>
        int ActiveFormId { get; set; }
        /// <summary>
        /// 当前表单类型
        /// </summary>
        FormType ActiveFormType { get; }
        /// <summary>
        /// 当前表单定义
        /// </summary>
        FormDefine ActiveFormDefine { get; }

        bool GetActiveConditionValue(FormDefine formDefine);
        /// <summary>
        /// 更新表单前缀
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="titlePrefix"></param>
        void UpdateFormTitlePrefix(int formId, string titlePrefix);
        /// <summary>
        /// 更新表单后缀
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="titleSuffix"></param>
        void UpdateFormTitleSuffix(int formId, string titleSuffix);

        /// <summary>
        /// Colors are passed as strings; this interface does not fix the color format.
        /// </summary>
        void UpdateFormFontColor(int formId,string fontColor);
        //更新为空表单的判断值
        void UpdateIsEmptyFormList(Dictionary<string, bool> dictionary);
        void UpdateFormBackgroundColor(int formId,string backgroundColor);

        bool IsFormReadOnly(int formId);

        void IntiGroupHidden();

        void InitFormHidden();
        /// <summary>
        /// 用于外部过滤显示的表单
        /// </summary>
        FormShowFilter ExternalFormFilter { get; set; }
        /// <summary>
        /// 表单焦点切换
        /// </summary>
        PriorityEvent<ActiveFormChange> BeforeFormChange { get; }
        /// <summary>
        /// Uses the same ActiveFormChange signature as BeforeFormChange, so one handler can
        /// subscribe to both.
        /// </summary>
        PriorityEvent<ActiveFormChange> AfterFormChange { get; }

        /// <summary>
        /// Refreshes both the groups and the forms in one call.
        /// </summary>
        void RefreshGroupAndForm();
    }
}
