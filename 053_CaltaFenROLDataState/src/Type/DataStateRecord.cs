using System;
using CaltaFen.ROL.DataState.Type;

namespace CaltaFen.ROL.DataState.Type
{
    /// <summary>
    /// 报表填报状态的记录。
    /// 使用规则：
    /// 1、使用任务编号和实体关键字定位一个特定的实体视图视角，即此字段标识了实体视图的数据的来源。
    /// 2、当实体关键字为空时，此结构描述的是此任务任务全部实体的填报状态的汇总。
    /// 3、当表单编号为0且实体关键字不为空时，此结构描述的是此任务任务全部表单的填报状态的汇总。
    /// 4、当表单编号不为空且不为0，实体关键字不为空时，此结构描述的是一张特定表单的填报状态。
    /// </summary>
    public class DataStateRecord
    {
        /// <summary>
        /// 任务编号。
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 实体编码。
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 时期。
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 数据区域的编码。
        /// </summary>
        public string DataAreaCode { get; set; }

        /// <summary>
        /// 表单编号。
        /// </summary>
        public int FormId { get; set; }

        /// <summary>
        /// 数据的填报状态。
        /// </summary>
        public RolDataState DataState { get; set; }

        /// <summary>
        /// 填报状态的记录备注。
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 上次操作的完成时间。
        /// </summary>
        public DateTime OperateTime { get; set; }

        /// <summary>
        /// 检查表公式审核状态
        /// </summary>
        public CaltaFen.ROL.DataState.CheckState CheckState { get; set; }

        /// <summary>
        /// 组织机构代码
        /// </summary>
        public string GroupTag { set; get; }

        /// <summary>
        /// 填报人
        /// </summary>
        public string UserName { set; get; }
    }
}
