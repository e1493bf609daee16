/*
 * Builds trial-balance data for working papers and lists elimination entries for them. Both
 * trial-balance methods build a unit list with the consolidation unit first and hand it to
 * GetData. GetData loads the system's current subjects and resolves unit captions. Then, unit by
 * unit, it points the data access at that unit through MasterKeys and evaluates each subject's
 * closing and opening fields. The entry methods gather entries of the consolidation and
 * participating units through Entries and filter them by subject code or rule id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 工作底稿的试算表数据（IWorkPaperProvider 中 GetCommonWorkPaperData、GetInvestWorkPaperSourceData
    /// 的服务端）：行为任务在该时期所用合并体系中在用的科目，列为合并单位与参与合并的单位，各单位的
    /// 科目值为其报表数据中科目期末字段（Subject.FinalFiled）与期初字段（InitialFiled）的值（050 的
    /// 报表数据访问，受授权检查），抵消前合计 HBS 为各单位期末值之和。
    /// </summary>
    public class WorkPaperProvider
    {
        /// <summary>
        /// 合并单位与参与合并单位的试算表
        /// </summary>
        public WorkPaperData GetCommonWorkPaperData(IContext context, int taskId, int compVersioniId, string period, string dataAreaCode, CldCompanyModel cldComp, List<string> cldParCompIds)
        {
            // The consolidation unit always comes first and participants equal to it are removed.
            // A null list counts as empty, and the null subject filter means every subject.
            List<string> companies = new List<string> { cldComp.DWZDM };
            companies.AddRange((cldParCompIds ?? new List<string>()).Where(c => c != cldComp.DWZDM));
            return GetData(context, taskId, period, companies, null);
        }

        /// <summary>
        /// 合并单位与其单位版本中下级单位在所给科目上的试算表
        /// </summary>
        public WorkPaperData GetInvestWorkPaperSourceData(IContext context, int taskId, string period, string dataAreaCode, List<string> subjects, int compVersionId, CldCompanyModel cldComp)
        {
            List<string> companies = new List<string> { cldComp.DWZDM };
            // A null subject list becomes empty, so GetData returns no rows. This differs from
            // GetCommonWorkPaperData, which passes null to mean all subjects.
            companies.AddRange(new CompanyQueryController().GetAllChildrenCompanys(taskId, period, dataAreaCode, compVersionId, 0, cldComp.DWZDM, false).Select(c => c.Code));
            return GetData(context, taskId, period, companies, subjects ?? new List<string>());
        }

        /// <summary>
        /// 合并单位与参与合并单位该时期含有该科目明细的抵销分录
        /// </summary>
        public CttSubItems[] GetSubjectWorkPaper(IContext context, string subjectCode, string cldEntityCode, List<string> joinEntityCode, int taskId, string period, string dataAreaCode, int cldSysId, int compVersionId)
        {
            // Keeps only entries with at least one detail line whose Cfs_T1Code equals
            // subjectCode.
            return Entries(context, cldEntityCode, joinEntityCode, taskId, period, dataAreaCode, compVersionId).Where(i => i.SIInfo.Any(m => m.Cfs_T1Code == subjectCode)).ToArray();
        }

        /// <summary>
        /// 合并单位与参与合并单位该时期按该规则生成的抵销分录
        /// </summary>
        public CttSubItems[] GetSubjectWorkPaperByRuleId(IContext context, int ruleId, string cldEntityCode, List<string> joinEntityCode, int taskId, string period, string dataAreaCode, int cldSysId, int compVersionId)
        {
            return Entries(context, cldEntityCode, joinEntityCode, taskId, period, dataAreaCode, compVersionId).Where(i => i.Ccr_Id == ruleId).ToArray();
        }

        private static List<CttSubItems> Entries(IContext context, string cldEntityCode, List<string> joinEntityCode, int taskId, string period, string dataAreaCode, int compVersionId)
        {
            List<string> companies = new List<string> { cldEntityCode };
            // Uses the same ordering and duplicate rule for units as GetCommonWorkPaperData.
            companies.AddRange((joinEntityCode ?? new List<string>()).Where(c => c != cldEntityCode));
            return new CttSIManager().GetCttRecordInfo(context, taskId, period, dataAreaCode, companies, null, compVersionId);
        }

        private static WorkPaperData GetData(IContext context, int taskId, string period, List<string> companies, List<string> subjectCodes)
        {
            // The system is chosen by task and period, so different periods can use different
            // subject sets.
            CldSystem system = new CldSystemManager().GetCldSystemByTaskAndPeriod(taskId, period);
            if (system == null)
            {
                throw new InvalidOperationException("任务在时期 " + period + " 没有关联的合并体系");
            }
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            // With subjectCodes null, every current subject is kept. Otherwise only the listed
            // codes are kept, in the subject table's code order rather than the list's order.
            List<Subject> subjects = new SubjectManager().GetDefaultSubjectVersion(system.CldSysId)
                .Where(s => subjectCodes == null || subjectCodes.Contains(s.SubjectCode)).ToList();
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            query.EntityView = manager.GetEntityViewRuntimeController().GetDefaultEntityViewByTable(manager.GetRuntimeController().QueryTableDefineByCode("DW").ID);
            // Authority filtering is off so that captions can be found for every unit, and the
            // query uses the current time as its version date.
            query.FilterRowByAuthority = false;
            query.QueryVersionDate = DateTime.Now;
            IEntityTable units = query.ExecuteQuery(context);

            // Rows[i] corresponds to subjects[i], and the loop below appends one value per unit to
            // each list, so index j of CompanyData matches Companys[j]. CldClass and InvestData
            // stay empty.
            WorkPaperData data = new WorkPaperData
            {
                Companys = companies.Select(c =>
                {
                    IDataRow unit = units.FindByEntityKey(c);
                    // A unit missing from the query result keeps its code as its caption.
                    return new KeyValuePair<string, string>(c, unit == null ? c : unit.RowCaption);
                }).ToList(),
                CldClass = new List<KeyValuePair<int, string>>(),
                InvestData = new List<InvestCompanyCldData>(),
                Rows = subjects.Select(s => new WorkPaperRow
                {
                    SubjectID = s.SubjectCode,
                    SubjectName = s.SubjectName,
                    Level = s.SubjectLevel,
                    CompanyData = new List<decimal>(),
                    CompanyQCZB = new List<decimal>(),
                    CompanyQMZB = new List<decimal>(),
                    CldClassData = new List<CldClassData>()
                }).ToList()
            };
            foreach (string company in companies)
            {
                access.RowLocator = MasterKeys(access, task, period, company);
                for (int i = 0; i < subjects.Count; i++)
                {
                    WorkPaperRow row = data.Rows[i];
                    // The closing value goes into both CompanyData and CompanyQMZB, and the
                    // opening value goes into CompanyQCZB.
                    decimal final = Value(access, taskId, subjects[i].FinalFiled);
                    row.CompanyData.Add(final);
                    row.CompanyQMZB.Add(final);
                    row.CompanyQCZB.Add(Value(access, taskId, subjects[i].InitialFiled));
                    // HBS sums closing values across units and HJS is reset to HBS each time, so
                    // units with 100 and 40 leave both at 140.
                    row.HBS += final;
                    row.HJS = row.HBS;
                }
            }
            return data;
        }

        private static decimal Value(ISimpleAccess access, int taskId, string field)
        {
            // A subject without the field gives 0 without evaluating anything.
            return string.IsNullOrEmpty(field) ? 0m : access.Evaluate(taskId, field).AsCurrency;
        }

        /// <summary>
        /// 任务主实体的键：时期实体取时期，其余取单位
        /// </summary>
        internal static NameValueSet MasterKeys(ISimpleAccess access, TaskDefine task, string period, string entityKey)
        {
            IEntityViewRuntimeController views = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            NameValueSet keys = new NameValueSet();
            foreach (int entityId in task.MasterEntitiesID)
            {
                EntityViewDefine view = views.QueryEntityView(entityId);
                // Builds one name="value" text per master entity and parses it into the set.
                // GetData and GetNewSegmentReport assign the set to RowLocator before calling
                // Evaluate.
                keys.ParseNameValuePair(string.Format("{0}=\"{1}\"", access.GetMasterDimensionName(entityId), access.IsPeriodEntity(view.TableID) ? period : entityKey));
            }
            return keys;
        }
    }
}
