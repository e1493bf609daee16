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
        /// External: the value GatherParamsGetter.GetTables uses.
        /// </summary>
        External = 4,
        /// <summary>
        /// Gathertype none: the value ParamTableProvider.CreateTableDW uses.
        /// </summary>
        GATHERTYPE_NONE = 5,
        gt_Classify = tg_Classify,
        /// <summary>
        /// Gt minus: the value GatherExecuter.ConvertGatherType2GatherEnum and GatherExecuter.InitGatherSetting use.
        /// </summary>
        gt_Minus = 6,
        gt_None = tg_None,
        /// <summary>
        /// Gt normal: the value GatherExecuter.ConvertGatherType2GatherEnum and GatherExecuter.InitGatherSetting use.
        /// </summary>
        gt_Normal = 7,
        TABLE_GATHER_TYPE_NONE = tg_None,
        /// <summary>
        /// Table gather type normal: the value DataParamDesignControl.CreateTableDefine and DataParamDesignControl.CreateTableDefineForEnum use.
        /// </summary>
        TableGatherType_Normal = 8,
        /// <summary>
        /// Tablegathertype self: the value TaskDesignCtrl.CreateDefPeriodTable and TaskDesignCtrl.CreateDefWdTable use.
        /// </summary>
        TABLEGATHERTYPE_SELF = 9,
        TGT_NONE = tg_None,
        /// <summary>
        /// Tgt tree: the value overrides.FixTotalFieldValue uses.
        /// </summary>
        TGT_TREE = 10,
    }
}
