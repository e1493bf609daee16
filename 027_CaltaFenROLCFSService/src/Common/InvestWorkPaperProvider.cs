/*
 * Builds the investment work paper for one mother company. It reads every equity-relation row for
 * the period from all investment-type consolidation tables. Then, for each company in CompList, it
 * keeps one relation whose destination is that company. A relation whose source is the mother
 * company is typed direct, and every other relation is typed indirect. The mother itself is
 * returned separately with type ictMother. Data access is set up on the context before any query
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 投资底稿的数据（IInvestWorkPaperProvider 的服务端）：投资单位与被投资单位在该时期的股权关系，
    /// 取自可合并的投资类表（CFS_CldTableList 中投资类的表，间接股权关系明细的列 CICT_*）中投资单位
    /// 所填的行（报表数据，050 的数据访问，受授权检查）。投资单位直接投资的为直接被投资单位，
    /// 经其他单位投资的为间接被投资单位；没有股权关系的单位不在其中。
    /// </summary>
    public class InvestWorkPaperProvider
    {
        /// <summary>
        /// MotherComp must not be null, because its DWZDM is compared for every row read. CompList
        /// may be null, and then the invested list comes back empty.
        /// </summary>
        public InvestWorkPaperList GetInvestWorkPaperItems(IContext context, string period, int taskID, CldCompanyModel MotherComp, List<CldCompanyModel> CompList)
        {
            DefaultDataAccessProvider.NewSimpleAccess(context);
            List<InvestWorkPaperItem> relations = new List<InvestWorkPaperItem>();
            // The same table id can be listed more than once, so the ids are de-duplicated below
            // to avoid reading and adding a table's rows twice.
            List<int> tables = DaoQuery.Query("select " + CfsTableFieldConst.CTL_TD_ID + " from " + CfsTableFieldConst.CldTableListTableName + " where " +
                CfsTableFieldConst.CTL_CCTL_TABLETYPE + " = :type", r => DaoQuery.Int(r, CfsTableFieldConst.CTL_TD_ID), DaoQuery.Param("type", (int)CldTableType.InvestCldTable));
            IDataDefinitionsRuntimeController definitions = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (int tableId in tables.Distinct())
            {
                // Each row becomes one relation: the destination column is the invested company
                // and the source column is the investor. Only codes are filled in here. The ratio
                // and margin are read as double and cast to decimal.
                relations.AddRange(DaoQuery.Query("select * from " + definitions.QueryTableDefine(tableId).Code + " where " + CfsTableFieldConst.ICT_SQ + " = :period order by " +
                    CfsTableFieldConst.ICT_CICT_ORDER, r => new InvestWorkPaperItem
                    {
                        Company = new CldCompanyModel { DWZDM = DaoQuery.Str(r, CfsTableFieldConst.ICT_CICT_DSTCOMP), ParentDwzdm = DaoQuery.Str(r, CfsTableFieldConst.ICT_CICT_SRCCOMP) },
                        CompanyType = DaoQuery.Str(r, CfsTableFieldConst.ICT_CICT_SRCCOMP) == MotherComp.DWZDM ? InvestCompanyType.ictDirect : InvestCompanyType.ictInDirect,
                        InvestEquityRatio = (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.ICT_CICT_EQUITYRATIO),
                        InvestEndPrdMargin = (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.ICT_CICT_ENDPRDMARGIN),
                        InvestAccountMethod = (AccountMethod)DaoQuery.Int(r, CfsTableFieldConst.ICT_CICT_ACCOUNTMETHOD)
                    }, DaoQuery.Param("period", period)));
            }
            List<InvestWorkPaperItem> invested = new List<InvestWorkPaperItem>();
            // The output follows the order of CompList, not table order. Companies with no
            // relation row at all are left out.
            foreach (CldCompanyModel company in CompList ?? new List<CldCompanyModel>())
            {
                // A company can be the destination of several rows, for example when it is held by
                // the mother and also by another unit. Sorting by CompanyType and taking the first
                // keeps only the row whose type sorts lowest by enum value.
                InvestWorkPaperItem relation = relations.Where(i => i.Company.DWZDM == company.DWZDM).OrderBy(i => i.CompanyType).FirstOrDefault();
                if (relation != null)
                {
                    // The bare code model is replaced by the caller's full company model. This
                    // also drops the ParentDwzdm that was taken from the source column.
                    relation.Company = company;
                    invested.Add(relation);
                }
            }
            return new InvestWorkPaperList
            {
                MotherData = new InvestWorkPaperItem { Company = MotherComp, CompanyType = InvestCompanyType.ictMother },
                InvestedData = invested
            };
        }
    }
}
