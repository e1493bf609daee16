using System.Collections.Generic;

using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// This is a struct, so each copy duplicates the scalars. CldCompanyModel, CldParsCompany,
    /// SegmentIdList and RuleGroupList are reference types, so copies share them. In a default
    /// instance the lists are null and both flags are false.
    /// </summary>
    public struct CompletedCalcParam
    {
        /// <summary>
        /// 报表体系Id
        /// </summary>
        public int SysId;

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId;

        /// <summary>
        /// 期间
        /// </summary>
        public string Period;

        /// <summary>
        /// 本级合并单位
        /// </summary>
        public CldCompanyModel CldCompanyModel;

        /// <summary>
        /// 子级合并单位(ID集合)
        /// </summary>
        public List<string> CldParsCompany;

        /// <summary>
        /// sessionID
        /// </summary>
        public string SessionId;

        /// <summary>
        /// 合并体系版本号
        /// </summary>
        public int CompVersionId;

        /// <summary>
        /// 资料区域Code
        /// </summary>
        public string DataAreaCode;

        /// <summary>
        /// 计算公式传递参数，倒推下级合并体系重新计算使用
        /// </summary>
        public bool FormulaCalc;

        /// <summary>
        /// 聚合节点标识
        /// </summary>
        public bool GatherNode;

        /// <summary>
        /// 更改人员
        /// </summary>
        public string UserName;

        /// <summary>
        /// 是否需要回写分部数据
        /// </summary>
        public bool IsBackWriteSegmentData;

        /// <summary>
        /// 分部ID集合
        /// </summary>
        public List<string> SegmentIdList;

        /// <summary>
        /// 指定规则组集合
        /// </summary>
        public List<int> RuleGroupList;
    }
}
