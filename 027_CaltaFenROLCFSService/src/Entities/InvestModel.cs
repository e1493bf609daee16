using System;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 投资类信息引用来源表实体类
    /// </summary>
	[Serializable]
    public class InvestModel
    {
        /// <summary>
        /// Same key fields as InvestCldModel, with DWZDM and SQ kept as opaque strings.
        /// </summary>
        public string DWZDM { get; set; }
        public string SQ { get; set; }
        /// <summary>
        /// 抵销对象_被投资单位
        /// </summary>
        public string Cict_Dstcomp { get; set; }
        /// <summary>
        /// 抵销来源_投资单位
        /// </summary>
        public string Cict_Srccomp { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public int Cict_Id { get; set; }
    }
}
