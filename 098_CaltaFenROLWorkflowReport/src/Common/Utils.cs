/*
 * Builds portal URLs that open a data-input tab, and maps workflow data-state transitions to
 * numeric action ids. The URL methods search the loaded portal definition for tabs holding a
 * DataInput module. They prefer a tab whose module parameters match the given task id and period,
 * and otherwise fall back to the first DataInput tab. With no such tab, only the bare page name is
 * returned. TranslateRolDataStateToActionId reads the current application context and picks one of
 * two code tables, depending on whether final-accounts business is active.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataState;
using Portal;
using Portal.API;
using com.miletra.authority.organization;
using com.miletra.authority.control;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UserService;
using com.miletra.authority.privilege.operationlog;
using CaltaFen.ROL.DataAccess;
using com.miletra.dna.workflow;
using com.miletra.dna.core;
using com.miletra.authority;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Workflow.Report.Common
{
    public static class Utils
    {
        /// <summary>
        /// Returns "Default.aspx?TabRef=&lt;ref&gt;" for the first DataInput tab, or just
        /// "Default.aspx" (no leading slash) when none is found; task and period play no part.
        /// </summary>
        public static string GetDataInputRUL()
        {
            string url = "Default.aspx";
            string tabRef = PortalDefinition.Load().FindTabRefByModuleType("DataInput");
            if (!string.IsNullOrEmpty(tabRef))
            {
                url += "?TabRef=" + tabRef;
            }
            return url;
        }

        #region ---获取数据录入页面地址
        /// <summary>
        /// Marked obsolete with the error flag set, so any call to this overload fails to compile;
        /// the context-aware GetDataInputUrl below runs a similar search.
        /// </summary>
        [Obsolete("该方法的判断逻辑存在问题，应该摒弃。", true)]
        public static string GetDataInputRUL(int taskId, string period)
        {
            string url = "Default.aspx";
            string tabRef = null;

            //找到taskId和period都相同的Tab
            foreach (PortalDefinition.Tab tab in PortalDefinition.AllTab)
            {
                foreach (PortalDefinition.Module module in tab.modules)
                {
                    if (module.type == "DataInput")
                    {
                        bool isTaskIdMatch = taskId > 0, isPeriodMatch = !string.IsNullOrEmpty(period);

                        List<ModulePara> modulePara = global::Portal.API.Module.GetModuleParas(tab.reference, module.reference);
                        foreach (ModulePara mp in modulePara)
                        {
                            if (mp.name == "TaskId" && mp.value == taskId.ToString()) isTaskIdMatch = true;
                            if (mp.name == "Period" && mp.value == period) isPeriodMatch = true;

                            if (isTaskIdMatch)
                            {
                                if (isPeriodMatch)
                                {
                                    tabRef = tab.reference;
                                    break;
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(tabRef))
                    {
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(tabRef))
                {
                    break;
                }
            }
            //如果没找到，则打开第一个DataInput的Tab
            if (string.IsNullOrEmpty(tabRef))
            {
                tabRef = PortalDefinition.Load().FindTabRefByModuleType("DataInput");
            }

            if (!string.IsNullOrEmpty(tabRef))
            {
                url += "?TabRef=" + tabRef;
            }
            return url;
        }

        /// <summary>
        /// Returns "/Default.aspx?TabRef=&lt;ref&gt;" for a DataInput tab with a module that
        /// carries both TaskId equal to taskId as a string and Period equal to period. Example:
        /// taskId 7 and period "P1" match a module with TaskId="7" and Period="P1", but not one
        /// that has only TaskId="7". When context is null, no permission check is made.
        /// </summary>
        public static string GetDataInputUrl(IContext context, int taskId, string period)
        {
            string tabRef = null;

            var tabs = PortalDefinition.Load().FindAllTabByModuleType("DataInput");
            //找到taskId和period都相同的Tab
            foreach (PortalDefinition.Tab tab in tabs)
            {
                // A non-positive task id or an empty period ends the search before any tab is
                // examined, which leads straight to the first-DataInput-tab fallback.
                if (taskId <= 0 || string.IsNullOrEmpty(period))
                {
                    break;
                }
                // Tabs whose resource key the current ROL context cannot act on (operation 0 in
                // the Code category) are skipped; the fallback below does not apply this check.
                if (context != null &&
                    !context.GetRolContext().CanAct(PortalResourceCategory.Code, tab.ResKey, 0))
                {
                    continue;
                }
                foreach (PortalDefinition.Module module in tab.modules)
                {
                    // Both flags reset for each module, so TaskId and Period must appear on the
                    // same module rather than on two modules of one tab.
                    bool isTaskIdMatch = false, isPeriodMatch = false;
                    List<ModulePara> modulePara = global::Portal.API.Module.GetModuleParas(tab.reference, module.reference);
                    foreach (ModulePara mp in modulePara)
                    {
                        if (mp.name == "TaskId" && mp.value == taskId.ToString()) isTaskIdMatch = true;
                        if (mp.name == "Period" && mp.value == period) isPeriodMatch = true;

                        if (isTaskIdMatch)
                        {
                            if (isPeriodMatch)
                            {
                                tabRef = tab.reference;
                                break;
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(tabRef))
                    {
                        break;
                    }
                }
            }
            //如果没找到，则打开第一个DataInput的Tab
            if (string.IsNullOrEmpty(tabRef))
            {
                tabRef = PortalDefinition.Load().FindTabRefByModuleType("DataInput");
            }

            // Unlike the parameterless overload, this path starts with a slash.
            string url = "/Default.aspx";
            if (!string.IsNullOrEmpty(tabRef))
            {
                url += "?TabRef=" + tabRef;
            }
            return url;
        }
        #endregion

        #region ---将RolDataState转换成对应的ActionID用于做上级审核状态的判断处理
        /// <summary>
        /// Needs AppUtils.CurrentContext with a ROL context whose script cache casts to
        /// IScriptManager. Final-accounts codes apply only when a script instance exists and the
        /// final-accounts service reports final-accounts business. Example: ReportedToUnReported
        /// gives 102 in final-accounts mode, while UnReportedToReported gives 102 in normal mode,
        /// so the mode decides what a number means. Any other state throws WorkflowException.
        /// </summary>
        public static int TranslateRolDataStateToActionId(RolDataState rolDataState)
        {
            var context = AppUtils.CurrentContext;
            var rolContext = context.GetRolContext();
            CaltaFen.Framework.ROLInstance rcw = rolContext.Instance;
            IScriptManager scs = (IScriptManager)rcw.ScriptCache;
            var obj = scs.GetScriptInstance(context, 0, "");

            if (obj != null && FinalAccountsFactory.GetServiceForFinalAccounts().IsFinalAccountBusiness())//是决算审核时
            {
                switch (rolDataState)
                {
                    case RolDataState.UnReportedToReported: return 101;
                    case RolDataState.ApprovedToReported: return 104;
                    case RolDataState.ReportedToUnReported: return 102;
                    default: throw new WorkflowException("不能实现的该状态的转换");
                }
            }
            else
            {
                switch (rolDataState)//非决算审核时
                {
                    case RolDataState.UnReportedToReported: return 102;
                    case RolDataState.ApprovedToReported: return 105;
                    case RolDataState.ReportedToUnReported: return 103;
                    default: throw new WorkflowException("不能实现的该状态的转换");

                }
            }
        }
        #endregion
    }
}
