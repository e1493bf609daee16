using System;

using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// CldCompanyStatus
    /// </summary>
    [Serializable]
    public partial class CompCldStatus
    {

        /// <summary>
        /// Per-company, per-period status row. The three status ints share one convention: -1
        /// failed, 0 not run, 2 pending, 1 done.
        /// </summary>
        public int Cccs_Id { get; set; }

        /// <summary>
        /// 单位代码
        /// </summary>
        public string DWZDM { get; set; }

        /// <summary>
        /// 会计期间
        /// </summary>
        public string Ccct_Curperiod { get; set; }

        /// <summary>
        /// 当前计算状态
        /// -1 计算失败
        /// 0 未计算
        /// 2 正在待计算状态
        /// 1 计算成
        /// </summary>
        public int Ccct_Calcstatus { get; set; }

        /// <summary>
        /// 当前对冲状态
        /// -1 对冲失败
        /// 0 未对冲
        /// 2 正处于待对冲状态
        /// 1 对冲成功
        /// </summary>
        public int Ccct_Cldstatus { get; set; }

        /// <summary>
        /// 当前合同状态
        /// -1 取得合同失败
        /// 0 未取得合同
        /// 2 正在待取得合同执行
        /// 1 合同
        /// </summary>
        public int Ccct_Cctstatus { get; set; }


        /// <summary>
        /// 客户端的唯一标识
        /// </summary>
        public int UKEY { get; set; }

        /// <summary>
        /// 创建时间/最后修改时间
        /// </summary>
        public DateTime Cccs_Time { get; set; }

        /// <summary>
        /// 合同计算规则
        /// </summary>
        public string Cccs_Rules { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// TaskId and DataArea scope this status to one task and data area, in addition to DWZDM
        /// and the period.
        /// </summary>
        public int TaskId { get; set; }
        public string DataArea { get; set; }
    }
}
