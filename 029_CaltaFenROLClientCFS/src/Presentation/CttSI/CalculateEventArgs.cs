/*
 * Carries a calculate or cancel request from the view. ManualCttPresenter.ViewCalculate passes
 * every field except CldSysId-free cancels to RunCalculate; a cancel uses only CldCompId, Period,
 * TaskId and DataAreaCode.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Client.CFS.Presentation.CttSI
{
    public class CalculateEventArgs : EventArgs
    {
        public int TaskId { get; set; }
        public string Period { get; set; }
        public int CldSysId { get; set; }
        public List<int> RuleGroupIds { get; set; }
        public string CldCompId { get; set; }
        public List<string> CldParCompIds { get; set; }
        public int CompanyVersionId { get; set; }
        public bool CalculateFlag { get; set; }//false为取消计算，true为执行计算
        public bool CalcAgain { get; set; }
        public string DataAreaCode { get; set; }
    }
}
