using System;

using CaltaFen.ROL.CFS.Service.Common;


namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 分部报表明细
    /// </summary>
    [System.Serializable]
    public class SegmentReportDetail
    {
        /// <summary>
        /// Despite its name, Space is the ':' separator used in Segment.
        /// </summary>
        public const char Space = ':';

        public int Id { get; set; }

        public int SegmentReportId { get; set; }

        public string SubjectCode { get; set; }
        /// <summary>
        /// 分部  1-10 多个用：号分割
        /// </summary>
        public string Segment { get; set; }
        /// <summary>
        /// 指标
        /// </summary>
        public int Field { get; set; }

        /// <summary>
        /// 显示方法 （余额方向、余额金额、本期发生额、本期发生额方向）
        /// </summary>
        public ShowType ShowType { get; set; }

        /// <summary>
        /// 余额显示位置
        /// </summary>
        public ShowPosition ShowPosition { get; set; }

        public int ManuscriptStyleId { get; set; }                  //稿件样式
    }
}
