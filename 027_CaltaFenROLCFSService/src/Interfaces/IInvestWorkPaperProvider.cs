/*
 * Declares one call that builds an InvestWorkPaperList for a period and task from a mother company
 * and a list of companies.
 */
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using System.Collections.Generic;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 投资底稿数据提供器
    /// </summary>
    public interface IInvestWorkPaperProvider
    {
        InvestWorkPaperList GetInvestWorkPaperItems(string period, int taskID, CldCompanyModel MotherComp, List<CldCompanyModel> CompList);
    }
}
