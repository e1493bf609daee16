using System.Collections.Generic;

namespace CaltaFen.ROL.UserService
{
    /// <summary>
    /// Links between users and tenants. One link can be found by id, by tenant and title, or by
    /// tenant and int user key, while QueryByUserKey returns a list, so a single user may hold
    /// links in several tenants. Insert and Update return a link object, but IsertUserTenantLink
    /// and DeleteById return only a bool. GetAllUserKeysByTenant returns int user keys, not link
    /// objects.
    /// </summary>
    public interface IRoUserTenantLinkManager
    {
        /// <summary>
        /// 删除连接
        /// </summary>
        /// <param name="id">连接ID</param>
        /// <returns></returns>
        bool DeleteById(string id);

        /// <summary>
        /// 查询数据库
        /// </summary>
        /// <param name="tenantId">租户tid</param>
        /// <param name="title">用户title</param>
        /// <returns></returns>
        RoUserTenantLink FindByTitleAndTenant(string tenantId, string title);

        /// <summary>
        /// 通过连接对象添加
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        RoUserTenantLink Insert(RoUserTenantLink link);

        /// <summary>
        /// 连接考虑tid
        /// </summary>
        /// <param name="ukey"></param>
        /// <param name="tid"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        bool IsertUserTenantLink(int ukey, string tid ,string title);

        /// <summary>
        /// 根据ID查找
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        RoUserTenantLink QueryById(string id);

        /// <summary>
        /// 根据租户ID和用户key查找连接
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        RoUserTenantLink QueryByTenantAndUser(string tenantId, int userId);

        /// <summary>
        /// 根据ukey查找
        /// </summary>
        /// <param name="userKey"></param>
        /// <returns></returns>
        List<RoUserTenantLink> QueryByUserKey(int userKey);

        /// <summary>
        /// 更新数据链接
        /// </summary>
        /// <param name="link">数据链接</param>
        /// <returns></returns>
        RoUserTenantLink Update(RoUserTenantLink link);

        /// <summary>
        /// 根据租户tid获得所有链接
        /// </summary>
        /// <param name="teantId"></param>
        /// <returns></returns>
        List<int> GetAllUserKeysByTenant(string teantId);
    }
}
