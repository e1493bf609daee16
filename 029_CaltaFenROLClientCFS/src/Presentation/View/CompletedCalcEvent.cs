using System;
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Company;

namespace CaltaFen.ROL.Client.CFS.Presentation.View
{
    /// <summary>
    /// 完成合并的请求：RunCalc 为 true 时运行，为 false 时取消
    /// </summary>
    public class CompletedCalcEvent : EventArgs
    {
        public bool RunCalc { get; set; }

        public int TaskId { get; set; }

        public string Period { get; set; }

        /// <summary>
        /// 数据区编号
        /// </summary>
        public string DataAreaId { get; set; }

        /// <summary>
        /// 单位版本Id
        /// </summary>
        public int CmpVersionId { get; set; }

        /// <summary>
        /// 合并单位
        /// </summary>
        public CldCompanyModel CldComp { get; set; }

        /// <summary>
        /// 参与合并的单位代码
        /// </summary>
        public List<string> CldParCompIds { get; set; }

        /// <summary>
        /// 是否运算公式
        /// </summary>
        public bool Calc { get; set; }

        /// <summary>
        /// 是否节点汇总
        /// </summary>
        public bool Gather { get; set; }

        /// <summary>
        /// 是否回写分部数据
        /// </summary>
        public bool IsBackWriteSegmentData { get; set; }

        public List<string> SegmentIdList { get; set; }

        public List<int> RuleGroupList { get; set; }
    }
}
