namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public
{
    /// <summary>
    /// Stored as a byte; None is 0 and is the default for an uninitialised field.
    /// </summary>
    public enum FieldAutoCalChooseType:byte
    {
        None = 0,
        ChooseCalCell = 1,
        ChooseNoCalCell = 2
    }

    /// <summary>
    /// Same layout as the enum above, but it applies to fields rather than cells.
    /// </summary>
    public enum FieldChooseType : byte
    {
        None = 0,
        ChooseCalField = 1,
        ChooseNoCalField = 2,
        /// <summary>
        /// Choose data link: the value FieldChooseForm.OnLoad uses.
        /// </summary>
        ChooseDataLink = 3,
        /// <summary>
        /// Choose field: the value FieldChooseForm.OnLoad uses.
        /// </summary>
        ChooseField = 4,
        /// <summary>
        /// Choose survey topic: the value FieldChooseForm.OnLoad uses.
        /// </summary>
        ChooseSurveyTopic = 5,
        /// <summary>
        /// Multi: the value SubjectInfoTableDataSet.OnTableItemClick uses.
        /// </summary>
        Multi = 6,
        /// <summary>
        /// Simple: the value FieldFilterModel.PopUpFieldSelector uses.
        /// </summary>
        Simple = 7,
    }
}
