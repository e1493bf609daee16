/*
 * Gives the entity view columns short const aliases. Because each value is a const, it is copied
 * into every assembly that uses it at build time, so a change in ParamTableFieldConst reaches
 * those callers only after they are rebuilt.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.StaticNames
{
    /// <summary>
    /// Column names of the entity view table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class SQLColNames
    {
        /// <summary>
        /// Only the value counts. Renaming an alias leaves the column it names unchanged, while
        /// editing the right-hand side changes the column for every user of that alias.
        /// </summary>
        public const string EVID = ParamTableFieldConst.EV_ID;
        public const string EVTitle = ParamTableFieldConst.EV_Title;
        public const string EVOrder = ParamTableFieldConst.EV_Order;
        public const string EVTabId = ParamTableFieldConst.EV_TableID;
        public const string EVIsDef = ParamTableFieldConst.EV_IsDefault;
        public const string EVIconId = ParamTableFieldConst.EV_IconId;
        public const string EVCapFds = ParamTableFieldConst.EV_CaptionFieldsID;
        public const string EVPPointer = ParamTableFieldConst.EV_ParentPointerFieldID;
        public const string EVPPreCode = ParamTableFieldConst.EV_ParentPrefixCodeFieldID;
        public const string EVSortfds = ParamTableFieldConst.EV_SortFieldsList;
        public const string EVRowFilter = ParamTableFieldConst.EV_RowFilterExpr;
        public const string EVCacheMode = ParamTableFieldConst.EV_CacheMode;
        public const string EVAllowSign = ParamTableFieldConst.EV_AllowUserSigns;
        public const string EVEnumItemMappingExp = ParamTableFieldConst.EV_EnumItemMappingExp;
        public const string EVFilterRowByAuthority = ParamTableFieldConst.EV_FilterRowByAuthority;
        public const string EVInheritAuthority = ParamTableFieldConst.EV_InheritAuthority;
        public const string EVShowCode = ParamTableFieldConst.EV_ShowCode;
        /// <summary>
        /// UPDATETIME and SERVERCODE drop the EV prefix the other aliases use, yet they map to EV_
        /// fields like the rest.
        /// </summary>
        public const string UPDATETIME = ParamTableFieldConst.EV_UpdateTime;
        public const string SERVERCODE = ParamTableFieldConst.EV_SERVERCODE;
    }
}
