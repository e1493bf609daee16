/*
 * Holds the table, column, sequence and bind-parameter name strings for two tables: plan rows and
 * the field-mapping rows that belong to a plan. Each mapping row points back to its plan through
 * the FCCTM_FCCP_ID column. Bind-parameter names carry a P_ prefix, which keeps them apart from
 * column names in the same statement.
 */
namespace CaltaFen.ROL.BasicBizServices.FetchCoverData.DAO
{
    /// <summary>
    /// The class has no access modifier and every constant is internal, so these names can only be
    /// used inside this assembly.
    /// </summary>
    class FetchCoverCodeDAOConst
    {
        #region 单据互取：方案-SYS_FetchCoverCodePlans
        //表名 单据互取：方案SYS_FetchCoverCodePlans Note
        internal const string TN_SYS_FetchCoverCodePlans = "SYS_FetchCoverCodePlans"; 

        internal const string FN_FCCP_ID = "FCCP_ID";
        internal const string FN_FCCP_NAME = "FCCP_NAME";
        internal const string FN_FCCP_SourceTaskId = "FCCP_SourceTaskId";
        internal const string FN_FCCP_TargetTaskId = "FCCP_TargetTaskId";
        /// <summary>
        /// The entity holds the default flag as an int.
        /// </summary>
        internal const string FN_FCCP_DefaultFlag = "FCCP_DefaultFlag";

        // IDEN方案 Sequencel
        internal const string FN_SEQ_SYS_FetchCoverCodePlans = "SEQ_SYS_FetchCoverCodePlans";
        #endregion

        #region 单据互取：方案字段对应-SYS_FetchCoverCodeTaskMapping
        //表名 单据互取：方案字段对应SYS_FetchCoverCodeTaskMapping Note
        internal const string TN_SYS_FetchCoverCodeTaskMapping = "SYS_FetchCoverCodeTaskMapping"; 

        internal const string FN_FCCTM_ID = "FCCTM_ID";
        /// <summary>
        /// This column holds the owning plan's FCCP_ID. Mapping lookups and deletes elsewhere are
        /// keyed by this value rather than by FCCTM_ID.
        /// </summary>
        internal const string FN_FCCTM_FCCP_ID = "FCCTM_FCCP_ID";
        internal const string FN_FCCTM_SourceTaskField = "FCCTM_SourceTaskFieldId";
        internal const string FN_FCCTM_TargetTaskField = "FCCTM_TargetTaskFieldId";

        #endregion
        /// <summary>
        /// The bind-parameter names start here. They must match the placeholders used in the SQL
        /// that binds them.
        /// </summary>
        internal const string PN_FCCP_ID = "P_FCCP_ID";
        internal const string PN_FCCP_NAME = "P_FCCP_NAME";
        internal const string PN_FCCP_SourceTaskId = "P_FCCP_SourceTaskId";
        internal const string PN_FCCP_TargetTaskId = "P_FCCP_TargetTaskId";
        internal const string PN_FCCP_DefaultFlag = "P_FCCP_DefaultFlag";

        internal const string PN_FCCTM_ID = "P_FCCTM_ID";
        internal const string PN_FCCTM_FCCP_ID = "P_FCCTM_FCCP_ID";
        internal const string PN_FCCTM_SourceTaskFieldId = "P_FCCTM_SourceTaskFieldId";
        internal const string PN_FCCTM_TargetTaskField = "P_FCCTM_TargetTaskField";

    }
}
