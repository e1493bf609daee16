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
        /// Condition show default: the value BlockSettingCtrl.btnSubmit_Click uses.
        /// </summary>
        ConditionShowDefault = 4,
        /// <summary>
        /// Condition show in line: the value BlockSettingCtrl uses.
        /// </summary>
        ConditionShowInLine = 5,
        /// <summary>
        /// Condition show new line: the value BlockSettingCtrl uses.
        /// </summary>
        ConditionShowNewLine = 6,
        /// <summary>
        /// Condition show same line: the value BlockSettingCtrl uses.
        /// </summary>
        ConditionShowSameLine = 7,
        /// <summary>
        /// Default: the value SelectModel.CreateBlock uses.
        /// </summary>
        Default = 8,
        /// <summary>
        /// Double: the value GridBlockCtrl.AddCondition uses.
        /// </summary>
        Double = 9,
        /// <summary>
        /// Hide: the value QueryGlobalBase.CreateBlock uses.
        /// </summary>
        Hide = 10,
        /// <summary>
        /// Horizontal: the value TrackDataCtrl.InitConditionDrag uses.
        /// </summary>
        Horizontal = 11,
        /// <summary>
        /// Show and table: the value QueryBlockItem uses.
        /// </summary>
        ShowAndTable = 12,
        /// <summary>
        /// Single: the value GridBlockCtrl.AddCondition uses.
        /// </summary>
        Single = 13,
        /// <summary>
        /// Vertical: the value TrackDataCtrl.InitConditionDrag uses.
        /// </summary>
        Vertical = 14,
        /// <summary>
        /// 结点选择 (PostQuery's detail block)
        /// </summary>
        结点选择 = 15, // value chosen here: next free
    };
}
