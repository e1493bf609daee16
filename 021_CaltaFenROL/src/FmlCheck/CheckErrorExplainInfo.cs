/*
 * Records an explanation a user attached to a check error. It notes which entity, data key,
 * formula and wildcard number the explanation belongs to, plus the text, the time it was added and
 * the user code. All values are fixed at construction.
 */
using System;

namespace CaltaFen.ROL.FmlCheck
{
    public class CheckErrorExplainInfo : ICheckErrorExplain
    {
        public CheckErrorExplainInfo(string dataKeyInfo, int formulaId, string errorDesc, string entityKey, string wildcardNumInfo, DateTime addTime, string userCode)
        {
            this.ErrorDesc = errorDesc;
            this.DataKeyInfo = dataKeyInfo;
            this.FormulaId = formulaId;
            this.EntityKey = entityKey;
            // A null or empty wildcard number becomes "0", the same default the error classes in
            // this namespace use, so the value never reads as null or empty.
            this.WildcardNumInfo = string.IsNullOrEmpty(wildcardNumInfo) ? "0" : wildcardNumInfo;
            this.UserCode = userCode;
            this.AddTime = addTime;
        }

        /// <summary>
        /// 实体,可为空
        /// </summary>
        public string EntityKey { get; private set; }

        /// <summary>
        /// 错误的类,可为空
        /// </summary>
        public string DataKeyInfo { get; private set; }

        /// <summary>
        /// 错误的公式,可为空
        /// </summary>
        public int FormulaId { get; private set; }
        /// <summary>
        /// 错误的解释
        /// </summary>
        public string ErrorDesc { get; private set; }

        public string WildcardNumInfo { get; private set; }

        public DateTime AddTime { get; private set; }

        public string UserCode { get; private set; }
    }
}
