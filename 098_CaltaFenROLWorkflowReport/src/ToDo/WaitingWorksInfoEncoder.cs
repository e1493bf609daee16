/*
 * Builds the works string of a waiting work item from settable properties, in the positions
 * WaitingWorksInfoDecoder reads back; ToString is the whole encoding.
 */
using System;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
    /// <summary>
    /// 把一项待办工作编为 works 参数串：任务;时期;数据区;单位;表单;流程;版本;节点;视图，
    /// 与待办面板所写的次序相同，由 WaitingWorksInfoDecoder 读回。
    /// </summary>
    [Serializable]
    public class WaitingWorksInfoEncoder
    {
        public int TaskId { get; set; }

        public string Period { get; set; }

        public string DataAreaCode { get; set; }

        public string Unit { get; set; }

        public int FormId { get; set; }

        public int ViewId { get; set; }

        /// <summary>
        /// No field may contain ';', because the decoder splits on it and the later positions would
        /// shift.
        /// </summary>
        public override string ToString()
        {
            // 流程、版本、节点三项留空：由此打开的数据不指向某个流程节点
            return string.Format("{0};{1};{2};{3};{4};;;;{5}", TaskId, Period, DataAreaCode, Unit, FormId, ViewId);
        }
    }
}
