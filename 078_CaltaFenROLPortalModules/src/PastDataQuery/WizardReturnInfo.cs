/*
 * Two result holders for wizard outcomes; every property has a private setter and is filled once
 * by the constructor. WizardReturnInfo carries entity keys, form ids and a choice flag.
 * WizardFinanceReturnInfo carries entity keys and form ids plus a formula scheme, two flags, and
 * start and end bounds for accounts and dates.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class WizardReturnInfo
    {
        /// <summary>
        /// 实体keys
        /// </summary>
        public string[] EntityKeys { get; private set; }
        /// <summary>
        /// 表样Ids
        /// </summary>
        public string[] FormIds { get; private set; }
        /// <summary>
        /// 是否选为不负参数计算
        /// </summary>
        public bool IsChoose { get; private set; }
        /// <summary>
        /// The arrays are stored as given, not copied.
        /// </summary>
        public WizardReturnInfo(string[] entityKeys, string[] formIds,bool isChoose)
        {
            this.EntityKeys = entityKeys;
            this.FormIds = formIds;
            this.IsChoose = isChoose;
        }
    }

    public class WizardFinanceReturnInfo
    {
         /// <summary>
        /// 实体keys
        /// </summary>
        public string[] EntityKeys { get; private set; }
        /// <summary>
        /// 表样Ids
        /// </summary>
        public string[] FormIds { get; private set; }
        /// <summary>
        /// 方案定义
        /// </summary>
        public FormulaSchemeDefine FinanceScheme { get; private set; }
        /// <summary>
        /// 检查是否为容器
        /// </summary>
        public bool ContainerDoc{ get; private set; }
        /// <summary>
        /// 检查是否为借出单位
        /// </summary>
        public bool BestrowData { get; private set; }

        /// <summary>
        /// Account and date bounds are kept as raw strings; nothing here parses them or checks
        /// their order.
        /// </summary>
        public string StartAccount { get; private set; }
        public string EndAccount { get; private set; }
        public string StartDateTime { get; private set; }
        public string EndDateTime { get; private set; }

        /// <summary>
        /// Parameters map one to one onto properties in order; containDoc becomes ContainerDoc and
        /// formulaSchemeDefine becomes FinanceScheme.
        /// </summary>
        public WizardFinanceReturnInfo(string[] entityKeys, string[] formIds, FormulaSchemeDefine formulaSchemeDefine, bool containDoc, bool bestrowData,
            string startAccount, string endAccount, string startDateTime, string endDateTime)
        {
            this.EntityKeys = entityKeys;
            this.FormIds = formIds;
            this.FinanceScheme = formulaSchemeDefine;
            this.ContainerDoc = containDoc;
            this.BestrowData = bestrowData;
            this.StartAccount = startAccount;
            this.EndAccount = endAccount;
            this.StartDateTime = startDateTime;
            this.EndDateTime = endDateTime;
        }
    }
}
