/*
 * Exposes manual calculation and completion operations to the client as static methods, each
 * forwarding to one IManualCalcOpProvider obtained from Proxy.GetInstance on first use and reused
 * afterwards. The static constructor copies the current login user name, password and server URL
 * into static properties before any member runs. Most methods pass their arguments straight
 * through, though several reorder them to match the provider's parameter order. Login instead goes
 * through Proxy directly and returns its result.
 */
namespace CaltaFen.ROL.Client.CFS.Task.Web_References
{
    using System.Data;
    using System.Collections.Generic;

    using CaltaFen.ROL.CFS.Service.Entities;
    using CaltaFen.ROL.CFS.Service.Company;
    using CaltaFen.ROL.CFS.Service.Interfaces;
    using CaltaFen.ROL.Client.WinMain.Common;
    using CaltaFen.ROL.Communicate;

    public class ManualCalcServiceNew
    {
        /// <summary>
        /// Cached provider, filled on the first read of Provider and kept for the life of the
        /// process.
        /// </summary>
        private static IManualCalcOpProvider _provider;

        public static string UserName
        {
            get;
            set;
        }

        public static string WebServiceUrl
        {
            get;
            set;
        }

        public static string Password
        {
            get;
            set;
        }

        /// <summary>
        /// Lazily creates the provider on first access, so no proxy is requested until some
        /// operation is actually called.
        /// </summary>
        private static IManualCalcOpProvider Provider
        {
            get
            {
                if (_provider == null)
                {
                    _provider = Proxy.GetInstance<IManualCalcOpProvider>();
                }
                return _provider;
            }
        }

        /// <summary>
        /// Runs once, before the first use of any static member, so UserName, WebServiceUrl and
        /// Password start with the current login info; the setters can replace them later.
        /// </summary>
        static ManualCalcServiceNew()
        {
            string stUserName;
            string stPassword;
            string stServerUrl;
            LoginInfoMgr.GetCurInfo(out stUserName, out stPassword, out stServerUrl);
            UserName = stUserName;
            WebServiceUrl = stServerUrl;
            Password = stPassword;
        }


        public static CFSRuleGroup[] GetRuleList(int cldSysInfoId)
        {
            CFSRuleGroup[] cfsRules = Provider.GetRuleGroups(cldSysInfoId);
            return cfsRules;
        }
        public static bool CanOperaor()
        {
            return Provider.IsCanCalc();
        }
        public static CldProject[] GetCompanyVersions(int taskId, string period)
        {
            CldProject[] cldProjects = Provider.GetCompanyVersions(taskId, period);
            return cldProjects;
        }
        public static CldSystem GetSysIdByTaskAndPeriod(int taskId, string period, string dataAreaCode)
        {
            CldSystem cldSys = Provider.GetSysIdByTaskAndPeriod(taskId, period, dataAreaCode);
            return cldSys;
        }
        /// <summary>
        /// Makes the same provider call as GetCompanys, with parentCompanyId passed in the last
        /// position, where GetCompanys passes its entityCode.
        /// </summary>
        public static CldCompanyModel[] GetDefaultCompanyTree(string parentCompanyId, int taskId, string period, string dataAreaCode, int compVersion)
        {
            CldCompanyModel[] cldCompany = Provider.GetCompanys(taskId, period, dataAreaCode, compVersion, parentCompanyId);
            return cldCompany;
        }


        public static CalcRtInfo[] GetCalcuInfos()
        {
            CalcRtInfo[] cri = Provider.GetCalculateInfo();
            return cri;
        }
        /// <summary>
        /// The provider receives a new empty List&lt;int&gt; between ruleGroupIds and taskId;
        /// cldCompId is passed after dataareacode, and calcAgain comes last.
        /// </summary>
        public static void RunCalculate(string cldCompId, List<string> cldParCompIds, int cldSysId, string period, string dataareacode, List<int> ruleGroupIds, int taskId, int companyVersionId, bool calcAgain)
        {
            Provider.ManualCalculate(cldSysId, ruleGroupIds, new List<int>(), taskId, period, dataareacode, cldCompId, companyVersionId,calcAgain);
        }

        public static void CancelCalculate(string dwzdm, string period, int taskId, string dataAreaCode)
        {
            Provider.CancelManualCalculate(dwzdm, period, taskId, dataAreaCode);
        }
        /// <summary>
        /// Every argument is forwarded in the same order it is received, so the flags and lists
        /// keep their positions.
        /// </summary>
        public static void RunCompletedCalc(int taskId, string period, string dataAreaCode, int versionId,CldCompanyModel cldCompanyModel,List<string> cldparsIds,bool formulaCalc,bool gatherNode,bool isBackWriteSegmentData,List<string> segmentIdList,List<int> ruleGroupList)
        {
            Provider.ManualCompleted(taskId, period, dataAreaCode, versionId, cldCompanyModel, cldparsIds, formulaCalc, gatherNode, isBackWriteSegmentData, segmentIdList, ruleGroupList);
        }
        public static void CancelCompleteCalc(string dwzdm, string period, int taskId, string dataAreaCode)
        {
            Provider.CancelManualCompleted(dwzdm, period, taskId, dataAreaCode);
        }
        public static CalcRtInfo[] GetCalcCompletedInfos()
        {
            CalcRtInfo[] cri = Provider.GetCompleteCalcInfo();
            return cri;
        }
        /// <summary>
        /// Reorders the arguments for the provider, putting dwzdm first and companyVersionId third,
        /// after period.
        /// </summary>
        public static CompCldStatus GetCalcStatus(int companyVersionId, string period, string dwzdm, int taskId, string dataArea)
        {
             return Provider.GetCompCldStatus(dwzdm, period, companyVersionId, taskId, dataArea);
        }

        /// <summary>
        /// Calls Proxy.Login directly rather than going through the cached provider, and returns
        /// the Result of that call.
        /// </summary>
        public static bool Login(string username, string pwd, string serverUrl)
        {
            return Proxy.Login(username, pwd, serverUrl).Result;
        }
        /// <summary>
        /// formId and entityId come first here but go last in the provider call, after taskId,
        /// period and dataAreaCode.
        /// </summary>
        public static DataTable GetOtherCompanyData(int formId, string entityId, int taskId, string period, string dataAreaCode)
        {
            return Provider.GetOtherCompanyData(taskId, period, dataAreaCode, formId, entityId);
        }

        /// <summary>
        /// Forwards the arguments in their original order; entityList lists the entities whose
        /// status is requested.
        /// </summary>
        public static CompCldStatus[] GetCompanyCldStatus(string period, int compVersionId, List<string> entityList, int taskid, string dataArea)
        {
            return Provider.GetCompanyStatus(
                period,
                compVersionId,
                entityList,taskid, dataArea);
        }
        public static CldCompanyModel[] GetCompanys(int taskId, string period, string dataAreaCode, int compVersion, string entityCode)
        {
            return Provider.GetCompanys(taskId, period, dataAreaCode, compVersion, entityCode);
        }

        public static bool GetEntityDataState(int taskId, string period, string entityId)
        {
            return Provider.GetEntityDataState(taskId, period, entityId);
        }

        /// <summary>
        /// entityCode is the last parameter here but the first argument passed to the provider.
        /// </summary>
        public static CfsCompany GetCompanyByEntityCode(int taskId, string period, string dataAreaCode, int compVersion, string entityCode)
        {
            return Provider.GetCompanyByEntityCode(entityCode, taskId, period, dataAreaCode, compVersion);
        }
    }
}
