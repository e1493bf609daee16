using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// This is marked serializable so it can be passed between servers or processes. Every property
    /// type must stay serializable.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 初始化同步参数类
    /// </summary>
    public class SynchManualPara
    {
        #region 构造函数
        /// <summary>
        /// 初始化同步参数的构造函数
        /// </summary>
        public SynchManualPara()
        {
        }
        #endregion

        #region 属性
        /// <summary>
        ///任务Id
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 历史同步号在备份方案中所做的时期
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// 时期模式，是否支持历史同步以方便界面扩展
        /// </summary>
        public int PeriodMode { get; set; }

        /// <summary>
        /// 区划过滤条件带区划
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 设置或获取链表实体的Id
        /// </summary>
        public List<string> EntityIds { get; set; }

        /// <summary>
        /// 设置或获取链表实体跳过节点的Id
        /// </summary>
        public List<string> RootEntityKeys { get; set; }

        /// <summary>
        /// 设置或获取报表的Id
        /// </summary>
        public List<int> FormIds { get; set; }

        /// <summary>
        /// 设置或获取方案的Id
        /// </summary>
        public List<string> SynchemIDS { get; set; }

        /// <summary>
        /// 设置或获取给老的手动同步测试代码用的
        /// </summary>
        public long SynTime { get; set; }

        /// <summary>
        /// 设置或获取给老的手动同步测试代码用的
        /// </summary>
        public long LastSynTime { get; set; }

        /// <summary>
        /// 设置或获取同步模式Push or Pull
        /// </summary>
        public SynchMode SynMode { get; set; }

        /// <summary>
        /// 设置或获取同步类型 Data or Paramter or block
        /// </summary>
        public SynchType SynType { get; set; }

        /// <summary>
        /// 是否增量同步
        /// </summary>
        public bool Increment { get; set; }

        /// <summary>
        /// 同步数据源
        /// </summary>
        public SynchSource SynSource { get; set; }

        /// <summary>
        /// 操作人Id
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// 同步过程错误消息汇总
        /// </summary>
        public string ErrorInfo { get; set; }

        /// <summary>
        /// 同步发起服务器
        /// </summary>
        public String RequestServer { get; set; }

        /// <summary>
        /// 同步目标服务器
        /// </summary>
        public string ObjectServer { get; set; }

        /// <summary>
        /// 同步文件名
        /// </summary>
        public string SynFileName { get; set; }

        /// <summary>
        /// 多个服务器
        /// </summary>
        public string GroupServerCodeStr { get; set; }
        #endregion
    }
}
