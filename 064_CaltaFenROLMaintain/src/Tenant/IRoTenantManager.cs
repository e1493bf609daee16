/*
 * Remote contract for RoTenant records and for the applications to join one, reached through
 * MaintainProxy.CreateRoTenantManager after its login step. Tenants are keyed by a string id or
 * code, while users, applicants and approvers are int values. Tenant insert, update and delete
 * return bool, but application insert and update return the record.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Maintain.Tenant
{
    /// <summary>
    ///IRoTenantManager 接口定义
    /// </summary>
    public interface IRoTenantManager
    {
        /// <summary>
        /// 通过铺网 ID 获取铺网数据
        /// </summary>
        /// <param name="id">铺网 Id</param>
        /// <returns>返回铺网数据  返回类型 RoTenant</returns>
        RoTenant FindById(string id);

        /// <summary>
        /// 创建一个新的铺网
        /// </summary>
        bool InsertTenant(RoTenant newTenant);

        /// <summary>
        /// 删除一个铺网
        /// </summary>
        bool Delete(string tenantId);

        /// <summary>
        /// 更新铺网（铺网Title发生改变的情况下需要超级用户Update）
        /// </summary>
        bool Update(RoTenant roTenant);

        /// <summary>
        /// 通过Code查询铺网
        /// </summary>
        RoTenant FindByCode(string code);

        /// <summary>
        /// 查询所有铺网
        /// </summary>
        List<RoTenant> QueryAllTenants();
        /// <summary>
        /// 查询所有铺网Id;
        /// </summary>
        List<String> QueryAllTenantId();

        /// <summary>
        /// 判断指定用户是否是指定铺网的管理员
        /// </summary>
        bool IsTenantAdmin(string tenantId, int userId);

        /// <summary>
        /// 查询用户请求加入某铺网的申请
        /// </summary>
        RoAddToTenantApplication FindApplicationById(string appId);

        List<RoAddToTenantApplication> QueryApplicationsByApplicant(int applicant);

        /// <summary>
        /// This name and QueryApplicantionByTenantIDAndUkey differ only in Id versus ID casing and
        /// take the same parameters, so callers must match the exact spelling.
        /// </summary>
        List<RoAddToTenantApplication> QueryApplicantionByTenantIdAndUkey(string tenantId, int ukey);

        List<RoAddToTenantApplication> QueryApplicantionByTenantId(string tenantId);

        List<RoAddToTenantApplication> QueryApplicantionByTenantIDAndUkey(string tenantId, int ukey);

        /// <summary>
        /// Returns a single application for the icode and ukey pair rather than a list.
        /// </summary>
        RoAddToTenantApplication QueryApplicationByInvitecodeAndUkey(string icode, int ukey);

        RoAddToTenantApplication QueryApplicationByTenantIdAndUtitle(string tenantid, string utitle);

        List<RoAddToTenantApplication> QueryApplicationsByPersonApproving(int personApproving);

        RoAddToTenantApplication InsertApplication(RoAddToTenantApplication application);

        /// <summary>
        /// Returns the application object, unlike tenant Update, which returns only bool.
        /// </summary>
        RoAddToTenantApplication UpdateApplication(RoAddToTenantApplication application);

        bool DeleteApplicationById(string applicationId);
    }
}
