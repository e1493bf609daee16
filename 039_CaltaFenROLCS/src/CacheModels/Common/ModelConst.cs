using System;

namespace CaltaFen.ROL.CS.CacheModels.Common
{
    /// <summary>
    /// Only string constants, grouped in nested classes that come in pairs sharing a prefix: a
    /// Model class with ModelName, ModelType and Action values, and a ProviderConst class with
    /// further parameter and result names. Because these are const, their values are copied into
    /// every assembly that uses them when it is compiled, so changing a value here needs those
    /// assemblies rebuilt before they see it.
    /// </summary>
    public class ModelConst
    {
        /// <summary>
        /// Each Action value is its constant name without the Action prefix, for example
        /// ActionGetChild is "GetChild"; ModelName and ModelType differ only in the N or T after
        /// "Model".
        /// </summary>
        public class EntityCacheModel
        {
            public const string ModelName = "ModelNEntityCache";
            public const string ModelType = "ModelTEntityCache";

            public const String ActionGetChild = "GetChild";
            public const String ActionGetAllChild = "GetAllChild";
            public const String ActionGetAllChildEx = "GetAllChildEx";
            public const String ActionGetItemsByPath = "GetItemsByPath";
            public const String ActionQueryItemByFilter = "QueryItemByFilter";
            public const String ActionQueryItemByFormula = "QueryItemByFormula";
            public const String ActionGetPathByEntityKey = "GetPathByEntityKey";
            public const String ActionQueryEntityByPath = "QueryEntityByPath";
            public const String ActionQueryEntityByEntityKeys = "QueryEntityByEntityKeys";
            public const String ActionQueryEntityStates = "QueryEntityStates";
            public const String ActionQueryExpandedNodes ="QueryExpandedNodes";
            public const String ActionQueryEntityStateItems = "QueryEntityStateItems";

        }

        /// <summary>
        /// Here every value equals its constant name, for example EntityKeys is "EntityKeys".
        /// </summary>
        public class EntityCacheProviderConst
        {
            /// <summary>
            /// The same text as PeriodCacheProviderConst.TaskId; equal const strings compare equal,
            /// so either constant gives the same key.
            /// </summary>
            public const String TaskId = "TaskId";
            public const String DataAreaCode = "DataAreaCode";
            public const String EntityViewId = "EntityViewId";
            public const String PeriodStr = "PeriodStr";
            public const String QueryVerDate = "QueryVerDate";
            public const String Filter = "Filter";

            public const String EntityKeys = "EntityKeys";
            public const String EntityPath = "EntityPath";

            public const String ResultEntityItems = "ResultEntityItems";
            public const String ResultEntityItemsEx = "ResultEntityItemsEx";
            public const String ResultEntityStates = "ResultEntityStates";
            public const String StateItems = "StateItems";

            public const String ExpandNodesPath = "ExpandNodesPath";
            public const String ExpandKey = "ExpandKey";

            public const String ActionResult = "ActionResult";
        }

        /// <summary>
        /// Same Action naming as in the entity model: each value is the name without its prefix.
        /// </summary>
        public class PeriodCacheModel
        {
            public const string ModelName = "ModelNPeriodCache";
            public const string ModelType = "ModelTPeriodCache";

            public const String ActionGetPeriodByTask = "GetPeriodByTask";
            public const String ActionGetAllPeriods = "GetAllPeriods";
            public const String ActionGetAllEntityViewIds = "GetAllEntityViewIds";
            public const String ActionGetAllDimensionNames = "GetAllDimensionNames";
        }

        /// <summary>
        /// Unlike the entity provider names, the result values drop the Result prefix:
        /// ResultPeriods is "Periods" and ResultAllPeriods is "AllPeriods".
        /// </summary>
        public class PeriodCacheProviderConst
        {
            public const String TaskId = "TaskId";

            public const String ResultPeriods = "Periods";
            public const String ResultAllPeriods = "AllPeriods";
            public const String DimensionNames = "DimensionNames";
        }

        /// <summary>
        /// Action values again equal the names without the Action prefix, keeping their exact
        /// spelling, for example ActionExsitProfiles is "ExsitProfiles".
        /// </summary>
        public class ProfileCacheModel
        {
            public const string ModelName = "ModelNProfileCache";
            public const string ModelType = "ModelTProfileCache";

            public const String ActionInsertProfiles = "InsertProfiles";
            public const String ActionExsitProfiles = "ExsitProfiles";
            public const String ActionQueryProfilesByUser = "QueryProfilesByUser";
            public const String ActionQueryProfilesBySection = "QueryProfilesBySection";
            public const String ActionUpdateProfiles = "UpdateProfiles";
            public const String ActionDeleteByUser = "DeleteByUser";
            public const String ActionDeleteProfilesBySection = "DeleteProfilesBySection";
            public const String ActionDeleteAll = "DeleteAll";
        }

        public class ProfileCacheProviderConst
        {
            /// <summary>
            /// Same text as SystemOptionCacheProviderConst.UserId.
            /// </summary>
            public const String UserId = "UserId";
            public const String Profiles = "Profiles";
            public const String SectionList = "SectionList";

            public const String ResultStr = "ResultStr";
            public const String ResultProfileExists = "ResultProfileExists";
        }

        /// <summary>
        /// Defines one action only, GetOptions.
        /// </summary>
        public class SystemOptionCacheModel
        {
            public const string ModelName = "ModelNSystemOptionCache";
            public const string ModelType = "ModelTSystemOptionCache";

            public const String ActionGetOptions = "GetOptions";
        }

        public class SystemOptionCacheProviderConst
        {
            public const String UserId = "UserId";
            public const String Keys = "Keys";
            public const String ResultOptionValues = "ResultOptionValues";
        }

    }
}
