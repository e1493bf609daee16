/*
 * Form list part that tracks the active form by id and raises BeforeFormChange and AfterFormChange
 * with the old and new ids. ExternalFormFilter holds a FormShowFilter predicate over a FormDefine.
 * UpdateFormState restyles one form's caption with a prefix, a suffix and colors.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public delegate bool FormShowFilter(FormDefine formDefine);

    public interface IFormSelector : IPFSUIModel
    {
        int ActiveFormId { get; set; }

        FormShowFilter ExternalFormFilter { get; set; }

        bool GetActiveConditionValue(FormDefine formDefine);

        void UpdateFormState(int formId, string captionPrefix, string captionSuffix, string fontColor, string backColor);

        PriorityEvent<ActiveFormChange> BeforeFormChange { get; }
        PriorityEvent<ActiveFormChange> AfterFormChange { get; }
    }
}
