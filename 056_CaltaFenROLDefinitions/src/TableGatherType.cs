namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 表格数据汇总方式
    /// </summary>
    public enum TableGatherType : byte {
        /// <summary>
        /// 无
        /// </summary>
        tg_None = 0,

        /// <summary>
        /// 分类汇总
        /// </summary>
        tg_Classify = 1,

        /// <summary>
        /// 列表汇总
        /// </summary>
        tg_List = 2,

        /// <summary>
        /// 自定义汇总
        /// </summary>
        tg_Custom = 3,
        /// <summary>
        /// external (GatherParamsGetter)
        /// </summary>
        External = 4,
        /// <summary>
        /// gathertype none (ParamTableProvider.2)
        /// </summary>
        GATHERTYPE_NONE = 5,
        /// <summary>
        /// gt classify (GatherExecuter)
        /// </summary>
        gt_Classify = 6,
        /// <summary>
        /// gt minus (GatherExecuter)
        /// </summary>
        gt_Minus = 7,
        /// <summary>
        /// gt none (GatherExecuter)
        /// </summary>
        gt_None = 8,
        /// <summary>
        /// gt normal (GatherExecuter)
        /// </summary>
        gt_Normal = 9,
        TABLE_GATHER_TYPE_NONE = tg_None,
        /// <summary>
        /// table gather type normal (DataParamDesignControl)
        /// </summary>
        TableGatherType_Normal = 10,
        /// <summary>
        /// tablegathertype self (TaskDesignCtrl)
        /// </summary>
        TABLEGATHERTYPE_SELF = 11,
        TGT_NONE = tg_None,
        /// <summary>
        /// tgt tree (ReadonlyTableImpl)
        /// </summary>
        TGT_TREE = 12,
    }
}
