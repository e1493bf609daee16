/*
 * Decides which entity view, and optionally which entity group, the entity tree opens by default
 * for the current user and task, and collects entity keys for a view, a group or a node's
 * descendants. The default comes from the first source that yields an existing, permitted view:
 * the user's saved profile, then role-linked views, then the task-linked view, then the first
 * suitable master view of the task. Saved profiles that point to deleted or no longer permitted
 * views are deleted along the way. Key lookups build an IEntityQuery through one of the
 * NewEntityQuery overloads and execute it; when a group is given, they keep only keys that are
 * also in that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.Definitions;
using com.miletra.authority;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.ROL.DataState;
using com.miletra.expression.common;

namespace CaltaFen.ROL.BLL.EntityViewUtil
{
    /// <summary>
    /// 和实体视图相关的工具类
    /// </summary>
    public static class EntityViewUtil
    {
        #region 查询默认展示的实体

        /// <summary>
        /// 实体树会按照以下顺序确定默认展示的实体，直接使用此方法查询仅返回和默认实体没有分组关系的实体
        /// 1、如果设计时（操作流程）设置了和用户直接连接的实体或分组，则使用该实体
        /// 2、如果设计时（操作流程）设置了使用角色权限来确定实体或分组，
        /// 则根据用户的角色依次排序并从上述配置数据中获取，第一个非空（不为NULL）的数据为默认展开结点
        /// 3、如果设计时（操作流程）设置了和操作流程直接连接的实体或分组，则使用该实体
        /// 4、都未配置则按照设计时（操作流程）录入的实体视图的自然排序号排序，选择第一个满足权限且有数据的节点作为默认展开节点
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">taskId</param>
        /// <returns>默认实体视图</returns>
        public static EntityViewDefine FindDefaultDisplayEntityViewWithoutProfile(IContext context, int taskId)
        {
            // Unlike FindDefaultDisplayEntityView, this skips the saved profile and never returns
            // a group; it returns null when no master view qualifies.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            EntityViewDefine defaultDisplayEntityView;
            if (FindDefaultDisplayEntityViewByActor(context, taskId, out defaultDisplayEntityView))
            {
                return defaultDisplayEntityView;
            }
            // Reached only when no role of the user links to an existing, permitted view.
            if (FindDefaultDisplayEntityViewByTask(context, taskId, out defaultDisplayEntityView))
            {
                return defaultDisplayEntityView;
            }
            // Last resort: the first master view of the task that exists, is not a period entity
            // and is permitted for the user.
            return GetDefaultEntityViewWithoutProfile(context, taskId);
        }

        /// <summary>
        /// 查询默认实体视图和默认显示的实体群，优先从用户保存中查询，其次如果
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">task id</param>
        /// <param name="defaultDisplayEntityView">默认展示的实体视图</param>
        /// <param name="defaultDisplayEntityGroup">默认展示的实体分组</param>
        public static void FindDefaultDisplayEntityView(IContext context, int taskId,
            out EntityViewDefine defaultDisplayEntityView, out EntityGroupDefine defaultDisplayEntityGroup)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // A saved profile wins over every design-time setting; on success the group is
            // non-null only when the profile names a group.
            if (FindDefaultDisplayEntityViewByProfile(context, taskId, out defaultDisplayEntityView,
                out defaultDisplayEntityGroup))
            {
                return;
            }
            // All later steps pick only a view, so the reported group is null whenever the saved
            // profile is not used.
            defaultDisplayEntityGroup = null;
            if (FindDefaultDisplayEntityViewByActor(context, taskId, out defaultDisplayEntityView))
            {
                return;
            }
            if (FindDefaultDisplayEntityViewByTask(context, taskId, out defaultDisplayEntityView))
            {
                return;
            }
            // The view may be left null when no master view qualifies; GetDefaultDisplayIDs turns
            // that into 0.
            defaultDisplayEntityView = GetDefaultEntityViewWithoutProfile(context, taskId);
        }

        /// <summary>
        /// 使用用户保存信息查找默认展示的实体视图或分组
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">Task ID</param>
        /// <param name="defaultDisplayEntityView">默认展示的实体视图</param>
        /// <param name="defaultDisplayEntityGroup">默认展示的分组视图</param>
        /// <returns>查找成功返回true，否则返回false</returns>
        private static bool FindDefaultDisplayEntityViewByProfile(IContext context, int taskId,
            out EntityViewDefine defaultDisplayEntityView, out EntityGroupDefine defaultDisplayEntityGroup)
        {
            // The same user ID drives the profile lookup, the permission checks and any profile
            // deletion below.
            int userId = Context.GetRolContext(context).UserID;

            //系统管理员判断
            if (userId == 1)
            {
                defaultDisplayEntityGroup = null;
                defaultDisplayEntityView = null;
                return false;
            }

            EntityDisplayProfileDefine epd = EntityDisplayProfileManager.QueryProfile(userId, taskId);
            // With no stored profile for this user and task, the caller falls through to the
            // design-time sources.
            if (epd == null)
            {
                defaultDisplayEntityGroup = null;
                defaultDisplayEntityView = null;
                return false;
            }

            // For a view profile, the group output is null and the saved view must still exist and
            // be permitted.
            if (epd.IsForEntityView)
            {
                defaultDisplayEntityGroup = null;
                defaultDisplayEntityView = DataDefinitionsManagerFactory.NewInstance()
                    .GetEntityViewRuntimeController()
                    .QueryEntityView(epd.DefaultDisplayEntityViewID);
                if (defaultDisplayEntityView == null)
                {
                    //如果之前的配置数据在定义中已经被删除则删除用户配置数据
                    EntityDisplayProfileManager.DeleteProfile(userId, taskId);
                    return false;
                }
                // A saved view that exists but fails the EntityView permission check is treated
                // like a deleted one: the profile is removed so later calls skip this lookup.
                if (EntityViewCanAct(userId, defaultDisplayEntityView))
                {
                    return true;
                }
                //如果之前的配置用户已经没有权限则删除用户配置数据
                EntityDisplayProfileManager.DeleteProfile(userId, taskId);
                defaultDisplayEntityView = null;
                return false;
            }

            //用于默认展示的实体群

            defaultDisplayEntityGroup = EntityGroupFactory.GetEntityGroupQueryInstance()
                .QueryGroupByID(epd.DefaultDisplayEntityGroupID, userId);
            // A group profile is looked up for this user; if the group is missing, the profile is
            // deleted and the final check returns false because the view stays null.
            if (defaultDisplayEntityGroup == null)
            {
                //如果之前的配置数据在定义中已经被删除则删除用户配置数据
                EntityDisplayProfileManager.DeleteProfile(userId, taskId);
                defaultDisplayEntityView = null;
            }
            else
            {
                //权限判断
                if (EntityGroupCanAct(userId, defaultDisplayEntityGroup))
                {
                    // A group with no view of its own (EntityViewID 0) is shown in the view picked
                    // by the profile-free chain of roles, then task, then master views. The second
                    // call only repeats the master-view step when the first returns null.
                    if (defaultDisplayEntityGroup.EntityViewID == 0)
                    {
                        defaultDisplayEntityView = FindDefaultDisplayEntityViewWithoutProfile(context, taskId) ??
                                                   GetDefaultEntityViewWithoutProfile(context, taskId);
                    }
                    else
                    {
                        defaultDisplayEntityView = DataDefinitionsManagerFactory.NewInstance()
                            .GetEntityViewRuntimeController()
                            .QueryEntityView(defaultDisplayEntityGroup.EntityViewID);
                    }
                    // The group is dropped as well when its view is missing or not permitted, so a
                    // group is never reported without a usable view; the saved profile is kept in
                    // this case.
                    if (defaultDisplayEntityView == null || !EntityViewCanAct(userId, defaultDisplayEntityView))
                    {
                        defaultDisplayEntityGroup = null;
                        defaultDisplayEntityView = null;
                    }
                }
                else
                {
                    // Unlike the view case, a group that fails the permission check leaves the
                    // saved profile in place.
                    defaultDisplayEntityGroup = null;
                    defaultDisplayEntityView = null;
                    return false;
                }
            }
            // True only when a view was resolved; in the group case this also means the group is
            // set.
            return defaultDisplayEntityView != null;
        }

        /// <summary>
        /// 是用于根据修改人权限确定所在组的默认实体视图
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">task id</param>
        /// <param name="defaultDisplayEntityView">默认展示的实体视图</param>
        /// <returns>查找成功则返回true，否则返回false</returns>
        private static bool FindDefaultDisplayEntityViewByActor(IContext context, int taskId,
            out EntityViewDefine defaultDisplayEntityView)
        {
            //按照角色关联的实体视图设置
            System.Collections.IList roleKeys = new List<int>();
            int userId = Context.GetRolContext(context).UserID;
            // The authority library fills the non-generic list, and the foreach below casts each
            // entry to int, keeping the order the library returns the roles in.
            com.miletra.authority.Integration.Default.ActorManager.getUserLinkedRolesKey(userId, roleKeys);
            // Roles are tried in turn. The first role whose linked view exists and passes the
            // permission check wins; a role with no link or with an unusable view moves on to the
            // next role.
            foreach (int roleKey in roleKeys)
            {
                ActorEntityViewLink actorEntityViewLink = ActorEntityViewLinkManagerFactory.GetActorEntityViewLinkInstance()
                    .GetRoleLinkedEntityView(context, taskId, roleKey);
                if (actorEntityViewLink == null)
                {
                    continue;
                }
                //得到实体视图
                defaultDisplayEntityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(actorEntityViewLink.EntityViewId);
                // Permission is checked for the user, not the role, so a role link to a view the
                // user may not see is skipped.
                if (defaultDisplayEntityView != null && EntityViewCanAct(userId, defaultDisplayEntityView))
                {
                    return true;
                }
            }
            // No role matched, which includes a user with no roles.
            defaultDisplayEntityView = null;
            return false;
        }

        /// <summary>
        /// 根据操作流程关联的实体视图确定默认实体视图
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">task id</param>
        /// <param name="defaultDisplayEntityView">默认展示的实体视图</param>
        /// <returns>查找成功则返回true，否则返回false</returns>
        private static bool FindDefaultDisplayEntityViewByTask(IContext context, int taskId,
            out EntityViewDefine defaultDisplayEntityView)
        {
            //如果设计中对实体视图设置了默认显示，则使用该视图
            IList<ActorEntityViewLink> actorEntityViewLinks =
                ActorEntityViewLinkManagerFactory.GetActorEntityViewLinkInstance()
                    .GetTaskLinkedEntityView(context, taskId);
            // A null or empty list of task links goes straight to the not-found result.
            if (actorEntityViewLinks != null && actorEntityViewLinks.Count != 0)
            {
                foreach (ActorEntityViewLink actorEntityViewLink in actorEntityViewLinks)
                {
                    // Only links with ActorId 0 count as task-wide defaults; links tied to an
                    // actor are skipped here.
                    if (actorEntityViewLink.ActorId != 0)
                    {
                        continue;
                    }
                    defaultDisplayEntityView =
                        DataDefinitionsManagerFactory.NewInstance()
                            .GetEntityViewRuntimeController()
                            .QueryEntityView(actorEntityViewLink.EntityViewId);
                    if (defaultDisplayEntityView != null &&
                        EntityViewCanAct(Context.GetRolContext(context).UserID, defaultDisplayEntityView))
                    {
                        return true;
                    }
                    // Only the first task-wide link is tried: if its view is missing or not
                    // permitted, the loop stops and later task-wide links are not consulted.
                    break;
                }
            }
            defaultDisplayEntityView = null;
            return false;
        }

        #endregion

        #region 其它工具方法

        #region 视图分组相关

        #region 获取实体视图和实体分组

        /// <summary>
        /// 获取该应用关联的全部实体视图及实体视图的分组
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskID">当前应用配置ID</param>
        /// <returns>返回视图列表</returns>
        public static IList<global::CaltaFen.ROL.Definitions.EntityViewDefine> GetAllEntittyViews(IContext context, int taskID)
        {
            // The master view only supplies the table; the result is every view on that table the
            // user may see, which can include views other than the master view.
            EntityViewDefine masterView = GetDefaultEntityViewWithoutProfile(context, taskID);
            // With no qualifying master view an empty list is returned, never null.
            if (masterView == null)
                return new List<EntityViewDefine>();

            IEntityViewRuntimeCtlWithAuth ctl =
                DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeCtlWithAuth();
            // The authority-aware controller filters the views by the current user's ID.
            IList<EntityViewDefine> ret = ctl.GetEntityViewByTable(masterView.TableID, Context.GetRolContext(context).UserID);
            return ret;
        }

        /// <summary>功能同<see cref="GetAllEntittyViews"/></summary>
        /// <remarks>为兼容映射现有功能，把该实体的视图都取出来，不做权限筛选</remarks>
        public static IList<EntityViewDefine> GetAllEntittyViewsWithoutAuth(IContext context, int taskID)
        {
            EntityViewDefine masterView = GetDefaultEntityViewWithoutProfile(context, taskID);
            if (masterView == null)
                return new List<EntityViewDefine>();

            IEntityViewRuntimeController ctl =
                DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            // Same table lookup as GetAllEntittyViews, but through the controller that takes no
            // user, so every view of the table is returned.
            IList<EntityViewDefine> ret = ctl.GetEntityViewByTable(masterView.TableID);
            return ret;
        }

        /// <summary>
        /// 获取当前应用关联的实体视图所在的实体分组
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskID">当前应用配置ID</param>
        /// <returns>返回视图分组列表</returns>
        public static IList<EntityGroupDefine> GetAllEntittyGroups(IContext context, int taskID)
        {
            //得到绑定的视图定义，及表定义
            EntityViewDefine masterView = GetDefaultEntityViewWithoutProfile(context, taskID);
            if (masterView == null)
                return new List<EntityGroupDefine>();
            // Groups are collected for the master view's table, not for the view itself.
            TableDefine masterTable = GetTableDefine(masterView.TableID);

            //得到全部时间段的视图分组
            IEntityGroupQuery egQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
            egQuery.EntityTable = masterTable;
            // Groups are fetched for all periods of the table and then filtered by permission
            // below.
            IList<EntityGroupDefine> realEgds = egQuery.GetAllGroupsByEntityTable(masterTable, Context.GetRolContext(context).UserID);

            //根据权限筛选资源
            AuthorityJudger judger = Integration.Default.getResourceCategory("EntityGroupResc").ResourceJudger;
            // Walks from the end so that RemoveAt does not shift entries not yet checked; with 3
            // groups it checks indexes 2, 1, 0, and removing index 2 leaves 0 and 1 in place.
            for (int i = realEgds.Count; i > 0; i--)
            {
                EntityGroupDefine egd = realEgds[i - 1];
                // Uses the judger of the EntityGroupResc resource category for the current user,
                // the same resource name that EntityGroupCanAct uses.
                if (!(judger.canAct(Context.GetRolContext(context).UserID, egd.ResKey, 0)))
                {
                    realEgds.RemoveAt(i - 1);
                }
            }
            // Returns the list the query produced, with denied groups removed in place.
            return realEgds;
        }

        /// <summary>
        /// 获取与应用绑定的实体视图中当前用户具有权限的，并且包含数据的最靠前的非时间段实体视图
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">当前应用配置ID</param>
        /// <returns>返回默认视图</returns>
        public static EntityViewDefine GetDefaultEntityViewWithoutProfile(IContext context, int taskId)
        {
            // The task is read without a user profile, and the order of its MasterEntitiesID array
            // decides priority.
            TaskDefine taskDefine = QueryTaskDefineWithoutProfile(context, taskId);
            ISimpleAccess sa = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int pos = 0; pos < taskDefine.MasterEntitiesID.Length; pos++)
            {
                int viewID = taskDefine.MasterEntitiesID[pos];
                // A master ID with no view definition is skipped.
                EntityViewDefine entityViewDefine = GetEntityViewDefine(viewID);
                // A view is chosen only if its table is not a period entity and the user passes
                // the EntityView permission. The first such ID in array order wins: for IDs [10,
                // 20] where view 10 is a period view, view 20 is returned if it is permitted.
                if (entityViewDefine != null && !sa.IsPeriodEntity(entityViewDefine.TableID) &&
                    EntityViewCanAct(Context.GetRolContext(context).UserID, entityViewDefine))
                {
                    return entityViewDefine;
                }
            }
            // Null when no master ID qualifies, including an empty ID array; every default-view
            // caller above has to handle this.
            return null;
        }

        #endregion

        #region 判断权限实体视图或分组权限

        /// <summary>
        /// 实体视图权限 调用方法
        /// </summary>
        /// <param name="operatorKey">用户的userkey</param>
        /// <param name="entityView">实体视图进行权限控制的实体句柄</param>     
        /// <returns>返回是否具有权限</returns>
        public static bool EntityViewCanAct(int operatorKey, EntityViewDefine entityView)
        {
            // The judger is fetched by resource name on each call and the view's ResKey identifies
            // the resource; the third argument is passed as 0 here and in EntityGroupCanAct.
            AuthorityJudger authJudger = Integration.Default.GetJudger("EntityView");
            return authJudger.canAct(operatorKey, entityView.ResKey, 0);
        }

        /// <summary>
        /// 实体分组权限调用方法
        /// </summary>
        /// <param name="actorKey">用户或者角色的userkey</param>
        /// <param name="entityGroup">实体分组进行权限控制的实体句柄</param>
        /// <returns>返回是否具有权限</returns>
        public static bool EntityGroupCanAct(int actorKey, EntityGroupDefine entityGroup)
        {
            AuthorityJudger authJudger = Integration.Default.GetJudger("EntityGroupResc");
            // Takes any actor key, so it can check a role as well as a user; the caller in this
            // class passes the user ID.
            return authJudger.canAct(actorKey, entityGroup.ResKey, 0);
        }

        #endregion

        #endregion

        #region 实体表视图定义等

        /// <summary>
        /// 根据ID获得实体表定义
        /// </summary>
        /// <param name="tableId">表ID</param>
        /// <returns>表定义</returns>
        public static TableDefine GetTableDefine(int tableId)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController ctl = manager.GetRuntimeController();
            return ctl.QueryTableDefine(tableId);
        }

        /// <summary>
        /// 获取任务定义
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">taskId</param>
        /// <returns>任务定义</returns>
        public static TaskDefine QueryTaskDefineWithoutProfile(IContext context, int taskId)
        {
            IRunTimeViewCtlWithAuthority ctl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            // The task is read through the authority-aware runtime controller built from the
            // context.
            return ctl.QueryTaskDefineWithoutProfile(taskId);
        }

        /// <summary>
        /// 获取实体视图定义
        /// </summary>
        /// <param name="viewId">视图Id</param>
        /// <returns>视图定义</returns>
        public static EntityViewDefine GetEntityViewDefine(int viewId)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController ctl = manager.GetEntityViewRuntimeController();
            // The controller's result is returned unchanged; callers such as
            // GetDefaultEntityViewWithoutProfile check it for null.
            EntityViewDefine entityViewDefine = ctl.QueryEntityView(viewId);
            return entityViewDefine;
        }

        #endregion

        #region 针对实体树的操作

        /// <summary>
        /// 查询带操作流程权限的默认实体ID（用于实体树实体刷新）
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">taskid</param>
        /// <param name="viewId">视图Id</param>
        /// <param name="groupId">分组Id</param>
        public static void GetDefaultDisplayIDs(IContext context, int taskId, out int viewId, out int groupId)
        {
            EntityViewDefine evd;
            EntityGroupDefine egd;
            FindDefaultDisplayEntityView(context, taskId, out evd, out egd);
            // Null results become 0, so viewId 0 means no default view and groupId 0 means no
            // group was chosen.
            viewId = evd == null ? 0 : evd.ID;
            groupId = egd == null ? 0 : egd.ID;
        }

        /// <summary>
        /// 判断实体视图是否是带时期的视图
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="viewId">视图ID</param>
        /// <returns>是否为带时期视图，true为是，false为否</returns>
        public static bool IsPeriodView(IContext context, int viewId)
        {
            ISimpleAccess sa = DefaultDataAccessProvider.NewSimpleAccess(context);
            // The view counts as a period view when its table is a period entity.
            return sa.IsPeriodEntity(GetEntityViewDefine(viewId).TableID);
        }

        /// <summary>
        /// 得到实体查询
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="entityViewDefine">实体视图</param>
        /// <param name="QueryVersionDate">版本时期</param>
        /// <returns>实体查询</returns>
        public static IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine, DateTime QueryVersionDate)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (entityViewDefine == null)
            {
                throw new ArgumentNullException("entityViewDefine");
            }

            TableDefine tableDefine = GetTableDefine(entityViewDefine.TableID);
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);

            // The table definition decides whether LoadEntityCss is set: it is true only for
            // TABLE_KIND_TREE tables.
            entityQuery.LoadEntityCss = tableDefine.Kind == TableKind.TABLE_KIND_TREE;

            //时期参数
            entityQuery.MasterKeys = new NameValueSet();

            entityQuery.LoadMode = EntityLoadMode.SELF; //查询时仅查询自有行
            // Rows the user has no authority for are filtered out.
            entityQuery.FilterRowByAuthority = true;

            entityQuery.EntityView = entityViewDefine;
            // The version date selects which entity version is read; the callers in this class
            // pass TableDefine.DateVersionForAll.
            entityQuery.QueryVersionDate = QueryVersionDate;
            return entityQuery;
        }

        /// <summary>
        /// 新建实体查询
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="entityViewDefine">视图定义</param>
        /// <param name="periodKeyData">时期数据</param>
        /// <param name="rowFilter">行过滤信息</param>
        /// <param name="taskId">TaskId</param>
        /// <returns>实体</returns>
        public static IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine, string periodKeyData, string rowFilter, int taskId)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (entityViewDefine == null)
            {
                throw new ArgumentNullException("entityViewDefine");
            }

            // The two branches build the query differently. A view whose table is not a period
            // entity gets master key "时期" set to periodKeyData, plus the row filter. A period view
            // uses the DateTime overload with DateVersionForAll and does not use periodKeyData or
            // rowFilter.
            if (!IsPeriodView(context, entityViewDefine.ID))
            {
                TableDefine tableDefine = GetTableDefine(entityViewDefine.TableID);
                IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);

                entityQuery.LoadEntityCss = tableDefine.Kind == TableKind.TABLE_KIND_TREE;

                //时期参数
                entityQuery.MasterKeys = new NameValueSet();
                entityQuery.MasterKeys["时期"] = periodKeyData;

                entityQuery.LoadMode = EntityLoadMode.SELF; //查询时仅查询自有行
                entityQuery.FilterRowByAuthority = true;

                entityQuery.EntityView = entityViewDefine;

                //行过滤表达式
                entityQuery.RowFilter = rowFilter;

                // A task ID of 0 or less falls back to the table's own TaskId; for example, taskId
                // 0 with a table TaskId of 8 gives 8.
                entityQuery.DefaultTaskId = taskId > 0 ? taskId : tableDefine.TaskId;

                return entityQuery;
            }
            else
            {
                IEntityQuery entityQuery = NewEntityQuery(context, entityViewDefine, TableDefine.DateVersionForAll);
                // In this branch taskId is used as given, with no fallback to the table's TaskId.
                entityQuery.DefaultTaskId = taskId;
                return entityQuery;
            }
        }

        /// <summary>
        /// 得到实体分组中的全部实体
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">taskId</param>
        /// <param name="entityGroupId">entityGroupId</param>
        /// <param name="entityViewId">entityViewId</param>
        /// <param name="periodData">periodData</param>
        /// <returns>实体键值</returns>
        public static IList<string> GetEntityKeysInGroup(IContext context, int taskId, int entityGroupId, int entityViewId, string periodData)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Group IDs must be 1 or more here; GetEntityKeys sends a group ID of 0 or less to
            // GetEntityKeysInView instead.
            if (entityGroupId < 1)
            {
                throw new ArgumentOutOfRangeException("entityGroupId");
            }

            if (entityViewId < 1)
            {
                throw new ArgumentOutOfRangeException("entityViewId");
            }

            EntityViewDefine entityViewDefine = GetEntityViewDefine(entityViewId);

            IEntityGroupQuery igq = EntityGroupFactory.GetEntityGroupQueryInstance();
            // A missing group query object yields an empty list rather than an exception.
            if (igq == null) return new List<string>();

            // The query object is set up through its properties and then receives the context,
            // view and user ID again in QueryEntitysByGroupID.
            igq.Context = context;
            igq.EntityView = entityViewDefine;
            igq.DefaultTaskId = taskId;

            igq.FilterRowByAuthority = true;
            igq.PeriodData = periodData;

            IList<string> entityKeyList = igq.QueryEntitysByGroupID(entityGroupId, context, entityViewDefine, Context.GetRolContext(context).UserID);
            return entityKeyList;
        }

        /// <summary>
        /// 得到实体视图中的全部实体
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">taskId</param>
        /// <param name="entityViewId">entityViewId</param>
        /// <param name="periodData">periodData</param>
        /// <returns>实体键值</returns>
        public static IList<string> GetEntityKeysInView(IContext context, int taskId, int entityViewId, string periodData)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (entityViewId < 1)
            {
                throw new ArgumentOutOfRangeException("entityViewId");
            }

            EntityViewDefine entityViewDefine = GetEntityViewDefine(entityViewId);

            // An unknown view ID raises NullReferenceException here rather than returning an empty
            // list.
            if (entityViewDefine == null)
            {
                throw new NullReferenceException();
            }

            IEntityQuery eq = null;
            // Without period data, the DateTime overload with DateVersionForAll is used and the
            // task ID is set afterwards; otherwise the string overload builds the query with no
            // row filter.
            if (string.IsNullOrEmpty(periodData))
            {
                eq = NewEntityQuery(context, entityViewDefine, TableDefine.DateVersionForAll);
                eq.DefaultTaskId = taskId;
            }
            else
            {
                eq = NewEntityQuery(context, entityViewDefine, periodData, null, taskId);
            }

            IEntityTable et = eq.ExecuteReader(context);
            IList<IDataRow> rows = et.GetAllRows();
            // Only each row's EntityKeyData is kept, in row order.
            IList<string> entityKeyList = rows.Select(dataRow => dataRow.EntityKeyData).ToList();

            return entityKeyList;
        }

        #region 查询实体下级、所有下级等实体键值

        /// <summary>
        /// 得到实体分组或实体视图下的全部实体
        /// </summary>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">taskId</param>
        /// <param name="entityGroupId">entityGroupId</param>
        /// <param name="entityViewId">entityViewId</param>
        /// <param name="periodData">periodData</param>
        /// <returns>实体键值</returns>
        public static IList<string> GetEntityKeys(IContext context, int taskId, int entityGroupId, int entityViewId, string periodData)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (entityViewId < 1)
            {
                throw new ArgumentOutOfRangeException("entityViewId");
            }

            // A group ID of 0 or less means the whole view: (group 0, view 5) lists all keys of
            // view 5, while (group 3, view 5) lists the keys of group 3 in view 5.
            if (entityGroupId <= 0)
            {
                return GetEntityKeysInView(context, taskId, entityViewId, periodData);
            }
            return GetEntityKeysInGroup(context, taskId, entityGroupId, entityViewId, periodData);
        }

        /// <summary>
        /// 得到实体的下级实体键值
        /// </summary>
        /// <param name="entityKeyData">实体键值</param>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">taskId</param>
        /// <param name="entityGroupId">entityGroupId</param>
        /// <param name="entityViewId">entityViewId</param>
        /// <param name="periodData">periodData</param>
        /// <returns>下级实体键值</returns>
        public static IList<string> GetChildrenKeys(string entityKeyData, IContext context, int taskId, int entityGroupId,
            int entityViewId, string periodData)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (entityViewId < 1)
            {
                throw new ArgumentOutOfRangeException("entityViewId");
            }

            EntityViewDefine entityViewDefine = GetEntityViewDefine(entityViewId);

            if (entityViewDefine == null)
            {
                throw new NullReferenceException();
            }

            IEntityQuery eq = null;
            // The query is chosen the same way as in GetEntityKeysInView.
            if (string.IsNullOrEmpty(periodData))
            {
                eq = NewEntityQuery(context, entityViewDefine, TableDefine.DateVersionForAll);
                eq.DefaultTaskId = taskId;
            }
            else
            {
                eq = NewEntityQuery(context, entityViewDefine, periodData, null, taskId);
            }

            IEntityTable et = eq.ExecuteReader(context);
            // Only the direct children of entityKeyData are read.
            IList<IDataRow> rows = et.GetChildRows(entityKeyData);
            IList<string> entityKeyList = rows.Select(dataRow => dataRow.EntityKeyData).ToList();
            // With a group, the children are intersected with the group's keys, keeping the
            // children's order: children [A, B, C] and group [B, C, D] give [B, C].
            if (entityGroupId > 0)
            {
                var ret = GetEntityKeysInGroup(context, taskId, entityGroupId, entityViewId, periodData);
                entityKeyList = entityKeyList.Where(ret.Contains).ToList();
            }
            return entityKeyList;
        }

        /// <summary>
        /// 得到实体的全部下级实体键值
        /// </summary>
        /// <param name="entityKeyData">实体键值</param>
        /// <param name="context">jc上下文</param>
        /// <param name="taskId">taskId</param>
        /// <param name="entityGroupId">entityGroupId</param>
        /// <param name="entityViewId">entityViewId</param>
        /// <param name="periodData">periodData</param>
        /// <returns>全部下级实体键值</returns>
        public static IList<string> GetAllChildrenKeys(string entityKeyData, IContext context, int taskId, int entityGroupId,
            int entityViewId, string periodData)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (entityViewId < 1)
            {
                throw new ArgumentOutOfRangeException("entityViewId");
            }

            EntityViewDefine entityViewDefine = GetEntityViewDefine(entityViewId);

            if (entityViewDefine == null)
            {
                throw new NullReferenceException();
            }

            IEntityQuery eq = null;
            if (string.IsNullOrEmpty(periodData))
            {
                eq = NewEntityQuery(context, entityViewDefine, TableDefine.DateVersionForAll);
                eq.DefaultTaskId = taskId;
            }
            else
            {
                eq = NewEntityQuery(context, entityViewDefine, periodData, null, taskId);
            }

            IEntityTable et = eq.ExecuteReader(context);
            // Reads every descendant of entityKeyData, not only its direct children as
            // GetChildrenKeys does.
            IList<IDataRow> rows = et.GetAllChildRows(entityKeyData);
            IList<string> entityKeyList = rows.Select(dataRow => dataRow.EntityKeyData).ToList();
            // The same group filtering as GetChildrenKeys, applied to the full list of
            // descendants.
            if (entityGroupId > 0)
            {
                var ret = GetEntityKeysInGroup(context, taskId, entityGroupId, entityViewId, periodData);
                entityKeyList = entityKeyList.Where(ret.Contains).ToList();
            }

            return entityKeyList;
        }

        #endregion

        #endregion

        #endregion
    }
}
