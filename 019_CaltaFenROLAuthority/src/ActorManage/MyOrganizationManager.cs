using System;
using System.Collections.Generic;

using CaltaFen.ROL.Authority.ActorDao;
using com.miletra.util;
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.authority.resources;
using com.miletra.authority.sql;
using com.miletra.authority.secret;
using com.miletra.authority.cache;

using CaltaFen.ROL.Authority.Actors;

namespace CaltaFen.ROL.Authority.ActorManage
{
    /// <summary>
    /// 组织管理器
    /// </summary>
    public class MyOrganizationManager : OrganizationManager
    {
        /// <summary>
        /// Organization manager backed by OrganizationDao. It only accepts MyOrganization
        /// instances.
        /// </summary>
        private readonly OrganizationDao _dao;

        public MyOrganizationManager()
        {
            this._dao = new OrganizationDao();
        }

        /// <summary>
        /// 插入新组织
        /// </summary>
        /// <param name="organization">组织</param>
        /// <returns>新组织的 key</returns>
        public int insertOrganization(Organization organization)
        {
            int key = 0;
            // Organizations that are not MyOrganization are not inserted, and 0 is returned as "no
            // key".
            if (organization is MyOrganization)
            {
                // Every new organization gets a fresh order string. This is the value
                // exchangeOrganizationOrder later swaps.
                string order = OrderGenerator.NewStringOrder();
                if (_dao.Insert((MyOrganization)organization, order))
                {
                    // The key is read from the object after a successful insert, so the DAO is
                    // expected to have filled it in.
                    key = ((Actor)organization).Key;
                }
            }
            return key;
        }

        /// <summary>
        /// 更新组织
        /// </summary>
        /// <param name="organization">组织</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool updateOrganization(Organization organization)
        {
            if (organization is MyOrganization)
            {
                return _dao.Update((MyOrganization)organization);
            }
            return false;
        }

        /// <summary>
        /// 删除组织
        /// </summary>
        /// <param name="organizationKey">组织 key</param>
        /// <returns>成功返回 true，否则为 false</returns>
        public bool deleteOrganization(int organizationKey)
        {
            return _dao.Delete(organizationKey);
        }

        /// <summary>
        /// 判断一个 key 是不是一个组织的 key
        /// </summary>
        /// <param name="organizationKey">待检查的 key</param>
        /// <returns>是组织的 key，返回 true；否则返回 false</returns>
        public bool isOrganizationKey(int organizationKey)
        {
            return _dao.IsKey(organizationKey);
        }

        /// <summary>
        /// 查找指定 key 的组织
        /// </summary>
        /// <param name="organizationKey">组织 key</param>
        /// <returns>查询结果，如果不存在，则返回 null</returns>
        public Organization queryOrganization(int organizationKey)
        {
            return _dao.FindByKey(organizationKey);
        }

        /// <summary>
        /// 查找组织
        /// </summary>
        /// <param name="code">组织编码。
        /// 默认组织没有编码，需要给出 <see cref="GlobalDefine.DefaultOrganizationCode"/> 才能找到
        /// </param>
        /// <returns>查找结果，如果不存在，则返回 null</returns>
        public Organization findOrganization(string code)
        {
            return _dao.FindByCode(code);
        }

        /// <summary>
        /// 获得指定子组织的父组织 key。子组织的父组织可能是其中一个组织，也可能是某个用户。
        /// </summary>
        /// <param name="organizationKey">子组织 key</param>
        /// <returns>如果返回正整数，则表示父组织的 key；如果返回负整数，则表示父用户的 key；等于 0 没有父对象。</returns>
        public int getOrganizationParentKey(int organizationKey)
        {
            // The sign carries the parent kind. A positive value is an organization, a negative
            // value is a user, and 0 means no parent.
            return _dao.GetParentKey(organizationKey);
        }

        /// <summary>
        /// 获取所有的组织
        /// </summary>
        /// <param name="organizations">保存查询的结果的列表，其中的每个元素均是 MyOrganization 类的实例</param>
        public void getAllOrganizations(System.Collections.IList organizations)
        {
            _dao.GetAllOrgs(organizations);
        }

        /// <summary>
        /// 获取所有的组织的 key
        /// </summary>
        /// <param name="organizationsKey">保存组织的 key 的列表，其中的每个元素均是 Int32</param>
        public void getAllOrganizationsKey(System.Collections.IList organizationsKey)
        {
            _dao.GetAllOrgKeys(organizationsKey);
        }

        /// <summary>
        /// 获取指定的组织的直接子组织
        /// </summary>
        /// <param name="parentOrganizationKey">父组织 key</param>
        /// <param name="childOrganizations">保存查询的结果的集合，其中的每个元素均是 MyOrganization 类的实例</param>
        public void getChildOrganizations(int parentOrganizationKey, System.Collections.IList childOrganizations)
        {
            _dao.GetChildren(parentOrganizationKey, childOrganizations);
        }

        /// <summary>
        /// 获取指定的组织的直接子组织的 key
        /// </summary>
        /// <param name="parentOrganizationKey">父组织 key</param>
        /// <param name="childOrganizationsKey">保存查询的结果的集合，其中的每元素均是 Int32</param>
        public void getChildOrganizationsKey(int parentOrganizationKey, System.Collections.IList childOrganizationsKey)
        {
            _dao.GetChildrenKey(parentOrganizationKey, childOrganizationsKey);
        }

        /// <summary>
        /// 查找名称中包含指定字符串的组织
        /// </summary>
        /// <param name="subStrings">指定的子字符串</param>
        /// <param name="organizations">保存查询的结果的集合，其中的每个元素均是 MyOrganization 类的实例</param>
        public void searchOrganizations(string subStrings, System.Collections.IList organizations)
        {
            _dao.SearchOrgs(subStrings, organizations);
        }

        /// <summary>
        /// 交换两个组织的顺序
        /// </summary>
        /// <param name="organization1Key">用来交换顺序其中一个组织的 key</param>
        /// <param name="organization2Key">用来交换顺序其中另一个组织的 key</param>
        /// <returns>如果成功返回 true，否则为 false</returns>
        public bool exchangeOrganizationOrder(int organization1Key, int organization2Key)
        {
            string order1 = _dao.GetOrder(organization1Key);
            string order2 = _dao.GetOrder(organization2Key);
            // If either organization has no stored order, nothing is changed.
            if (order1 == null || order2 == null)
            {
                return false;
            }
            // The second update runs only if the first succeeds. If the second fails, the first
            // organization already holds the other's order.
            return _dao.UpdateOrder(organization1Key, order2) && _dao.UpdateOrder(organization2Key, order1);
        }
    }
}
