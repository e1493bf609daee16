using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务的拓展信息
    /// </summary>
    public class TaskExpandDefine
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get;set;}

        /// <summary>
        /// 数据文件后缀
        /// </summary>
        public string TaskFileFix { get;set;}

        /// <summary>
        /// 任务标识码
        /// </summary>
        public string TaskSign { get;set;}

        /// <summary>
        /// 方案分类的公式方案版本号"，当方案分类从属于多个任务时，这个属性非常重要
        /// </summary>
        public string ParaVersion { get;set;}

        /// <summary>
        /// 当前任务的单机版允许导出的分批的数量"
        /// </summary>
        public int SplitCount { get;set;}

        /// <summary>
        /// 版本号"
        /// </summary>
        public string ToolVerion { get;set;}

        /// <summary>
        /// 时段类型"
        /// </summary>
        public string PeriodStruct { get;set;}

        /// <summary>
        /// 时段类型存储的是树形的结构"
        /// </summary>
        public string PeriodType { get;set;}

        /// <summary>
        /// 保留暂时不用"
        /// </summary>
        public byte[] TaltalixData { get;set;}

        /// <summary>
        /// 二进制数据(XML)"
        /// </summary>
        public byte[] Data { get;set;}


        /// <summary>
        /// 服务器标识码"
        /// </summary>
        public string ServerCode { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get;set;}

    }
}
