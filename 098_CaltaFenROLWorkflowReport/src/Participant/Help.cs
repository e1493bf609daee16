/*
 * Static helpers for the participant strategies: permission-string checks, user lookup by role or
 * by entity and role, and selection of a task's default unit entity view. The role lookups take
 * the union of users linked to every role key. The entity-and-role lookups keep only users who are
 * linked to one of the entities and also hold one of the roles. Every lookup drops duplicate user
 * keys and keeps first-seen order, and the List<User> variants wrap each actor in UserImpl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UserService;
using com.miletra.authority.organization;
using CaltaFen.ROL.DataAccess;
using com.miletra.dna.workflow.orgauth;
using com.miletra.authority;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using System.Collections;
using CaltaFen.ROL.Definitions;
using com.miletra.authority.control;

namespace CaltaFen.ROL.Workflow.Report.Participant
{
    class Help
    {

        #region ---检查用户权限
        /// <summary>
        /// 检查用户权限
        /// </summary>
        /// <param name="controlString">权限控制字符串</param>
        /// <param name="operationID">操作id</param>
        /// <returns>有无权限</returns>
        internal static bool CanOperate(string controlString, int operationID)
        {
            // Reads the one character at index operationID of controlString; an index at or past
            // the string's end makes Substring throw ArgumentOutOfRangeException. Example: control
            // string "10" with operationID 1 hands '0' to ControlDataPacking, whose isAllowAct
            // gives the answer.
            var actDef = Convert.ToChar(controlString.Substring(operationID, 1));
            var controlData = new ControlDataPacking(actDef);
            return controlData.isAllowAct();
        }
        #endregion

        #region ---通过职责获取用户
        /// <summary>
        /// 通过职责获取用户
        /// </summary>
        /// <param name="roleKeys">用于职责Key的列表对象</param>
        /// <returns>该角色可以绑定用户的列表</returns>
        internal static List<User> GetUsersByRole(IList roleKeys)
        {
            // Tracks keys already added, so a user holding several of the roles appears once; each
            // roleKeys element is unboxed to int, and a non-int element throws
            // InvalidCastException.
            HashSet<int> userKeys = new HashSet<int>();
            List<User> list = new List<User>();
            foreach (int role in roleKeys)
            {
                List<com.miletra.authority.actors.User> users = new List<com.miletra.authority.actors.User>();
                Integration.Default.ActorManager.getRoleLinkedUsers(role, users);
                // The foreach casts each returned actor to IUser; an actor that does not implement
                // it throws InvalidCastException.
                foreach (CaltaFen.ROL.UserService.IUser user in users)
                {
                    if (!userKeys.Contains(user.Key))
                    {
                        userKeys.Add(user.Key);
                        list.Add(new UserImpl(user));
                    }
                }
            }
            return list;
        }
        #endregion

        #region ---通过单位和角色获取用户
        /// <summary>
        /// 通过单位和角色获取用户
        /// </summary>
        /// <param name="entityKeys">用于单位Key的列表对象</param>
        /// <param name="roleKeys">用于职责Key的列表对象</param>
        /// <returns>该单位该角色可以绑定用户的列表</returns>
        internal static List<User> GetUserByEntityRole(IList entityKeys, IList roleKeys)
        {
            List<User> list = new List<User>();
            HashSet<int> userKeys = new HashSet<int>();
            // tmp gathers the union of users over all roles and then filters the users linked to
            // the entities, so the result is the intersection of the two groups. Example: roles
            // yield {1,2,3}, entity A links users 2 and 4, and entity B links 3 and 2, giving
            // [2,3].
            HashSet<int> tmp = new HashSet<int>();
            foreach (int role in roleKeys)
            {
                List<int> users = new List<int>();
                Integration.Default.ActorManager.getRoleLinkedUsersKey(role, users);
                foreach (int user in users)
                {
                    if (!tmp.Contains(user))
                        tmp.Add(user);
                }
            }
            userKeys.Clear();
            // Entity keys are unboxed as strings and role keys as ints; result order follows
            // entity order, then link order within each entity.
            foreach (string entity in entityKeys)
            {
                IList users = new List<CaltaFen.ROL.UserService.IUser>();
                Integration.Default.UserEntityLinkManager.getEntityLinkedUsers(entity, users);
                foreach (CaltaFen.ROL.UserService.IUser user in users)
                {
                    if (tmp.Contains(user.Key) && !userKeys.Contains(user.Key))
                    {
                        userKeys.Add(user.Key);
                        list.Add(new UserImpl(user));
                    }
                }
            }

            return list;
        }
        #endregion

        #region ---通过职责获取用户的key
        /// <summary>
        /// 通过职责获取用户的key
        /// </summary>
        /// <param name="roleKeys">用于职责Key的列表对象</param>
        /// <returns>用户的key</returns>
        internal static List<int> GetUsersKeyByRole(IList roleKeys)
        {
            // Same union and de-duplication as GetUsersByRole, but returns raw user keys without
            // looking up the actors.
            HashSet<int> userKeys = new HashSet<int>();
            List<int> list = new List<int>();
            foreach (int role in roleKeys)
            {
                List<int> users = new List<int>();
                Integration.Default.ActorManager.getRoleLinkedUsersKey(role, users);
                foreach (int user in users)
                {
                    if (!userKeys.Contains(user))
                    {
                        list.Add(user);
                        userKeys.Add(user);
                    }
                }
            }
            return list;
        }
        #endregion

        #region ---通过单位和角色获取用户的key
        /// <summary>
        /// 通过单位和角色获取用户的key
        /// </summary>
        /// <param name="entityKeys">用于单位Key的列表对象</param>
        /// <param name="roleKeys">用于职责Key的列表对象</param>
        /// <returns>用户的key</returns>
        public static IList GetUserKeysByEntityRole(
            IList entityKeys, IList roleKeys)
        {
            // Key-only form of GetUserByEntityRole, using the same role-union filter over
            // entity-linked users; it returns a List<int> typed as IList and is public, unlike the
            // other helpers.
            List<int> list = new List<int>();
            HashSet<int> userKeys = new HashSet<int>();
            HashSet<int> tmp = new HashSet<int>();
            foreach (int role in roleKeys)
            {
                List<int> users = new List<int>();
                Integration.Default.ActorManager.getRoleLinkedUsersKey(role, users);
                foreach (int user in users)
                {
                    if (!tmp.Contains(user))
                        tmp.Add(user);
                }
            }
            userKeys.Clear();
            foreach (string entity in entityKeys)
            {
                List<int> users = new List<int>();
                Integration.Default.UserEntityLinkManager.getEntityLinkedUsersKey(entity, users);
                foreach (int user in users)
                {
                    if (tmp.Contains(user) && !userKeys.Contains(user))
                    {
                        userKeys.Add(user);
                        list.Add(user);
                    }
                }
            }

            return list;
        }
        #endregion

        #region ---取默认的单位实体视图定义
        /// <summary>
        /// 取默认的只有表头一个单位聚焦下的行列定义。
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        internal static EntityViewDefine GetDefaultEntityViewDefine(int taskId, IContext context)
        {
            IRunTimeViewController controller_view = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            TaskDefine taskDefine = controller_view.QueryTaskDefine(taskId);

            IEntityViewRuntimeController controller_entity = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            // Walks the master entities in the task's declared order and returns the first view
            // whose table is not a period entity. It returns null when there are no master
            // entities or every one is a period entity, so callers must handle null.
            for (int i = 0, n = taskDefine.MasterEntitiyCount; i < n; i++)
            {
                EntityViewDefine define = controller_entity.QueryEntityView(taskDefine.MasterEntitiesID[i]);
                if (!access.IsPeriodEntity(define.TableID)) return define;
            }
            return null;
        }
        #endregion
    }
}
