/*
 * Remote contract for a tree of RoTenantGroup records: root groups, child groups and the child
 * RoTenant entries of a group id, plus lookup, insert, update and delete.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Maintain.Tenant
{
    public interface IRoTenantGroupManager
    {
        List<RoTenantGroup>GetAllRootGroups();

        List<RoTenantGroup> GetChildrenGroups(string groupId);

        List<RoTenant> GetChildrenTenants(string groupId);

        RoTenantGroup QueryById(string id);

        List<RoTenantGroup> QueryAllGroups();

        RoTenantGroup Insert(RoTenantGroup group);

        RoTenantGroup Update(RoTenantGroup group);

        bool DeleteById(string groupId);
    }
}
