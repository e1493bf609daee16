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
        /// choose data link (FieldChooseForm)
        /// </summary>
        ChooseDataLink = 3,
        /// <summary>
        /// choose field (FieldChooseForm)
        /// </summary>
        ChooseField = 4,
        /// <summary>
        /// choose survey topic (FieldChooseForm)
        /// </summary>
        ChooseSurveyTopic = 5,
        /// <summary>
        /// multi (SubjectInfoTableDataSet)
        /// </summary>
        Multi = 6,
        /// <summary>
        /// simple (FieldFilterModel)
        /// </summary>
        Simple = 7,
    }
}
