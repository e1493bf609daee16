using System;

namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 操作类型
    /// </summary>
 [Serializable]
   public enum OperationType
    {
      
        /// <summary>
        /// Zero is the default of an unset field, so it marks an operation type that was never
        /// chosen.
        /// </summary>
        ot_Error = 0,
        ot_SetPoperty = 1,
        ot_CallMathod = 2,
    }
      /// <summary>
    /// 初始化控制器类的时间
    /// </summary>
    [Serializable]
   public enum InstanceTime
    {
        /// <summary>
        /// Zero marks an instance time that was never set.
        /// </summary>
        it_error = 0,
        /// <summary>
        /// 运行时
        /// </summary>
        it_Runtime = 1,
        /// <summary>
        /// 在实体设计期
        /// </summary>
        it_Designtime = 2,
        /// <summary>
        /// 设计期(同 it_Designtime)
        /// </summary>
        Design = it_Designtime,
        /// <summary>
        /// 运行期与设计期均可
        /// </summary>
        All = 3,
        /// <summary>
        /// 每次调用都新建控制器
        /// </summary>
        EveryTime = 4,
        /// <summary>
        /// 每次操作新建控制器(同 EveryTime)
        /// </summary>
        PerOperation = EveryTime,
        /// <summary>
        /// 每个会话一个控制器
        /// </summary>
        Session = 5,
        /// <summary>
        /// 每个会话一个控制器(同 Session)
        /// </summary>
        PerSession = Session,
        /// <summary>
        /// 由工厂创建
        /// </summary>
        Factory = 6,
        /// <summary>
        /// 由工厂创建(同 Factory)
        /// </summary>
        ByFactory = Factory,
        /// <summary>
        /// 由业务模型(BM)创建
        /// </summary>
        ByBM = 7,
        /// <summary>
        /// 单一实例,在整个环境中共用
        /// </summary>
        Instance = 8,
        /// <summary>
        /// 在整个环境中共用的实例(同 Instance)
        /// </summary>
        EnvirmentInstance = Instance
    }

    /// <summary>
    /// 可用的获取数据的通道
    /// </summary>
    [Serializable]
    public enum GetDataMode
    {
        /// <summary>
        /// Zero marks a mode that was never set; serialized values depend on these numbers staying
        /// fixed.
        /// </summary>
        gd_Error = 0,

        /// <summary>
        /// 通过远程访问
        /// </summary>
        gd_ByRemoting = 1,

        /// <summary>
        /// 通过Web服务
        /// </summary>
        gd_ByWebservice = 2,

        /// <summary>
        /// 直接访问数据库
        /// </summary>
        gd_ByDatabase = 3,

        /// <summary>
        /// 直接访问本地变量
        /// </summary>
        gd_ByMemory = 4

    }

    /// <summary>
    /// 实体缓存的使用规则
    /// </summary>
    [Serializable]
    public enum CacheRefreshRule
    {
        /// <summary>
        /// Zero marks a rule that was never set.
        /// </summary>
        cr_Error = 0,

        /// <summary>
        /// 从不刷新
        /// </summary>
        cr_Never = 1,

        /// <summary>
        /// 版本变化时刷新
        /// </summary>
        cr_VersionChange = 2,

        /// <summary>
        /// 手动刷新
        /// </summary>
        cr_ManualRefresh = 3

    }
}
