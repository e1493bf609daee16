/*
 * Describes a financial-data extraction engine as settable context properties plus operations that
 * act on that target. Extraction, CalcBeforeOrAfterExtract and SaveReportData take the same log
 * list by reference, so one log can gather entries across a run, and an implementation may also
 * replace the list itself.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CWExtractionInterface.Extraction
{
    /// <summary>
    /// 财务取数(EFDC)接口：从财务系统提取数据填入报表。实现随财务取数引擎一起安装，
    /// 由 ExtractionFactory 创建。
    /// </summary>
    public interface IExtraction
    {
        /// <summary>调用方的上下文，每次使用前重新设置。</summary>
        IContext ExtractionContext { get; set; }

        /// <summary>
        /// GetCwDataLinks and GetRelatedFormulas take task, period, area and unit as arguments; the
        /// other operations take none, leaving the target to these properties.
        /// </summary>
        int TaskId { get; set; }

        string Period { get; set; }

        string DataAreaCode { get; set; }

        /// <summary>单位代码</summary>
        string Entity { get; set; }

        /// <summary>单位名称</summary>
        string EntityTitle { get; set; }

        string IpAddress { get; set; }

        string ComputerName { get; set; }

        /// <summary>逐表取数并保存（否则全部表取完后一次保存）</summary>
        bool ExtractFormbyForm { get; set; }

        /// <summary>表单中由财务取数填入的数据链接。</summary>
        List<int> GetCwDataLinks(int taskId, string period, string dataAreaCode, string unit, int formId);

        /// <summary>数据链接的财务取数公式，没有时为 null。</summary>
        FormulaDefine GetRelatedFormulas(int taskId, string period, string dataAreaCode, string unit, int formId, int dataLinkId);

        /// <summary>按公式方案对所给表单取数，日志写入 logList；periodOption0..3 为四项账期控制项，不调整账期时为空串。</summary>
        bool Extraction(string[] formIds, FormulaSchemeDefine schemeDefine, bool containerDoc, ref List<string> logList,
            string periodOption0, string periodOption1, string periodOption2, string periodOption3);

        /// <summary>取数后或保存后的运算。</summary>
        void CalcBeforeOrAfterExtract(List<int> formIds, ref List<string> logList, ExtractCalcType calcType);

        /// <summary>保存取到的数据；isBestrowData 为真时覆盖已有数据。</summary>
        bool SaveReportData(ref List<string> logList, bool isBestrowData);
    }
}
