/*
 * Backs the manual consolidation window. It starts consolidation and opening-data calculations on
 * a background worker, lets callers cancel them and poll their progress, and reads versions, rule
 * groups, companies, calculation status and counterpart data. Two static CalcRuns registries, one
 * per kind of run, are shared by every request in the process. A start call registers the run key,
 * the worker checks the cancel flag between engine steps, and the finally block of Run always
 * releases the key and queues the end message. Progress is pulled, not pushed: the client keeps
 * calling GetCalculateInfo or GetCompleteCalcInfo, and each call empties its session's queue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.ProBar;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 手工合并计算窗口取的体系、规则、单位版本与计算状态（IManualCalcOpProvider 中这些成员的服务端）：
    /// 单位版本为表 CFS_CldCompSolution 的行（Cccs_*，属于任务 Tsk_Id，期间 Cccs_Fromperiod 至
    /// Cccs_Toperiod），计算状态为 CFS_CompCldStatus 的行（单位 DWZDM、时期 Ccct_Curperiod、版本
    /// Cccs_Id，执行用户 UKEY 为 SYS_USERS 的用户）。
    /// 手工合并计算与期初数据计算在后台运行，以单位、时期、任务与数据范围为键（取消只到达同键的运行），
    /// 进度消息按发起的会话排队，GetCalculateInfo/GetCompleteCalcInfo 取走本会话排队的消息，
    /// 进度小于 0 的消息表示运行结束。计算读各单位的报表数据（050 的数据访问，受授权检查）。
    /// </summary>
    public class ManualCalcOpProvider
    {
        /// <summary>
        /// Because the two registries are separate, a consolidation and an opening-data calculation
        /// with the same key can run at the same time. Cancel and progress calls reach only their
        /// own registry.
        /// </summary>
        private static readonly CalcRuns Calculations = new CalcRuns();
        private static readonly CalcRuns Completions = new CalcRuns();

        /// <summary>
        /// 一类后台运行：运行中的键（值为是否已取消）与各会话排队的进度消息
        /// </summary>
        private class CalcRuns
        {
            /// <summary>
            /// A key being present means its run is active. Its value becomes true on cancel, and
            /// the entry is removed when the run ends.
            /// </summary>
            private readonly Dictionary<string, bool> _running = new Dictionary<string, bool>();
            /// <summary>
            /// Queues are keyed by session id, with a null id stored as the empty string. Each list
            /// keeps growing until Take removes it.
            /// </summary>
            private readonly Dictionary<string, List<CalcRtInfo>> _infos = new Dictionary<string, List<CalcRtInfo>>();

            public static string Key(string entityCode, string period, int taskId, string dataAreaCode)
            {
                // Example: Key("A01", "P1", 7, "D") gives "A01|P1|7|D". A null entity code becomes
                // an empty first segment, so all runs without a company for the same period, task
                // and area share one key.
                return entityCode + "|" + period + "|" + taskId + "|" + dataAreaCode;
            }

            /// <summary>
            /// The check and the add happen under one lock, so two concurrent starts for the same
            /// key cannot both succeed. The loser gets false and nothing changes.
            /// </summary>
            public bool Start(string key)
            {
                lock (this)
                {
                    if (_running.ContainsKey(key))
                    {
                        return false;
                    }
                    _running.Add(key, false);
                    return true;
                }
            }

            /// <summary>
            /// Cancelling a key that is not running does nothing, so a cancel sent before Start or
            /// after End is lost.
            /// </summary>
            public void Cancel(string key)
            {
                lock (this)
                {
                    if (_running.ContainsKey(key))
                    {
                        _running[key] = true;
                    }
                }
            }

            public bool Cancelled(string key)
            {
                lock (this)
                {
                    bool cancelled;
                    // An unknown key counts as not cancelled.
                    return _running.TryGetValue(key, out cancelled) && cancelled;
                }
            }

            public void End(string key)
            {
                lock (this)
                {
                    // Removing the key also discards any pending cancel flag, so a later run with
                    // the same key starts uncancelled.
                    _running.Remove(key);
                }
            }

            /// <summary>
            /// Messages are appended in call order per session. A session that never polls keeps
            /// its list in memory.
            /// </summary>
            public void Report(string sessionId, MessageType type, string message, int progress)
            {
                lock (this)
                {
                    List<CalcRtInfo> infos;
                    if (!_infos.TryGetValue(sessionId ?? string.Empty, out infos))
                    {
                        infos = new List<CalcRtInfo>();
                        _infos.Add(sessionId ?? string.Empty, infos);
                    }
                    infos.Add(new CalcRtInfo(type, message, progress));
                }
            }

            /// <summary>
            /// Everything queued for the session is returned and removed at once, so two pollers on
            /// one session split the messages between them. An empty array means nothing new yet,
            /// not that the run has ended.
            /// </summary>
            public CalcRtInfo[] Take(string sessionId)
            {
                lock (this)
                {
                    List<CalcRtInfo> infos;
                    if (!_infos.TryGetValue(sessionId ?? string.Empty, out infos))
                    {
                        return new CalcRtInfo[0];
                    }
                    _infos.Remove(sessionId ?? string.Empty);
                    return infos.ToArray();
                }
            }
        }

        /// <summary>
        /// 是否允许计算：合并计算读各单位的报表数据，报表数据访问不能提供服务（授权检查未过）时
        /// 以其原因拒绝
        /// </summary>
        public bool IsCanCalc(IContext context)
        {
            // The method returns true whenever this line is reached. A refusal can only surface
            // from this call, never as a false result.
            DefaultDataAccessProvider.NewSimpleAccess(context);
            return true;
        }

        /// <summary>
        /// 在后台开始一次手工合并计算：选中的规则集（ruleIds 中属于该集的规则，没有时为集中全部规则），
        /// 进度消息排到发起的会话；同一单位、时期、任务与数据范围正在计算时不再开始
        /// </summary>
        public void ManualCalculate(IContext context, int cldSysId, List<int> ruleGroupIds, List<int> ruleIds, int taskId, string period, string dataAreaCode, string cldCompId, int cldCompVersionId, bool calcAgain)
        {
            // Rules are resolved here on the request thread, so the background run works on a
            // fixed snapshot of groups and rules.
            CalculateParam param = new CalculateParam
            {
                CldSysId = cldSysId,
                Period = period,
                DataAreaCode = dataAreaCode,
                CldCompId = cldCompId,
                TaskId = taskId,
                SessionId = context.Session.SessionId,
                CalcAgain = calcAgain,
                VerionId = cldCompVersionId,
                RuleId = ChosenRules(cldSysId, ruleGroupIds, ruleIds)
            };
            // When the key is already running, only a warning is queued. No end message with
            // progress -1 follows it, so a poller must not wait for one after a rejected start.
            if (!Calculations.Start(CalcRuns.Key(cldCompId, period, taskId, dataAreaCode)))
            {
                Calculations.Report(param.SessionId, MessageType.Warning, "单位 " + cldCompId + " 在时期 " + period + " 正在合并计算", 0);
                return;
            }
            // The key is registered before the work is queued, and Run's finally releases it. The
            // key therefore stays held until the background run finishes or fails.
            context.AsyncDo(c => RunCalculate(c, param));
        }

        /// <summary>
        /// 体系中选中的规则集与其规则：ruleIds 中属于该集的规则，没有时为集中全部规则
        /// </summary>
        private static Dictionary<CFSRuleGroup, List<int>> ChosenRules(int cldSysId, List<int> ruleGroupIds, List<int> ruleIds)
        {
            // Example: group 3 has rules 10, 11 and 12, and ruleIds is [11, 99], so group 3 maps
            // to [11]. With ruleIds [99] or null nothing matches, and group 3 maps to all of [10,
            // 11, 12]. A null or empty ruleGroupIds gives an empty dictionary, which Run then
            // rejects.
            Dictionary<CFSRuleGroup, List<int>> chosenRules = new Dictionary<CFSRuleGroup, List<int>>();
            RuleManager rules = new RuleManager();
            // Groups are taken from the system's own list, so ids in ruleGroupIds that do not
            // belong to cldSysId are ignored.
            foreach (CFSRuleGroup group in rules.GetRuleGroups(cldSysId).Where(g => ruleGroupIds != null && ruleGroupIds.Contains(g.ID)))
            {
                List<int> groupRules = rules.GetAllRuleList(group.ID).Select(r => r.ID).ToList();
                List<int> chosen = ruleIds == null ? new List<int>() : groupRules.Where(ruleIds.Contains).ToList();
                chosenRules.Add(group, chosen.Count > 0 ? chosen : groupRules);
            }
            return chosenRules;
        }

        /// <summary>
        /// Only a flag is set. The worker stops at its next engine step, so a step already in
        /// progress completes first.
        /// </summary>
        public void CancelManualCalculate(string entityCode, string period, int taskId, string dataAreaCode)
        {
            Calculations.Cancel(CalcRuns.Key(entityCode, period, taskId, dataAreaCode));
        }

        public CalcRtInfo[] GetCalculateInfo(IContext context)
        {
            // This reads the caller's current session, which matches the SessionId captured when
            // the run was started from that same session.
            return Calculations.Take(context.Session.SessionId);
        }

        /// <summary>
        /// 手工合并计算的执行，完成后记下单位在该时期、该单位版本的计算状态
        /// </summary>
        public void RunCalculate(IContext context, CalculateParam cldparam)
        {
            // Status is written only when Run returns true, meaning every step finished without a
            // cancel or an exception. The key has already been released by then.
            if (Run(Calculations, context, cldparam, CalcRuns.Key(cldparam.CldCompId, cldparam.Period, cldparam.TaskId, cldparam.DataAreaCode), "合并计算"))
            {
                // Delete followed by insert replaces any earlier status row for this company,
                // period and version, so at most one row per triple results from this path. The
                // calc status is stored as 1, which GetCompanys reads as calculated.
                DaoQuery.Execute("delete from " + CfsTableFieldConst.CompCldStatusTableName + " where " + CfsTableFieldConst.CCS_DWZDM + " = :dw and " +
                    CfsTableFieldConst.CCS_CCCT_CURPERIOD + " = :period and " + CfsTableFieldConst.CCS_CCCS_ID + " = :ver",
                    DaoQuery.Param("dw", cldparam.CldCompId), DaoQuery.Param("period", cldparam.Period), DaoQuery.Param("ver", cldparam.VerionId));
                // The rules column stores only the chosen group ids joined by commas; for example
                // groups 3 and 5 give "3,5". Individual rule ids are not stored.
                DaoQuery.Execute("insert into " + CfsTableFieldConst.CompCldStatusTableName + " (" + CfsTableFieldConst.CCS_CCCS_ID + ", " + CfsTableFieldConst.CCS_DWZDM + ", " +
                    CfsTableFieldConst.CCS_CCCT_CURPERIOD + ", " + CfsTableFieldConst.CCS_CCCT_CALCSTATUS + ", " + CfsTableFieldConst.CCS_CCCS_TIME + ", " +
                    CfsTableFieldConst.CCS_CCCS_RULES + ") values (:ver, :dw, :period, 1, :time, :rules)",
                    DaoQuery.Param("ver", cldparam.VerionId), DaoQuery.Param("dw", cldparam.CldCompId), DaoQuery.Param("period", cldparam.Period),
                    DaoQuery.Param("time", DateTime.Now), DaoQuery.Param("rules", string.Join(",", cldparam.RuleId.Keys.Select(g => g.ID.ToString()).ToArray())));
            }
        }

        /// <summary>
        /// 一次运行：没有选中规则时不计算；读报表数据（050 的数据访问）之后由合并计算引擎（ICldCalc）
        /// 逐步计算，每一步的进度排到会话；出错或取消时排一条消息，最后排一条进度为 -1 的结束消息。
        /// 算完时为 true
        /// </summary>
        private static bool Run(CalcRuns runs, IContext context, CalculateParam cldparam, string key, string title)
        {
            try
            {
                // The start message is queued before the rule check, so even a run rejected for
                // having no rules shows a start line.
                runs.Report(cldparam.SessionId, MessageType.Normal, "开始" + title + "：单位 " + cldparam.CldCompId + "，时期 " + cldparam.Period, 0);
                // Returning from inside the try still runs the finally block, so the key is
                // released and the -1 end message follows.
                if (cldparam.RuleId.Count == 0)
                {
                    runs.Report(cldparam.SessionId, MessageType.Error, "没有选择合并规则", 0);
                    return false;
                }
                DefaultDataAccessProvider.NewSimpleAccess(context);
                ICldCalc calc = LateBindingManager.NewBindingInstance<ICldCalc>();
                // Cancellation is checked only when the engine yields a step, so a long step
                // delays it. Yielded objects that are not CalcRtInfo are consumed without being
                // reported.
                foreach (object step in calc.RunCldCalc(context, cldparam))
                {
                    if (runs.Cancelled(key))
                    {
                        // The engine is told to cancel with the same four parts that make up the
                        // run key, and then enumeration stops.
                        calc.CancelCalc(cldparam.CldCompId, cldparam.Period, cldparam.TaskId, cldparam.DataAreaCode);
                        runs.Report(cldparam.SessionId, MessageType.Warning, title + "已取消", 0);
                        return false;
                    }
                    CalcRtInfo info = step as CalcRtInfo;
                    if (info != null)
                    {
                        runs.Report(cldparam.SessionId, info.MsgType, info.Msg, info.Prog);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message is queued, and the run counts as not finished.
                runs.Report(cldparam.SessionId, MessageType.Error, ex.Message, 0);
                return false;
            }
            finally
            {
                // End runs before the final report, so a client that sees progress -1 can start
                // the same key again at once.
                runs.End(key);
                runs.Report(cldparam.SessionId, MessageType.Normal, string.Empty, -1);
            }
        }

        /// <summary>
        /// 在后台开始一次期初数据计算（合并单位与参与合并的单位），进度消息排到发起的会话
        /// </summary>
        public void ManualCompleted(IContext context, int taskId, string period, string dataAreaCode, int compVersionId, CldCompanyModel cldCompanyModel, List<string> cldParsCompids, bool formulacalc, bool gatherNode, bool isBackWriteSegmentData, List<string> segmentIdList, List<int> ruleGroupList)
        {
            // Null lists are replaced with empty ones so the background run can use Count without
            // null checks.
            CompletedCalcParam param = new CompletedCalcParam
            {
                TaskId = taskId,
                Period = period,
                DataAreaCode = dataAreaCode,
                CompVersionId = compVersionId,
                CldCompanyModel = cldCompanyModel,
                CldParsCompany = cldParsCompids ?? new List<string>(),
                FormulaCalc = formulacalc,
                GatherNode = gatherNode,
                IsBackWriteSegmentData = isBackWriteSegmentData,
                SegmentIdList = segmentIdList ?? new List<string>(),
                RuleGroupList = ruleGroupList ?? new List<int>(),
                SessionId = context.Session.SessionId
            };
            CldSystem system = GetSysIdByTaskAndPeriod(taskId, period, dataAreaCode);
            // When no system is found for the task and period, SysId is 0.
            param.SysId = system == null ? 0 : system.CldSysId;
            // A null company gives a null code, which becomes the empty first part of the key.
            string dwzdm = cldCompanyModel == null ? null : cldCompanyModel.DWZDM;
            // As with consolidation, a rejected duplicate start queues only a warning and no -1
            // end message.
            if (!Completions.Start(CalcRuns.Key(dwzdm, period, taskId, dataAreaCode)))
            {
                Completions.Report(param.SessionId, MessageType.Warning, "单位 " + dwzdm + " 在时期 " + period + " 正在计算期初数据", 0);
                return;
            }
            context.AsyncDo(c => RunCompleted(c, param));
        }

        public void CancelManualCompleted(string entityCode, string period, int taskId, string dataAreaCode)
        {
            Completions.Cancel(CalcRuns.Key(entityCode, period, taskId, dataAreaCode));
        }

        public CalcRtInfo[] GetCompleteCalcInfo(IContext context)
        {
            return Completions.Take(context.Session.SessionId);
        }

        /// <summary>
        /// 期初数据计算的执行：合并单位在该时期按所选规则集（没有选时为体系的全部规则集）计算
        /// </summary>
        public void RunCompleted(IContext context, CompletedCalcParam cldparam)
        {
            string dwzdm = cldparam.CldCompanyModel == null ? null : cldparam.CldCompanyModel.DWZDM;
            // An empty RuleGroupList means every group of the system. Passing null as ruleIds to
            // ChosenRules then takes every rule of each group.
            List<int> groups = cldparam.RuleGroupList.Count > 0 ? cldparam.RuleGroupList : new RuleManager().GetRuleGroups(cldparam.SysId).Select(g => g.ID).ToList();
            CalculateParam param = new CalculateParam
            {
                CldSysId = cldparam.SysId,
                Period = cldparam.Period,
                DataAreaCode = cldparam.DataAreaCode,
                CldCompId = dwzdm,
                TaskId = cldparam.TaskId,
                SessionId = cldparam.SessionId,
                VerionId = cldparam.CompVersionId,
                UserName = cldparam.UserName,
                RuleId = ChosenRules(cldparam.SysId, groups, null)
            };
            // The result of Run is ignored, so no status row is written for opening-data runs,
            // unlike RunCalculate.
            Run(Completions, context, param, CalcRuns.Key(dwzdm, cldparam.Period, cldparam.TaskId, cldparam.DataAreaCode), "期初数据计算");
        }

        /// <summary>
        /// 单位版本中 entityCode 下各级的合并单位（entityCode 为空时为版本中全部单位）：名称取自单位表
        /// （DW）默认实体视图中的单位（报表数据访问），有下级的 HasLeaf，在该时期算过的 IsCalculate
        /// </summary>
        public CldCompanyModel[] GetCompanys(IContext context, int taskId, string period, string dataAreaCode, int compVersion, string entityCode)
        {
            CompanyQueryController controller = new CompanyQueryController();
            // With no entityCode the whole version is listed; otherwise the children below
            // entityCode are listed.
            List<CfsCompany> companies = string.IsNullOrEmpty(entityCode)
                ? controller.GetVersionCompanys(taskId, period, compVersion)
                : controller.GetAllChildrenCompanys(taskId, period, dataAreaCode, compVersion, 0, entityCode, true);
            // Returning early on an empty list skips loading the unit view.
            if (companies.Count == 0)
            {
                return new CldCompanyModel[0];
            }
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            TableDefine table = manager.GetRuntimeController().QueryTableDefineByCode("DW");
            query.EntityView = manager.GetEntityViewRuntimeController().GetDefaultEntityViewByTable(table.ID);
            // Rows are not filtered by authority, so names can be resolved for every unit in the
            // list.
            query.FilterRowByAuthority = false;
            // Unit names are taken as of the current time, not as of the period.
            query.QueryVersionDate = DateTime.Now;
            IEntityTable units = query.ExecuteQuery(context);
            return companies.Select(c =>
            {
                // A code missing from the unit view gives a null CompanyName.
                IDataRow unit = units.FindByEntityKey(c.Code);
                // One status query runs per company, limited to compVersion.
                CompCldStatus status = GetCompCldStatus(c.Code, period, compVersion, taskId, dataAreaCode);
                return new CldCompanyModel
                {
                    DWZDM = c.Code,
                    ParentDwzdm = c.ParentCode,
                    CompanyName = unit == null ? null : unit.RowCaption,
                    HasLeaf = companies.Any(child => child.ParentCode == c.Code),
                    IsCalculate = status != null && status.Ccct_Calcstatus == 1
                };
            }).ToArray();
        }

        public CFSRuleGroup[] GetRuleGroups(int cldSysId)
        {
            return new RuleManager().GetRuleGroups(cldSysId).ToArray();
        }

        public CFSRule[] GetRules(int ruleGroupId)
        {
            return new RuleManager().GetAllRuleList(ruleGroupId).ToArray();
        }

        public CFSRuleGroup[] GetRuleGroupByParentGroup(int parentGroupId)
        {
            return new RuleManager().GetRuleGroupByParentGroup(parentGroupId).ToArray();
        }

        /// <summary>
        /// 单位版本中的该单位（上级、本部与差额单位），不在版本中时为 null
        /// </summary>
        public CfsCompany GetCompanyByEntityCode(string entityCode, int taskId, string period, string dataAreaCode, int compVersionId)
        {
            // The whole version is loaded and matched by code. If codes repeat, the first one in
            // the controller's order is returned.
            return new CompanyQueryController().GetVersionCompanys(taskId, period, compVersionId).FirstOrDefault(c => c.Code == entityCode);
        }

        /// <summary>
        /// 各单位在该时期、该单位版本下的合并计算状态（没有状态的单位不在其中）
        /// </summary>
        public CompCldStatus[] GetCompanyStatus(string period, int compVersionId, List<string> entityList, int taskId, string dataAreaCode)
        {
            // A null entity list gives an empty array. The output follows entityList order, and a
            // negative version takes each company's latest status.
            return (entityList ?? new List<string>()).Select(e => GetCompCldStatus(e, period, compVersionId, taskId, dataAreaCode)).Where(s => s != null).ToArray();
        }

        /// <summary>
        /// 任务在该时期所用的合并体系，没有时为 null
        /// </summary>
        public CldSystem GetSysIdByTaskAndPeriod(int taskId, string period, string dataAreaCode)
        {
            return new CldSystemManager().GetCldSystemByTaskAndPeriod(taskId, period);
        }

        /// <summary>
        /// 任务在该时期可用的单位版本（期间为空的一端不限）
        /// </summary>
        public CldProject[] GetCompanyVersions(int taskId, string period)
        {
            // All versions of the task are read, ordered by id, and then filtered by period in
            // memory.
            List<CldProject> versions = DaoQuery.Query("select * from " + CfsTableFieldConst.CldCompSolutionTableName + " where " + CfsTableFieldConst.CCSN_TSK_ID +
                " = :tid order by " + CfsTableFieldConst.CCSN_CCCS_ID, r => new CldProject
                {
                    Id = DaoQuery.Int(r, CfsTableFieldConst.CCSN_CCCS_ID),
                    Name = DaoQuery.Str(r, CfsTableFieldConst.CCSN_CCCS_TITLE),
                    TaskId = DaoQuery.Int(r, CfsTableFieldConst.CCSN_TSK_ID),
                    BeginPeriod = DaoQuery.Str(r, CfsTableFieldConst.CCSN_CCCS_FROMPERIOD),
                    EndPeriod = DaoQuery.Str(r, CfsTableFieldConst.CCSN_CCCS_TOPERIOD)
                }, DaoQuery.Param("tid", taskId));
            // Periods are compared ordinally as strings, which orders them correctly only when all
            // periods share one fixed-width format. Example: period "B" against a version from "A"
            // to "C" passes, and a version with no end passes every period from its start onward.
            // An empty period returns every version of the task.
            return versions.Where(v => string.IsNullOrEmpty(period)
                || ((string.IsNullOrEmpty(v.BeginPeriod) || string.CompareOrdinal(period, v.BeginPeriod) >= 0)
                    && (string.IsNullOrEmpty(v.EndPeriod) || string.CompareOrdinal(period, v.EndPeriod) <= 0))).ToArray();
        }

        /// <summary>
        /// 单位在该时期、该单位版本下的合并计算状态（版本小于 0 时不限版本，取最近的一次），没有时为 null
        /// </summary>
        public CompCldStatus GetCompCldStatus(string entityCode, string period, int compVersionId, int taskId, string dataArea)
        {
            // The parameters are built alongside the SQL, so the optional version filter adds its
            // parameter only when it is used.
            List<IDaParameter> parameters = new List<IDaParameter> { DaoQuery.Param("dw", entityCode), DaoQuery.Param("period", period) };
            // The left join keeps status rows whose user key has no matching SYS_USERS row.
            string sql = "select s.*, u.UTITLE from " + CfsTableFieldConst.CompCldStatusTableName + " s left join SYS_USERS u on u.UKEY = s." + CfsTableFieldConst.CCS_UKEY +
                " where s." + CfsTableFieldConst.CCS_DWZDM + " = :dw and s." + CfsTableFieldConst.CCS_CCCT_CURPERIOD + " = :period";
            // A negative version drops the version filter, so rows from all versions compete and
            // the newest time comes first.
            if (compVersionId >= 0)
            {
                sql += " and s." + CfsTableFieldConst.CCS_CCCS_ID + " = :ver";
                parameters.Add(DaoQuery.Param("ver", compVersionId));
            }
            // The descending time order puts the latest row first for QueryOne. TaskId and
            // DataArea are copied from the arguments, not read from the row.
            return DaoQuery.QueryOne(sql + " order by s." + CfsTableFieldConst.CCS_CCCS_TIME + " desc", r => new CompCldStatus
            {
                Cccs_Id = DaoQuery.Int(r, CfsTableFieldConst.CCS_CCCS_ID),
                DWZDM = DaoQuery.Str(r, CfsTableFieldConst.CCS_DWZDM),
                Ccct_Curperiod = DaoQuery.Str(r, CfsTableFieldConst.CCS_CCCT_CURPERIOD),
                Ccct_Calcstatus = DaoQuery.Int(r, CfsTableFieldConst.CCS_CCCT_CALCSTATUS),
                Ccct_Cldstatus = DaoQuery.Int(r, CfsTableFieldConst.CCS_CCCT_CLDSTATUS),
                Ccct_Cctstatus = DaoQuery.Int(r, CfsTableFieldConst.CCS_CCCT_CCTSTATUS),
                UKEY = DaoQuery.Int(r, CfsTableFieldConst.CCS_UKEY),
                Cccs_Time = DaoQuery.Date(r, CfsTableFieldConst.CCS_CCCS_TIME),
                Cccs_Rules = DaoQuery.Str(r, CfsTableFieldConst.CCS_CCCS_RULES),
                UserName = DaoQuery.Str(r, "UTITLE"),
                TaskId = taskId,
                DataArea = dataArea
            }, parameters.ToArray());
        }

        /// <summary>
        /// 其他单位的数据：报表 formId 的可合并表（CFS_CldTableList 中该报表的表）中，该时期其他单位以
        /// entityCode 为对方单位的行（本方、对方单位的代码与名称，交易金额，描述）；读报表数据，受授权检查
        /// </summary>
        public DataTable GetOtherCompanyData(IContext context, int taskId, string period, string dataAreaCode, int formId, string entityCode)
        {
            DefaultDataAccessProvider.NewSimpleAccess(context);
            DataTable data = new DataTable("OtherCompanyData");
            // The column order is source name, source code, destination name, destination code and
            // description, then money as decimal. The Rows.Add call below must use the same order.
            foreach (string column in new[] { "SRCCOMPNAME", CfsTableFieldConst.CCT_CCCT_SRCCOMP, "DSTCOMPNAME", CfsTableFieldConst.CCT_CCCT_DSTCOMP, CfsTableFieldConst.CCT_CCCT_DESC })
            {
                data.Columns.Add(column, typeof(string));
            }
            data.Columns.Add(CfsTableFieldConst.CCT_CCCT_MONEY, typeof(decimal));
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            query.EntityView = manager.GetEntityViewRuntimeController().GetDefaultEntityViewByTable(manager.GetRuntimeController().QueryTableDefineByCode("DW").ID);
            query.FilterRowByAuthority = false;
            query.QueryVersionDate = DateTime.Now;
            IEntityTable units = query.ExecuteQuery(context);
            // An unknown unit falls back to its code, and a null code gives null.
            Func<string, string> name = code =>
            {
                IDataRow unit = code == null ? null : units.FindByEntityKey(code);
                return unit == null ? code : unit.RowCaption;
            };
            // Every table listed for the form is read, de-duplicated by id.
            List<int> tables = DaoQuery.Query("select " + CfsTableFieldConst.CTL_TD_ID + " from " + CfsTableFieldConst.CldTableListTableName + " where " +
                CfsTableFieldConst.CTL_FM_ID + " = :form", r => DaoQuery.Int(r, CfsTableFieldConst.CTL_TD_ID), DaoQuery.Param("form", formId));
            foreach (int tableId in tables.Distinct())
            {
                string table = manager.GetRuntimeController().QueryTableDefine(tableId).Code;
                // Only rows filed by another company that name entityCode as the destination are
                // read. Rows the company filed itself are excluded by the DWZDM condition.
                foreach (object[] row in DaoQuery.Query("select * from " + table + " where " + CfsTableFieldConst.CCT_SQ + " = :period and " + CfsTableFieldConst.CCT_CCCT_DSTCOMP +
                    " = :dw and " + CfsTableFieldConst.CCT_DWZDM + " <> :dw order by " + CfsTableFieldConst.CCT_CCCT_ORDER, r => new object[]
                    {
                        DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_SRCCOMP), DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_DSTCOMP),
                        DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_DESC), (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.CCT_CCCT_MONEY)
                    }, DaoQuery.Param("period", period), DaoQuery.Param("dw", entityCode)))
                {
                    // Each fetched array holds source code, destination code, description and
                    // money. Here it is expanded with names looked up from the unit view.
                    data.Rows.Add(name((string)row[0]), row[0], name((string)row[1]), row[1], row[2], row[3]);
                }
            }
            return data;
        }

        /// <summary>
        /// 单位在任务该时期的数据是否已上报（053 的数据状态）
        /// </summary>
        public bool GetEntityDataState(int taskId, string period, string entityId)
        {
            // The third argument is passed as an empty string, and the answer comes entirely from
            // the upload manager.
            return CaltaFen.ROL.DataState.DataUploadManager.Instance.EntityUploaded(taskId, period, string.Empty, entityId);
        }
    }
}
