using System;
using System.Collections.Generic;
using com.miletra.util;
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.authority.resources;
using com.miletra.authority.sql;
using com.miletra.authority.compare;
using com.miletra.authority.secret;
using com.miletra.authority.cache;

using CaltaFen.ROL.Authority.ActorDao;
using CaltaFen.ROL.Authority.Actors;

namespace CaltaFen.ROL.Authority.ActorManage
{
    /// <summary>
    /// 职责管理器
    /// </summary>
    public class MyRoleManager : RoleManager
    {
        /// <summary>
        /// 系统职责：管理员的 key
        /// </summary>
        private const int AdminRoleKey = 2;

        /// <summary>
        /// 系统职责：用户的 key
        /// </summary>
        private const int UserRoleKey = 3;

        /// <summary>
        /// Role manager. Keys 2 (admin) and 3 (user) are system roles that cannot be updated or
        /// deleted.
        /// </summary>
        private readonly RoleDao _dao;

        public MyRoleManager()
        {
            this._dao = new RoleDao();
        }

        /// <summary>
        /// 插入新职责
        /// </summary>
        /// <param name="role">职责</param>
        /// <returns>新职责的 key</returns>
        public int insertRole(Role role)
        {
            // The role must be a MyRole, otherwise the cast throws InvalidCastException. A failed
            // insert returns 0.
            if ((_dao.Insert((MyRole)(role), OrderGenerator.NewStringOrder()) == true))
            {
                return ((Actor)role).Key;
            }
            return 0;
        }

        /// <summary>
        /// 更新职责
        /// </summary>
        /// <param name="role">职责</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool updateRole(Role role)
        {
            // System roles are protected with a general Exception, not a false return.
            if (role.Key == AdminRoleKey || role.Key == UserRoleKey)
            {
                throw new Exception("不能修改系统职责");
            }

            return _dao.Update((MyRole)role);
        }

        /// <summary>
        /// 删除职责
        /// </summary>
        /// <param name="roleKey">职责 key</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool deleteRole(int roleKey)
        {
            if (roleKey == AdminRoleKey || roleKey == UserRoleKey)
            {
                throw new Exception("不能删除系统职责");
            }
            return _dao.Delete(roleKey);
        }

        /// <summary>
        /// 判断一个 key 是不是职责的 key
        /// </summary>
        /// <param name="roleKey">待检查的 key</param>
        /// <returns>是职责的 key，返回 true；否则返回 false</returns>
        public bool isRoleKey(int roleKey)
        {
            // System role keys always count as valid without a DAO lookup.
            if (roleKey == AdminRoleKey || roleKey == UserRoleKey)
            {
                return true;
            }
            return _dao.IsRoleKey(roleKey);
        }

        /// <summary>
        /// 获取指定 key 的职责
        /// </summary>
        /// <param name="roleKey">职责 key</param>
        /// <returns>查询结果，如果不存在，则返回 null</returns>
        public Role queryRole(int roleKey)
        {
            return _dao.FindByKey(roleKey);
        }

        /// <summary>
        /// 查找职责
        /// </summary>
        /// <param name="code">职责编码</param>
        /// <returns>查询结果，如果不存在，则返回 null</returns>
        public Role findRole(string code)
        {
            return _dao.FindByCode(code);
        }

        /// <summary>
        /// 查询在当前系统中存在的职责和不存在的职责
        /// </summary>
        /// <param name="roles">待查询的职责列表</param>
        /// <param name="existRoles">保存当前系统中存在的职责的队列，确实存在的职责在被当前职责管理器管理）</param>
        /// <param name="newRoles">保存当前系统中不存在的职责的队列，确实不存在的职责在当前职责管理器不存在）</param>
        public void ExistOrNew(System.Collections.Generic.IList<Role> roles, out System.Collections.Generic.IList<Role> existRoles, out System.Collections.Generic.IList<Role> newRoles)
        {
            _dao.ExistOrNew(roles, out existRoles, out newRoles);
        }

        /// <summary>
        /// 获取所有的职责
        /// </summary>
        /// <param name="roles">保存查询的结果的列表，其中的每个元素均是 MyRole 类的实例</param>
        public void getAllRoles(System.Collections.IList roles)
        {
            _dao.GetAllRoles(roles);
        }

        /// <summary>
        /// 获取所有的职责的 key
        /// </summary>
        /// <param name="rolesKey">保存职责的 key 的列表，其中的每个元素均是 Int32</param>
        public void getAllRolesKey(System.Collections.IList rolesKey)
        {
            _dao.GetAllRoleKeys(rolesKey);
        }

        /// <summary>
        /// 交换两个职责的顺序
        /// </summary>
        /// <param name="role1Key">用来交换顺序其中一个职责的 key</param>
        /// <param name="role2Key">用来交换顺序其中另一个职责的 key</param>
        /// <returns>如果成功返回 true，否则为 false</returns>
        public bool exchangeRoleOrder(int role1Key, int role2Key)
        {
            string order1 = _dao.GetOrder(role1Key);
            string order2 = _dao.GetOrder(role2Key);
            if (order1 == null || order2 == null)
            {
                return false;
            }
            // The swap is not atomic. If the second update fails, role1 keeps role2's order.
            return _dao.UpdateOrder(role1Key, order2) && _dao.UpdateOrder(role2Key, order1);
        }
    }
}
