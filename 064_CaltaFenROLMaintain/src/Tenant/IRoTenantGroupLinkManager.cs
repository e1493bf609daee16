/*
 * Remote contract for link records joining gid and tid values. It offers lookups by either side or
 * by the pair, insert and update that return the record, and deletes that return bool.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Maintain.Tenant
{
    public interface IRoTenantGroupLinkManager
    {
        List<RoTenantGroupLink> FindByGid(string gid);

        List<RoTenantGroupLink> FindByTid(string tid);

        RoTenantGroupLink QueryById(string id);

        RoTenantGroupLink Insert(RoTenantGroupLink link);

        RoTenantGroupLink Update(RoTenantGroupLink link);

        List<string> FindAllTid();

        bool DeleteById(string id); 

        bool DeleteByTidAndGid(string tid,string gid);

        RoTenantGroupLink QueryByTidAndGid(string tid, string gid);
    }
}
