namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// The entity management options that the entity tree and entity editing read (the period
    /// options and helpers are in part 098's file of this class).
    /// </summary>
    public partial class EntityTreeSystemOption
    {
        private const string EntityTree_CheckParentExists = "EntityTree_CheckParentExists";
        private const string EntityTree_DeleteUserWhenDeleteCompany = "EntityTree_DeleteUserWhenDeleteCompany";
        private const string EntityTree_GenerateSize = "EntityTree_GenerateSize";

        /// <summary>
        /// Whether saving an entity checks that its parent exists.
        /// </summary>
        [SystemOption(EntityTree_CheckParentExists, "保存实体时检查上级是否存在", GroupName, true, 4)]
        public static bool CheckParentExists
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>(EntityTree_CheckParentExists, GroupName); }
        }

        /// <summary>
        /// Whether deleting a company (table DW) also offers to delete its users.
        /// </summary>
        [SystemOption(EntityTree_DeleteUserWhenDeleteCompany, "删除单位时删除其用户", GroupName, false, 5)]
        public static bool DeleteUserWhenDeleteCompany
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>(EntityTree_DeleteUserWhenDeleteCompany, GroupName); }
        }

        /// <summary>
        /// How many tree nodes are sent in one round trip.
        /// </summary>
        [SystemOption(EntityTree_GenerateSize, "实体树每次加载节点数", GroupName, 20, 6)]
        public static int GenerateSize
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>(EntityTree_GenerateSize, GroupName); }
        }
    }
}
