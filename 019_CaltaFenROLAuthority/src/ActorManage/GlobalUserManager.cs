using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Sql;
using com.miletra.util;
using com.miletra.authority.sql;
using com.miletra.authority;
using com.miletra.authority.secret;
using com.miletra.authority.cache;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority.ActorDao;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Authority.ActorManage
{
    /// <summary>
    /// 全局用户管理
    /// </summary>
    public class GlobalUserManager
    {
        /// <summary>
        /// Static lock shared by every GlobalUserManager instance, so DAO calls are serialised
        /// across the whole process, not per instance.
        /// </summary>
        private static readonly object InitLock = new object();
        private GlobalUserDao _dao;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GlobalUserManager()
        {
            // Each manager owns its own DAO. Only the static lock is shared.
            this._dao = new GlobalUserDao();
        }

        /// <summary>
        /// 插入用户
        /// </summary>
        /// <param name="user">用户</param>
        /// <returns>true|false|yes|no标示提示成功或者失败</returns>
        public bool InsertUser(GlobalUser user)
        {
            lock (InitLock)
                return _dao.InsertUser(user);
        }

        /// <summary>
        /// 更新用户
        /// </summary>
        /// <param name="user">用户</param>
        /// <returns>true|false|yes|no标示提示成功或者失败</returns>
        public bool Update(GlobalUser user)
        {
            lock (InitLock)
                return _dao.Update(user);
        }

        /// <summary>
        /// 查询用户
        /// </summary>
        /// <param name="code">用户代码</param>
        /// <returns></returns>
        public GlobalUser QueryUser(string code)
        {
            lock (InitLock)
                return _dao.QueryUser(code);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="code">用户代码</param>
        /// <returns>true|false|yes|no标示提示成功或者失败</returns>
        public bool Delete(string code)
        {
            lock (InitLock)
                return _dao.Delete(code);
        }

        /// <summary>
        /// 删除所有用户
        /// </summary>
        /// <returns>true|false|yes|no标示提示成功或者失败</returns>
        public bool DeleteAll()
        {
            lock (InitLock)
                return _dao.DeleteAll();
        }

        /// <summary>
        /// 根据服务器编码删除用户
        /// </summary>
        /// <param name="servercode">删除用户</param>
        public void DeleteByServer(string servercode)
        {
            lock (InitLock)
                _dao.DeleteByServerCode(servercode);
        }

        /// <summary>
        /// 批量插入
        /// </summary>
        /// <param name="ucodes">代码串，用逗号连接，唯一键</param>
        /// <param name="ukeys">Key串，用逗号连接，int32</param>
        /// <param name="uservercodes">服务器编码，用逗号连接，</param>
        /// <param name="delUser">删除所有用户</param>
        /// <param name="suncessCodes">成功插入的id数据</param>
        /// <returns>true成功false失败</returns>
        public bool BatchInsert(string ucodes, string ukeys, string uservercodes, bool delUser, out string suncessCodes)
        {
            // The out value is set first so that every early return leaves it null.
            suncessCodes = null;
            bool flag = false;
            System.Collections.Generic.IList<string> sincluded = new System.Collections.Generic.List<string>();
            // If any of the three comma lists is null or empty, the method returns false and
            // neither deletes nor inserts.
            if (string.IsNullOrEmpty(ucodes) || string.IsNullOrEmpty(ukeys) || string.IsNullOrEmpty(uservercodes))
            {
                return false;
            }
            string[] arr1 = ucodes.Split(',');
            string[] arr2 = ukeys.Split(',');
            string[] arr3 = uservercodes.Split(',');
            // The three lists are parallel and must split to the same count. For example, "a,b" +
            // "1,2" + "s1,s1" gives two users, a→1@s1 and b→2@s1. A mismatch returns false before
            // anything is deleted.
            if (arr1.Length != arr2.Length || arr2.Length != arr3.Length)
            {
                return false;
            }

            System.Collections.IList users = new System.Collections.ArrayList();
            for (int i = 0; i < arr1.Length; i++)
            {
                GlobalUser usr = new GlobalUser();
                // Convert.ToInt32 throws FormatException or OverflowException on a non-numeric or
                // out-of-range key. This happens before any requested deletion runs.
                usr.Key = Convert.ToInt32(arr2[i]);
                usr.Code = arr1[i];
                usr.ServerCode = new ServerCode(arr3[i]);
                users.Add(usr);
            }
            // With delUser set, only users of the first server code are deleted. This happens
            // after parsing and outside the lock.
            if (delUser && arr3.Length > 0)
            {
                _dao.DeleteByServerCode(arr3[0]);
            }

            // Only the DAO insert itself is serialised. Building the user list runs unlocked.
            lock (InitLock)
                flag = _dao.BatchInsert(users, sincluded);
            if (sincluded != null)
            {
                suncessCodes = string.Join<string>(",", sincluded);
            }
            return flag;
        }

    }
}
