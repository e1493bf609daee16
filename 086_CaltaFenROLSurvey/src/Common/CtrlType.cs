namespace CaltaFen.ROL.Survey.Common
{
    /// <summary>
    /// 控件类型
    /// </summary>
    public enum CtrlType
    {
        /// <summary>
        /// Saved as integers in "ctrlType" attributes, so existing values must stay fixed.
        /// </summary>
        ct_None = 0,
        ct_TextBox = 1,
        ct_TextBoxOfInt = 2,
        ct_TextBoxOfDouble = 3,
        ct_TextBoxOfPercent = 4,
        ct_ComboBox = 5,
        ct_CheckBox = 6,
        ct_MastedTextBox = 7,
        ct_Radio = 8,
        ct_DateTimePicker = 9,
        /// <summary>
        /// Readonly: the value TopicOptionInfoGetter uses.
        /// </summary>
        Readonly = 10,
        TextArea = 11, // a multi-line text box, as FormulaSurveyTree reads it
    }
}
