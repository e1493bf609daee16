using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体表校核公共选项：核查表、参与核查的指标和原因视图
    /// </summary>
    [Serializable]
    public class EntityCheckUpPublic
    {
        /// <summary>
        /// 所属任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 核查表的表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 增加原因（系别）视图
        /// </summary>
        public EntityViewDefine XBYSEntityView { get; set; }

        /// <summary>
        /// 减少原因视图
        /// </summary>
        public EntityViewDefine JSYYEntityView { get; set; }

        /// <summary>
        /// 单位主代码指标
        /// </summary>
        public FieldDefine DWZDM { get; set; }

        /// <summary>
        /// 单位名称指标
        /// </summary>
        public FieldDefine DWMC { get; set; }

        /// <summary>
        /// 单位代码指标
        /// </summary>
        public FieldDefine DWDM { get; set; }

        /// <summary>
        /// 上年代码指标
        /// </summary>
        public FieldDefine SNDM { get; set; }

        /// <summary>
        /// 增减原因指标
        /// </summary>
        public FieldDefine XBYS { get; set; }

        /// <summary>
        /// 报表类型指标
        /// </summary>
        public FieldDefine BBLX { get; set; }

        /// <summary>
        /// 上年报表类型指标
        /// </summary>
        public FieldDefine LastYBBLX { get; set; }

        /// <summary>
        /// 核查行的过滤条件
        /// </summary>
        public string FilterCondition { get; set; }
    }
}
