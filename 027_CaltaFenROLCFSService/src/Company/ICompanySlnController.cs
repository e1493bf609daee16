/*
 * Declares the operations on a company consolidation solution (CompanySln) and its per-company
 * CompanySetup rows: add, update, delete and list solutions, replace a solution's company tree
 * from a TreeItem list, and read, update or delete setups by solution id and company id.
 */
namespace CaltaFen.ROL.CFS.Service.Company
{
    using System.Collections.Generic;

    using CaltaFen.ROL.CFS.Service.Entities;

    public interface ICompanySlnController
    {
        void Add(CompanySln content);

        void SetCompaniesTree(int id, List<TreeItem> list);

        List<CompanySetup> GetAllCompaniesSetup(int id);

        /// <summary>
        /// 根据合并方案id更改本身比例maring值
        /// </summary>
        /// <param name="slnID">合并方案id</param>
        void UpdateSelfAndMargin(int slnID);

        List<CompanySetup> GetCompaniesSetupLevel(int id, string companyID);

        /// <summary>
        /// Unlike the other setup getters, which take a solution id, this one takes task, period,
        /// data area code, company version id and entity code.
        /// </summary>
        CompanySetup GetCompanyByVersionIdAndEntityId(int taskId, string period, string dataAreaCode, int compVersionId, string entityCode);

        List<CompanySetup> GetCompaniesSetupAllLevel(int id, string companyID);

        CompanySetup GetCompaniesSetupByID(int slnID, string companyID);

        void UpdateUnitProgram(CompanySln content);

        void DeleteUnitProgram(int id);

        /// <summary>
        /// Takes a list of string keys, the same string type that companyID has in the getters, so
        /// several setups of one solution can be deleted in one call.
        /// </summary>
        void DeleteCompaniesSetup(int id, List<string> list);

        void UpdateCompaniesSetup(CompanySetup content);

        List<CompanySln> GetAllUnitProgram();

        List<CompanySln> GetUnitProgramByTask(int taskID, string time);

        CompanySln GetUnitProgram(int id);

        /// <summary>
        /// Takes a list of setups and a solution id and returns a list of setups, so the result
        /// comes back as a return value and is not declared as an in-place change.
        /// </summary>
        List<CompanySetup> SetSelfAndMargin(List<CompanySetup> list, int slnId);
    }
}
