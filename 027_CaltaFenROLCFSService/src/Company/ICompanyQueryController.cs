/*
 * Declares two company lookups that share six keys (task, period, data area code, company version
 * id, system id and dwzdm): one returns a single CfsCompanyInfo, the other a list of CfsCompany.
 */
namespace CaltaFen.ROL.CFS.Service.Company
{
    using System.Collections.Generic;

    using CaltaFen.ROL.CFS.Service.Entities;

    public interface ICompanyQueryController
    {
        CfsCompanyInfo GetCompanyInfoByCode(int taskId, string period, string dataAreaCode, int compVersionId, int sysId, string dwzdm);

        List<CfsCompany> GetAllChildrenCompanys(int taskId, string period, string dataAreaCode, int compVersionId, int sysId, string dwzdm, bool initSelfAndMargin);

    }
}
