namespace CaltaFen.ROL.DataState.UploadFlowJudger
{
    /// <summary>
    /// 数据上报方式
    /// </summary>
    public enum UploadFlowType
    {
        /// <summary>
        /// 表间上报
        /// </summary>
        UploadEachForm,
        /// <summary>
        /// 整体上报
        /// </summary>
        UploadWholly,
        /// <summary>
        /// 整体上报-表间上报
        /// </summary>
        UploadBothByEntityAndForm,

        #region 逻辑判断时用到的内部状态

        /// <summary>
        /// 未知
        /// </summary>
        Unknow,
        /// <summary>
        /// From unit level to int maneger: the value UploadFlowTypeJudgeOption.GetUploadFlowType uses.
        /// </summary>
        FromUnitLevelToIntManeger = 4,
        /// <summary>
        /// From unit leve to unit level next: the value UploadFlowTypeJudgeOption.GetUploadFlowType uses.
        /// </summary>
        FromUnitLeveToUnitLevelNext = 5,

        #endregion

        /// <summary>
        /// Names the toolbar plug-ins use for the same modes.
        /// </summary>
        None = Unknow,
        ByForm = UploadEachForm,
        ByEntity = UploadWholly,
        Both = UploadBothByEntityAndForm,
        /// <summary>
        /// Names UploadPluginManager uses: submission form by form, and of the whole unit.
        /// </summary>
        SubmitEntityByForm = UploadEachForm,
        SubmitEntity = UploadWholly,
        /// <summary>
        /// Further modes UploadPluginManager tests for (Select: counted as by-form and by-user
        /// upload; SelectAndUploadEntity: by-user upload). No judger gives them yet.
        /// </summary>
        // value chosen here: the next free numbers.
        Select = 6,
        SelectAndUploadEntity = 7,
        /// <summary>
        /// Names ToolBarPlugNew uses: by form and confirmed by the system is SubmitEntityByForm; by
        /// form and chosen by the user is Select (the by-form and by-user mode); whole unit
        /// confirmed by the system is SubmitEntity and chosen by the user SelectAndUploadEntity
        /// (both by-user, as UploadPluginManager counts them).
        /// </summary>
        SubmitByFormConfirmBySystem = SubmitEntityByForm,
        SubmitByFormConfirmByUser = Select,
        SubmitWhollyConfirmBySystem = SubmitEntity,
        SubmitWhollyConfirmByUser = SelectAndUploadEntity,
    }
}
