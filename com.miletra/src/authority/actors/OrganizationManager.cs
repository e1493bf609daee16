/*
 * Declares the storage operations for organizations: create, change, delete, and look up by key or
 * code. It also walks the hierarchy through parent and child keys and reorders siblings.
 * Collection results are written into an IList the caller passes in, either as Organization
 * objects or as keys.
 */
using System.Collections;

namespace com.miletra.authority.actors
{
    /// <summary>
    /// 机构的管理：增删改查、上下级与同级间的排列顺序。
    /// </summary>
    public interface OrganizationManager
    {
        /// <summary>插入新机构，返回新机构的主键（未插入时为 0）</summary>
        int insertOrganization(Organization organization);

        bool updateOrganization(Organization organization);

        bool deleteOrganization(int organizationKey);

        bool isOrganizationKey(int organizationKey);

        Organization queryOrganization(int organizationKey);

        Organization findOrganization(string code);

        int getOrganizationParentKey(int organizationKey);

        void getAllOrganizations(IList organizations);

        void getAllOrganizationsKey(IList organizationsKey);

        void getChildOrganizations(int parentOrganizationKey, IList childOrganizations);

        void getChildOrganizationsKey(int parentOrganizationKey, IList childOrganizationsKey);

        /// <summary>按代码或名称中含有的字串查找机构</summary>
        void searchOrganizations(string subStrings, IList organizations);

        /// <summary>交换两个机构的排列顺序</summary>
        bool exchangeOrganizationOrder(int organization1Key, int organization2Key);
    }
}
