namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// Provider of the survey form editor: the form editor's values with the unit's code and
    /// name, the data links its auto-calculation refers to, and whether the form is being saved.
    /// </summary>
    public class SurveyFormEditorProvider : FormEditorProvider, ISurveyFormEditorProvider
    {
        public string DWZDM { get; set; }

        public string DWMC { get; set; }

        public int[] AutoCalcLinks { get; set; }

        public bool IsSaving { get; set; }
    }
}
