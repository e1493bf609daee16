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
        /// All relate: the value BlockSettingCtrl and BlockSettingCtrl.cmbRelationType_SelectedIndexChanged use.
        /// </summary>
        ALL_RELATE = 5,
        /// <summary>
        /// Alone: the value QueryBlockModelManager.IsRelating uses.
        /// </summary>
        ALONE = 6,
        /// <summary>
        /// Condition relate: the value BlockSettingCtrl and BlockSettingCtrl.cmbRelationType_SelectedIndexChanged use.
        /// </summary>
        CONDITION_RELATE = 7,
        /// <summary>
        /// Cross table: the value QueryGlobalBase.ChangeModalId uses.
        /// </summary>
        CrossTable = 8,
        /// <summary>
        /// Group: the value QueryWorkspace.FindQueryBlock uses.
        /// </summary>
        Group = 9,
        /// <summary>
        /// Inherit: the value RecordQueryModel.InitBlockItem uses.
        /// </summary>
        Inherit = 10,
        /// <summary>
        /// Is: the value RecordQueryModel.InitBlockItem and RecordQueryModel.ChangeGuid use.
        /// </summary>
        Is = 11,
        /// <summary>
        /// Links: the value RecordQueryModel.InitBlockItem and RecordQueryModel.ReloadQueryDrags use.
        /// </summary>
        Links = 12,
        /// <summary>
        /// Merged: the value QueryBlockModelManager.CallExecute and QueryBlockModelManager.RefreshRelating use.
        /// </summary>
        Merged = 13,
        /// <summary>
        /// No relate: the value BlockSettingCtrl and BlockSettingCtrl.cmbRelationType_SelectedIndexChanged use.
        /// </summary>
        NO_RELATE = 14,
        /// <summary>
        /// Normal: the value QueryWorkspace.FindQueryBlock uses.
        /// </summary>
        Normal = 15,
        /// <summary>
        /// Reference owner block: the value QueryBlockItemService.SaveAllBlocks uses.
        /// </summary>
        ReferenceOwnerBlock = 16,
        /// <summary>
        /// Related: the value QueryBlockModelManager.QueryBlock and QueryBlockModelManager.IsShowPage use.
        /// </summary>
        Related = 17,
        /// <summary>
        /// Relating: the value QueryWorkspace.UpdateQueryBlock and QueryWorkspace.FindQueryBlock use.
        /// </summary>
        Relating = 18,
        /// <summary>
        /// Single: the value RunTimeQueryController.insertQueryBlock and RunTimeQueryController.SetQueryDragToBlock use.
        /// </summary>
        Single = 19,
        /// <summary>
        /// User relation: the value QueryBlockModelManager.CallExecute and QueryBlockModelManager.RefreshRelating use.
        /// </summary>
        UserRelation = 20,
    }
}
