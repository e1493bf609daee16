using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// This is a struct, so each assignment or call copies it. The copy still shares the RuleId
    /// dictionary and the CldTableId list with the original, so changing them through one copy
    /// shows in every copy. In a default instance both are null and every string field is null.
    /// </summary>
    public struct CalculateParam
    {
        /// <summary>
        /// 报表体系Id
        /// </summary>
        public int CldSysId;
        /// <summary>
        /// 默认持股利用方式
        /// </summary>
        public CttMarginOption DefaultSiCttType;
        /// <summary>
        /// 时期
        /// </summary>
        public string Period;
        /// <summary>
        /// 规则Id
        /// </summary>
        public Dictionary<CFSRuleGroup, List<int>> RuleId;
        /// <summary>
        /// 数据体系编码
        /// </summary>
        public string DataAreaCode;
        /// <summary>
        /// 合并表Id
        /// </summary>
        public List<int> CldTableId;
        /// <summary>
        /// 合并公司ID
        /// </summary>
        public string CldCompId;
        /// <summary>
        /// 任务Id
        /// </summary>
        public int TaskId;
        /// <summary>
        /// SessionID
        /// </summary>
        public string SessionId;
        /// <summary>
        /// 重新计算
        /// </summary>
        public bool CalcAgain;
        ///<summary>
        /// 版本号
        ///</summary>
        public int VerionId;
        /// <summary>
        /// 操作人员
        /// </summary>
        public string UserName;
    }
}
