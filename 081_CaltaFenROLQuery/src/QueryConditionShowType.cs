namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Starts at 1, so the default value 0 matches no member.
    /// </summary>
    public enum QueryConditionShowType
    {
        qcst_OneRow = 1,
        qcst_EveryRow = 2,
        qcst_SameRow = 3,
        /// <summary>
        /// condition show default (BlockSettingCtrl)
        /// </summary>
        ConditionShowDefault = 4,
        /// <summary>
        /// condition show in line (BlockSettingCtrl)
        /// </summary>
        ConditionShowInLine = 5,
        /// <summary>
        /// condition show new line (BlockSettingCtrl)
        /// </summary>
        ConditionShowNewLine = 6,
        /// <summary>
        /// condition show same line (BlockSettingCtrl)
        /// </summary>
        ConditionShowSameLine = 7,
        /// <summary>
        /// default (SelectModel)
        /// </summary>
        Default = 8,
        /// <summary>
        /// double (GridBlockCtrl)
        /// </summary>
        Double = 9,
        /// <summary>
        /// hide (QueryGlobalBase.3)
        /// </summary>
        Hide = 10,
        /// <summary>
        /// horizontal (TrackDataCtrl)
        /// </summary>
        Horizontal = 11,
        /// <summary>
        /// show and table (QueryBlockItem)
        /// </summary>
        ShowAndTable = 12,
        /// <summary>
        /// single (GridBlockCtrl)
        /// </summary>
        Single = 13,
        /// <summary>
        /// vertical (TrackDataCtrl)
        /// </summary>
        Vertical = 14,
    };
}
