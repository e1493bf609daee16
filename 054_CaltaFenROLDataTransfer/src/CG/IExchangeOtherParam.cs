namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
    /// Internal, so the values are used only inside this assembly; DownLoad is 0 and UpLoad is 1.
    /// </summary>
    enum RequestTaskType
    {
        DownLoad,
        UpLoad
    }

    /// <summary>
    /// 接受其他参数的接口
    /// </summary>
    interface IExchangeOtherParam
    {
        /// <summary>
        /// 是否取出全库的数据
        /// </summary>
        bool IsGetAllEntity { get; }
        /// <summary>
        /// 是否取出全机构的数据，如果为false，则只取某机构下的数据
        /// </summary>
        bool IsGetEntity { get; }
        /// <summary>
        /// 是否导出错误信息
        /// </summary>
        bool IsGetErrorMsg { get; }
        /// <summary>
        /// 任务请求类型
        /// </summary>
        RequestTaskType TaskType { get; }
        
    } 
}
