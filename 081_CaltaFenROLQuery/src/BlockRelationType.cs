namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Numbers are explicit, so reordering members keeps their values. None is 0.
    /// </summary>
    public enum BlockRelationType
    {
        None=0,
        Full=1,
        Condition=2,
        Merge=3,
        Child=4,
        /// <summary>
        /// all relate (BlockSettingCtrl)
        /// </summary>
        ALL_RELATE = 5,
        /// <summary>
        /// alone (QueryBlockModelManager)
        /// </summary>
        ALONE = 6,
        /// <summary>
        /// condition relate (BlockSettingCtrl)
        /// </summary>
        CONDITION_RELATE = 7,
        /// <summary>
        /// cross table (QueryGlobalBase)
        /// </summary>
        CrossTable = 8,
        /// <summary>
        /// group (QueryWorkspace)
        /// </summary>
        Group = 9,
        /// <summary>
        /// inherit (RecordQueryModel)
        /// </summary>
        Inherit = 10,
        /// <summary>
        /// is (RecordQueryModel)
        /// </summary>
        Is = 11,
        /// <summary>
        /// links (RecordQueryModel)
        /// </summary>
        Links = 12,
        /// <summary>
        /// merged (QueryBlockModelManager)
        /// </summary>
        Merged = 13,
        /// <summary>
        /// no relate (BlockSettingCtrl)
        /// </summary>
        NO_RELATE = 14,
        /// <summary>
        /// normal (QueryWorkspace)
        /// </summary>
        Normal = 15,
        /// <summary>
        /// reference owner block (QueryBlockItemService)
        /// </summary>
        ReferenceOwnerBlock = 16,
        /// <summary>
        /// related (QueryBlockModelManager)
        /// </summary>
        Related = 17,
        /// <summary>
        /// relating (QueryWorkspace)
        /// </summary>
        Relating = 18,
        /// <summary>
        /// single (RunTimeQueryController)
        /// </summary>
        Single = 19,
        /// <summary>
        /// user relation (QueryBlockModelManager)
        /// </summary>
        UserRelation = 20,
    }
}
