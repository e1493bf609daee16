/*
 * Groups entities of an entity table into named groups that can nest as trees. It supports
 * creating, editing, ordering and deleting groups, listing groups and their children, reading the
 * entity keys in a group, and building or resetting group caches. The settable properties carry
 * the query context: entity table, data area, default task, view, period, version dates, authority
 * filtering and cache switches. Every operation that reads or changes groups also takes an
 * operatorId.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.EntityGroup
{
    /// <summary>
    /// 实体分组的查询与维护：分组的增删改、分组树、组内实体的查询和分组缓存
    /// </summary>
    public interface IEntityGroupQuery
    {
        TableDefine EntityTable { get; set; }

        string DataArea { get; set; }

        int DefaultTaskId { get; set; }

        EntityViewDefine EntityView { get; set; }

        object PeriodData { get; set; }

        DateTime QueryVersionDate { get; set; }

        DateTime QueryVersionStartDate { get; set; }

        IContext Context { get; set; }

        bool FilterRowByAuthority { get; set; }

        int AuthorityOperations { get; set; }

        bool IsUseFilterCache { get; set; }

        bool IsUseNormalCache { get; set; }

        /// <summary>
        /// AddGroup returns an int, while AddGroupTree returns only a bool.
        /// </summary>
        int AddGroup(EntityGroupDefine item, int operatorId);

        bool AddGroupTree(EntityGroupDefine item, int operatorId);

        /// <summary>
        /// AddEntityToGroup returns a string-to-string dictionary, while InsertEntitysToGroup takes
        /// the same arguments and returns nothing.
        /// </summary>
        Dictionary<string, string> AddEntityToGroup(IList<string> entitykeys, int groupid, int operatorId);

        void InsertEntitysToGroup(IList<string> entitykeys, int groupid, int operatorId);

        void RemoveEntityFromGroup(IList<string> entitykeys, int groupid, int operatorId);

        void RemoveAllEntityFromGroup(int groupid, int operatorId);

        bool UpdateGroup(EntityGroupDefine item, int operatorId);

        bool UpdateGroupTree(EntityGroupDefine item, int operatorId);

        /// <summary>
        /// Takes the two groups whose order is swapped as a pair, whereas UpdateGroupOrder takes a
        /// single group.
        /// </summary>
        void ExChangeOrder(EntityGroupDefine itemL, EntityGroupDefine itemR, int operatorId);

        void UpdateGroupOrder(EntityGroupDefine item, int operatorId);

        void DeleteGroup(EntityGroupDefine item, int operatorId);

        /// <summary>
        /// Deletion of a single group or of a tree each comes in two forms: by definition or by ID.
        /// </summary>
        void DeleteGroupByID(int id, int operatorId);

        void DeleteGroupTree(EntityGroupDefine item, int operatorId);

        void DeleteGroupTreeByID(int id, int operatorId);

        IList<EntityGroupDefine> GetAllGroups(int operatorId);

        IList<int> GetAllGroupIDs(int operatorId);

        IList<int> GetAllGroupIDsByEntityTable(int entityTableID, int operatorId);

        IList<EntityGroupDefine> GetAllGroupsByEntityTable(TableDefine entityTable, int operatorId);

        IList<EntityGroupDefine> GetAllGroupsByEntityTable(int entityTableID, int operatorId);

        EntityGroupDefine QueryGroupByID(int id, int operatorId);

        IList<EntityGroupDefine> QueryGroupByName(string name, int operatorId);

        /// <summary>
        /// Without an entity table, a name lookup returns a list; with an entity table ID it
        /// returns a single group.
        /// </summary>
        EntityGroupDefine QueryGroupByName(string name, int entityTableID, int operatorId);

        bool QueryIsEndGroup(int id, int operatorId);

        EntityGroupDefine QueryGoupTreeByID(int id, int operatorId);

        EntityGroupDefine QueryGoupTree(EntityGroupDefine group, int operatorId);

        IList<EntityGroupDefine> GetRootGroups(int operatorId);

        IList<EntityGroupDefine> GetRootGroupsByEntityTable(int entityTableID, int operatorId);

        IList<EntityGroupDefine> GetRootGroupsByEntityTable(TableDefine entityTable, int operatorId);

        IList<EntityGroupDefine> GetChildGroups(int parentid, int operatorId);

        /// <summary>
        /// Returns nothing. The caller passes a list by ref, and the children of parentid are
        /// collected into it.
        /// </summary>
        void GetAllChildGroups(int parentid, ref IList<EntityGroupDefine> allchilds, int operatorId);

        EntityGroupDefine GetParentGroup(int groupid, int operatorId);

        IList<int> GetAllAutoGroup(int operatorId);

        IList<int> GetAllAutoGroup(int entityTableID, int operatorId);

        /// <summary>
        /// Entity keys in a group come back as strings, given an IContext and an entity view.
        /// </summary>
        IList<string> QueryEntitysByGroupID(int id, IContext context, EntityViewDefine entityView, int operatorId);

        IList<string> QueryEntitysByGroup(EntityGroupDefine group, IContext context, EntityViewDefine entityView, int operatorId);

        /// <summary>
        /// These row queries take allEntitys, a list of key strings of the type QueryEntitysByGroup
        /// returns, and return IDataRow results; the child variants also take one entity key.
        /// </summary>
        IList<IDataRow> QueryRootEntitysByGroup(IList<string> allEntitys, EntityGroupDefine group, IContext context, EntityViewDefine entityView, int operatorId);

        IList<IDataRow> QueryChildEntitysInGroup(IList<string> allEntitys, EntityGroupDefine group, string entityKey, IContext context, EntityViewDefine entityView, int operatorId);

        IList<IDataRow> QueryAllChildEntitysInGroup(IList<string> allEntitys, EntityGroupDefine group, string entityKey, IContext context, EntityViewDefine entityView, int operatorId);

        /// <summary>
        /// A cache is built for one group, given by ID or definition, with a view and a context;
        /// ResetCache takes a list of group IDs.
        /// </summary>
        bool CreateCache(int groupid, EntityViewDefine entityView, IContext context);

        bool CreateCache(EntityGroupDefine group, EntityViewDefine entityView, IContext context);

        bool ResetCache(IList<int> groups);
    }
}
