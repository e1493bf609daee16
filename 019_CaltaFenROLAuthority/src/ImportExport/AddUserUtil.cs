/*
 * Applies parsed import data to the authority store in a fixed order: roles, then users, then
 * user–role links, then user–entity links. The order matters because the link steps look users and
 * roles up by name and skip any they cannot find. Each step filters or splits its input through a
 * manager and writes row by row through the shared ActorManager or a link manager. It then appends
 * a failure summary to the caller's errorInfo as an HTML fragment ending in <br/>.
 */
using System.Collections.Generic;
using System.Text;
using com.miletra.authority;
using com.miletra.authority.actors;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority.ActorManage;

namespace CaltaFen.ROL.Authority.ImportExport
{
    /// <summary>
    /// 导入更新
    /// </summary>
    internal class AddUserUtil
    {
        /// <summary>
        /// The managers are created once per type and shared by every call to Add.
        /// </summary>
        private static readonly MyUserManager UserManager = new MyUserManager();
        private static readonly MyRoleManager RoleManager = new MyRoleManager();
        private static readonly CaltaFen.ROL.Authority.ActorManage.MyUserLinkManager UserLinkManager = new MyUserLinkManager();
        private static readonly MyUserEntityLinkManager UserEntityLinkManager = new MyUserEntityLinkManager();
        private static readonly ActorManager ActorManager = Integration.Default.ActorManager;

        /// <summary>
        /// 导入更新
        /// </summary>
        /// <param name="operatorKey">操作人</param>
        /// <param name="userData">数据对象</param>
        /// <param name="errorInfo">错误信息</param>
        internal static void Add(int operatorKey, ImportExportData userData, StringBuilder errorInfo)
        {
            // Null data is rejected with an ImportExportException before any step runs.
            if(userData == null)
                throw new ImportExportException("未发现要导入的用户数据！<br />");

            // 角色列表
            IList<Role> roles = userData.Roles;
            // 更新、添加角色
            InsertUpdateRoles(operatorKey, roles, errorInfo);

            // 用户列表
            IList<User> users = userData.Users;
            // 更新、添加用户
            InsertUpdateUsers(operatorKey, users, errorInfo);

            // 添加关联信息（角色与用户）
            InsertUrLink(operatorKey, userData.UserRoleLink, errorInfo);
            // 添加关联信息（单位与用户）
            InsertUeLink(operatorKey, userData.UserEntityLink, errorInfo);
        }

        /// <summary>
        /// 插入单位与用户关联
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="userEntityLink"></param>
        /// <param name="errorInfo"></param>
        private static void InsertUeLink(int operatorKey, Dictionary<string, List<string>> userEntityLink, StringBuilder errorInfo)
        {
			var oldCount = 0;
			foreach(var item in userEntityLink.Keys) {
				oldCount += userEntityLink[item].Count;
			}
            // FilterLinksNew changes the dictionary in place, and the recount below relies on
            // that. The drop in total is reported as links that already existed.
            UserEntityLinkManager.FilterLinksNew(userEntityLink);
            var newCount = 0;
            foreach (var item in userEntityLink.Keys) {
                newCount += userEntityLink[item].Count;
            }
            // 插入关联附加信息
            int fail = InsertUeLinks(operatorKey, userEntityLink);
            if (fail > 0)
            {
				// Example: 10 links before filtering, 7 after and 2 failed inserts give 3
				// existing, 5 succeeded and 2 failed. Nothing is reported unless at least one
				// insert fails.
				int filterCount = oldCount - newCount;
                int success = newCount - fail;
                errorInfo.AppendFormat("用户与单位关联错误：已存在{0}条，插入成功{1}条，插入失败{2}条。<br/>", filterCount, success, fail);
            }
        }
        private static int InsertUeLinks(int operatorKey, Dictionary<string, List<string>> userEntityLink)
        {
            int fail = 0;
            // 逐行插入关联
            foreach (string userName in userEntityLink.Keys)
            {
                // A user not found by name is skipped, and that user's links are not counted in
                // fail.
                User user = ActorManager.findUser(operatorKey, userName);
                if (user == null)
                {
                    continue;
                }
                int uKey = user.Key;

                // Each entity code is inserted on its own, so one failed link doesn't stop the
                // rest.
                foreach (string entityCode in userEntityLink[userName])
                {
                    // 使用关联管理器将关联插入到数据库，返回false则插入失败，计数增加1
                    if (!UserEntityLinkManager.InsertUserLink(uKey, entityCode))
                    {
                        fail += 1;
                        continue;
                    }
                }
            }
            return fail;
        }

        /// <summary>
        /// 插入更新关联
        /// </summary>
        /// <param name="operatorKey">操作人</param>
        /// <param name="userRoleLinks">关联键</param>
        /// <param name="errorInfo">错误信息</param>
        private static void InsertUrLink(int operatorKey, Dictionary<string, List<string>> userRoleLinks, StringBuilder errorInfo)
        {
			var oldCount = 0;
			foreach(var item in userRoleLinks.Keys) {
				oldCount += userRoleLinks[item].Count;
			}
            // 过滤待插入修改的对象
            UserLinkManager.FilterLinksNew(userRoleLinks);
            var newCount = 0;
            foreach (var item in userRoleLinks.Keys) {
                newCount += userRoleLinks[item].Count;
            }
            // 插入关联附加信息
            int fail = InsertUrLinks(operatorKey, userRoleLinks);
            if (fail > 0)
            {
				// The counts mirror InsertUeLink: filtered-out links are reported as already
				// present, and success is the filtered total minus failures.
				int filterCount = oldCount - newCount;
                int success = newCount - fail;
                errorInfo.AppendFormat("用户与角色关联错误：已存在{0}条，插入成功{1}条，插入失败{2}条。<br/>", filterCount, success, fail);
            }
        }
        private static int InsertUrLinks(int operatorKey, Dictionary<string, List<string>> userRoleLinks)
        {
            int fail = 0;
            // 缓存操作内角色的key，找到角色对象后缓存并记录key
            Dictionary<string, int> roleKeyBuffer = new Dictionary<string, int>();
            // 逐行插入关联
            foreach (string userName in userRoleLinks.Keys)
            {
                User user = ActorManager.findUser(operatorKey, userName);
                if (user == null)
                {
                    continue;
                }
                int uKey = user.Key;

                foreach (string roleName in userRoleLinks[userName])
                {
                    // 从缓存中取出角色的key。（关联表存储对象Key而不是Code及显示名字）
                    if (!roleKeyBuffer.ContainsKey(roleName))
                    {
                        // Roles are resolved by name once per call and cached. A role that isn't
                        // found isn't cached, so it is looked up again each time it appears. Its
                        // links are skipped without counting as failures.
                        Role role = ActorManager.findRole(operatorKey, roleName);
                        if (role == null)
                        {
                            continue;
                        }
                        int rKey = role.Key;
                        roleKeyBuffer.Add(roleName, rKey);
                    }
                    // 使用角色管理器将角色插入到数据库
                    if (!ActorManager.insertUserLink(operatorKey, uKey, roleKeyBuffer[roleName]))
                    {
                        fail += 1;
                        continue;
                    }
                }
            }
            return fail;
        }

        /// <summary>
        /// 插入或更新用户
        /// </summary>
        /// <param name="operatorKey">操作人</param>
        /// <param name="users">用户列表</param>
        /// <param name="errorInfo">错误信息</param>
        private static void InsertUpdateUsers(int operatorKey, IList<User> users, StringBuilder errorInfo)
        {
            IList<User> users1;
            IList<User> users2;
            // 获取需要插入的对象和需要修改的对象
            UserManager.ExistOrNew(users, out users1, out users2);

            // users2 is inserted here and users1 is updated below. insertUser's outcome is not
            // tallied, so only failed updates reach errorInfo.
            foreach(User u in users2)
            {
                // 使用对象管理器将用户插入到数据库
                ActorManager.insertUser(u);
            }

            StringBuilder failedInfo = new StringBuilder();
            int fail = 0;
            foreach(User u in users1)
            {
                // 使用用户管理器将用户修改到数据库
                if (!ActorManager.updateUser(operatorKey, u))
                {
                    // Each failed user adds a 【Code|Title】; entry. Two failures produce a count of
                    // 2 followed by both entries on one line.
                    failedInfo.AppendFormat("【{0}|{1}】;", u.Code, u.Title);
                    fail += 1;
                }
            }
            if (fail > 0)
            {
                errorInfo.AppendFormat("更新失败用户（{0}个）：", fail).Append(failedInfo).Append("<br/>");
            }
        }
        /// <summary>
        /// 插入更新角色
        /// </summary>
        /// <param name="operatorKey">操作人</param>
        /// <param name="roles">角色列表</param>
        /// <param name="errorInfo">错误信息</param>
        private static void InsertUpdateRoles(int operatorKey, IList<Role> roles, StringBuilder errorInfo)
        {
            IList<Role> roles1, roles2;
            // 获取需要插入的对象和需要修改的对象
            RoleManager.ExistOrNew(roles, out roles1, out roles2);

            // Uses the same split as InsertUpdateUsers: roles2 is inserted and roles1 updated.
            // Only update failures are reported, in the same 【Code|Title】; format.
            foreach (Role r in roles2)
            {
                // 使用对象管理器将角色插入到数据库
                ActorManager.insertRole(operatorKey, r);
            }
            StringBuilder failedInfo = new StringBuilder();
            int fail = 0;
            foreach (Role r in roles1)
            {
                // 使用角色管理器将角色修改到数据库
                if (!ActorManager.updateRole(operatorKey, r))
                {
                    failedInfo.AppendFormat("【{0}|{1}】;", r.Code, r.Title);
                    fail += 1;
                }
            }
            if (fail > 0)
            {
                errorInfo.AppendFormat("更新失败角色（{0}个）：", fail).Append(failedInfo).Append("<br/>");
            }
        }
    }
}
