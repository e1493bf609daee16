/*
 * Plugin form selector with prioritized before and after form-change events, an initializer taking
 * entity keys plus task, period and data area, and direct navigation to a form within a group.
 */
using CaltaFen.ROL.UI.Plugin;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public delegate void ActiveCsFormChange(int oldFormId, int newFormId, System.EventArgs e);


    public interface ICsFormSelector :
         IFormSelector, IPluginModel {
        /// <summary>
        /// 表单切换
        /// </summary>
        PriorityEvent<ActiveCsFormChange> BeforeFormChange { get; }
        PriorityEvent<ActiveCsFormChange> AfterFormChange { get; }

        void InitFormSelector(NameValueSet entityKeyData, int taskId,
            string period, string dataAreaCode);

        void GoForm(int groupId, int formId);

    }
}
